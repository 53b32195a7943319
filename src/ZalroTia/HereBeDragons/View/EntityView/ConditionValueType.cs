/*
 * Two condition value types; Normal is 0 and OddEven is 1.
 */
namespace ZalroTia.HereBeDragons.View.EntityView
{
    public enum ConditionValueType
	{
        Normal,
        OddEven
    }
}
