// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): ProCamera2D, the camera rig that keeps its
// targets framed. Each frame it centres the camera on the average position of its live targets (no
// smoothing); with no target it leaves the camera where it is.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	[RequireComponent(typeof(Camera))]
	public class ProCamera2D : MonoBehaviour
	{
		private readonly List<Transform> _cameraTargets = new List<Transform>();

		public Camera GameCamera
		{
			get { return GetComponent<Camera>(); }
		}

		public void AddCameraTarget(Transform targetTransform)
		{
			_cameraTargets.Add(targetTransform);
		}

		/// <summary>Callers only ever pass 0, so targets always go at once.</summary>
		public void RemoveAllCameraTargets(float duration = 0f)
		{
			_cameraTargets.Clear();
		}

		private void Update()
		{
			float x = 0f;
			float y = 0f;
			int count = 0;
			foreach (Transform target in _cameraTargets)
			{
				if (target != null)
				{
					x += target.position.x;
					y += target.position.y;
					count++;
				}
			}
			if (count > 0)
			{
				transform.position = new Vector3(x / count, y / count, transform.position.z);
			}
		}
	}
}
