// Stand-in for the Unity engine (UnityEngine): the 2D physics step's trigger contacts. Each frame (before Update,
// as the physics step runs) a behaviour with OnTriggerEnter2D(Collider2D) gets it for each live 2D collider of
// another object that began to overlap (by bounds, in x and y) a live collider of its own object since the last step.
// Nothing collides here, so every overlap is a trigger contact, with or without a rigidbody.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class TriggerContacts
	{
		private static HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();

		internal static void Step()
		{
			var colliders = new List<Collider2D>();
			var receivers = new List<Collider2D>();
			foreach (GameObject go in EngineLoop.GameObjects)
			{
				foreach (Component c in go._components)
				{
					if (c is Collider2D collider && collider.isActiveAndEnabled)
					{
						colliders.Add(collider);
						if (go._components.Exists(b => b is MonoBehaviour && EngineLoop.FindMessage(b.GetType(), "OnTriggerEnter2D", typeof(Collider2D)) != null))
						{
							receivers.Add(collider);
						}
					}
				}
			}

			var contacts = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D own in receivers)
			{
				foreach (Collider2D other in colliders)
				{
					if (other.gameObject != own.gameObject && Overlap(own.bounds, other.bounds) && contacts.Add((own, other)) && !_contacts.Contains((own, other)))
					{
						foreach (Component b in own.gameObject._components.ToArray())
						{
							if (b is MonoBehaviour behaviour && behaviour.isActiveAndEnabled)
							{
								EngineLoop.SendMessage(b, "OnTriggerEnter2D", typeof(Collider2D), other);
							}
						}
					}
				}
			}
			_contacts = contacts;
		}

		private static bool Overlap(Bounds a, Bounds b)
		{
			return Mathf.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x && Mathf.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y;
		}
	}
}
