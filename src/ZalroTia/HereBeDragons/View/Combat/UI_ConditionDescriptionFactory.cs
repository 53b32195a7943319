/*
 * GameObjectFactory subclass for condition description objects, adding no behaviour.
 */
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_ConditionDescriptionFactory : GameObjectFactory
    {
        public UI_ConditionDescriptionFactory()
        {
        }
    }
}
