/*
 * GameObjectFactory subclass for dice activation slot objects, with no added behaviour.
 */
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_DiceActivationSlotFactory : GameObjectFactory
    {
        public UI_DiceActivationSlotFactory()
        {
        }
    }
}
