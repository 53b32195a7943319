/*
 * Drives the campaign header. It shows the localized map name and campaign name, lays out one
 * stamp per non-interlude scenario, and plays two Spine-driven animations. In the text reveal, a
 * stamp animation hops along the main text two characters at a time: each "display" event unhides
 * two more letters, and each completion moves it to the next pair. In the progress animation, one
 * stamp changes from the not-completed sprite to the completed sprite, with a sound. Initialize
 * must run before RefreshView with a callback, because DisplayStamps picks the stamp that
 * RefreshView animates; both animations end by invoking the stored callback.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.Utils;
using Spine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
  public class UI_GameHeaderView : MonoBehaviour
  {
    [Inject] private HBDLocaleManager _hbdLocaleManager;
    [Inject] private HBDAudioManager _hbdAudioManager;
    [Inject] private CampaignManager _campaignManager;

    [SerializeField] private Sprite _notCompletedStampImage;
    [SerializeField] private Sprite _completedStampImage;
    [SerializeField] private GameObject _stampPrefab;

    public TMP_Text MainText;
    public Transform Renderer;
    public Spine.Unity.SkeletonGraphic StampAnimation;
    public RectTransform StampsParent;

    private int _characterCount;
    private int _characterIndex;
    private List<Image> _stamps = new List<Image>();
    private HBDAnimation _stampHBDAnimation;
    private Transform _mainTextTransform;
    /// <summary>
    /// Index in _stamps of the stamp to animate as newly completed; -1 means none, and it goes back
    /// to -1 once that animation completes.
    /// </summary>
    private int _lastPassedStampIndex = -1;
    private global::System.Action _onShowAnimationCompleted;
    private CampaignData _campaignData;
    private string _secondaryTextId;

    [SerializeField] private TMP_Text _mapNameText;

    /// <summary>
    /// Number of characters unhidden per animation event, and also skipped per step of the text
    /// reveal.
    /// </summary>
    private int LettersCountPerStamp = 2;
    private const string SingleAnimationEventName = "display";

    void Awake()
    {
      _stampHBDAnimation = StampAnimation.GetComponent<HBDAnimation>();
      _mainTextTransform = MainText.GetComponent<Transform>();
    }

    public void Show()
    {
      Renderer.gameObject.SetActive(true);
    }

    public void Hide()
    {
      Renderer.gameObject.SetActive(false);
    }

    public void RefreshView(CampaignData newCampaignData, global::System.Action newOnShowAnimationCompleted = null)
    {
      _campaignData = newCampaignData;
      _onShowAnimationCompleted = newOnShowAnimationCompleted;
      RefreshLabels();
      // Without a callback only the labels refresh; the stamp animation plays only when a caller
      // waits for it.
      if (_onShowAnimationCompleted != null)
      {
        PlayStampsAnimation();
      }
    }

    public void DisplayMainTextAnimation(CampaignData newCampaignData, global::System.Action newOnShowAnimationCompleted = null)
    {
      _campaignData = newCampaignData;
      _onShowAnimationCompleted = newOnShowAnimationCompleted;
      StampAnimation.gameObject.SetActive(true);
      _characterIndex = 0;
      // The reveal starts with all text hidden; each animation event adds LettersCountPerStamp
      // visible characters.
      MainText.maxVisibleCharacters = 0;
      RefreshLabels();
      // Rebuilds textInfo now so that PlaySingleMainAnimation can read the character bounds of the
      // new text in this frame.
      MainText.ForceMeshUpdate();
      PlaySingleMainAnimation(_characterIndex);
    }

    public void RefreshLabels()
    {
      _mapNameText.text = _hbdLocaleManager.GetString(_campaignData.MapName);
      MainText.text = _hbdLocaleManager.GetString(_campaignData.Name);
      // The reveal ends when the step index reaches this string length; e.g. length 5 plays stamps
      // at characters 0, 2 and 4 and stops at 6.
      _characterCount = MainText.text.Length;
    }

    private void PlaySingleMainAnimation(int currentCharacter)
    {
      if (currentCharacter >= _characterCount)
      {
        StampAnimation.gameObject.SetActive(false);
        if (_onShowAnimationCompleted != null)
        {
          _onShowAnimationCompleted();
        }
        return;
      }

      var charInfo = MainText.textInfo.characterInfo[currentCharacter];
      var topRight = _mainTextTransform.TransformPoint(charInfo.topRight);
      var bottomLeft = _mainTextTransform.TransformPoint(charInfo.bottomLeft);
      // Centre of the character's box in world space, with z taken from the top-right corner.
      var localPosition = new Vector3(bottomLeft.x + (topRight.x - bottomLeft.x) / 2, bottomLeft.y + (topRight.y - bottomLeft.y) / 2, topRight.z);
      StampAnimation.transform.position = localPosition;

      _stampHBDAnimation.PlayAnimation(AnimationType.Idle, StampAnimation, OnSingleMainAnimatioCompleted, 0, OnSingleAnimationEvent, -1);
    }

    private void OnSingleMainAnimatioCompleted(int animationId)
    {
      _characterIndex += LettersCountPerStamp;
      PlaySingleMainAnimation(_characterIndex);
    }

    private void OnSingleAnimationEvent(int animationId, Spine.Event e)
    {
      // A null event, or one named "display", reveals letters; other named events are ignored.
      if (e != null && e.Data.Name != SingleAnimationEventName)
        return;

      MainText.maxVisibleCharacters += LettersCountPerStamp;
    }

    public void Initialize(CampaignData newCampaignData)
    {
      _campaignData = newCampaignData;
      RefreshLabels();
      DisplayStamps();
    }

    private int GetLastPassedScenarioIndex()
    {
      // Default for a campaign other than the one in progress: the number of non-interlude
      // scenarios.
      var scenarioCount = _campaignData.ScenarioDatas.FindAll(x => x.ScenarioType != ScenarioType.Interludium).Count;
      string progressCampaignId = _campaignManager.CampaignProgressId;
      if (progressCampaignId == _campaignData.Id)
      {
        var progressCampaign = _campaignManager.AllCampaigns.Find(x => x.Id == progressCampaignId);
        string progressScenarioId = _campaignManager.ScenarioProgressId;
        var index = progressCampaign.ScenarioDatas.FindIndex(x => x.Id == progressScenarioId);
        // The index is into the full list, interludes included. E.g. scenarios A, B, interlude, C
        // with progress at C give index 3; the entry before is the interlude, so the result is 2.
        // A missing progress id gives FindIndex -1, and so a result of -1.
        if (index - 1 >= 0)
        {
          var scenarioData = progressCampaign.ScenarioDatas[index - 1];
          if (scenarioData.ScenarioType == ScenarioType.Interludium)
          {
            index--;
          }
        }
        scenarioCount = index;
      }
      return scenarioCount;
    }

    private void PlayStampsAnimation()
    {
      var stampIndex = _lastPassedStampIndex;
      if (stampIndex >= 0)
      {
        StampAnimation.gameObject.SetActive(true);
        // Parenting to the stamp and zeroing the local position puts the animation on the stamp;
        // reparenting to Renderer then keeps that world position.
        StampAnimation.transform.SetParent(_stamps[stampIndex].transform);
        StampAnimation.transform.localPosition = Vector3.zero;
        StampAnimation.transform.SetParent(Renderer);
        _stampHBDAnimation.PlayAnimation(AnimationType.Idle, StampAnimation, OnStampAnimationCompleted, 0, OnStampAnimationEvent, -1);
      }
      else
      {
        // There is no stamp to animate, so the callback runs at once.
        if (_onShowAnimationCompleted != null)
        {
          _onShowAnimationCompleted();
        }
      }
    }

    private void DisplayStamps()
    {
      var lastPassedScenarioIndex = GetLastPassedScenarioIndex();
      var currentStampsCount = 0;
      for (var i = 0; i < _campaignData.ScenarioDatas.Count; i ++)
      {
        var scenarioData = _campaignData.ScenarioDatas[i];
        if (scenarioData.ScenarioType == ScenarioType.Interludium)
          continue;
        
        // The scenario just before lastPassedScenarioIndex gets the animated stamp. In the A, B,
        // interlude, C example the result 2 selects B, stamp 1: A shows completed, and B and C
        // show not completed until B's animation swaps its sprite.
        if (i == lastPassedScenarioIndex - 1)
        {
          _lastPassedStampIndex = currentStampsCount;
        }

        Sprite stampSprite = _completedStampImage;
        if (i >= lastPassedScenarioIndex - 1)
        {
          stampSprite = _notCompletedStampImage;
        }

        // Stamp images are pooled: new ones are instantiated only when the list is short, and
        // surplus ones are hidden below.
        if (currentStampsCount >= _stamps.Count)
        {
          var stampButton = Instantiate(_stampPrefab, Vector3.zero, Quaternion.identity, StampsParent);
          _stamps.Add(stampButton.GetComponent<Image>());
        }
        _stamps[currentStampsCount].gameObject.SetActive(true);
        _stamps[currentStampsCount].sprite = stampSprite;
        currentStampsCount++;
      }

      if (_stamps.Count > currentStampsCount)
      {
        for (var i = currentStampsCount; i < _stamps.Count; i ++)
        {
          _stamps[i].gameObject.SetActive(false);
        }
      }
    }

    private void OnStampAnimationCompleted(int animationId)
    {
      StampAnimation.gameObject.SetActive(false);
      // Cleared so a later RefreshView does not stamp the same stamp again unless DisplayStamps
      // sets it anew.
      _lastPassedStampIndex = -1;
      if (_onShowAnimationCompleted != null)
      {
        _onShowAnimationCompleted();
      }
    }

    private void OnStampAnimationEvent(int animationId, Spine.Event e)
    {
      if (e != null && e.Data.Name != SingleAnimationEventName)
        return;
      
      var stampIndex = _lastPassedStampIndex;
      // Relies on _lastPassedStampIndex still holding the index used in PlayStampsAnimation.
      var image = _stamps[stampIndex];
      image.sprite = _completedStampImage;
      _hbdAudioManager.PlaySound(SoundAssetID.Stamp, false, 0);
    }
  }
}
