// Rules of the minion battle (CombatMinionFsm); the minion states read the shared ICombatRules.
namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
    public interface ICombatMinionRules
    {
    }
}
