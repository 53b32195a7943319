/*
 * Holds the player's settings and writes them in a fixed order: app version, window mode,
 * resolution, language as an int, the two volume controls, then four option flags. LoadData must
 * read them in the same order. It stops at once, keeping the current values, if the first object
 * isn't a string, and reads the trailing flags only while bytes remain.
 */
using System;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

using Evsalor.Locale;
using Zenject;

namespace ZalroTia.App
{
	[Serializable]
	public class ApplicationParamsData : IInitializable
	{
		public VolumeCtrl MusicVolume;
		public VolumeCtrl SoundVolume;
		public bool IsApplicationWindowed;
		public int ResolutionWidth;
		public int ResolutionHeight;
		
		/// <summary>
		/// These defaults stay in place when a loaded stream ends before the flags.
		/// </summary>
		public bool IsAutoCherub = true;
		public bool IsFastCompass = true;
		public bool AreActionsAutoActivate = true;
		public bool AreSpeedUpOptionsRevealed;

		public LanguageCode Language;

		public string SavedApplicationVersion { get; private set; }

		public ApplicationParamsData()
		{
			// Both volumes start unmuted at full volume, 1.0.
			ClearAllData();
		}

		public void ClearAllData()
		{
			MusicVolume = new VolumeCtrl();
			SoundVolume = new VolumeCtrl();
		}

		public void Initialize()
		{
		}

		public void SaveData(Stream stream, BinaryFormatter bformatter)
		{
			// Stamped with the running app version at each save.
			SavedApplicationVersion = Application.version;
			bformatter.Serialize(stream, SavedApplicationVersion);

			bformatter.Serialize(stream, IsApplicationWindowed);
			bformatter.Serialize(stream, ResolutionWidth);
			bformatter.Serialize(stream, ResolutionHeight);
			bformatter.Serialize(stream, (int)Language);
			MusicVolume.SaveData(stream, bformatter);
			SoundVolume.SaveData(stream, bformatter);

			bformatter.Serialize(stream, IsAutoCherub);
			bformatter.Serialize(stream, IsFastCompass);
			bformatter.Serialize(stream, AreActionsAutoActivate);
			bformatter.Serialize(stream, AreSpeedUpOptionsRevealed);
		}

		public void LoadData(Stream stream, BinaryFormatter bformatter)
		{
			object version = bformatter.Deserialize(stream);
			if (!(version is String))
			{
				// Not saved version data
				return;
			}
			SavedApplicationVersion = (String)version;

			IsApplicationWindowed = (bool)bformatter.Deserialize(stream);
			ResolutionWidth = (int)bformatter.Deserialize(stream);
			ResolutionHeight = (int)bformatter.Deserialize(stream);
			int language = (int)bformatter.Deserialize(stream);
			Language = (LanguageCode)language;
			MusicVolume.LoadData(stream, bformatter);
			SoundVolume.LoadData(stream, bformatter);

			// Each flag is read only if bytes remain, so a stream ending after the volumes keeps
			// all four defaults. Nothing else may follow these fields in the stream.
			if (stream.Position < stream.Length)
			{
				IsAutoCherub = (bool)bformatter.Deserialize(stream);
			}
			if (stream.Position < stream.Length)
			{
				IsFastCompass = (bool)bformatter.Deserialize(stream);
			}
			if (stream.Position < stream.Length)
			{
				AreActionsAutoActivate = (bool)bformatter.Deserialize(stream);
			}

			if (stream.Position < stream.Length)
			{
				AreSpeedUpOptionsRevealed = (bool)bformatter.Deserialize(stream);
			}
		}
	}

	[Serializable]
	public class VolumeCtrl
	{
		public bool IsMuted;
		public float MaxVolume;

		/// <summary>
		/// A muted control reads as 0 but keeps its stored level. Setting clamps to 0..MaxVolume
		/// and mutes at or below 0: with MaxVolume 1, setting 1.5 stores 1 unmuted, -0.2 stores 0
		/// muted, and 0.5 unmutes.
		/// </summary>
		public float Volume
		{
			get { return IsMuted ? 0 : _volume; }
			set
			{
				IsMuted = value <= 0;
				_volume = Mathf.Clamp(value, 0.0f, MaxVolume);
			}
		}


		private float _volume;


		public VolumeCtrl()
		{
			MaxVolume = 1.0f;
			_volume = MaxVolume;
		}

		/// <summary>
		/// Leaves _volume untouched, so unmuting restores the previous level.
		/// </summary>
		public void ToggleMute()
		{
			IsMuted = !IsMuted;
		}

		/// <summary>
		/// Stores the raw level rather than Volume, so a muted control keeps its level across
		/// saves.
		/// </summary>
		public void SaveData(Stream stream, BinaryFormatter bformatter)
		{
			bformatter.Serialize(stream, IsMuted);
			bformatter.Serialize(stream, MaxVolume);
			bformatter.Serialize(stream, _volume);
		}

		public void LoadData(Stream stream, BinaryFormatter bformatter)
		{
			IsMuted = (bool)bformatter.Deserialize(stream);
			// The loaded level is not clamped against the loaded MaxVolume.
			MaxVolume = (float)bformatter.Deserialize(stream);
			_volume = (float)bformatter.Deserialize(stream);
		}
	}
}
