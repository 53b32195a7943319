/*
 * A GameObjectFactory subtype that adds no members; all of its behaviour comes from the base
 * class.
 */
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Salvo
{
    public class UI_AttackInformationFactory : GameObjectFactory
    {
    }
}
