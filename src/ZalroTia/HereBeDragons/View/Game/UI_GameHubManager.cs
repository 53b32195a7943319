/*
 * Builds the hub map for one campaign: a pooled button for each non-interlude scenario reached so
 * far, placed on the given waypoints, a road drawn through them, and the captain figure at the
 * current scenario. Initialize places the buttons, marks the last one current and draws the road
 * with a looping sound. When the road finishes, either the caller's callback runs or the captain
 * is set up at the current point; callers can also do that later through SetupCurrentPoint. Button
 * clicks are forwarded through OnScenarioSelected.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
  public class UI_GameHubManager : MonoBehaviour
  {
    [Inject] private CampaignManager _campaignManager;
    [Inject] private HBDResourceManager _hbdResourceManager;
    [Inject] private HBDAudioManager _hbdAudioManager;
    [Inject] private UI_GameHubButtonFactory _uiHubButtonFactory;

    public Transform HubButtonsParent;
    public UI_MateSkeletonAnimation UIMateSkeletonAnimation;
    private List<UI_GameHubButton> _hubButtons = new List<UI_GameHubButton>();
    public Road _route;
    /// <summary>
    /// Maps a scenario's index in the full scenario list, interludes included, to its button index
    /// in _hubButtons.
    /// </summary>
    private Dictionary<int, int> _scenarioIndexToHubButton = new Dictionary<int, int>();
    private ScenarioData _lastScenarioData;
    private int _lastScenarioNumber;
    private global::System.Action _onRouteCompleted;
    /// <summary>
    /// Handle of the looping road sound; -1 until one is started.
    /// </summary>
    private int _roadSoundIndex = -1;
    public global::System.Action<string, string> OnScenarioSelected;

    public void Initialize(CampaignData campaignData, List<Vector3> wayPoints, global::System.Action newOnRouteCompleted = null)
    {
      _onRouteCompleted = newOnRouteCompleted;
      var route = new List<UnityEngine.Vector2>();
      UI_GameHubButton hubButton = null;
      var activeButtonCount = 0;
      int scenarioCount = campaignData.ScenarioDatas.Count;
      string progressCampaignId = _campaignManager.CampaignProgressId;
      if (progressCampaignId == campaignData.Id)
      {
        var progressCampaign = _campaignManager.AllCampaigns.Find(x => x.Id == progressCampaignId);
        string progressScenarioId = _campaignManager.ScenarioProgressId;
        var index = progressCampaign.ScenarioDatas.FindIndex(x => x.Id == progressScenarioId);
        // For the campaign in progress, only scenarios up to and including the progress scenario
        // get buttons; e.g. progress at index 3 gives 4 entries to scan. A missing id gives 0, and
        // no buttons are placed.
        scenarioCount = index + 1;
      }

      for (var i = 0; i < scenarioCount; i++)
      {
        var scenarioData = campaignData.ScenarioDatas[i];
        
        if (scenarioData == null)
        {
          Debug.LogError("Campaign id: " + campaignData.Id + ". Missing one of scenario (probably mispelling in ID)");
          continue;
        }

        if (scenarioData.ScenarioType == ScenarioType.Interludium)
          continue;

        // Reuses a pooled button if one is left; otherwise it creates one and subscribes to its
        // click once, at creation.
        if (_hubButtons.Count > activeButtonCount)
        {
          hubButton = _hubButtons[activeButtonCount];
          hubButton.Reset();
          _scenarioIndexToHubButton[i] = activeButtonCount;
        }
        else
        {
          GameObject button = _uiHubButtonFactory.Create(HubButtonsParent);
          
          hubButton = button.GetComponent<UI_GameHubButton>();
          hubButton.OnScenarioChosen += OnScenarioChosen;
          _hubButtons.Add(hubButton);
          _scenarioIndexToHubButton[i] = _hubButtons.Count - 1;
        }

        // Waypoints are indexed by placed button, not by scenario, so the list needs one entry for
        // each non-interlude scenario shown.
        hubButton.transform.position = wayPoints[activeButtonCount];
        hubButton.Show();
        hubButton.SetCompletedState();
        route.Add(new UnityEngine.Vector2(wayPoints[activeButtonCount].x, wayPoints[activeButtonCount].y));
        hubButton.RefreshView(campaignData.Id, scenarioData.Id);

        // The last reached non-interlude scenario is the current one; its button is marked after
        // the loop.
        _lastScenarioData = scenarioData;
        _lastScenarioNumber = i;
        activeButtonCount++;
      }

      // Only the last placed button becomes current; all earlier ones stay completed.
      if (hubButton != null)
        hubButton.SetCurrentState();

      for (var i = activeButtonCount; i < _hubButtons.Count; i ++)
      {
        _hubButtons[i].Hide();
      }

      _route.Initialize();
      _route.AddPoints(route.ToArray());
      _route.DrawRoadAndAnimateLastPoint(OnRouteCompleted);
      // With fewer than two points, completion is triggered here and no road sound starts.
      if (route.Count < 2)
      {
        OnRouteCompleted();
      }
      else
      {
        _roadSoundIndex = _hbdAudioManager.PlaySound(SoundAssetID.RoadDraw, true, 0);
      }
    }

    public void ChangeCaptainVisibility(bool isVisible)
    {
      UIMateSkeletonAnimation.gameObject.SetActive(isVisible);
    }

    public void Clear()
    {
      // SetupCurrentPoint may have parented the captain to a button, so it is moved back first to
      // survive the destruction of the buttons.
      UIMateSkeletonAnimation.transform.SetParent(gameObject.transform);
      ChangeCaptainVisibility(false);

      for (var i = 0; i < _hubButtons.Count; i ++)
      {
        ObjectUtils.SafeDestroy(_hubButtons[i].gameObject);
      }
      _hubButtons.Clear();
      _scenarioIndexToHubButton.Clear();
      _route.Initialize();
    }

    private void OnRouteCompleted()
    {
      _hbdAudioManager.StopSound(_roadSoundIndex);
      if (_onRouteCompleted != null)
      {
        _onRouteCompleted();
      }
      else
      {
        // Without a caller callback, the captain is placed straight away.
        SetupCurrentPoint(_lastScenarioData, _lastScenarioNumber);
      }
    }

    public void SetupCurrentPoint()
    {
      SetupCurrentPoint(_lastScenarioData, _lastScenarioNumber);
    }

    public void SetupCurrentPoint(ScenarioData scenarioData, int scenarioIndex)
    {
      // scenarioIndex must be a full-list index that got a button in Initialize, such as
      // _lastScenarioNumber.
      var currentButton = _hubButtons[_scenarioIndexToHubButton[scenarioIndex]];
      // A scenario without captain data hides both its button and the captain.
      if (scenarioData.CaptainData == null)
      {
        currentButton.Hide();
        ChangeCaptainVisibility(false);
        return;
      }

      ChangeCaptainVisibility(true);
      UIMateSkeletonAnimation.RefreshView(scenarioData.CaptainData.CharacterAppearance, scenarioData.CaptainData.Character, scenarioData.CaptainData.CharacterPresetType);
      UIMateSkeletonAnimation.TalkHeadHbdAnimation.PlayAnimation(Data.Animation.AnimationType.Idle, UIMateSkeletonAnimation.SkeletonAnimation);
      EventSystem.current.SetSelectedGameObject(currentButton.gameObject);
      UIMateSkeletonAnimation.transform.position = currentButton.CaptainPosition.position;
      // Parenting to the button keeps the captain on it from then on; Clear undoes this.
      UIMateSkeletonAnimation.transform.SetParent(currentButton.transform);
    }

    private void OnScenarioChosen(string campaignId, string scenarioId)
    {
      if (OnScenarioSelected != null)
      {
        OnScenarioSelected(campaignId, scenarioId);
      }
    }
  }
}
