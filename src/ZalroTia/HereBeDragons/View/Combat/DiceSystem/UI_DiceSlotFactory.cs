/*
 * Factory type injected into UI_DiceSlotsManager, whose CreateSlot calls its Create with the slots
 * parent.
 */
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
	public class UI_DiceSlotFactory : GameObjectFactory
	{
	}
}
