/*
 * Each frame, it gathers renderers below this object whose component type and sorting layer are
 * accepted, sorts them by bottom-edge y, and rewrites sortingOrder so lower objects draw in front.
 * The bottom edge comes from a child BoxCollider2D named AcceptedDepthColliderName when there is
 * one, or else from the renderer's bounds. The lists are rebuilt on every Update, so hierarchy
 * changes take effect on the next frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ZalroTia.Components.Render
{
	/// Sort render order on y position of the collider or the renderer bottom
	///

	public class YDrawOrder : MonoBehaviour
	{
		/// <summary>
		/// Short Unity type names such as SpriteRenderer; for each object, the first listed type
		/// found wins.
		/// </summary>
		public string[] AcceptedRendererClasses;
		public string[] AcceptedSortedLayers;
		public string AcceptedDepthColliderName;

		private List<Renderer> _rendererList = new List<Renderer>();
		private Dictionary<Renderer, BoxCollider2D> _colliderDictionary = new Dictionary<Renderer, BoxCollider2D>();

		void Update()
		{
			_rendererList.Clear();
			_colliderDictionary.Clear();

			PrepareRenderAndColliderDictionaries(transform);

			if (_rendererList.Count == 0)
			{
				return;
			}

			_rendererList.Sort((renderer1, renderer2) =>
				{
					float position1 = 0.0f;
					float position2 = 0.0f;

					if (_colliderDictionary.ContainsKey(renderer1))
					{
						var collider = _colliderDictionary[renderer1];
						// Collider bottom is the world center y minus half its size field; for
						// example, center 2 and size 1 give 1.5.
						position1 = collider.bounds.center.y - (collider.size.y / 2f);
					}
					else
					{
						position1 = renderer1.bounds.center.y - renderer1.bounds.extents.y;
					}

					if (_colliderDictionary.ContainsKey(renderer2))
					{
						var collider = _colliderDictionary[renderer2];
						position2 = collider.bounds.center.y - (collider.size.y / 2f);
					}
					else
					{
						position2 = renderer2.bounds.center.y - renderer2.bounds.extents.y;
					}

					return position1.CompareTo(position2);

				});			
			
			for (int RendererNum = 0; RendererNum < _rendererList.Count; RendererNum++)
			{
				// The list is sorted ascending, so the lowest bottom gets the highest order: with
				// 3 renderers, index 0 gets 2 and index 2 gets 0.
				int sortingOrder = _rendererList.Count - RendererNum - 1; // Inverted order of list
				Renderer renderer = _rendererList[RendererNum];
				if (renderer == null)
				{
					continue;
				}
				// The order is written only when it changes.
				if (renderer.sortingOrder != sortingOrder)
				{
					renderer.sortingOrder = sortingOrder;
				}
			}
		}

		/// <summary>
		/// Walks every descendant depth first, but not this object itself; a renderer on an
		/// unaccepted layer is skipped, but its children are still visited.
		/// </summary>
		private void PrepareRenderAndColliderDictionaries(Transform currentTransform)
		{
			for (int childNum = 0; childNum < currentTransform.childCount; childNum++)
			{
				Transform childTransform = currentTransform.GetChild(childNum);
				Renderer renderer = GetRenderer(childTransform.gameObject);
				if (renderer != null)
				{
					bool isSortedLayerAccepted = Array.IndexOf(AcceptedSortedLayers, renderer.sortingLayerName) != -1;
					if (isSortedLayerAccepted)
					{
						BoxCollider2D collider = FindDepthCollider(childTransform);
						if (collider != null)
						{
							_colliderDictionary.Add(renderer, collider);
						}
						_rendererList.Add(renderer);
					}
				}

				PrepareRenderAndColliderDictionaries(childTransform.transform); // Next item process
			}
		}

		/// <summary>
		/// Checks only direct children and returns the first with the matching name; a matching
		/// child without a BoxCollider2D yields null.
		/// </summary>
		protected BoxCollider2D FindDepthCollider(Transform currentTransform)
		{
			for (int childNum = 0; childNum < currentTransform.childCount; childNum++)
			{
				Transform childTransform = currentTransform.GetChild(childNum);
				if (childTransform.name == AcceptedDepthColliderName)
				{
					return childTransform.gameObject.GetComponent<BoxCollider2D>();
				}
			}
			return null;
		}

		protected Renderer GetRenderer(GameObject currentObject)
		{
			foreach (string AcceptedRendererClassFullName in AcceptedRendererClasses)
			{
				// For example, "SpriteRenderer" becomes "UnityEngine.SpriteRenderer,UnityEngine".
				Type AcceptedRendererClassType = Type.GetType("UnityEngine." + AcceptedRendererClassFullName + ",UnityEngine");
				Renderer renderer = (Renderer)currentObject.GetComponent(AcceptedRendererClassType);
				if (renderer != null)
				{
					return renderer;
				}
			}
			return null;
		}
	}
}
