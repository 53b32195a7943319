/*
 * Resets the dice assignments of one kind in place. For every combat entity of that kind, it
 * clears the activator of each activity in its CombatActionData actions and clears each entry of
 * its extended attacks and extended defences. Actions of other types keep their state, and null
 * extended lists are skipped. The static helper lists are shared by every StandardCombatRules
 * instance and by every part of this partial class.
 */
namespace ZalroTia.HereBeDragons.Logic.Combat.Rules
{
    using global::System;
    using global::System.Collections.Generic;
    using ZalroTia.HereBeDragons.Data.Action;
    using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
    using ZalroTia.HereBeDragons.Data.Action.Activity;
    using ZalroTia.HereBeDragons.Data.CombatEntity;
    using ZalroTia.HereBeDragons.Data.DiceSystem;
    using ZalroTia.HereBeDragons.Data.Kind;
    using ZalroTia.HereBeDragons.Data.Combat;

    public partial class StandardCombatRules : ICombatRules
    {
        #region fields and properties

        private static List<BaseModifier> _baseModifiers = new List<BaseModifier>();
        private static List<KindID> s_KindIdsHelper = new List<KindID>();
        private static List<CombatEntityData> s_combatEntitiesHelper = new List<CombatEntityData>();
        private static List<CombatEntityType> s_combatEntityTypesHelper = new List<CombatEntityType>();

        private static List<Hit> s_hitsHelper = new List<Hit>();
        private static List<CombatEntityData> s_targets = new List<CombatEntityData>();
        #endregion

        #region methods

        /// <summary>
        /// Looks up the kind once through KindDataForID, then walks entities, actions and
        /// activities in nested loops; nothing is returned.
        /// </summary>
        public void ClearAllAssignedDice(KindID kindId, CombatData combatData)
        {
            var kindData = combatData.KindDataForID(kindId);

            for (int i = 0; i < kindData.CombatEntities.Count; i++)
            {
                var combatEntityData = kindData.CombatEntities[i];

                #region CombatActions

                for (int j = 0; j < combatEntityData.Actions.Count; j++)
                {
                    var baseAction = combatEntityData.Actions[j];

                    // Only CombatActionData carries Activities here, so other action types are
                    // passed over unchanged.
                    if (baseAction is CombatActionData)
                    {
                        var combatActionData = baseAction as CombatActionData;

                        for (int k = 0; k < combatActionData.Activities.Count; k++)
                        {
                            var activity = combatActionData.Activities[k];

                            activity.Activator.Clear();
                        }
                    }
                }
                #endregion

                #region CombatEntity

                // ExtendedAttacks and ExtendedDefences are null-checked, while Actions is read
                // without a check.
                if (combatEntityData.ExtendedAttacks != null)
                {
                    for (int j = 0; j < combatEntityData.ExtendedAttacks.Count; j++)
                    {
                        combatEntityData.ExtendedAttacks[j].Clear();
                    }
                }

                if (combatEntityData.ExtendedDefences != null)
                {
                    for (int j = 0; j < combatEntityData.ExtendedDefences.Count; j++)
                    {
                        combatEntityData.ExtendedDefences[j].Clear();
                    }
                }
                #endregion
            }
        }
        #endregion
    }
}
