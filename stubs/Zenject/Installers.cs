// Stand-in for Zenject (Extenject): MonoInstaller and ScriptableObjectInstaller. A context injects an installer
// (its Container included) before it calls InstallBindings.
using UnityEngine;

namespace Zenject
{
	public class MonoInstaller : MonoBehaviour
	{
		[Inject] private DiContainer _container;

		protected DiContainer Container
		{
			get { return _container; }
		}

		public virtual void InstallBindings()
		{
		}
	}

	public class ScriptableObjectInstaller : ScriptableObject
	{
		[Inject] private DiContainer _container;

		protected DiContainer Container
		{
			get { return _container; }
		}

		public virtual void InstallBindings()
		{
		}
	}

	public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
	{
	}
}
