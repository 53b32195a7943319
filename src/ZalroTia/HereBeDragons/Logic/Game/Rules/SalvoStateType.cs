/*
 * Four salvo states, numbered 0 to 3; SalvoReady is the default.
 */
namespace ZalroTia.HereBeDragons.Logic.Game.Rules
{
    public enum SalvoStateType
    {
        SalvoReady,
        SalvoNoDamages,
        SalvoSkip,
        SalvoNoTargets
    }
}
