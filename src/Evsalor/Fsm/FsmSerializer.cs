/*
 * Stores the dispatcher's request log in one binary stream: seed, reactivation flag, count, then
 * for each request its full type name and its own data. Load appends into the caller's list, which
 * must exist, and reads the fields in the order SaveData wrote them.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Evsalor.Fsm.Request;
using Evsalor.Serialize;

namespace Evsalor.Fsm
{
	/// ################
	/// Save BinaryFormatter version
	/// ################
	///

	public class FsmSerializer : Serializer
	{
		public FsmSerializer(string newFileName = "") : base(newFileName)
		{
			// An empty name means the default request file.
			if (newFileName == string.Empty)
				_fileName = "Requests.cjc";
		}

		public virtual void Save(List<BaseRequest> requests, int randomSeed, bool isReactivateState)
		{
			BeginSave(CurrentFilePath());
			SaveData(requests, randomSeed, isReactivateState);
			EndSave();
		}

		protected virtual void SaveData(List<BaseRequest> requests, int randomSeed, bool isReactivateState)
		{
			_bformatter.Serialize(_stream, randomSeed);

			_bformatter.Serialize(_stream, isReactivateState);

			_bformatter.Serialize(_stream, requests.Count);
			for (int i = 0; i < requests.Count; i++)
			{
				_bformatter.Serialize(_stream, requests[i].GetType().FullName);
				requests[i].SaveData(_stream, _bformatter);
			}
		}
		
		public virtual void Load(List<BaseRequest> requests, out int randomSeed, out bool isReactivateState)
		{
			BeginLoad(CurrentFilePath());
			LoadData(requests, out randomSeed, out isReactivateState);
			EndLoad();
		}
		
		/// <summary>
		/// Just build a new list with _requests (Bug on BinaryFormatter refleclist on Mac)
		/// </summary>
		/// <param name="requests">Requests.</param>
		protected virtual void LoadData(List<BaseRequest> requests, out int randomSeed, out bool isReactivateState)
		{
			randomSeed = (int)_bformatter.Deserialize(_stream);

			isReactivateState = (bool)_bformatter.Deserialize(_stream);

			int requestCount = (int)_bformatter.Deserialize(_stream);
			for (int i = 0; i < requestCount; i++)
			{
				string assemblyQualifiedName = (string)_bformatter.Deserialize(_stream);
				System.Type requestType = System.Type.GetType(assemblyQualifiedName);
				// Only names resolving to a concrete BaseRequest type are instantiated; anything
				// else aborts with SerializationException, leaving the requests read so far in the
				// list.
				if (requestType == null || requestType.IsAbstract || !typeof(BaseRequest).IsAssignableFrom(requestType))
					throw new SerializationException("Unexpected request type: " + assemblyQualifiedName);
				// Requires a public parameterless constructor.
				BaseRequest request = System.Activator.CreateInstance(requestType) as BaseRequest;
				request.LoadData(_stream, _bformatter);
				requests.Add(request);
			}
		}
	}
}
