/*
 * GameObjectFactory subclass for dice activation slot manager objects, adding no behaviour.
 */
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_DiceActivationSlotsManagerFactory : GameObjectFactory
    {
        public UI_DiceActivationSlotsManagerFactory()
        {
        }
    }
}
