/*
 * Extends the combat action view with a second dice activation slots manager and description, so
 * callers get both managers and mode colors reach both backgrounds.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat.UI
{
    public class UI_CombatAction2ActivitiesViewFactory : GameObjectFactory<UI_CombatAction2ActivitiesView>
    {

    }

    public class UI_CombatAction2ActivitiesView : UI_CombatActionView
    {
        public UI_DiceActivationSlotsManager DiceActivationSlotsManager2;
        public TextMeshProUGUI Description2;

        /// <summary>
        /// Clears the caller's list and refills it with the first manager, then the second, so the
        /// same list is reused.
        /// </summary>
        public override void GetDiceSlotsManagers(List<UI_DiceActivationSlotsManager> diceActivationSlotsManagers)
        {
            diceActivationSlotsManagers.Clear();
            diceActivationSlotsManagers.Add(DiceActivationSlotsManager);
            diceActivationSlotsManagers.Add(DiceActivationSlotsManager2);
        }

        /// <summary>
        /// The base call runs first, then the same color goes to the second manager's background
        /// image.
        /// </summary>
        protected override void ChangeModeDiceActivationSlotsManager(Color color)
        {
            base.ChangeModeDiceActivationSlotsManager(color);

            DiceActivationSlotsManager2.BackgroundImage.color = color;
        }
    }
}
