/*
 * Declares a GameObjectFactory for UI_EntityModifier with no members of its own.
 */
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.UI
{
    public class UI_EntityModifierFactory : GameObjectFactory<UI_EntityModifier>
    {
       
    }
}
