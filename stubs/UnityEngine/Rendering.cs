// Stand-in for the Unity engine (UnityEngine): renderers, camera, animator, canvas, canvas group, audio source,
// colliders and 2D physics — plain holders of the state the project sets; nothing is drawn or heard and a 2D ray is a
// point test of the colliders' bounds. The animator plays the clips its controller gives its triggers, and sends their
// events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		private Material _material;

		// Missing art: a renderer with no material gets a blank one, as the editor gives every renderer a default.
		public Material material
		{
			get { return _material ?? (_material = new Material()); }
			set { _material = value; }
		}

		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		// Nothing is drawn: the bounds are a point at the object's position.
		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
		private Vector3[] _positions = new Vector3[0];

		public float startWidth { get; set; }
		public float endWidth { get; set; }

		public int positionCount
		{
			get { return _positions.Length; }
			set { Array.Resize(ref _positions, value); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			_positions[index] = position;
		}
	}

	// An orthographic camera looking down z, the screen's centre on its position.
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.GameObjects)
				{
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.isActiveAndEnabled)
					{
						return camera;
					}
				}
				return null;
			}
		}

		private float UnitsPerPixel
		{
			get { return 2f * orthographicSize / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 origin = transform.position;
			return new Vector3(
				origin.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
				origin.y + (position.y - Screen.height / 2f) * UnitsPerPixel,
				origin.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 origin = transform.position;
			return new Vector3(
				(position.x - origin.x) / UnitsPerPixel + Screen.width / 2f,
				(position.y - origin.y) / UnitsPerPixel + Screen.height / 2f,
				position.z - origin.z);
		}
	}

	// Setting a trigger that its controller (the placeholder art) leads to a clip plays that clip: the animation step of
	// each frame moves it on and, as their time comes, calls the clip's events (the method of that name, with its
	// string) on the behaviours of the animator's GameObject, as Unity's animation events do.
	public class Animator : Behaviour
	{
		private static readonly List<Animator> _playing = new List<Animator>();
		private readonly HashSet<string> _triggers = new HashSet<string>();
		private AnimationClip _clip;
		private float _clipTime;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetTrigger(string name)
		{
			_triggers.Add(name);
			AnimationClip clip = null;
			if (runtimeAnimatorController != null && runtimeAnimatorController.TriggerClips.TryGetValue(name, out clip))
			{
				_triggers.Remove(name);
				_clip = clip;
				_clipTime = 0f;
				_playing.Remove(this);
				_playing.Add(this);
			}
		}

		// The animation step of a frame (EngineLoop.RunFrame, after Update).
		internal static void Step(float deltaTime)
		{
			foreach (Animator animator in _playing.ToArray())
			{
				if (animator == null)
				{
					_playing.Remove(animator);
				}
				else if (animator.gameObject.activeInHierarchy)
				{
					animator.Advance(deltaTime);
				}
			}
		}

		// EngineLoop.Reset: no clip plays any more.
		internal static void StopAll()
		{
			_playing.Clear();
		}

		private void Advance(float deltaTime)
		{
			float previousTime = _clipTime;
			_clipTime += deltaTime;
			if (_clipTime >= _clip.length)
			{
				_playing.Remove(this);
			}
			foreach (AnimationEvent animationEvent in _clip.events)
			{
				if (animationEvent.time >= previousTime && (animationEvent.time < _clipTime || _clipTime >= _clip.length))
				{
					foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
					{
						EngineLoop.SendMessage(behaviour, animationEvent.functionName, typeof(string), animationEvent.stringParameter);
					}
				}
			}
		}

		public void ResetTrigger(string name)
		{
			_triggers.Remove(name);
		}
	}

	public class RuntimeAnimatorController : Object
	{
		// The stand-in's own: the clip each trigger's transition plays (what the controller asset would hold).
		public readonly Dictionary<string, AnimationClip> TriggerClips = new Dictionary<string, AnimationClip>();
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }

		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }

		public string functionName { get; set; }

		public string stringParameter { get; set; }
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }

		public static void ForceUpdateCanvases()
		{
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
	}

	public class Collider : Component
	{
	}

	public class MeshCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); }
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position + (Vector3)offset, new Vector3(size.x * scale.x, size.y * scale.y, 0f));
			}
		}
	}

	public struct LayerMask
	{
		private int _mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask._mask;
		}

		public static implicit operator LayerMask(int mask)
		{
			return new LayerMask { _mask = mask };
		}

		// The project's layers: Unity's "Default" and the user layers the code names, from 8 (the first user layer).
		private static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "Entity", 8 }, { "Undo", 9 }, { "MapLand", 10 }
		};

		// The layer of that name, or -1 if the project has none.
		public static int NameToLayer(string layerName)
		{
			int layer;
			return _layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	// No physics world beyond the colliders' bounds: a ray (the project casts only zero-length ones, point tests) hits the
	// live 2D colliders whose bounds hold its origin and whose objects' layers the mask takes; Raycast gives the one of
	// nearest centre. The other queries find nothing.
	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var hit = new RaycastHit2D();
			float nearest = float.MaxValue;
			foreach (RaycastHit2D candidate in RaycastAll(origin, direction, distance, layerMask))
			{
				float distanceToCentre = (origin - (Vector2)candidate.collider.bounds.center).magnitude;
				if (distanceToCentre < nearest)
				{
					nearest = distanceToCentre;
					hit = candidate;
				}
			}
			return hit;
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			foreach (GameObject go in EngineLoop.GameObjects)
			{
				foreach (Collider2D collider in go.GetComponents<Collider2D>())
				{
					Bounds bounds = collider.bounds;
					if ((layerMask & (1 << go.layer)) != 0 && collider.isActiveAndEnabled && origin.x >= bounds.min.x
						&& origin.x <= bounds.max.x && origin.y >= bounds.min.y && origin.y <= bounds.max.y)
					{
						hits.Add(new RaycastHit2D { collider = collider });
					}
				}
			}
			return hits.ToArray();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return new Collider2D[0];
		}
	}

	public enum TextAnchor
	{
		UpperLeft,
		MiddleCenter,
		MiddleRight
	}

	[System.Serializable]
	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }

		public int horizontal
		{
			get { return left + right; }
		}

		public int vertical
		{
			get { return top + bottom; }
		}
	}

	public enum AudioType
	{
		WAV = 20
	}
}
