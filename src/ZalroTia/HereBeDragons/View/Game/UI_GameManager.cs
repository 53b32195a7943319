/*
 * Toggles cutscene mode on the game screen. StartCutsceneEffect hides the map name and menu
 * buttons, shows the skip button, slides the menu container down and tweens the camera letterbox
 * in; StopCutsceneEffect reverses each step with the same timings. Initialize must run first,
 * because it caches the letterbox component and the container's start position and sets the
 * localized labels.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.Utils;
using ZalroTia.Utils;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
  public class UI_GameManager : MonoBehaviour
  {
    [Inject] private ProCamera2D _proCamera2D;
    [Inject] private HBDLocaleManager _hbdLocaleManager;
    [Inject] protected CampaignManager _campaignManager;

    [SerializeField] private RectTransform _menuButtonContainer;
    [SerializeField] private GenericButton _explorationMapButton;
    [SerializeField] private GenericButton _monsterGuideButton;
    [SerializeField] private GenericButton _campaignPrologButton;
    [SerializeField] private GenericButton _skipGameCutsceneButton;

    [SerializeField] private TextMeshProUGUI _worldLabel;
    [SerializeField] private TextMeshProUGUI _monsterGuideLabel;
    [SerializeField] private GameObject _mapNameLabel;
    private Vector3 _menuButtonContainerStartPostion;
    /// <summary>
    /// Distance the menu container slides down during a cutscene, in its local units, over 0.5
    /// seconds.
    /// </summary>
    private const float MenuButtonCutsceneOffset = 41f;
    
    private ProCamera2DLetterbox _proCamera2DLetterbox;
    /// <summary>
    /// Letterbox amount tweened to over CutSceneLetterboxDuration seconds when a cutscene starts;
    /// the hide amount returns it to zero.
    /// </summary>
    private const float CutSceneLetterboxShowAmount = 0.075f;
    private const float CutSceneLetterboxHideAmount = 0;
    private const float CutSceneLetterboxDuration = 1;

    public void Initialize()
    {
      _proCamera2DLetterbox = _proCamera2D.GetComponent<ProCamera2DLetterbox>();
      _menuButtonContainerStartPostion = _menuButtonContainer.localPosition;
      _worldLabel.text = _hbdLocaleManager.GetString("STR_WorldMapButtonLabel");
      _monsterGuideLabel.text = _hbdLocaleManager.GetString("STR_MonsterGuideMenuTitle");
    }

    public void StartCutsceneEffect()
    {
      _mapNameLabel.SetActive(false);
      _explorationMapButton.Hide();
      _monsterGuideButton.Hide();
      _campaignPrologButton.Hide();
      _skipGameCutsceneButton.Show();

      LeanTween.moveLocal(_menuButtonContainer.gameObject, new Vector3(_menuButtonContainerStartPostion.x, _menuButtonContainerStartPostion.y - MenuButtonCutsceneOffset, _menuButtonContainerStartPostion.z), 0.5f);
      _proCamera2DLetterbox.TweenTo(CutSceneLetterboxShowAmount, CutSceneLetterboxDuration);
    }

    public void StopCutsceneEffect()
    {
      _mapNameLabel.SetActive(true);
      _explorationMapButton.Show();
      _monsterGuideButton.Show();
      _campaignPrologButton.Show();
      _skipGameCutsceneButton.Hide();

      _proCamera2DLetterbox.TweenTo(CutSceneLetterboxHideAmount, CutSceneLetterboxDuration);
      LeanTween.moveLocal(_menuButtonContainer.gameObject, _menuButtonContainerStartPostion, 0.5f);
    }

    public void RemoveCutsceneEffect()
    {
      // Snaps position and letterbox back at once, using a zero-length tween; button and label
      // visibility are left as they are.
      _menuButtonContainer.localPosition = _menuButtonContainerStartPostion;
      _proCamera2DLetterbox.TweenTo(CutSceneLetterboxHideAmount, 0);
    }
  }
}
