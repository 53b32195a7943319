/*
 * Base for hub scenario buttons: it wires the GenericButton click in Awake and removes it in
 * OnDestroy. Each click raises OnScenarioChosen with the campaign and scenario ids stored by
 * RefreshView. Show and Hide toggle only the renderer object, leaving this component active.
 */
using ZalroTia.HereBeDragons.View.Utils;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Game
{
  public abstract class UI_HubButton : MonoBehaviour
  {
    [SerializeField] protected GenericButton _button;
    [SerializeField] private GameObject _renderer;

    public global::System.Action<string, string> OnScenarioChosen;
    
    private string _campaignId;
    private string _scenarioId;

    private void Awake()
    {
      _button.SetButtonClickListener(OnClick);
    }

    private void OnDestroy()
    {
      _button.UnsetButtonClickListener(OnClick);
    }

    public void RefreshView(string campaignId, string scenarioId)
    {
      _campaignId = campaignId;
      _scenarioId = scenarioId;
    }

    public void Show()
    {
      _renderer.SetActive(true);
    }

    public void Hide()
    {
      _renderer.SetActive(false);
    }

    public void OnClick()
    {
      if (OnScenarioChosen != null)
      {
        OnScenarioChosen(_campaignId, _scenarioId);
      }
    }
  }
}
