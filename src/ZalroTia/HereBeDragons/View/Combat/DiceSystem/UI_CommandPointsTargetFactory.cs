/*
 * GameObjectFactory subclass that UI_CommandPointsView uses to create command point option
 * objects.
 */
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_CommandPointsTargetFactory : GameObjectFactory
    {
        public UI_CommandPointsTargetFactory()
        {
        }
    }
}
