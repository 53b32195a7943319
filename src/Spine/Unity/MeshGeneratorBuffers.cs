/*
 * A struct of vertex, UV and color arrays plus a count and generator, handed by value to
 * MeshGeneratorDelegate callbacks.
 */
using UnityEngine;

namespace Spine.Unity {
	public struct MeshGeneratorBuffers {
		public int vertexCount;
		public Vector3[] vertexBuffer;
		public Vector2[] uvBuffer;
		public Color32[] colorBuffer;		
		public MeshGenerator meshGenerator;
	}

	public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);
}
