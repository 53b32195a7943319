/*
 * Explicit values 0 to 5 fix each slot type's number; None is 0.
 */
namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public enum DiceSlotType
	{
        None = 0,
        FreeDicePool = 1,
        ChestPool = 2,
        Action = 3,
        Stats = 4,
        PendingDicePool = 5
    }
}
