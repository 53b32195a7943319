// Stand-in for the Unity engine (UnityEngine.UI): the graphics — Graphic, MaskableGraphic, Image, RawImage, Text —
// holding the sprite, colour and text set on them; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private Material m_Material;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		// With none set, a blank material stands for the engine's default UI material.
		public virtual Material material
		{
			get { return m_Material ?? (m_Material = new Material()); }
			set { m_Material = value; }
		}

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		// Nothing is drawn, so there is no rendered alpha to fade.
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private bool m_PreserveAspect;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set { m_PreserveAspect = value; }
		}
	}

	public class RawImage : MaskableGraphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}
}
