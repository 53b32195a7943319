/*
 * Writes and reads a request log as one binary stream: the random seed, the reactivation flag, the
 * request count, then for each request its type's full name followed by the request's own data.
 * Load must read in the order SaveData wrote. Unlike FsmSerializer, Load returns the list,
 * creating one when none is passed.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using ZalroTia.Components.Serialization;
using Evsalor.Fsm.Request;
using Evsalor.Serialize;

namespace Evsalor.Fsm
{
	/// ################
	/// Save BinaryFormatter version
	/// ################
	///

	public class FsmGroupSerializer : Serializer
	{
		public FsmGroupSerializer(string newFileName = "") : base(newFileName)
		{
			// An empty name falls back to the default request file name.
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
				BaseRequest request = requests[i];
				_bformatter.Serialize(_stream, request.GetType().FullName);
				request.SaveData(_stream, _bformatter);
			}
		}
		
		public virtual List<BaseRequest> Load(List<BaseRequest> requests, out int randomSeed, out bool isReactivateState)
		{
			BeginLoad(CurrentFilePath());
			requests = LoadData(requests, out randomSeed, out isReactivateState);
			EndLoad();
			return requests;
		}
		
		/// <summary>
		/// Just build a new list with _requests (Bug on BinaryFormatter refleclist on Mac)
		/// </summary>
		/// <param name="requests">Requests.</param>
		protected virtual List<BaseRequest> LoadData(List<BaseRequest> requests, out int randomSeed, out bool isReactivateState)
		{
			if (requests == null)
				requests = new List<BaseRequest>();

			randomSeed = (int)_bformatter.Deserialize(_stream);

			isReactivateState = (bool)_bformatter.Deserialize(_stream);

			int requestCount = (int)_bformatter.Deserialize(_stream);
			for (int i = 0; i < requestCount; i++)
			{
				// The stored string is a full type name without an assembly, which Type.GetType
				// looks up only in the calling assembly and the core library.
				String assemblyQualifiedName = (String)_bformatter.Deserialize(_stream);
				Type requestType = Type.GetType(assemblyQualifiedName);
				// Names that don't resolve to a concrete BaseRequest type stop the load with
				// SerializationException before any instance is made.
				if (requestType == null || requestType.IsAbstract || !typeof(BaseRequest).IsAssignableFrom(requestType))
					throw new SerializationException("Unexpected request type: " + assemblyQualifiedName);

				// Needs a public parameterless constructor; the request then reads its own fields
				// in the order its SaveData wrote them.
				BaseRequest request = Activator.CreateInstance(requestType) as BaseRequest;
				request.LoadData(_stream, _bformatter);

				requests.Add(request);
			}
			
			return requests;
		}
	}
}
