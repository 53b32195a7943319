// Stand-in for the Unity engine (UnityEngine.Networking): web requests for local files only — a request completes
// at once, succeeding when the file (a path or a file:// URL) exists, else failing as a network error.
using System;
using System.IO;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation()
		{
			isDone = true;
		}
	}

	public class UnityWebRequest : IDisposable
	{
		private readonly string _url;

		internal UnityWebRequest(string url)
		{
			_url = url;
		}

		public bool isNetworkError { get; private set; }
		public string error { get; private set; }
		internal string FilePath { get; private set; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			string path = _url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(_url).LocalPath : _url;
			if (File.Exists(path))
			{
				FilePath = path;
			}
			else
			{
				isNetworkError = true;
				error = "Cannot connect to destination host";
			}
			return new UnityWebRequestAsyncOperation();
		}

		public void Dispose()
		{
		}
	}

	public static class UnityWebRequestMultimedia
	{
		public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
		{
			return new UnityWebRequest(uri);
		}
	}

	public abstract class DownloadHandler
	{
	}

	public sealed class DownloadHandlerAudioClip : DownloadHandler
	{
		// A blank clip named after the loaded file; null when the request got nothing.
		public static AudioClip GetContent(UnityWebRequest www)
		{
			if (www.FilePath == null)
			{
				return null;
			}
			return new AudioClip { name = Path.GetFileNameWithoutExtension(www.FilePath) };
		}
	}
}
