/*
 * Builds the ICombatRules for a CombatConfiguration. Setup can swap the configuration at any time,
 * and Create checks it on each call.
 */
using ZalroTia.HereBeDragons.Main.Combat;

namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
    public class CombatRulesFactory
    {
        private CombatConfiguration _combatConfig;

        public CombatRulesFactory(CombatConfiguration newCombatConfig)
        {
            Setup(newCombatConfig);
        }
        
        public void Setup(CombatConfiguration newCombatConfig)
        {
            _combatConfig = newCombatConfig;
        }
        
        public ICombatRules Create()
        {
            if (_combatConfig.IsSet(CombatConfigurationMode.Standard))
            {
                return new StandardCombatRules();
            }
            
            // Null when the Standard mode is not set, so callers must check the result.
            return null;
        }
        
    }
}
