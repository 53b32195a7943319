// Stand-in for the project's Zenject-side GameObjectFactory (in namespace Zenject, not part of Zenject itself):
// bound with WithArguments(prefab), it clones the prefab through the container so the copy is injected.
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
	public class GameObjectFactory : IFactory<GameObject>
	{
		private Object _prefab;
		private DiContainer _container;

		// The prefab is a GameObject or one of its components.
		[Inject]
		public void Construct(Object prefab, DiContainer container)
		{
			_prefab = prefab;
			_container = container;
		}

		public GameObject Create()
		{
			return _container.InstantiatePrefab(_prefab);
		}

		public GameObject Create(Transform parent)
		{
			return _container.InstantiatePrefab(_prefab, parent);
		}
	}

	public class GameObjectFactory<TValue> : GameObjectFactory
	{
	}
}
