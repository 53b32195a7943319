/*
 * An empty GameObjectFactory subtype that gives UI_MankindCombatManager a distinct type to inject.
 */
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
	public class UI_MateCombatFactory : GameObjectFactory
	{
	}
}
