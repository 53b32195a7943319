// When the dice counted by a dice-sum requirement are taken.
namespace ZalroTia.HereBeDragons.Data.Action.ActionCondition
{
    public enum SumDiceSourceTimeType
    {
        Assign,
        Execute,
        RealTime
    }
}
