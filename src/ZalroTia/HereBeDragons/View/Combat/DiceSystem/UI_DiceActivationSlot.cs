/*
 * Dice slot for an activation requirement; Initialize runs the base UI_DiceSlot setup with the
 * owning manager, then shows a label that the combat action view factory builds from the
 * requirement.
 */
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_DiceActivationSlot : UI_DiceSlot
    {
        [Inject] private CombatActionViewFactory _combatActionViewFactory;

        public TextMeshProUGUI Value;
        
        public void Initialize(UI_DiceSlotsManager newDiceSlotsManagerOwner, BaseDiceActivatorRequirement diceActivatorRequirement)
        {
            base.Initialize(newDiceSlotsManagerOwner);
            Value.text = _combatActionViewFactory.GetDiceRequirementLabel(diceActivatorRequirement);
        }
    }
}
