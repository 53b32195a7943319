/*
 * Implements ICombatMinionRules with no members beyond an empty constructor.
 */
namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
    public class StandardCombatMinionRules : ICombatMinionRules
    {
        public StandardCombatMinionRules()
        {
            
        }
    }
}
