// Base of the binary save files: a file under the local data path, written and read through a
// BinaryFormatter stream between Begin and End calls.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using Evsalor.Fsm;

namespace Evsalor.Serialize
{
	public class Serializer
	{
		protected string _fileName;
		protected Stream _stream;
		protected BinaryFormatter _bformatter;

		public Serializer(string newFileName)
		{
			_fileName = newFileName;
			_bformatter = new BinaryFormatter();
		}

		public bool IsSaveFileExists
		{
			get { return File.Exists(CurrentFilePath()); }
		}

		public void DeleteSaveFile()
		{
			if (IsSaveFileExists)
				File.Delete(CurrentFilePath());
		}

		protected string CurrentFilePath()
		{
			return FsmPaths.LocalDataPath() + "/" + _fileName;
		}

		protected void BeginSave(string filePath)
		{
			_stream = File.Open(filePath, FileMode.Create);
		}

		protected void EndSave()
		{
			_stream.Close();
			_stream = null;
		}

		protected void BeginLoad(string filePath)
		{
			_stream = File.Open(filePath, FileMode.Open);
		}

		protected void EndLoad()
		{
			_stream.Close();
			_stream = null;
		}
	}
}
