/*
 * Builds and refreshes the on-screen views for combat actions: it instantiates a container prefab,
 * creates or reuses an action view inside it, and fills that view with a CombatActionViewData
 * assembled from the action's first activity. That data is localized text and sprites, produced by
 * helpers that branch on the runtime type of dice requirements, conditions and action effects. An
 * isWithRanges flag moves through these helpers by value or by ref. A branch may clear it so that
 * no range or scope suffix is added to a description afterwards. Every dependency is an injected
 * field, so the factory has to be resolved through the injection container before any of its
 * methods run.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.Logic.Combat;
using System;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using Google2u;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using Evsalor.Utils;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.EntityView;
using ZalroTia.Utils;
using Zenject;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Combat.UI;

namespace ZalroTia.HereBeDragons.View.Combat
{
    /// <summary>
    /// Holds no state of its own beyond the injected services, so each call rebuilds its text,
    /// labels and icons from the data it is given.
    /// </summary>
    public class CombatActionViewFactory
    {
        /// <summary>
        /// Source of both full sprites (GetSkillActionIcon) and inline icon codes embedded in
        /// description strings (GetSkillDescriptionIconCode), each selected by an HBDSpriteID.
        /// </summary>
        [Inject] private HBDResourceManager _hbdResourceManager;
        /// <summary>
        /// Resolves every localization key built in this class, including keys assembled at runtime
        /// from enum names such as "STR_" + Range + "_ActionRange".
        /// </summary>
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        /// <summary>
        /// Instantiates the action view prefab that the container-building path places under a
        /// parent transform.
        /// </summary>
        [Inject] private UI_CombatAction1ActivityViewFactory _uiCombatAction1ActivityViewFactory;
        [Inject] private CombatActionDataFactory _combatActionDataFactory;
        /// <summary>
        /// Used only to look up the raw data of spawnable entity types so their localized names can
        /// be listed in spawn descriptions.
        /// </summary>
        [Inject] private CombatEntityDataFactory _combatEntityDataFactory;
        /// <summary>
        /// Read for its CombatData when deciding whether an environment owner's descriptions
        /// include range and scope text.
        /// </summary>
        [Inject] private CombatFsm _combatFsm;

        /// <summary>
        /// Public entry point: instantiates a container under actionParent, then fills it either as
        /// a mate container or as a plain one, and returns it to the caller. The prefab must carry
        /// a UI_CombatActionContainer component. If it does not, GetComponent yields null and the
        /// plain branch dereferences it.
        /// </summary>
        public UI_CombatActionContainer CreateCombatActionView(GameObjectFactory combatActionContainerFactory, Transform actionParent, CombatActionData combatAction, IKindCombatManager owner)
        {
            GameObject newCombatAction = combatActionContainerFactory.Create(actionParent.transform);
            // Resets the local position so the new container sits at its parent's origin instead
            // of at the prefab's authored offset.
            newCombatAction.transform.localPosition = Vector3.zero;
            UI_CombatActionContainer UICombatActionContainer = newCombatAction.GetComponent<UI_CombatActionContainer>();
            // Mate containers need their action view moved to a separate panel after creation, so
            // they take their own path.
            if (UICombatActionContainer is UI_MateCombat mateParent)
            {
                CreateMateCombatActionView(mateParent, combatAction, owner);
            }
            else
            {
                // The container's view field is passed by ref so that a view created or replaced
                // further down is written back into the container. A freshly instantiated
                // container holds whatever view reference the prefab serialized, and a new view is
                // built only when that reference is null or of the wrong type.
                CreateCombatActionView(UICombatActionContainer.Renderer.GetTransform(), ref UICombatActionContainer.UICombatActionView, combatAction, owner);
            }
            return UICombatActionContainer;
        }

        /// <summary>
        /// Builds the view under the mate's renderer first, then moves it. The reparenting can only
        /// happen after creation, because the view does not exist earlier.
        /// </summary>
        private void CreateMateCombatActionView(UI_MateCombat mateParent, CombatActionData combatActionData, IKindCombatManager owner)
        {
            CreateCombatActionView(mateParent.Renderer.GetTransform(), ref mateParent.UICombatActionView, combatActionData, owner);
            // The view's transform is reparented under MatePanel. World position is then assigned
            // explicitly, so the final placement is the ActionTransformPosition anchor regardless
            // of the parent's layout.
            mateParent.UiCombatActionViewTransform.SetParent(mateParent.MatePanel);
            mateParent.UiCombatActionViewTransform.position = mateParent.ActionTransformPosition.position;
        }

        /// <summary>
        /// Creates a fresh view under parent and writes it into the caller's reference. Initialize
        /// runs here, before the caller refreshes the view with data.
        /// </summary>
        private void CrateCombatActionContainer(Transform parent, ref UI_CombatActionView uiCombatActionView, CombatActionData combatActionData)
        {
            GameObject newCombatAction = CreateCombatActionViewPerActions(combatActionData.Activities.Count, parent);
            newCombatAction.transform.localPosition = Vector3.zero;
            uiCombatActionView = newCombatAction.GetComponent<UI_CombatActionView>();
            uiCombatActionView.Initialize();

            // Matches the action's raw Name exactly, not its Fullname. Only this one action
            // switches the view to the seduce frame, and all others keep the default frame.
            if (combatActionData.Name == "ID_RemoveSeduce")
            {
                uiCombatActionView.FrameSeduceMode();
            }
        }

        /// <summary>
        /// Public label builder for a single dice slot. Examples: a value requirement with Min 3
        /// and Max int.MaxValue gives "3+", Min 2 and Max 4 gives "2-4", and Min = Max = 6 gives
        /// "6". A real-time sum requirement with CurrentSumValue 5 and Value 12 gives "5/12", while
        /// other sum timings give just "5". A null or any other requirement type matches neither
        /// test and yields an empty string.
        /// </summary>
        public string GetDiceRequirementLabel(BaseDiceActivatorRequirement diceActivatorRequirement)
        {
            string res = string.Empty;
            if (diceActivatorRequirement is ValueDiceActivatorRequirement valueDiceActivatorRequirement)
            {
                // int.MaxValue acts as an open upper bound, so only the minimum is shown, followed
                // by "+".
                if (valueDiceActivatorRequirement.Max == int.MaxValue)
                {
                    res = string.Concat(valueDiceActivatorRequirement.Min, "+");
                }
                else if (valueDiceActivatorRequirement.Min != valueDiceActivatorRequirement.Max)
                {
                    res = string.Concat(valueDiceActivatorRequirement.Min, "-", valueDiceActivatorRequirement.Max);
                }
                else
                {
                    res = string.Concat(valueDiceActivatorRequirement.Min);
                }
            }
            else if (diceActivatorRequirement is SumDiceActivatorRequirement sumDiceActivatorRequirement)
            {
                // Real-time sums show progress toward the target value. Any other timing shows
                // only the running sum.
                if (sumDiceActivatorRequirement.DiceSourceTimeType == SumDiceSourceTimeType.RealTime)
                {
                    res = string.Concat(sumDiceActivatorRequirement.CurrentSumValue, "/", sumDiceActivatorRequirement.Value);
                }
                else
                {
                    res = sumDiceActivatorRequirement.CurrentSumValue.ToString();
                }
            }
            return res;
        }

        /// <summary>
        /// Assembles everything the view displays, reading only Activities[0]. The action must
        /// therefore have at least one activity, or the indexer throws. Owners that are not
        /// environments keep isWithRanges true. Environment owners may add one special-effect entry
        /// and may have range text suppressed.
        /// </summary>
        private CombatActionViewData CreateCombatActionViewData(CombatActionData combatActionData, IKindCombatManager owner)
        {
            CombatActionViewData viewData = new CombatActionViewData();
            bool isWithRanges = true;
            if (owner.GetKindData() is EnvironmentKindData environmentKindData)
            {
                // The if/else chain means at most one special-effect entry is added. Offering
                // takes precedence over a phase random impact effect.
                if (environmentKindData.IsOffering())
                {
                    viewData.SpecialEffectViewData.Add(new SpecialEffectViewData(_hbdLocaleManager.GetString("STR_OfferingDescription"), _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Offering)));
                }
                else if (environmentKindData.Effects.Exists(x => x is PhaseRandomImpactEnvironmentEffectData))
                {
                    viewData.SpecialEffectViewData.Add(new SpecialEffectViewData(_hbdLocaleManager.GetString("STR_PhaseRandomImpactDescription"), _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.RandomImpact)));
                }
                // For an environment owner, ranges are shown only when it is an offering or when
                // CombatData reports fog at sea for it. Every other environment gets descriptions
                // without range or scope suffixes.
                isWithRanges = environmentKindData.IsOffering() || _combatFsm.CombatData.IsFogAtSea(environmentKindData);
            }
            viewData.Name = _hbdLocaleManager.GetString(combatActionData.Fullname);
            // The description comes solely from the localized "_Description" key for the full
            // name, unlike conditions, which are described effect by effect.
            viewData.Description = GetActivityDescription(combatActionData.Activities[0], combatActionData.Fullname, isWithRanges);
            viewData.RequirementsEvaulationType = combatActionData.Activities[0].Activator.EvaulationType;
            viewData.ConditionViewDatas = GetActivityConditionsViewDatas(combatActionData.Activities[0], isWithRanges);
            viewData.EffectIcons = GetActivityEffectIcons(combatActionData.Activities[0]);
            // One label per dice requirement, in requirement order, so label i belongs to slot i.
            viewData.DiceSlotLabels = GetDiceSlotLabels(combatActionData.Activities[0].Activator.DiceRequirements);
            // Dice slots may stay visible during the animation only when a condition or bonus of
            // the first activity carries a by-dice effect.
            viewData.IsShowingDiceSlotsDuringAnimationAllowed = IsEffectWithByDiceActionEffectExists(combatActionData.Activities[0]);
            return viewData;
        }

        /// <summary>
        /// Checks Conditions before Bonuses and returns on the first match. Null or empty lists are
        /// skipped, so an activity with neither returns false.
        /// </summary>
        private bool IsEffectWithByDiceActionEffectExists(BaseActivity activity)
        {
            bool isExists = false;
            if (activity.Conditions != null && activity.Conditions.Count > 0)
            {
                isExists = IsEffectWithByDiceActionEffectExists(activity.Conditions);
                if (isExists)
                {
                    return true;
                }
            }
            if (activity.Bonuses != null && activity.Bonuses.Count > 0)
            {
                isExists = IsEffectWithByDiceActionEffectExists(activity.Bonuses);
                if (isExists)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans the conditions from last to first, which does not affect the boolean result. The
        /// test covers only the three by-dice effect types (medic, damage and summon), and each
        /// condition's Effects list must be non-null.
        /// </summary>
        private bool IsEffectWithByDiceActionEffectExists(List<BaseActionCondition> conditions)
        {
            for (int i = conditions.Count - 1; i >= 0; i--)
            {
                var condition = conditions[i];
                if (condition.Effects.Exists(x => x is MedicByDiceActionEffect))
                {
                    return true;
                }
                if (condition.Effects.Exists(x => x is DamageByDiceActionEffect))
                {
                    return true;
                }
                if (condition.Effects.Exists(x => x is SummonByDiceActionEffect))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty requirement list yields an empty label list rather than null, so callers can
        /// pass the result straight to the view.
        /// </summary>
        private List<string> GetDiceSlotLabels(List<BaseDiceActivatorRequirement> diceRequirements)
        {
            var diceSlotLabels = new List<string>();
            for (int i = 0; i < diceRequirements.Count; i++)
            {
                diceSlotLabels.Add(GetDiceRequirementLabel(diceRequirements[i]));
            }
            return diceSlotLabels;
        }

        /// <summary>
        /// The order is fixed: slot count first, then the rebuilt view data, then dice and
        /// requirement refresh on the activator. The view data is rebuilt on every refresh, so
        /// changes in owner state, such as fog at sea, appear on the next call.
        /// </summary>
        private void RefreshCombatActionView(UI_CombatActionView uiCombatActionView, CombatActionData combatActionData, IKindCombatManager owner)
        {
            //1- refresh requirement
            uiCombatActionView.DiceActivationSlotsManager.SetSlotsCountByDiceActivator(combatActionData.Activities[0].Activator, owner);

            //2- refresh description
            CombatActionViewData combatActionViewData = CreateCombatActionViewData(combatActionData, owner);
            uiCombatActionView.RefreshView(combatActionViewData);

            //3- refresh dices and requirements
            uiCombatActionView.DiceActivationSlotsManager.RefreshDiceAndRequirementsAfterCreateView(combatActionData.Activities[0].Activator);
        }

        /// <summary>
        /// Reuse-or-recreate: an existing view is kept only if its type fits the activity count,
        /// where 1 needs UI_CombatAction1ActivityView and 2 needs UI_CombatAction2ActivitiesView.
        /// Other counts keep whatever view exists. For example, a two-activity action holding a
        /// one-activity view has that view destroyed and a new one built. The view is refreshed on
        /// every call, whether it was reused or new.
        /// </summary>
        private void CreateCombatActionView(Transform parent, ref UI_CombatActionView uiCombatActionView, CombatActionData combatActionData, IKindCombatManager owner)
        {
            if (uiCombatActionView != null)
            {
                if ((combatActionData.Activities.Count == 1 && !(uiCombatActionView is  UI_CombatAction1ActivityView))
                    || (combatActionData.Activities.Count == 2 && !(uiCombatActionView is UI_CombatAction2ActivitiesView)))
                {
                    uiCombatActionView.gameObject.SafeDestroy();
                    // Clearing the ref both triggers creation below and ensures the caller's field
                    // never keeps pointing at the destroyed object.
                    uiCombatActionView = null;
                }
            }
            if (uiCombatActionView == null)
            {
                CrateCombatActionContainer(parent, ref uiCombatActionView, combatActionData);
            }
            RefreshCombatActionView(uiCombatActionView, combatActionData, owner);
        }

        /// <summary>
        /// Public lightweight update that rewrites only the dice slot labels from the first
        /// activity's requirements, leaving text and icons untouched. It does nothing when
        /// Activities is null or empty.
        /// </summary>
        public void RefreshCombatActionViewLabels(CombatActionData combatActionData, UI_CombatActionView uiCombatActionView, KindData owner)
        {
            if (combatActionData.Activities != null && combatActionData.Activities.Count > 0)
            {
                uiCombatActionView.SetDiceSlotLabels(GetDiceSlotLabels(combatActionData.Activities[0].Activator.DiceRequirements));
            }
        }

        private GameObject CreateCombatActionViewPerActions(int actionsCount, Transform parent)
        {
            GameObject actionView = null;
            actionView = _uiCombatAction1ActivityViewFactory.Create(parent);
            return actionView;
        }

        /// <summary>
        /// Appends one entry per condition, walking from last to first. The index stored is the
        /// condition's position in its source list, not in the output. For example, three
        /// conditions produce entries with indices 2, 1 and 0, and requirement and bonus entries
        /// can share an index, with ConditionType telling them apart.
        /// </summary>
        private void GetConditionsViewDatas(List<BaseActionCondition> conditions, List<ConditionViewData> conditionViewDatas, bool isBonus, bool isWithRanges)
        {
            for (int i = conditions.Count - 1; i >= 0; i--)
            {
                var condition = conditions[i];
                string effectsDescription = GetEffectsDescription(condition.Effects, isWithRanges);
                var conditionValueType = ConditionValueType.Normal;
                // The out value becomes OddEven for odd/even conditions and stays Normal for
                // everything else.
                string conditionShortDescription = GetConditionShortDescription(condition, out conditionValueType);
                conditionViewDatas.Add(new ConditionViewData(effectsDescription, conditionShortDescription, isBonus ? ConditionType.Bonus : ConditionType.Requirement, i, conditionValueType));
            }
        }

        /// <summary>
        /// All requirement entries come before all bonus entries, and each group is reversed.
        /// Conditions [A, B] with Bonuses [C] produce B (requirement, 1), A (requirement, 0), C
        /// (bonus, 0). Null or empty lists contribute nothing.
        /// </summary>
        private List<ConditionViewData> GetActivityConditionsViewDatas(BaseActivity activity, bool isWithRanges)
        {
            var conditionViewDatas = new List<ConditionViewData>();
            if (activity.Conditions != null && activity.Conditions.Count > 0)
            {
                GetConditionsViewDatas(activity.Conditions, conditionViewDatas, false, isWithRanges);
            }
            if (activity.Bonuses != null && activity.Bonuses.Count > 0)
            {
                GetConditionsViewDatas(activity.Bonuses, conditionViewDatas, true, isWithRanges);
            }
            return conditionViewDatas;
        }

        private string GetActivityDescription(BaseActivity activity, string combatDataName, bool isWithRanges)
        {
            string description = _hbdLocaleManager.GetString(combatDataName + "_Description", false);

            return description;
        }

        /// <summary>
        /// Public sprite lookup by effect type. The first matching branch wins, so a type listed
        /// earlier takes precedence whenever an object would also pass a later test. An effect
        /// matching no branch returns null, which callers add to icon lists as is.
        /// </summary>
        public Sprite GetEffectIcon(BaseActionEffect effect)
        {
            Sprite effectIcon = null;
            if (effect is RemoveSeduceActionEffect)
            {
                effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Seduce);
            }
            else if (effect is SeducePoisonDamageActionEffect)
            {
                effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Seduce);
            }
            else if (effect is PoisonDamageActionEffect)
            {
                effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Poison);
            }
            else if (effect is DamageActionEffect)
            {
                effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Attack);
            }
            else if (effect is MedicActionEffect)
            {
                effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Heal);
            }
            else if (effect is ChangeDiceValueActionEffect || effect is DiceRemoveActionEffect || effect is SummonActionEffect || effect is DiceSpecialActionEffect)
            {
                effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Dice);
            }
            else if (effect is PinDownActionEffect || effect is SeduceActionEffect)
            {
                effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_PinDown);
            }
            else if (effect is StatsActionEffect)
            {
                var stateEffect = effect as StatsActionEffect;
                // Only the Attack stat uses the salvo icon. Defence, PreferHigher and any other
                // stat type fall through to the defence icon.
                if (stateEffect.StatsActionType == StatsActionType.Attack)
                {
                    effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Salvo);
                }
                else
                {
                    effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Defence);
                }
            }
            else if (effect is SkipSalvoActionEffect || effect is ExtraSalvoActionEffect)
            {
                effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Salvo);
            }
            else if (effect is SpawnCombatEntityActionEffect || effect is StunnedEndActionEffect)
            {
                effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Spawn);
            }
            else if (effect is BleedingActionEffect)
            {
                effectIcon = _hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_Bleeding);
            }
            return effectIcon;
        }

        /// <summary>
        /// Public text builder for one effect. isWithRanges is a local copy: branches and the
        /// helpers taking it by ref can clear it, which stops AddRanges from adding a suffix. The
        /// "DAM_" prefix matters only for Self-range keys and becomes "MED_" for medic effects.
        /// Example: a plain damage effect with Damages 3, Range Self and Scope Enemy yields the
        /// take-damage text "-3", the attack icon, the HP text and then STR_DAM_Self_ActionRange.
        /// </summary>
        public string GetEffectDescription(BaseActionEffect effect, bool isWithRanges = true)
        {
            string description = string.Empty;
            string effectPrefix = "DAM_";
            if (effect is SeducePoisonDamageActionEffect)
            {
                // If the damage helper sees a by-dice damage effect, it clears isWithRanges
                // through the ref, and the range suffix is dropped.
                description += GetDamageActionEffectDescription(effect, ref isWithRanges) + "\n";
                description += _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Time) + " " + _hbdLocaleManager.GetString("STR_CharmTaken");
            }
            else if (effect is PoisonDamageActionEffect)
            {
                var poisonEffect = effect as PoisonDamageActionEffect;
                description += _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Poison) + _hbdLocaleManager.GetString("STR_PoisonActionEffect") + "\n";
                description += GetDamageActionEffectDescription(effect, ref isWithRanges);
                // With Range All, the range text is appended right here and isWithRanges is
                // cleared, so AddRanges does not add the same range a second time.
                if (poisonEffect.Range == ActionRangeType.All)
                {
                    isWithRanges = false;
                    description += " " + _hbdLocaleManager.GetString("STR_" + effect.Range + "_ActionRange");
                }
                // int.MaxValue marks an unlimited duration, and no duration clause is added. A
                // duration of 2 adds the "during" text, 2, the time icon and the turn text.
                if (poisonEffect.Duration < int.MaxValue)
                {
                    description += " " + _hbdLocaleManager.GetString("STR_During") + " " + poisonEffect.Duration + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Time) + " " + _hbdLocaleManager.GetString("STR_Turn");
                }
            }
            else if (effect is BleedingActionEffect)
            {
                description += _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Bleeding) + _hbdLocaleManager.GetString("STR_BleedingActionEffectDescription");
            }
            else if (effect is DamageActionEffect)
            {
                description += GetDamageActionEffectDescription(effect, ref isWithRanges);
            }
            else if (effect is MedicActionEffect)
            {
                description += GetMedicActionEffectDescription(effect, ref isWithRanges);
                // Switching the prefix makes a Self-range medic effect use
                // STR_MED_Self_ActionRange instead of the damage variant.
                effectPrefix = "MED_";
            }
            else if (effect is ChangeDiceValueActionEffect)
            {
                description += GeDiceChangeActionEffectDescription(effect);
            }
            else if (effect is PinDownActionEffect)
            {
                description = _hbdLocaleManager.GetString("STR_PinDownEffect");
            }
            else if (effect is DiceRemoveActionEffect)
            {
                var diceRemoveEffect = effect as DiceRemoveActionEffect;
                // Removal that targets neither attack nor defence dice gets a generic phrase.
                // Removal naming those types lists an icon for each.
                if (!diceRemoveEffect.DiceRemoveTypes.Exists(x => x == DiceRemoveType.Attack || x == DiceRemoveType.Defence))
                {
                    // Enemy scope with Range All returns immediately with a fixed count of 1 and
                    // "from each enemy", skipping the range suffix entirely.
                    if (diceRemoveEffect.Scope == ActionScopeType.Enemy && diceRemoveEffect.Range == ActionRangeType.All)
                    {
                        description = _hbdLocaleManager.GetString("STR_DiceRemove") + " " + 1 + " " + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Dice) + " " + _hbdLocaleManager.GetString("STR_FromEachEnemy");
                        return description;
                    }
                    else
                    {
                        description = _hbdLocaleManager.GetString("STR_DiceRemove") + " " + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Dice);
                    }

                }
                else
                {
                    description = _hbdLocaleManager.GetString("STR_DiceRemove") + " " + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Dice) + " " + _hbdLocaleManager.GetString("STR_DiceRemoveFrom");
                    string diceRemoveTypeConvertion = string.Empty;
                    for (int i = 0; i < diceRemoveEffect.DiceRemoveTypes.Count; i++)
                    {
                        DiceRemoveType diceRemoveType = diceRemoveEffect.DiceRemoveTypes[i];
                        // None entries add nothing to the icon list.
                        if (diceRemoveType == DiceRemoveType.None)
                            continue;
                        if (diceRemoveType == DiceRemoveType.Defence)
                        {
                            diceRemoveTypeConvertion = _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Defence);
                        }
                        else if (diceRemoveType == DiceRemoveType.Attack)
                        {
                            diceRemoveTypeConvertion = _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Salvo);
                        }
                        description += " " + diceRemoveTypeConvertion;
                    }
                }
            }
            else if (effect is SummonByDiceActionEffect)
            {
                // Checked before the general summon branch, so by-dice summons never get the
                // fixed-value text with DiceNewValue.
                description = _hbdLocaleManager.GetString("STR_Assigned") + " " + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Dice) + " " + _hbdLocaleManager.GetString("STR_ReplaceDie");
            }
            else if (effect is SummonActionEffect)
            {
                var summonEffect = effect as SummonActionEffect;
                description = _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Dice) + " " + _hbdLocaleManager.GetString("STR_SummonActionEffect") + " " + summonEffect.DiceNewValue + " " + _hbdLocaleManager.GetString("STR_ReplaceDie") + ".";
            }
            else if (effect is SeduceActionEffect)
            {
                description = _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Seduce) + _hbdLocaleManager.GetString("STR_SeduceActionEffect") + "\n" + _hbdLocaleManager.GetString("STR_BlockAction");
            }
            else if (effect is RemoveSeduceActionEffect)
            {
                description = _hbdLocaleManager.GetString("STR_RemoveSeduceActionEffect");
                // Removing seduce never shows range or scope text.
                isWithRanges = false;
            }
            else if (effect is StatsActionEffect)
            {
                description += GetStatsActionEffectDescription(effect);
            }
            else if (effect is SkipSalvoActionEffect)
            {
                description += _hbdLocaleManager.GetString("STR_SkipSalvoActionEffect");
                // Salvo skip and extra salvo descriptions never carry range or scope text.
                isWithRanges = false;
            }
            else if (effect is ExtraSalvoActionEffect)
            {
                description += _hbdLocaleManager.GetString("STR_ExtraSalvoActionEffect");
                isWithRanges = false;
            }
            else if (effect is SpawnCombatEntityActionEffect)
            {
                var spawnEffect = effect as SpawnCombatEntityActionEffect;
                description += _hbdLocaleManager.GetString("STR_EnemySpawnActionEffect") + " ";
                // Entity names are joined with the localized "or". For two types, A and B, the
                // result reads as spawn text, A, "or", B, and each name is followed by a space.
                for (int i = 0; i < spawnEffect.SpawnCombatEntityTypes.Count; i++)
                {
                    if (i > 0)
                    {
                        description += _hbdLocaleManager.GetString("STR_Or") + " ";
                    }
                    var combatEntityData = _combatEntityDataFactory.GetRawData(spawnEffect.SpawnCombatEntityTypes[i]);
                    description += _hbdLocaleManager.GetString(combatEntityData.Name) + " ";
                }
            }
            else if (effect is DiceSpecialActionEffect)
            {
                description += _hbdLocaleManager.GetString("STR_DiceSpecialActionEffect") + " ";
                var diceEffect = effect as DiceSpecialActionEffect;
                // Only stats, medic and damage payloads are described further. Any other nested
                // type leaves just the leading dice-special text. The nested helpers can clear
                // isWithRanges. Any suffix still added afterwards uses the outer effect's Range,
                // Scope and the "DAM_" prefix.
                if (diceEffect.DiceActionEffect is StatsActionEffect)
                {
                    description += GetStatsActionEffectDescription(diceEffect.DiceActionEffect);
                }
                else if (diceEffect.DiceActionEffect is MedicActionEffect)
                {
                    description += GetMedicActionEffectDescription(diceEffect.DiceActionEffect, ref isWithRanges);
                }
                else if (diceEffect.DiceActionEffect is DamageActionEffect)
                {
                    description += GetDamageActionEffectDescription(diceEffect.DiceActionEffect, ref isWithRanges);
                }
            }
            else if (effect is StunnedEndActionEffect)
            {
                description += _hbdLocaleManager.GetString("STR_StunnedEndActionEffect");
            }

            // An effect type matched by no branch produces an empty string, and the empty check
            // keeps AddRanges from turning that into a bare range suffix.
            if (!isWithRanges || description == string.Empty)
            {
                return description;
            }

            description += AddRanges(effect, effectPrefix);
            return description;
        }

        /// <summary>
        /// Builds the range and scope suffix, each piece starting with a space. Self uses the
        /// prefixed key. All with Ally scope returns only the all-allies text, with no scope part.
        /// All with other scopes, Random, AnyBesidesSelf and AllBesidesSelf use
        /// "STR_&lt;Range&gt;_ActionRange". Other ranges add nothing. Example: Range Random with
        /// Scope Mankind gives the Random range text followed by the Mankind scope text.
        /// </summary>
        private string AddRanges(BaseActionEffect effect, string effectPrefix)
        {
            string description = string.Empty;
            if (effect.Range == ActionRangeType.Self)
            {
                description += " " + _hbdLocaleManager.GetString("STR_" + effectPrefix + effect.Range + "_ActionRange");
            }
            else if (effect.Range == ActionRangeType.All)
            {
                if (effect.Scope == ActionScopeType.Ally)
                {
                    description += " " + _hbdLocaleManager.GetString("STR_AllAlies");
                    return description;
                }
                description += " " + _hbdLocaleManager.GetString("STR_" + effect.Range + "_ActionRange");
            }
            else if (effect.Range == ActionRangeType.Random || effect.Range == ActionRangeType.AnyBesidesSelf || effect.Range == ActionRangeType.AllBesidesSelf)
            {
                description += " " + _hbdLocaleManager.GetString("STR_" + effect.Range + "_ActionRange");
            }
            // Only these four scopes are named, so an enemy-scoped effect shows range text but no
            // scope text.
            if (effect.Scope == ActionScopeType.Ally || effect.Scope == ActionScopeType.All || effect.Scope == ActionScopeType.Mankind || effect.Scope == ActionScopeType.Monsterkind)
            {
                description += " " + _hbdLocaleManager.GetString("STR_" + effect.Scope + "_ActionScope");
            }

            return description;
        }

        /// <summary>
        /// Concatenates the descriptions of a condition's effects, skipping marker effects that
        /// have no text of their own. A newline separates effects only while ranges are on. With
        /// ranges off, consecutive descriptions run together.
        /// </summary>
        private string GetEffectsDescription(List<BaseActionEffect> effects, bool isWithRanges = true)
        {
            string description = string.Empty;
            for (int i = 0; i < effects.Count; i++)
            {
                if (effects[i] is TargetForEnemyActionEffect || effects[i] is StunnedEndProcessingActionEffect)
                {
                    continue;
                }
                // A zero-damage effect is dropped only when another effect follows it. [Damage 0,
                // Medic] shows just the heal text, while a lone [Damage 0] is described as no
                // damage.
                if ((i + 1 < effects.Count) && effects[i] is DamageActionEffect)
                {
                    var damageEffect = effects[i] as DamageActionEffect;
                    if (damageEffect.Damages == 0)
                    {
                        continue;
                    }
                }
                description += GetEffectDescription(effects[i], isWithRanges);
                // The newline is added only after non-empty text and only when another effect
                // follows, although a later skipped effect can still leave a trailing newline.
                if (isWithRanges && i + 1 < effects.Count && !string.IsNullOrEmpty(description))
                {
                    description += "\n";
                }
            }
            return description;
        }

        /// <summary>
        /// Short label shown beside a condition. For value conditions, Min 4 with Max 6 or with an
        /// unbounded Max gives "4+", and Min = Max = 5 gives "5". Odd/even conditions give the
        /// localized odd or even word and set the type to OddEven. Any other condition gives an
        /// empty string with type Normal.
        /// </summary>
        private string GetConditionShortDescription(BaseActionCondition condition, out ConditionValueType conditionValueType)
        {
            conditionValueType = ConditionValueType.Normal;
            string description = string.Empty;
            if (condition is ValueActionCondition)
            {
                var valueCondition = condition as ValueActionCondition;
                if (valueCondition.Max == int.MaxValue)
                {
                    description += valueCondition.Min + "+";
                }
                else if (valueCondition.Min != valueCondition.Max)
                {
                    description += valueCondition.Min + "+";
                }
                else
                {
                    description += valueCondition.Min + "";
                }
            }
            else if (condition is OddEvenActionCondition)
            {
                var oddEvenCondition = condition as OddEvenActionCondition;
                if (oddEvenCondition.IsOdd)
                {
                    description += _hbdLocaleManager.GetString("STR_OddValue");
                }
                else
                {
                    description += _hbdLocaleManager.GetString("STR_EvenValue");
                }
                conditionValueType = ConditionValueType.OddEven;
            }
            return description;
        }

        private string GetConditionDescription(BaseActionCondition condition)
        {
            string description = string.Empty;
            if (condition is ValueActionCondition)
            {
                var valueCondition = condition as ValueActionCondition;
                if (valueCondition.Max == int.MaxValue)
                {
                    description += valueCondition.Min + "+: ";
                }
                else if (valueCondition.Min != valueCondition.Max)
                {
                    description += valueCondition.Min + "+: ";
                }
                else
                {
                    description += valueCondition.Min + ": ";
                }
            }
            else if (condition is EveryTurnActionCondition)
            {
                var everyCondition = condition as EveryTurnActionCondition;
                description += _hbdLocaleManager.GetString("STR_Every").ToTitleCase() + " " + everyCondition.TurnToActivateCount + " " + _hbdLocaleManager.GetString("STR_Turn") + "\n";
            }
            else if (condition is OnKillActionCondition)
            {
                description += _hbdLocaleManager.GetString("STR_OnKill").ToTitleCase() + ": ";
            }
            else if (condition is OnDeathActionCondition)
            {
                description += _hbdLocaleManager.GetString("STR_OnDeath").ToTitleCase() + ": ";
            }
            else if (condition is OnHitActionCondition)
            {
                description += _hbdLocaleManager.GetString("STR_OnHit").ToTitleCase() + ": ";
            }
            else if (condition is OnWoundActionCondition)
            {
                description += _hbdLocaleManager.GetString("STR_OnWound").ToTitleCase() + ": ";
            }
            return description;
        }

        /// <summary>
        /// Per condition, from last to first, adds one icon for each effect except target-for-enemy
        /// markers. Effects without a mapped icon add null entries. After a condition's effects, a
        /// single RangeAll icon is added if any of its effects targets all.
        /// </summary>
        private void GetConditionEffectIcons(List<BaseActionCondition> conditions, List<Sprite> effectIcons)
        {
            for (int i = conditions.Count - 1; i >= 0; i--)
            {
                var condition = conditions[i];

                for (int j = 0; j < condition.Effects.Count; j++)
                {
                    if (condition.Effects[j] is TargetForEnemyActionEffect)
                    {
                        continue;
                    }
                    effectIcons.Add(GetEffectIcon(condition.Effects[j]));
                }

                if (condition.Effects.Exists(x => x.Range == ActionRangeType.All))
                {
                    effectIcons.Add(_hbdResourceManager.GetSkillActionIcon(HBDSpriteID.Skill_RangeAll));
                }
            }
        }

        /// <summary>
        /// Requirement icons precede bonus icons in the returned list, matching the order used for
        /// condition view data.
        /// </summary>
        private List<Sprite> GetActivityEffectIcons(BaseActivity activity)
        {
            List<Sprite> effectIcons = new List<Sprite>();
            if (activity.Conditions != null && activity.Conditions.Count > 0)
            {
                GetConditionEffectIcons(activity.Conditions, effectIcons);
            }
            if (activity.Bonuses != null && activity.Bonuses.Count > 0)
            {
                GetConditionEffectIcons(activity.Bonuses, effectIcons);
            }

            return effectIcons;
        }

        private string GetConditionDescription(List<BaseActionCondition> conditions, bool isWithRanges)
        {
            string description = string.Empty;
            for (int i = conditions.Count - 1; i >= 0; i--)
            {
                var condition = conditions[i];

                var conditionName = GetConditionDescription(condition) + GetEffectsDescription(condition.Effects, isWithRanges);
                if (conditionName != string.Empty)
                {
                    description = conditionName + "\n";
                }
            }
            if (!string.IsNullOrEmpty(description))
            { 
                description = description.Substring(0, description.Length - 1);//remove last "\n"
            }
            return description;
        }

        /// <summary>
        /// A positive change uses the increase verb and an explicit "+". Zero or negative uses the
        /// decrease verb with no sign, since a negative number already prints its "-". Example: +2
        /// Attack gives the verb, the lowercased attack text, " +2" and the salvo icon. The caller
        /// must pass a StatsActionEffect, or the cast yields null and the first property access
        /// throws.
        /// </summary>
        private string GetStatsActionEffectDescription(BaseActionEffect effect)
        {
            string description = string.Empty;
            var statsEffect = effect as StatsActionEffect;
            string sign = string.Empty;
            if (statsEffect.ChangeStatsValue > 0)
            {
                description += _hbdLocaleManager.GetString("STR_StatsEffectVerb") + " ";
                sign = "+";
            }
            else
            {
                description += _hbdLocaleManager.GetString("STR_StatsEffectDecreaseVerb") + " ";
            }

            string statsDescriptionSprite = string.Empty;
            if (statsEffect.StatsActionType == StatsActionType.Attack)
            {
                description += _hbdLocaleManager.GetString("STR_AttackBy").ToLower();
                statsDescriptionSprite = _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Salvo);
            }
            else if (statsEffect.StatsActionType == StatsActionType.Defence)
            {
                description += _hbdLocaleManager.GetString("STR_DefenceBy").ToLower();
                statsDescriptionSprite = _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Defence);
            }
            else if (statsEffect.StatsActionType == StatsActionType.PreferHigher)
            {
                // PreferHigher lists the same signed value for both salvo and defence joined by
                // "or", adds the effect's scope text, and returns without the generic tail below.
                description += " " + sign + statsEffect.ChangeStatsValue + " " + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Salvo) + " " + _hbdLocaleManager.GetString("STR_Or") + " " + sign + statsEffect.ChangeStatsValue + " " + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Defence) + " " + _hbdLocaleManager.GetString("STR_" + effect.Scope + "_ActionScope");
                return description;
            }
            description += " " + sign + statsEffect.ChangeStatsValue + " " + statsDescriptionSprite;
            return description;
        }

        /// <summary>
        /// By-dice healing clears isWithRanges and places the MED_ range suffix inside the
        /// sentence, before its final period, so the caller does not append it again. Healing based
        /// on damage shows no amount. Any other medic effect shows "+" and its HealthIncrease
        /// beside the heal icon.
        /// </summary>
        private string GetMedicActionEffectDescription(BaseActionEffect effect, ref bool isWithRanges)
        {
            string description = string.Empty;
            if (effect is MedicByDiceActionEffect)
            {
                isWithRanges = false;
                string effectRanges = AddRanges(effect, "MED_");
                description = _hbdLocaleManager.GetString("STR_Heal") + " " + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Heal) + " " + _hbdLocaleManager.GetString("STR_BySumDiceValue") + " " + _hbdLocaleManager.GetString("STR_Heal") + effectRanges + ".";
            }
            else if (effect is MedicByDamageActionEffect)
            {
                description = "+" + _hbdLocaleManager.GetString("STR_DealDamages") + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Heal);
            }
            else
            {
                var medicEffect = effect as MedicActionEffect;
                description = _hbdLocaleManager.GetString("STR_Heal") + " +" + medicEffect.HealthIncrease + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Heal);
            }

            return description;
        }

        private string GeDiceChangeActionEffectDescription(BaseActionEffect effect)
        {
            string description = string.Empty;
            var diceEffect = effect as ChangeDiceValueActionEffect;
            // Only a strictly positive value gets the increase word, so 0 is worded as a decrease.
            string increaseStringConvertion = diceEffect.DiceValueToIncrease > 0 ? _hbdLocaleManager.GetString("STR_Increase") : _hbdLocaleManager.GetString("STR_Decrease");
            // The raw value is printed. A value of -2 shows the decrease word, the "by" text and
            // "-2".
            description = increaseStringConvertion.ToTitleCase() + " " + _hbdLocaleManager.GetString("STR_DiceValueBy") + " " + diceEffect.DiceValueToIncrease;

            return description;
        }

        /// <summary>
        /// By-dice damage clears isWithRanges and uses fixed sum-of-dice text. Otherwise a nonzero
        /// amount N reads as take-damage, "-N", the attack icon and the HP text, while zero reads
        /// as no damage.
        /// </summary>
        private string GetDamageActionEffectDescription(BaseActionEffect effect, ref bool isWithRanges)
        {
            string description = string.Empty;
            var damageEffect = effect as DamageActionEffect;
            if (damageEffect is DamageByDiceActionEffect)
            {
                isWithRanges = false;
                description = _hbdLocaleManager.GetString("STR_DealsDamageEqualToSumDiceValue");
            }
            else
            {
                if (damageEffect.Damages != 0)
                {
                    description = _hbdLocaleManager.GetString("STR_TakeDamage") + " -" + damageEffect.Damages + _hbdResourceManager.GetSkillDescriptionIconCode(HBDSpriteID.Skill_Attack) + " " + _hbdLocaleManager.GetString("STR_HP");
                }
                else
                {
                    description = _hbdLocaleManager.GetString("STR_NoDamage");
                }
            }
            return description;
        }
    }
}
