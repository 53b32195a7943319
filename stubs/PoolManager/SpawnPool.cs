// Stand-in for PoolManager (PathologicalGames): SpawnPool, a pool of reusable instances. Spawn reuses a
// despawned (inactive) instance of the prefab or instantiates a new one; Despawn deactivates the instance and
// keeps it under the pool for the next Spawn.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public sealed class SpawnPool : MonoBehaviour
	{
		/// <summary>When left empty, the GameObject's name without "Pool", e.g. "GUIPool" gives "GUI".</summary>
		public string poolName = "";

		private readonly Dictionary<Transform, List<Transform>> _despawned = new Dictionary<Transform, List<Transform>>();
		private readonly Dictionary<Transform, Transform> _prefabOfInstance = new Dictionary<Transform, Transform>();

		private void Awake()
		{
			if (poolName == "")
			{
				poolName = gameObject.name.Replace("Pool", "").Replace("(Clone)", "");
			}
			PoolManager.Pools.Add(this);
		}

		private void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			return Spawn(prefab.transform, pos, rot, parent);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			return Spawn(prefab, pos, rot, null);
		}

		/// <summary>A null parent puts the instance under the pool.</summary>
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			Transform instance = null;
			List<Transform> despawned;
			if (_despawned.TryGetValue(prefab, out despawned))
			{
				// Instances destroyed while despawned are dropped on the way.
				while (instance == null && despawned.Count > 0)
				{
					instance = despawned[despawned.Count - 1];
					despawned.RemoveAt(despawned.Count - 1);
				}
			}
			if (instance == null)
			{
				instance = Instantiate(prefab.gameObject, pos, rot, parent != null ? parent : transform).transform;
				_prefabOfInstance[instance] = prefab;
			}
			else
			{
				instance.SetParent(parent != null ? parent : transform);
				instance.position = pos;
				instance.rotation = rot;
			}
			instance.gameObject.SetActive(true);
			return instance;
		}

		/// <summary>An instance this pool did not spawn is left as it is, with an error logged.</summary>
		public void Despawn(Transform instance)
		{
			Transform prefab;
			if (!_prefabOfInstance.TryGetValue(instance, out prefab))
			{
				Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool.");
				return;
			}
			instance.gameObject.SetActive(false);
			instance.SetParent(transform);
			List<Transform> despawned;
			if (!_despawned.TryGetValue(prefab, out despawned))
			{
				despawned = new List<Transform>();
				_despawned[prefab] = despawned;
			}
			if (!despawned.Contains(instance))
			{
				despawned.Add(instance);
			}
		}
	}
}
