// How the requirements of a dice activator combine.
namespace ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation
{
    public enum RequirementsEvaulationType
    {
        AND,
        OR
    }
}
