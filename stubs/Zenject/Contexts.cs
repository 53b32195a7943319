// Stand-in for Zenject (Extenject): ProjectContext, SceneContext and the kernel that ticks and disposes.
//
// Host-facing API (the host plays the part of Unity's scene loading):
//   Project context, once at start-up:
//     var project = new GameObject("ProjectContext").AddComponent<ProjectContext>();
//     project.Installers.Add(applicationInstaller);            // MonoInstallers, in order
//     project.Run(objectsToInject);                            // sets ProjectContext.Instance, DontDestroyOnLoad
//   Scene context, once per loaded scene (its GameObject belongs to the scene):
//     var scene = new GameObject("SceneContext").AddComponent<SceneContext>();
//     scene.Installers.Add(combatInstaller);                    // MonoInstallers
//     scene.ScriptableObjectInstallers.Add(combatSettings);     // installed before the MonoInstallers
//     scene.Run(objectsToInject);                               // parent container: ProjectContext.Instance's
//   objectsToInject: the scene's GameObjects (every component of each, children included, is injected) or
//   single components; objects bound with BindInstance are injected too. Each object is injected once.
//   Run(x) = Install(x) then Initialize():
//     Install(x): new DiContainer (parent as above); each installer, ScriptableObject ones first, is injected and
//       its InstallBindings called; then the bound instances and x are injected and the NonLazy singletons made;
//       a MonoKernel is added to the context's GameObject.
//     Initialize(): IInitializable.Initialize of everything bound here (not in the parent), ascending by
//       BindInitializableExecutionOrder (unlisted 0, equals in binding order); from then on the kernel's Update
//       calls ITickable.Tick each frame, and its OnDestroy (the scene's objects destroyed on a scene change)
//       calls System.IDisposable.Dispose, in reverse binding order.
//   In Unity, Zenject injects the scene before the other objects' Awake and initializes before their Start: a
//   host that builds the scene inactive calls Install, activates the scene, then calls Initialize.
//   Context.Container gives the container (Resolve(Type), Inject(object), InjectGameObject(GameObject)).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
	public abstract class Context : MonoBehaviour
	{
		public List<MonoInstaller> Installers = new List<MonoInstaller>();
		public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();

		private MonoKernel _kernel;

		public DiContainer Container { get; private set; }

		protected abstract DiContainer ParentContainer { get; }

		public void Run(IEnumerable<Object> objectsToInject)
		{
			Install(objectsToInject);
			Initialize();
		}

		public virtual void Install(IEnumerable<Object> objectsToInject)
		{
			Container = new DiContainer(ParentContainer);
			foreach (ScriptableObjectInstaller installer in ScriptableObjectInstallers)
			{
				Container.Inject(installer);
				installer.InstallBindings();
			}
			foreach (MonoInstaller installer in Installers)
			{
				Container.Inject(installer);
				installer.InstallBindings();
			}
			foreach (Object injectable in objectsToInject)
			{
				if (injectable is GameObject gameObject)
				{
					foreach (Component component in gameObject.GetComponentsInChildren<Component>(true))
					{
						Container.QueueForInject(component);
					}
				}
				else if (injectable != null)
				{
					Container.QueueForInject(injectable);
				}
			}
			Container.ResolveRoots();
			_kernel = gameObject.AddComponent<MonoKernel>();
		}

		public void Initialize()
		{
			_kernel.Initialize(Container);
		}
	}

	public class ProjectContext : Context
	{
		public static ProjectContext Instance { get; private set; }

		protected override DiContainer ParentContainer
		{
			get { return null; }
		}

		public override void Install(IEnumerable<Object> objectsToInject)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			base.Install(objectsToInject);
		}
	}

	public class SceneContext : Context
	{
		protected override DiContainer ParentContainer
		{
			get { return ProjectContext.Instance != null ? ProjectContext.Instance.Container : null; }
		}
	}

	// Runs a context's IInitializable, ITickable and IDisposable bindings.
	public class MonoKernel : MonoBehaviour
	{
		private List<ITickable> _tickables = new List<ITickable>();
		private List<IDisposable> _disposables = new List<IDisposable>();

		internal void Initialize(DiContainer container)
		{
			List<IInitializable> initializables = container.ResolveAllLocal<IInitializable>();
			_tickables = container.ResolveAllLocal<ITickable>();
			_disposables = container.ResolveAllLocal<IDisposable>();
			foreach (IInitializable initializable in initializables.OrderBy(container.GetInitializableOrder))
			{
				initializable.Initialize();
			}
		}

		private void Update()
		{
			foreach (ITickable tickable in _tickables)
			{
				tickable.Tick();
			}
		}

		private void OnDestroy()
		{
			for (int i = _disposables.Count - 1; i >= 0; i--)
			{
				_disposables[i].Dispose();
			}
		}
	}
}
