// Stand-in for PoolManager (PathologicalGames): PoolManager and SpawnPoolsDict, the registry of the scene's
// spawn pools by name. A SpawnPool enters it when it wakes and leaves it when destroyed.
using System.Collections.Generic;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		private readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

		/// <summary>Throws KeyNotFoundException for a pool that does not exist.</summary>
		public SpawnPool this[string key]
		{
			get { return _pools[key]; }
		}

		public bool ContainsKey(string poolName)
		{
			return _pools.ContainsKey(poolName);
		}

		internal void Add(SpawnPool pool)
		{
			_pools[pool.poolName] = pool;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool registered;
			if (_pools.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool))
			{
				_pools.Remove(pool.poolName);
			}
		}
	}
}
