/*
 * Adds no members; all creation behaviour is inherited from GameObjectFactory.
 */
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_CombatActionContainerFactory : GameObjectFactory
    {
       
    }
}
