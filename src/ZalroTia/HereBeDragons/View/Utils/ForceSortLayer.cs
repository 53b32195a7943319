/*
 * Puts this object's Renderer on a named sorting layer and order, at Start when setOnStart is set,
 * or on demand through SetSortingLayer.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Utils {

	[RequireComponent(typeof(Renderer))]
	public class ForceSortLayer : MonoBehaviour {

		public string sortingLayerName;
		public int sortingOrder;
		public bool setOnStart = true;

		void Start() {
			if (setOnStart) {
				Renderer rend = GetComponent<Renderer>();
				rend.sortingLayerName = sortingLayerName;
				rend.sortingOrder = sortingOrder;
			}
		}

		/// <summary>
		/// Applies immediately regardless of setOnStart.
		/// </summary>
		public void SetSortingLayer(string _layerName, int _sortingOrder) {
			Renderer rend = GetComponent<Renderer>();
			rend.sortingLayerName = _layerName;
			rend.sortingOrder = _sortingOrder;
		}
	}
}
