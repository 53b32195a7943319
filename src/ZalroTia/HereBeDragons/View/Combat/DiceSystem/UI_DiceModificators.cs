/*
 * Builds one line per entry of the combat data's DiceValueSpecialActionEffect, pairing the dice
 * value with its effect description, and writes the result to ModificatorsText.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Combat;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_DiceModificators : MonoBehaviour
    {
        [Inject] private CombatActionViewFactory _combatActionViewFactory;
        public Text ModificatorsText;
        
        public void RefreshView(CombatData commbatData)
        {
            var modificatorsTextContent = string.Empty;

            foreach (var valueDescriptor  in commbatData.DiceValueSpecialActionEffect)
            {
                modificatorsTextContent += $"{valueDescriptor.Key}= {_combatActionViewFactory.GetEffectDescription(valueDescriptor.Value, false)}\n";
            }

            if (modificatorsTextContent.Length > 0)
            {
                // Drops the trailing newline; an empty map leaves the text empty.
                modificatorsTextContent = modificatorsTextContent.Remove(modificatorsTextContent.Length - 1);
            }

            ModificatorsText.text = modificatorsTextContent;
        }
    }
}
