// Data that writes itself to, and reads itself back from, a binary save stream.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Evsalor.Serialize
{
	public interface IDataSerializable
	{
		void SaveData(Stream stream, BinaryFormatter bformatter);
		void LoadData(Stream stream, BinaryFormatter bformatter);
	}
}
