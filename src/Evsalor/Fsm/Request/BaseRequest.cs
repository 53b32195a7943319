// Base of every FSM request: a question a state sends to a player, filled in by the player's
// handlers and saved in the FSM's request log.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using Evsalor.Serialize;

namespace Evsalor.Fsm.Request
{
	public class BaseRequest : IDataSerializable
	{
		/// <summary>
		/// Shared by all dispatchers, so the stamps order the requests of several FSMs by creation.
		/// </summary>
		private static int s_lastTimeStamp;

		private string _fsmOwnerName;
		private int _timeStamp;

		public BaseRequest()
		{
			_timeStamp = ++s_lastTimeStamp;
		}

		/// <summary>
		/// Full type name of the dispatcher that sent the request.
		/// </summary>
		public string FsmOwnerName
		{
			get { return _fsmOwnerName; }
			set { _fsmOwnerName = value; }
		}

		public int TimeStamp
		{
			get { return _timeStamp; }
		}

		public virtual void SaveData(Stream stream, BinaryFormatter bformatter)
		{
			bformatter.Serialize(stream, _fsmOwnerName);
			bformatter.Serialize(stream, _timeStamp);
		}

		public virtual void LoadData(Stream stream, BinaryFormatter bformatter)
		{
			_fsmOwnerName = (string)bformatter.Deserialize(stream);
			_timeStamp = (int)bformatter.Deserialize(stream);

			// Requests made after a load must stamp later than the loaded ones.
			if (_timeStamp > s_lastTimeStamp)
				s_lastTimeStamp = _timeStamp;
		}
	}
}
