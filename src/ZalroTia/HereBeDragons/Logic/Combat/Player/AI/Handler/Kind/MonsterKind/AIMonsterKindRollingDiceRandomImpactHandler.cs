/*
 * Plays a single random-impact roll for the AI monster kind and reports its value. Activate
 * overrides the dice icon types and subscribes OnRollingEnd, and Deactivate undoes both.
 * ProcessRequest pauses the dispatcher, shows a rolling message and rolls. OnRollingEnd records
 * the first die's value, marks the matching conditions and slides that die below the actions
 * panel; a grow animation and then a coroutine follow. The coroutine sets the outcome text for
 * environment kinds, waits two seconds before sending the response and unpausing, and destroys the
 * die a second later.
 */
using System.Collections;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Combat.Player.AI.Handler.Kind.MonsterKind
{
  public class AIMonsterKindRollingDiceRandomImpactHandler : CombatHandler
  {
    [Inject]
    private DiceRollingManager _diceRollingManager;

    [Inject]
    private UI_CombatManager _uiCombatManager;

    [Inject]
    private HBDLocaleManager _hbdLocaleManager;

    [Inject]
    private TweenAnimationsUtils _tweenAnimationsUtils;

    [Inject]
    private CombatFsm _combatFsm;

    /// <summary>
    /// Static, so the die in flight is shared by all instances; it holds the die from OnRollingEnd
    /// until the coroutine destroys it.
    /// </summary>
    private static UI_DiceController _diceController;

    public override bool CanHandleRequest(BaseRequest request)
    {
      return request.GetType() == typeof(RollingDiceRandomImpactRequest);
    }

    protected RollingDiceRandomImpactRequest RollingDiceRandomImpactRequest() => Request as RollingDiceRandomImpactRequest;

    public override void Activate()
    {
      _diceRollingManager.OverrideDiceValueIconTypes = RollingDiceRandomImpactRequest().DiceValueIconTypes;
      // Removed again in Deactivate, which keeps the subscription tied to activation.
      _diceRollingManager.onRollingEnd += OnRollingEnd;
    }

    public override void Deactivate()
    {
      _diceRollingManager.OverrideDiceValueIconTypes = null;
      _diceRollingManager.onRollingEnd -= OnRollingEnd;
    }

    public override void ProcessRequest()
    {
      _fsmDispatcher.Pause();
      _uiCombatManager.SetActionTemporarySpecialDescriptionForEntityActions(RollingDiceRandomImpactRequest().KindOwner, RollingDiceRandomImpactRequest().OwnerEntityId, _hbdLocaleManager.GetString("STR_RollingDiceByEntityAction"));
      _diceRollingManager.Roll(RollingDiceRandomImpactRequest().CountDiceToRoll);
    }

    private void OnRollingEnd(List<UI_DiceController> diceControllers)
    {
      // Only the first die is read, whatever CountDiceToRoll asked for.
      _diceController = _diceRollingManager.DiceControllers[0];

      RollingDiceRandomImpactRequest().DiceResults.Add(_diceController.DiceValue);
      _uiCombatManager.SetActionTemporarySpecialDescriptionForEntityActions(RollingDiceRandomImpactRequest().KindOwner, RollingDiceRandomImpactRequest().OwnerEntityId, _hbdLocaleManager.GetString("STR_EntityChooseEffect"));
      // Conditions and bonuses matching the rolled value are marked on the entity's actions.
      _uiCombatManager.SetActiveConditionsAndBonusesForAction(RollingDiceRandomImpactRequest().KindOwner, RollingDiceRandomImpactRequest().OwnerEntityId, _diceController.DiceValue);

      Vector3 slideDiceTransformPosition = _uiCombatManager.GetCombatActionsParent(RollingDiceRandomImpactRequest().KindOwner).position;
      // The die slides to one world unit below the actions parent.
      slideDiceTransformPosition.y--;

      _diceController.MoveDie(slideDiceTransformPosition, OnDiceMovementCompleted);
    }

    private void OnDiceMovementCompleted(UI_DiceController dice)
    {
      _tweenAnimationsUtils.AnimateGrow(_diceController.gameObject, 2.0f, OnDiceAnimationCompleted);
    }

    private void OnDiceAnimationCompleted(GameObject diceGo)
    {
      StartCoroutine(UnpauseFsmAndDestroyDice());
    }

    private IEnumerator UnpauseFsmAndDestroyDice()
    {
      KindID kindId = RollingDiceRandomImpactRequest().KindOwner;
      KindData kindData = _combatFsm.CombatData.KindDataForID(kindId);
      // Only environment kinds get an outcome message; other kinds keep the choose-effect text set
      // in OnRollingEnd.
      if (kindData is EnvironmentKindData environmentKindData)
      {
        if (environmentKindData.IsOffering())
        {
          _uiCombatManager.SetActionTemporarySpecialDescriptionForEntityActions(RollingDiceRandomImpactRequest().KindOwner, RollingDiceRandomImpactRequest().OwnerEntityId, _hbdLocaleManager.GetString("STR_EntityProcessEffect_Offering"));
        }
        else
        {
          // DiceResults[0] is the value added in OnRollingEnd. Whether any effect's condition
          // matches it decides between the process and not-process text.
          int value = RollingDiceRandomImpactRequest().DiceResults[0];
          List<BaseActionEffect> conditionEffects = GetCombatRules().GetActionEffectByConditionValue(GetCombatData().KindDataForID(RollingDiceRandomImpactRequest().KindOwner).CombatEntityForId(RollingDiceRandomImpactRequest().OwnerEntityId), value,
                                                                                                      new ActionCoordinate(), GetCombatData());
          if (conditionEffects != null && conditionEffects.Count > 0)
          {
            // The localization key ends with the entity's Type, so each type needs its own
            // STR_EntityProcessEffect_ and STR_EntityNotProcessEffect_ string.
            _uiCombatManager.SetActionTemporarySpecialDescriptionForEntityActions(RollingDiceRandomImpactRequest().KindOwner, RollingDiceRandomImpactRequest().OwnerEntityId,
                                                                                  _hbdLocaleManager.GetString($"STR_EntityProcessEffect_{kindData.CombatEntityForId(RollingDiceRandomImpactRequest().OwnerEntityId).Type}"));
          }
          else
          {
            _uiCombatManager.SetActionTemporarySpecialDescriptionForEntityActions(RollingDiceRandomImpactRequest().KindOwner, RollingDiceRandomImpactRequest().OwnerEntityId,
                                                                                  _hbdLocaleManager.GetString($"STR_EntityNotProcessEffect_{kindData.CombatEntityForId(RollingDiceRandomImpactRequest().OwnerEntityId).Type}"));
          }
        }
      }
      

      // The two-second wait lets the outcome text show before the combat flow goes on; the die
      // stays for one more second after unpausing.
      yield return new WaitForSeconds(2.0f);
      _fsmDispatcher.SendRequestResponse();
      _fsmDispatcher.Unpause();

      yield return new WaitForSeconds(1.0f);
      _diceRollingManager.DestroyDice(_diceController.gameObject);
    }
  }
}
