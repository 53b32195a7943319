/*
 * Declares a one-activity combat action view with no members of its own, plus a matching
 * GameObjectFactory subtype.
 */
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;

namespace ZalroTia.HereBeDragons.View.Combat.UI
{
    public class UI_CombatAction1ActivityViewFactory : GameObjectFactory<UI_CombatAction1ActivityView>
    {

    }

    public class UI_CombatAction1ActivityView : UI_CombatActionView
    {
    }
}
