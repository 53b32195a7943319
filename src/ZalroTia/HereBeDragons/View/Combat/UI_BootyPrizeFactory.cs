/*
 * Empty subclass of GameObjectFactory that gives booty prize rows their own injectable factory
 * type, which UI_BootyStateWindow uses to create them.
 */
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_BootyPrizeFactory : GameObjectFactory
    {
    }
}
