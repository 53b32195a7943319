/*
 * Map buttons for scenarios on the game hub, created through the Zenject factory declared here. A
 * button is either completed, with the visited sprite and the font colour, or current, with the
 * unvisited sprite, the current-scenario colour and a looping scale pulse. Hovering pauses the
 * pulse and holds the button enlarged with a brighter colour. Leaving restores scale and colour,
 * and resumes the pulse if hovering paused it.
 */
using System.Collections;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.System.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
  public class UI_GameHubButtonFactory : Zenject.GameObjectFactory { }

  public class UI_GameHubButton : UI_HubButton, IPointerEnterHandler, IPointerExitHandler
  {
    [Inject] private HBDResourceManager _hbdResourceManager;

    [SerializeField] private float _flashingTime = 0.3f;
    [SerializeField] private Image _buttonImage;
    public Transform CaptainPosition;

    private LTDescr _buttonAnimation;
    private IEnumerator _flashCoroutine;
    private bool _isFlashing;
    private bool _isPauseFlashing;
    private bool _isCurrentState;
    private Color _currentHighlightColor;
    private Color _normalHighlightColor;

    public void Start()
    {
      float Hue;
      float Sat;
      float Val;
      // The highlight colours are the base colours with HSV value raised by 0.2, computed once
      // here, so the resource colours must be available by Start.
      Color color = _hbdResourceManager.GetColor(HBDColorID.CurrentScenario);
      Color.RGBToHSV(color, out Hue, out Sat, out Val);
      Val += 0.2f;
      _currentHighlightColor = Color.HSVToRGB(Hue, Sat, Val);
      color = _hbdResourceManager.GetColor(HBDColorID.Font);
      Color.RGBToHSV(color, out Hue, out Sat, out Val);
      Val += 0.2f;
      _normalHighlightColor = Color.HSVToRGB(Hue, Sat, Val);
    }

    public void Reset()
    {
      StopFlashing();
    }

    public void SetCurrentState()
    {
      _isCurrentState = true;
      _buttonImage.sprite = _hbdResourceManager.UISprite(HBDSpriteID.DestinationUnvisited);
      SetColor(false);
      StartFlashing();
    }

    public void SetCompletedState()
    {
      _isCurrentState = false;
      _buttonImage.sprite = _hbdResourceManager.UISprite(HBDSpriteID.DestinationVisited);
      SetColor(false);
    }

    private void StartFlashing()
    {
      _isFlashing = true;
      AnimateCurrentButton();
    }

    private void StopFlashing()
    {
      // Does nothing unless a pulse is running; otherwise it cancels the tween and puts the scale
      // back to 1 so the button is not left mid-pulse.
      if (!_isFlashing || _buttonAnimation == null)
        return;
      
      LeanTween.cancel(_buttonAnimation.id);
      _button.transform.localScale = Vector3.one;
      _isFlashing = false;
    }

    private void AnimateCurrentButton()
    {
      // Scales between 1 and 1.4 and back, each half taking _flashingTime seconds, until
      // cancelled.
      _buttonAnimation = LeanTween.scale(_button.gameObject, new Vector3(1.4f, 1.4f, 1.4f), _flashingTime).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
    }

    private IEnumerator FlashCoroutine(Image image)
    {
      while (true)
      {
        image.color = new Color32(255, 255, 255, 255);
        yield return new WaitForSeconds(_flashingTime);
        image.color = new Color32(255, 255, 255, 0);
        yield return new WaitForSeconds(_flashingTime);
      }
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
      if (_isFlashing)
      {
        // Remembered so that OnPointerExit restarts the pulse only if hovering stopped it.
        _isPauseFlashing = true;
        StopFlashing();
      }
      _button.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
      SetColor(true);
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
      _button.transform.localScale = Vector3.one;
      SetColor(false);
      if (_isPauseFlashing)
      {
        _isPauseFlashing = false;
        StartFlashing();
      }
    }

    private void SetColor(bool isHighlighted)
    {
      // _isCurrentState picks the colour pair, which is why SetCurrentState and SetCompletedState
      // set it before calling here.
      if (_isCurrentState)
      {
        _buttonImage.color = isHighlighted ? _currentHighlightColor : _hbdResourceManager.GetColor(HBDColorID.CurrentScenario);
      }
      else
      {
        _buttonImage.color = isHighlighted ? _normalHighlightColor : _hbdResourceManager.GetColor(HBDColorID.Font);
      }
    }
  }
}
