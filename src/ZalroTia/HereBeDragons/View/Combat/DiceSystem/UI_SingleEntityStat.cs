/*
 * Shows one numeric stat as a Unity UI element, with an icon, a value background and a highlight
 * object. SetValue writes the number as text. AnimateStatsContainer starts or stops an endless
 * pulse on the container and turns the highlight on or off with it. SetLayoutToActive and
 * SetLayoutToInactive only set a flag, so the colors and sprite change only when SetLayout runs
 * after them and reads that flag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_SingleEntityStat : MonoBehaviour
    {
        [Inject] private HBDResourceManager _hbdResourceManager;

        [SerializeField] private TextMeshProUGUI _value;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _valueBackground;
        [SerializeField] private RectTransform _container;
        [SerializeField] private GameObject _highlight;

        /// <summary>
        /// Serialized, so the inspector value can override this true default; SetLayout checks it
        /// before it looks at isStatModified.
        /// </summary>
        [SerializeField] private bool _isActive = true;

        public RectTransform Container => _container;

        public void AnimateStatsContainer(bool isAnimating)
        {
            if (isAnimating)
            {
                // Grows to 1.3 times size over one second, then shrinks back, and repeats until
                // LeanTween.cancel is called (-1 means no repeat limit).
                LeanTween.scale(_container, new Vector3(1.3f, 1.3f, 1.3f), 1f).setEase(LeanTweenType.pingPong).setRepeat(-1).setLoopPingPong();
                _highlight.SetActive(true);
            }
            else
            {
                _highlight.SetActive(false);
                // Cancelling leaves the container at whatever scale the tween had reached, so the
                // next line resets it to 1.
                LeanTween.cancel(_container);
                _container.localScale = Vector3.one;
            }
        }

        public void SetValue(int value)
        {
            _value.text = value.ToString();
        }

        public void SetLayoutToActive()
        {
            _isActive = true;
        }

        public void SetLayoutToInactive()
        {
            _isActive = false;
        }

        public void SetLayout(bool isStatModified)
        {
            Color valueBackgroundColor;
            Color otherColor;
            Sprite backgroundSprite;

            // Inactive wins over modified: an inactive stat gets the inactive color on both the
            // background and the icon, plus the plain value sprite, even when isStatModified is
            // true.
            if (_isActive == false)
            {
                valueBackgroundColor = _hbdResourceManager.GetColor(HBDColorID.StatsInactive);
                otherColor = _hbdResourceManager.GetColor(HBDColorID.StatsInactive);
                backgroundSprite = _hbdResourceManager.UISprite(HBDSpriteID.StatsValueBackground);
            }
            else if (isStatModified == true)
            {
                valueBackgroundColor = _hbdResourceManager.GetColor(HBDColorID.StatsModifier);
                otherColor = _hbdResourceManager.GetColor(HBDColorID.Font);
                backgroundSprite = _hbdResourceManager.UISprite(HBDSpriteID.StatsModifierBackground);
            }
            else
            {
                // An active stat that is not modified uses the font color for both the background
                // and the icon.
                valueBackgroundColor = _hbdResourceManager.GetColor(HBDColorID.Font);
                otherColor = _hbdResourceManager.GetColor(HBDColorID.Font);
                backgroundSprite = _hbdResourceManager.UISprite(HBDSpriteID.StatsValueBackground);
            }

            _valueBackground.sprite = backgroundSprite;
            _valueBackground.color = valueBackgroundColor;
            _icon.color = otherColor;
        }
    }
}
