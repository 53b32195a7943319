/*
 * Base component for binary save data stored at Paths.LocalDataPath under DefaultFileName. Save
 * and Load open the file, attach a BinaryFormatter with VersionDeserializationBinder, and pass the
 * stream to SaveData or LoadData, which subclasses override to write and read fields in matching
 * order. If the file can't be opened, Load logs the exception and returns without calling
 * LoadData.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Reflection;
using System;

using ZalroTia.HereBeDragons.Globals;

namespace ZalroTia.Components.Serialization
{
	/// ################
	/// Save BinaryFormatter version
	/// ################
	///
	public class SaveLoad : MonoBehaviour
	{
		/// <summary>
		/// Resolves each stored type name in the executing assembly, ignoring the assembly recorded
		/// in the data; it returns null when either name is empty.
		/// </summary>
		protected class VersionDeserializationBinder : SerializationBinder
		{
			/// Usefull for restore serialized object if changes has been made

			public override Type BindToType(string assemblyName, string typeName)
			{
				if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
				{
					Type typeToDeserialize = null;
					assemblyName = Assembly.GetExecutingAssembly().FullName;
					typeToDeserialize = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
					return typeToDeserialize;
				}
				return null;
			}
		}

		protected string DefaultFileName = "SaveData.cjc";

		public virtual void Initialize()
		{
		}

		public virtual string CurrentFilePath()
		{
			return Paths.LocalDataPath() + "/" + DefaultFileName;
		}

		public virtual void Save()
		{
			Save(CurrentFilePath());
		}

		protected virtual void Save(string filePath)
		{
			// FileMode.Create replaces any existing file.
			Stream stream = File.Open(filePath, FileMode.Create);
			BinaryFormatter bformatter = new BinaryFormatter();
			bformatter.Binder = new VersionDeserializationBinder();
			SaveData(stream, bformatter);
			stream.Close();
		}

		protected virtual void SaveData(Stream stream, BinaryFormatter bformatter)
		{
		}

		public virtual void Load()
		{
			Load(CurrentFilePath());
		}

		protected virtual void Load(string filePath)
		{
			Stream stream;
			try
			{
				// A missing or locked file ends the load here, leaving the current data unchanged.
				stream = File.Open(filePath, FileMode.Open);
			}
			catch (Exception e)
			{
				Debug.Log(e);
				return;
			}
			BinaryFormatter bformatter = new BinaryFormatter();
			bformatter.Binder = new VersionDeserializationBinder();
			LoadData(stream, bformatter);
			stream.Close();
		}
		
		protected virtual void LoadData(Stream stream, BinaryFormatter bformatter)
		{
		}
	}
}
