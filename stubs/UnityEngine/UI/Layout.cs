// Stand-in for the Unity engine (UnityEngine.UI): layout groups (a horizontal one lays its children out in a row, the
// others lay out nothing), the canvas raycaster.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		public TextAnchor childAlignment
		{
			get { return m_ChildAlignment; }
			set { m_ChildAlignment = value; }
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;

		public float spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}
	}

	// Lays its active children out each frame, left to right from its left edge and padding: each child as wide as its
	// scaled rectangle, the spacing apart; their heights are left as they are.
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public void Update()
		{
			float x = ((RectTransform)transform).rect.xMin + padding.left;
			for (int i = 0; i < transform.childCount; i++)
			{
				if (!(transform.GetChild(i) is RectTransform child) || !child.gameObject.activeSelf)
				{
					continue;
				}
				float width = child.sizeDelta.x * child.localScale.x;
				child.localPosition = new Vector3(x + width * child._pivot.x, child.localPosition.y, child.localPosition.z);
				x += width + spacing;
			}
		}
	}

	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
		[SerializeField] protected int m_ConstraintCount = 2;

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}

		public Vector2 spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}

		public int constraintCount
		{
			get { return m_ConstraintCount; }
			set { m_ConstraintCount = value; }
		}
	}

	// The scene's UI is taken as one overlay canvas (screen pixels are world units): the graphics hit are the live ones
	// whose rectangle holds the pointer, the nearest centre first.
	public class GraphicRaycaster : BaseRaycaster
	{
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			var hits = new List<(float, GameObject)>();
			foreach (GameObject go in EngineLoop.GameObjects)
			{
				Graphic graphic = go.GetComponent<Graphic>();
				if (graphic == null || !graphic.isActiveAndEnabled || !(go.transform is RectTransform rectTransform))
				{
					continue;
				}
				Vector3 scale = rectTransform.lossyScale;
				Rect rect = rectTransform.rect;
				Vector2 local = eventData.position - (Vector2)rectTransform.position;
				if (local.x >= rect.xMin * scale.x && local.x <= rect.xMax * scale.x && local.y >= rect.yMin * scale.y && local.y <= rect.yMax * scale.y)
				{
					hits.Add((local.magnitude, go));
				}
			}
			hits.Sort((a, b) => a.Item1.CompareTo(b.Item1));
			resultAppendList.AddRange(hits.ConvertAll(hit => new RaycastResult { gameObject = hit.Item2 }));
		}
	}
}
