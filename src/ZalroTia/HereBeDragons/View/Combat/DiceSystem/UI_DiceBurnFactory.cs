using Zenject;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    /// <summary>
    /// Custom Factory class that construct an DiceBurn game object and return it to us.
    /// </summary>
    public class UI_DiceBurnFactory : GameObjectFactory
    {      
    }
}
