// What a side does next in the assign dice phase. The first five match the command point buttons of
// UI_CommandPointsView by index (button i is value i).
namespace ZalroTia.HereBeDragons.Logic.Combat
{
    public enum OperationInAssignDiceType
    {
        RerollDice,
        IncreaseDiceValue,
        DecreaseDiceValue,
        ExecuteAction,
        Heal,
        AssignDice,
        End,
        None
    }
}
