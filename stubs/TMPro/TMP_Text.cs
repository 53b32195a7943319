// Stand-in for TextMesh Pro (TMPro): TMP_Text and TextMeshProUGUI holding text and style; textInfo counts the
// characters left once rich-text tags are taken out and lays them on one line, fontSize/2 wide each.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		Left = 257,
		Center = 514
	}

	public struct TMP_CharacterInfo
	{
		public char character;
		public Vector3 bottomLeft;
		public Vector3 topRight;
	}

	public class TMP_TextInfo
	{
		public int characterCount;
		public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] protected float m_fontSize = 36f;
		[SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.Left;
		[SerializeField] protected bool m_enableWordWrapping = true;
		[SerializeField] protected int m_maxVisibleCharacters = 99999;
		[System.NonSerialized] private TMP_TextInfo _textInfo;
		[System.NonSerialized] private string _textInfoSource;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public override Color color
		{
			get { return base.color; }
			set { base.color = value; }
		}

		public float fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		public TextAlignmentOptions alignment
		{
			get { return m_textAlignment; }
			set { m_textAlignment = value; }
		}

		public bool enableWordWrapping
		{
			get { return m_enableWordWrapping; }
			set { m_enableWordWrapping = value; }
		}

		public int maxVisibleCharacters
		{
			get { return m_maxVisibleCharacters; }
			set { m_maxVisibleCharacters = value; }
		}

		public TMP_TextInfo textInfo
		{
			get
			{
				if (_textInfo == null || _textInfoSource != m_text)
				{
					ForceMeshUpdate();
				}
				return _textInfo;
			}
		}

		/// <summary>
		/// Both arguments are ignored here. Alignment, word wrapping and maxVisibleCharacters do
		/// not move or hide any character, unlike in TextMesh Pro.
		/// </summary>
		public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
		{
			string visible = StripTags(m_text ?? "");
			float width = m_fontSize / 2f;
			var info = new TMP_TextInfo { characterCount = visible.Length, characterInfo = new TMP_CharacterInfo[visible.Length] };
			for (int i = 0; i < visible.Length; i++)
			{
				info.characterInfo[i] = new TMP_CharacterInfo
				{
					character = visible[i],
					bottomLeft = new Vector3(i * width, 0f, 0f),
					topRight = new Vector3((i + 1) * width, m_fontSize, 0f)
				};
			}
			_textInfo = info;
			_textInfoSource = m_text;
		}

		private static string StripTags(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				// Any text from '<' to the next '>' is dropped, even if it is not a known tag;
				// TextMesh Pro shows unknown tags as plain text.
				int close = s[i] == '<' ? s.IndexOf('>', i) : -1;
				if (close > i)
				{
					i = close;
					continue;
				}
				sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
