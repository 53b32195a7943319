// Effect that grants its targets an extra salvo.
namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class ExtraSalvoActionEffect : BaseActionEffect
    {
        public ExtraSalvoActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType)
            : base(newRange, newActionScopeType)
        {
        }
    }
}
