/*
 * Subclass of GameObjectFactory that adds no members; its constructor is empty.
 */
using Zenject;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat.CommandPoints
{
    public class UI_DiceCommandPointSlotFactory : GameObjectFactory
    {
        public UI_DiceCommandPointSlotFactory() 
        {
            
        }
    }
}
