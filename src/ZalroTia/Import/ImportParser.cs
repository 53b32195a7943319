/*
 * Turns compact text fields into game data objects: cloud and dice settings, booty prizes, map and
 * board positions, scenario-flow conditions and contents, dice activators, and action conditions
 * with their effects. Most parsers walk their input with ParseParameter, which takes the text
 * before the first separator and returns the rest, so fields are read strictly left to right and
 * each method decides how many fields it consumes. Higher-level parsers hand nested parts down.
 * ParseScenarioFlowContent sends the head of a content line to a per-type parser and the tail to
 * ParseHandlerAndActions. ParseCondition splits at "->" so that ParseEffects and ParseImplication
 * build the effects and the condition that owns them. Malformed numbers or enum names make
 * int.Parse or Enum.Parse throw, while unknown ids mostly yield null.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Map;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Map;
using UnityEngine;

namespace ZalroTia.Import
{
    /// <summary>
    /// Keeps no per-instance state. The only field is the static cloud-type buffer, so results
    /// depend only on the arguments, apart from the list that GetCloudsData refills and the caller
    /// lists that some methods append to.
    /// </summary>
    public class ImportParser
    {
        /// <summary>
        /// Separators and ids for dice-activator requirements such as "Value[2,4]", "Value[5+]",
        /// "Sum[...]" and "Any". A ";" between requirements means all must hold and a "/" means any
        /// may. OnKill, OnDeath, OnHit and OnWound are read by ParseImplication as condition ids,
        /// not as requirements.
        /// </summary>
        private const string RequirementSeparatorAnd = ";";
        private const string RequirementSeparatorOr = "/";
        private const string AnyRequirementId = "Any";
        private const string SumRequirementId = "Sum";
        private const string OnKillRequirementId = "OnKill";
        private const string OnDeathRequirementId = "OnDeath";
        private const string OnHitRequirementId = "OnHit";
        private const string OnWoundRequirementId = "OnWound";
        private const string ValueBeginSeparator = "[";
        private const string ValueEndSeparator = "]";
        private const string RequimentParameterSeparator = ",";

        /// <summary>
        /// Substrings searched for by ParseActionSetupType. Any text containing one of them selects
        /// the matching setup type, tested in the order the method lists them.
        /// </summary>
        private const string HiveSetupType = "HiveSetup";
        private const string HiveStunnedType = "HiveStunned";
        private const string HiveActionType = "HiveAction";
        private const string ParticipateByAction = "ParticipateByAction";
        private const string LifeLink = "LifeLink";
        private const string Swarm = "Swarm";

        private const string HiveParameterSeparator = ",";

        /// <summary>
        /// An action condition is written as the condition, "-&gt;", then effects joined by ";",
        /// with each effect's fields joined by ",". The two-character separator works because
        /// ParseParameter skips separator.Length characters.
        /// </summary>
        private const string ImplicationSeparator = "->";
        private const string EffectSeparator = ";";
        private const string EffectParameterSeparator = ",";

        /// <summary>
        /// Ids inside the brackets of a Value condition: "Odd" and "Even" select parity checks
        /// instead of a number range.
        /// </summary>
        private const string ValueConditionId = "Value";
        private const string OddValueConditionId = "Odd";
        private const string EvenValueConditionId = "Even";

        /// <summary>
        /// Action names in a scenario-flow content tail, each written as Name[params] and
        /// dispatched by ParseHandlerAndActions.
        /// </summary>
        private const string AddHandlerId = "AddHandler";
        private const string RemoveHandlerId = "RemoveHandler";

        private const string BlockInteractionId = "BlockInteraction";
        private const string UnlockInteractionId = "UnlockInteraction";

        private const string UiOperationId = "UiOperation";

        /// <summary>
        /// Marks an open-ended range: "Value[5+]" gives a minimum of 5 and a maximum of
        /// int.MaxValue.
        /// </summary>
        private const string MinValueSign = "+";

        /// <summary>
        /// Ids matched by ParseEffect against the first comma field of each effect, plus EveryTurn
        /// for conditions. Attack, Defence and HP are stat names read by GetBaseBootyPrize, and Pos
        /// and Pointer name the bracketed gears in tutorial popups.
        /// </summary>
        private const string EveryTurnConditionId = "EveryTurn";
        private const string DamageEffectId = "Damage";
        private const string DamageByDiceEffectId = "DamageByDice";
        private const string MedicEffectId = "Medic";
        private const string ChangeDiceEffectId = "ChangeDice";
        private const string ExtraSalvoId = "ExtraSalvo";
        private const string DiceRemoveId = "DiceRemove";
        private const string PoisonId = "Poison";
        private const string SeduceId = "Seduce";
        private const string SeducePoisonId = "SeducePoison";
        private const string SummonId = "Summon";
        private const string SummonByDiceId = "SummonByDice";
        private const string StatsId = "Stats";
        private const string StatsAttackId = "Attack";
        private const string StatsDefenceId = "Defence";
        private const string StatsHPId = "HP";
        private const string DiceSpecialId = "DiceSpecial";
        private const string PinDownId = "PinDown";
        private const string SkipSalvoId = "SkipSalvo";
        private const string SpawnId = "Spawn";
        private const string RemoveSeduceId = "RemoveSeduce";
        private const string UpgradeEntity = "UpgradeEntity";
        private const string TargetForEnemyId = "TargetForEnemy";
        private const string StunnedEndId = "StunnedEnd";
        private const string KillAllId = "KillAll";
        private const string MedicByDamageId = "MedicByDamage";
        private const string MedicByDiceId = "MedicByDice";
        private const string BleedingId = "Bleeding";
        private const string PosId = "Pos";
        private const string PointerId = "Pointer";

        /// <summary>
        /// Scenario-flow separators. A content line and its tail are split at ";" and fields at
        /// ",". Coordinates inside tutorial gears use ":" because "," already separates the gears
        /// themselves.
        /// </summary>
        private const string ScenarioFlowContentParameterSeparator = ",";
        private const string ScenarioFlowConditionSeparator = ";";
        private const string ScenarioFlowConditionTurnConditionId = "Turn";
        private const string ScenarioFlowConditionHitConditionId = "Hit";
        private const string ScenarioFlowConditionUiConditionId = "UI";
        private const string ScenarioFlowConditionBeginSeparator = "[";
        private const string ScenarioFlowConditionEndSeparator = "]";
        private const string ScenarioFlowConditionParameterSeparator = ",";
        private const string ScenarioFlowVisualParameterSeparator = ":";

        private const string EntityBoardPositionParameterSeparator = ",";

        private const string CampaignBoardCoordinateSeparator = ",";

        /// <summary>
        /// Dice config text puts the turn before "-", and activator text puts the optional activity
        /// type before "-". Both use the same character.
        /// </summary>
        private const string DiceTurnCoordinateSeparator = "-";
        private const string ActivityTypeSeparator = "-";

        private const string DiceValueCoordinateSeparator = ",";

        private const string CloudsDataParameterSeparator = ",";
        /// <summary>
        /// Shared by every ImportParser instance and every call of GetCloudsData, which clears it
        /// before collecting one input's cloud types. The same list object is passed to each
        /// CloudsData that is built.
        /// </summary>
        private static List<CloudType> _cloudTypesHelper = new List<CloudType>();

        /// <summary>
        /// Pointer gear fields are split at "|". A position field equal to "None" makes
        /// ParsePointerData return null.
        /// </summary>
        private const string AngleSeparator = "|";
        private const string NullPointerId = "None";

        /// <summary>
        /// Reads four comma-separated integers (left screens, top screens, cloud amount and cloud
        /// speed), followed by any number of CloudType names. Example: "2,3,10,5" with nothing
        /// after gives those four values and an empty type list. Empty input returns null, and a
        /// missing or non-numeric integer field throws from int.Parse when the object is built.
        /// </summary>
        public CloudsData GetCloudsData(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            CloudsData cloudsData = null;
            string parameter = string.Empty;

            // Fields are consumed in a fixed order. A missing field leaves an empty string, which
            // only fails later at int.Parse.
            ParseParameter(text, CloudsDataParameterSeparator, out parameter, out text);
            string leftScreensCountText = parameter;
            ParseParameter(text, CloudsDataParameterSeparator, out parameter, out text);
            string topScreensCountText = parameter;
            ParseParameter(text, CloudsDataParameterSeparator, out parameter, out text);
            string cloudAmountText = parameter;
            ParseParameter(text, CloudsDataParameterSeparator, out parameter, out text);
            string cloudSpeedText = parameter;
            // Cleared first so that types from an earlier call are not carried into this result.
            _cloudTypesHelper.Clear();

            string cloudTypeText = string.Empty;
            // Stops at the first empty field or when the text runs out. With "A,,B", the empty
            // second field ends the list after "A".
            do
            {
                
                ParseParameter(text, CloudsDataParameterSeparator, out cloudTypeText, out text);
                if(cloudTypeText != string.Empty)
                {
                    // Enum.Parse is case-sensitive here and throws on a name that CloudType does
                    // not define.
                    _cloudTypesHelper.Add((CloudType)System.Enum.Parse(typeof(CloudType), cloudTypeText));
                }
            }
            while (cloudTypeText != string.Empty && text != string.Empty);
            

            cloudsData = new CloudsData(int.Parse(leftScreensCountText),
                int.Parse(topScreensCountText), 
                int.Parse(cloudAmountText),
                int.Parse(cloudSpeedText),
                _cloudTypesHelper);

            return cloudsData;
        }

        /// <summary>
        /// Reads "turn-v1,v2,...": the part before the first "-" is the turn and the rest holds
        /// comma-separated dice values. Example: "3-1,4,6" gives turn 3 and values [1,4,6]. Empty
        /// input returns null.
        /// </summary>
        public DiceConfig GetDiceConfig(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            List<int> diceValues = new List<int>();
            string parameter = string.Empty;
            ParseParameter(text, DiceTurnCoordinateSeparator, out parameter, out text);
            int turn = int.Parse(parameter);

            // Runs at least once, so at least one value is required. Text with no "-" uses the
            // whole text as the turn and then parses an empty value, which throws.
            do
            {
                ParseParameter(text, DiceValueCoordinateSeparator, out parameter, out text);
                diceValues.Add(int.Parse(parameter));
            }
            while (text != string.Empty);

            return new DiceConfig(turn, diceValues);
        }

        /// <summary>
        /// Reads "UpgradeEntity,&lt;stat&gt;,&lt;value&gt;", where stat is Attack, Defence or HP.
        /// Attack and Defence both build a StatsBootyPrize and are told apart by the bool, which is
        /// true for Attack. HP builds an HPBootyPrize. Any other leading id or stat name returns
        /// null. Example: "UpgradeEntity,HP,2" gives an HPBootyPrize of 2.
        /// </summary>
        private BaseBootyPrize GetBaseBootyPrize(string bootyPrizeType)
        {
            string parameter = string.Empty;

            ParseParameter(bootyPrizeType, EffectParameterSeparator, out parameter, out bootyPrizeType);
            if (parameter != UpgradeEntity)
            {
                return null;
            }


            string statsType = string.Empty;
            string value = string.Empty;

            ParseParameter(bootyPrizeType, EffectParameterSeparator, out statsType, out bootyPrizeType);
            ParseParameter(bootyPrizeType, EffectParameterSeparator, out value, out bootyPrizeType);

            if (statsType == StatsAttackId)
            {
                return new StatsBootyPrize(int.Parse(value), true);
            }
            if (statsType == StatsDefenceId)
            {
                return new StatsBootyPrize(int.Parse(value), false);
            }
            if (statsType == StatsHPId)
            {
                return new HPBootyPrize(int.Parse(value));
            }
            return null;
        }

        /// <summary>
        /// Splits at ";" and parses each entry with GetBaseBootyPrize, keeping null results, so the
        /// list length always equals the entry count. Example:
        /// "UpgradeEntity,Attack,1;UpgradeEntity,HP,3" gives two prizes. Empty text still gives one
        /// null entry.
        /// </summary>
        public BootyPrizeList ParseBootyData(string text)
        {
            List<BaseBootyPrize> casualties = new List<BaseBootyPrize>();

            string parameter = string.Empty;

            do
            {
                ParseParameter(text, EffectSeparator, out parameter, out text);
                BaseBootyPrize model = GetBaseBootyPrize(parameter);
                casualties.Add(model);
            }
            while (text != string.Empty);

            return new BootyPrizeList(casualties);
        }

        /// <summary>
        /// Reads "id,&lt;UIPositionRootType&gt;,&lt;LandSettingType&gt;". The id stays as text, and
        /// both enum names must match exactly or Enum.Parse throws.
        /// </summary>
        public MapLandData ParseMapLandData(string text)
        {
            string parameter = string.Empty;

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            string id = parameter;

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            UIPositionRootType rootName = (UIPositionRootType)System.Enum.Parse(typeof(UIPositionRootType), parameter);

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            LandSettingType landSettingType = (LandSettingType)System.Enum.Parse(typeof(LandSettingType), parameter);

            return new MapLandData(id, rootName, landSettingType);
        }

        /// <summary>
        /// Reads "x,y". Example: "4,7" gives x 4 and y 7. When the text has no comma, as in "4",
        /// both outputs are set to -1.
        /// </summary>
        public void ParseCampaignBoardCoordinate(string text, out int x, out int y)
        {
            string parameter = string.Empty;

            ParseParameter(text, CampaignBoardCoordinateSeparator, out parameter, out text);

            if (text != string.Empty)
            {
                x = int.Parse(parameter);
                // Everything after the first comma is parsed as y, so a third field such as
                // "4,7,9" makes int.Parse throw.
                y = int.Parse(text);
            }
            else
            {
                x = -1;
                y = -1;
            }
        }

        /// <summary>
        /// Reads "name,x,y" into an EntityBoardPositionData. The name can be any text without a
        /// comma.
        /// </summary>
        public EntityBoardPositionData ParseEntityBoardPosition(string text)
        {
            string parameter = string.Empty;

            ParseParameter(text, EntityBoardPositionParameterSeparator, out parameter, out text);
            string entityName = parameter;

            ParseParameter(text, EntityBoardPositionParameterSeparator, out parameter, out text);
            int posX = int.Parse(parameter);

            ParseParameter(text, EntityBoardPositionParameterSeparator, out parameter, out text);
            int posY = int.Parse(parameter);

            return new EntityBoardPositionData(entityName, posX, posY);
        }

        /// <summary>
        /// Splits at ";" and parses each condition. The loop runs at least once, so the result is
        /// never null. Empty text gives a list with one null entry, and any condition that cannot
        /// be read stays in the list as null.
        /// </summary>
        public List<BaseScenarioFlowCondition> ParseScenarioFlowConditions(string text)
        {
            List<BaseScenarioFlowCondition> conditions = null;

            string parameter = string.Empty;

            do
            {
                ParseParameter(text, ScenarioFlowConditionSeparator, out parameter, out text);
                BaseScenarioFlowCondition singleCondition = ParseScenarioFlowSingleCondition(parameter);

                if (conditions == null)
                {
                    conditions = new List<BaseScenarioFlowCondition>();
                }
                conditions.Add(singleCondition);
            }
            while (text != string.Empty);

            return conditions;
        }

        /// <summary>
        /// Reads "Type[value]", where Type is Turn, Hit or UI. The text between the first "[" and
        /// the first "]" goes to the matching parser. Empty text, missing brackets or an unknown
        /// type give null.
        /// </summary>
        private BaseScenarioFlowCondition ParseScenarioFlowSingleCondition(string text)
        {
            BaseScenarioFlowCondition condition = null;

            if (text == string.Empty)
            {
                return condition;
            }

            int beginIndex = text.IndexOf(ScenarioFlowConditionBeginSeparator);
            int endIndex = text.IndexOf(ScenarioFlowConditionEndSeparator);

            if (beginIndex == -1 || endIndex == -1)
            {
                return condition;
            }

            string conditionType = text.Substring(0, beginIndex);
            // Assumes "]" comes after "[". If the first "]" comes before the first "[", the
            // computed length is negative and Substring throws.
            string conditionValue = text.Substring(beginIndex + 1, endIndex - beginIndex - 1);
            if (conditionType == ScenarioFlowConditionTurnConditionId)
            {
                return ParseScenarioFlowTurnCondition(conditionValue);
            }
            if (conditionType == ScenarioFlowConditionHitConditionId)
            {
                return ParseScenarioFlowHitCondition(conditionValue);
            }
            if (conditionType == ScenarioFlowConditionUiConditionId)
            {
                return ParseScenarioFlowUiCondition(conditionValue);
            }

            return null;
        }

        /// <summary>
        /// The whole bracket content must be a single UiSubphase name. Anything else throws from
        /// Enum.Parse.
        /// </summary>
        private UiScenarioFlowCondition ParseScenarioFlowUiCondition(string text)
        {
            return new UiScenarioFlowCondition((UiSubphase)System.Enum.Parse(typeof(UiSubphase), text));
        }

        /// <summary>
        /// Reads "turn,phase" and then optional fields in any order, each classed by its form. A
        /// CombatSubphaseType name sets the subphase, an integer sets the combat position, and any
        /// other text becomes the entity identifier. Unset parts stay None, -1 and null. Example:
        /// "2,&lt;phase&gt;,5,&lt;entity&gt;" gives turn 2, position 5 and that entity id. A later
        /// field of the same kind overwrites an earlier one.
        /// </summary>
        private TurnScenarioFlowCondition ParseScenarioFlowTurnCondition(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string parameter = string.Empty;

            ParseParameter(text, ScenarioFlowConditionParameterSeparator, out parameter, out text);
            int turn = int.Parse(parameter);

            ParseParameter(text, ScenarioFlowConditionParameterSeparator, out parameter, out text);
            CombatPhaseType combatPhase = (CombatPhaseType)System.Enum.Parse(typeof(CombatPhaseType), parameter);

            CombatSubphaseType combatSubphase = CombatSubphaseType.None;
            string entityIdentifier = null;
            int combatPosition = -1;
            int value;

            while (text != string.Empty)
            {
                ParseParameter(text, ScenarioFlowConditionParameterSeparator, out parameter, out text);
                // Enum.IsDefined with a string checks member names only. A numeric field such as
                // "5" therefore falls through to TryParse and becomes a position, not a subphase.
                if (System.Enum.IsDefined(typeof(CombatSubphaseType), parameter))
                {
                    combatSubphase = (CombatSubphaseType)System.Enum.Parse(typeof(CombatSubphaseType), parameter);
                }
                else if(int.TryParse(parameter, out value))
                {
                    combatPosition = value;
                }
                else
                {
                    entityIdentifier = parameter;
                }
            }
            return new TurnScenarioFlowCondition(turn, combatPhase, combatSubphase, entityIdentifier, combatPosition);
        }

        /// <summary>
        /// The whole bracket content is kept as text, with no splitting.
        /// </summary>
        private HitScenarioFlowCondition ParseScenarioFlowHitCondition(string text)
        {
            return new HitScenarioFlowCondition(text);
        }

        /// <summary>
        /// Reads "HandlerType,ownerId", plus extra fields for attack handlers. isAddOP is true only
        /// for AddHandler, so RemoveHandler yields false. Returns null for empty input or for a
        /// handler type that none of the branches below list.
        /// </summary>
        private ScenarioFlowHandlerData ParseHandler(string actionType, string parameters)
        {
            if (actionType == string.Empty || parameters == string.Empty)
            {
                return null;
            }

            bool isAddOP = actionType == AddHandlerId;

            string parameter = string.Empty;
            ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out parameter, out parameters);
            HandlerType handlerType = (HandlerType)System.Enum.Parse(typeof(HandlerType), parameter);

            ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out parameter, out parameters);
            string handlerOwnerId = parameter;

            // Only adding an AttackTarget or ChooseTarget handler reads the extra fields. The
            // click count is kept as raw text, and the maximum die value stays -1 when absent.
            // Example: "AttackTarget,owner,2,4" gives "2" and 4. Removing such a handler needs
            // only the type and owner.
            if (handlerType == HandlerType.AttackTarget
                || handlerType == HandlerType.ChooseTarget)
            {
                if (actionType == AddHandlerId)
                {
                    string timesAttackableByClickingText;
                    ParseParameter(parameters, ScenarioFlowContentParameterSeparator,
                        out timesAttackableByClickingText, out parameters);

                    string maxAssignedDieValueText;
                    int maxAssignedDieValue = -1;
                    if(parameters != string.Empty)
                    {
                        ParseParameter(parameters, ScenarioFlowContentParameterSeparator,
                            out maxAssignedDieValueText, out parameters);
                        maxAssignedDieValue = int.Parse(maxAssignedDieValueText);
                    }
                    return new ScenarioFlowAttackHandlerData(isAddOP, handlerType, handlerOwnerId, timesAttackableByClickingText, maxAssignedDieValue);
                }
                else
                {
                    return new ScenarioFlowHandlerData(isAddOP, handlerType, handlerOwnerId);
                }
            }
            else if (handlerType == HandlerType.RollDice)
            {
                return new ScenarioFlowRollDiceHandlerData(isAddOP, handlerType, handlerOwnerId);

            }
            else if (handlerType == HandlerType.AssignDice
                || handlerType == HandlerType.EndAssign
                || handlerType == HandlerType.ShowCp
                || handlerType == HandlerType.ReRoll
                || handlerType == HandlerType.GetAllCP)
            {
                return new ScenarioFlowHandlerData(isAddOP, handlerType, handlerOwnerId);
            }

            return null;
        }

        /// <summary>
        /// Each comma field must be an InteractionType name, and all of them get the same flag:
        /// true for BlockInteraction, false for UnlockInteraction. The list is created on first use
        /// and then appended to, so blockers from several actions in one tail accumulate.
        /// </summary>
        private void ParseBlockInteraction(string actionType, string parameters, ref List<InteractionBlocker> interactionBlockers)
        {
            if (interactionBlockers == null)
            {
                interactionBlockers = new List<InteractionBlocker>();
            }

            do
            {
                string interactionType;
                ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out interactionType, out parameters);
                InteractionType interaction = (InteractionType)System.Enum.Parse(typeof(InteractionType), interactionType);
                bool blockInteraction = actionType == BlockInteractionId;
                interactionBlockers.Add(new InteractionBlocker(blockInteraction, interaction));
            }
            while (parameters != string.Empty);
        }

        /// <summary>
        /// Walks a ";"-separated list of Name[params] actions and updates the caller's handler,
        /// blockers and UI operations through the ref arguments. A later AddHandler or
        /// RemoveHandler replaces any handler set earlier in the same text, while blockers and UI
        /// operations accumulate. Unknown names are skipped.
        /// </summary>
        private void ParseHandlerAndActions(string text, ref ScenarioFlowHandlerData scenarioFlowHandlerData
           , ref List<InteractionBlocker> interactionBlockers, ref List<UiOperationExecute> uiOperations)
        {
            string parameter = string.Empty;
            while (text != string.Empty)
            {
                ParseParameter(text, EffectSeparator, out parameter, out text);
                int beginIndex = parameter.IndexOf(ValueBeginSeparator);
                int endIndex = parameter.IndexOf(ValueEndSeparator);
                string actionType = string.Empty;
                // The first segment that lacks either bracket ends the whole walk, so any actions
                // after it are ignored.
                if (beginIndex == -1 || endIndex == -1)
                {
                    return;
                }

                actionType = parameter.Substring(0, beginIndex);
                // Params may contain commas because the outer split is on ";". For the same
                // reason, ";" cannot appear inside params.
                string actionParameters = parameter.Substring(beginIndex + 1, endIndex - beginIndex - 1);

                if (actionType == AddHandlerId
                    || actionType == RemoveHandlerId)
                {
                    scenarioFlowHandlerData = ParseHandler(actionType, actionParameters);
                }
                else if (actionType == BlockInteractionId
                    || actionType == UnlockInteractionId)
                {
                    ParseBlockInteraction(actionType, actionParameters, ref interactionBlockers);
                }
                else if (actionType == UiOperationId)
                {
                    ParseUiOperations(actionParameters, ref uiOperations);
                }
            }
        }

        /// <summary>
        /// Each operation name is followed by its own number of fields. SpawnCollectableCp takes an
        /// entity index, ShowActionTooltip takes a title, a before value and a max value, and
        /// AnimateStat takes stat text, a time and a UiElementName. HideCpView, HideAction,
        /// SpeedUpOptions and StopStatsAnimation take none. Example:
        /// "HideAction,ShowActionTooltip,Title,3,5" yields two operations.
        /// </summary>
        private void ParseUiOperations(string parameters, ref List<UiOperationExecute> uiOperations)
        {
            if (uiOperations == null)
            {
                uiOperations = new List<UiOperationExecute>();
            }
            string parameter = string.Empty;
            do
            {
                ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out parameter, out parameters);
                // A defined operation name that has no branch below is consumed without adding
                // anything. An undefined name throws.
                UiOperationType uiOperation = (UiOperationType)System.Enum.Parse(typeof(UiOperationType), parameter);
                if (uiOperation == UiOperationType.SpawnCollectableCp)
                {
                    string entityIndex = string.Empty;
                    ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out entityIndex, out parameters);
                    uiOperations.Add(new UiOperationSpawnCollectableCp(uiOperation, int.Parse(entityIndex)));
                }
                else if (uiOperation == UiOperationType.HideCpView)
                {
                    uiOperations.Add(new UiOperationExecute(uiOperation));
                }
                else if (uiOperation == UiOperationType.ShowActionTooltip)
                {
                    string title = string.Empty;
                    string value = string.Empty;
                    ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out title, out parameters);
                    ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out value, out parameters);
                    int beforeValue = int.Parse(value);
                    ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out value, out parameters);
                    int valueToMax = int.Parse(value);
                    uiOperations.Add(new UiOperationActionTooltip(uiOperation, title, beforeValue, valueToMax));
                }
                else if (uiOperation == UiOperationType.HideAction
                    || uiOperation == UiOperationType.SpeedUpOptions)
                {
                    uiOperations.Add(new UiOperationExecute(uiOperation));
                }
                else if (uiOperation == UiOperationType.AnimateStat)
                {
                    string statValue = string.Empty;
                    string timeText = string.Empty;
                    ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out statValue, out parameters);
                    ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out timeText, out parameters);
                    int time = int.Parse(timeText);
                    // The third AnimateStat field is read into timeText again, this time as a
                    // UiElementName.
                    ParseParameter(parameters, ScenarioFlowContentParameterSeparator, out timeText, out parameters);
                    UiElementName elementName = (UiElementName)System.Enum.Parse(typeof(UiElementName), timeText);
                    uiOperations.Add(new UiOperationStatsAnimation(uiOperation, statValue, time, elementName));
                }
                else if(uiOperation == UiOperationType.StopStatsAnimation)
                {
                    uiOperations.Add(new UiOperationExecute(uiOperation));
                }
            }
            while (parameters != string.Empty);
        }

        /// <summary>
        /// Parses one scenario-flow content line. The text before the first ";" is split at its
        /// first "," into head and body, and the text after ";" is the action tail. If the head
        /// names a ScenarioFlowContentType, that type is written out, the tail goes to
        /// ParseHandlerAndActions and the body goes to the type's parser. Otherwise the line is a
        /// GenericAction: the whole text is read as actions and an empty details object is
        /// returned. Empty text returns null and leaves the ref arguments untouched.
        /// </summary>
        public BaseScenarioFlowContentDetails ParseScenarioFlowContent(string text, ref ScenarioFlowContentType scenarioFlowContentType,
            ref ScenarioFlowHandlerData scenarioFlowHandlerData, 
            ref List<InteractionBlocker> interactionBlockers, 
            ref List<UiOperationExecute> uiOperations)
        {
            BaseScenarioFlowContentDetails details = null;
            if(text == string.Empty)
            {
                return details;
            }

            string contentHead = string.Empty;
            string contentBody = string.Empty;

            string beginText = string.Empty;
            string endText = string.Empty;
            // endText receives the part before ";" and beginText the part after it. A typed body
            // therefore cannot contain ";".
            ParseParameter(text, ScenarioFlowConditionSeparator, out endText, out beginText);
            ParseParameter(endText, ScenarioFlowContentParameterSeparator, out contentHead, out contentBody);
            if (System.Enum.IsDefined(typeof(ScenarioFlowContentType), contentHead))
            {
                scenarioFlowContentType = (ScenarioFlowContentType)System.Enum.Parse(typeof(ScenarioFlowContentType), contentHead);
                ParseHandlerAndActions(beginText, ref scenarioFlowHandlerData, 
                    ref interactionBlockers, ref uiOperations);
                // A type with no branch below leaves details null, but the type and the actions
                // are still set.
                if (scenarioFlowContentType == ScenarioFlowContentType.Popup)
                {
                    details = ParseGameplayPopupData(contentBody);
                }
                else if(scenarioFlowContentType == ScenarioFlowContentType.Relocate)
                {
                    details = ParseRelocateData(contentBody);
                }
                else if(scenarioFlowContentType == ScenarioFlowContentType.ClearCPAbilities
                    || scenarioFlowContentType == ScenarioFlowContentType.AddAllCPAbilities)
                {
                    // These two types carry no ability, so the details use
                    // CommandPointsAbilityType.None and the body is not read.
                    details = new CPAbilityScenarioFlowCondition(CommandPointsAbilityType.None);
                }
                else if (scenarioFlowContentType == ScenarioFlowContentType.AddCPAbility
                    || scenarioFlowContentType == ScenarioFlowContentType.RemoveCPAbility
                    || scenarioFlowContentType == ScenarioFlowContentType.ClearCPAbilities)
                {
                    details = ParseCPAbilityWithoutParameters(contentBody);
                }
                else if (scenarioFlowContentType == ScenarioFlowContentType.SetCPAbilityCost
                    || scenarioFlowContentType == ScenarioFlowContentType.SetCPAbilityParam)
                {
                    details = ParseCPAbilityWithParameterOne(contentBody);
                }
                else if(scenarioFlowContentType == ScenarioFlowContentType.CPAbilityOn)
                {
                    details = ParseCPAbilityWithoutAbility(contentBody);
                }
                else if (scenarioFlowContentType == ScenarioFlowContentType.ActionEffect)
                {
                    details = ParseActionEffectScenarioFlow(contentBody);
                }
                else if (scenarioFlowContentType == ScenarioFlowContentType.CreateAndMove)
                {
                    details = ParseCreateAndMoveScenarioFlow(contentBody);
                }
                else if (scenarioFlowContentType == ScenarioFlowContentType.TutorialPopup)
                {
                    details = ParseTutorialPopupData(contentBody);
                }
                else if (scenarioFlowContentType == ScenarioFlowContentType.NewCpAbilityPopup)
                {
                    details = ParseNewCpAbilityPopupData(contentBody);
                }
                else if (scenarioFlowContentType == ScenarioFlowContentType.HighlightEuropePlace)
                {
                    details = ParseHighlightEuropePlaceData(contentBody);
                }
                else if (scenarioFlowContentType == ScenarioFlowContentType.SetupEuropePlace)
                {
                    details = ParseSetupEuropePlaceData(contentBody);
                }
                else if (scenarioFlowContentType == ScenarioFlowContentType.MoveCrowd)
                {
                    details = ParseMoveCrowdData(contentBody);
                }
                else if(scenarioFlowContentType == ScenarioFlowContentType.EmbarkShip)
                {
                    details = ParseEmbarkShipData(contentBody);
                }
                else if(scenarioFlowContentType == ScenarioFlowContentType.ShowScrollBanner)
                {
                    details = ParseShowScrollBannerData(contentBody);
                }
                else if(scenarioFlowContentType == ScenarioFlowContentType.MonsterGuide)
                {
                    details = ParseMonsterGuideData(contentBody);
                }
                else if (scenarioFlowContentType == ScenarioFlowContentType.Wait)
                {
                    details = ParseWaitScenarioFlow(contentBody);
                }
            }
            else
            {
                // The full text is passed here, not just a tail, so a line such as
                // "AddHandler[...];BlockInteraction[...]" is read entirely as actions.
                scenarioFlowContentType = ScenarioFlowContentType.GenericAction;
                ParseHandlerAndActions(text, ref scenarioFlowHandlerData,
                    ref interactionBlockers, ref uiOperations);
                details = new BaseScenarioFlowContentDetails();
            }

            return details;
        }

        /// <summary>
        /// Reads one or more popup groups, each made of [align,] talker, animation and text. The
        /// align field is optional and, once set, stays in force for later groups. Example: seven
        /// fields starting with an align name give a first group from fields one to four and a
        /// second group from fields five to seven with the same align.
        /// </summary>
        private GameplayPopupData ParseGameplayPopupData(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string parameter = string.Empty;

            GameplayPopupContentData defaultPopupContentData = null;

            List<GameplayPopupContentData> popupContents = new List<GameplayPopupContentData>();
            string rest = string.Empty;

            GameplayPopupAlignType generalAlignType = GameplayPopupAlignType.Center;
            do
            {
                // Saves the text so that, when the first field is not an align name, it can be
                // restored and read again as the talker.
                rest = text;
                ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out  text);
                if (System.Enum.IsDefined(typeof(GameplayPopupAlignType), parameter))
                {
                    generalAlignType = (GameplayPopupAlignType)System.Enum.Parse(typeof(GameplayPopupAlignType), parameter);
                }
                else
                {
                    text = rest;
                }
                ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
                TalkHeadType talkHeadType = TalkHeadType.Other;
                string talkerName = string.Empty;
                // The six listed names map to TalkHeadType. Any other name is kept as talkerName
                // with type Other.
                if(parameter == TalkHeadType.Chancellor.ToString()
                    || parameter == TalkHeadType.Alchemist.ToString()
                    || parameter == TalkHeadType.Inkeeper.ToString()
                    || parameter == TalkHeadType.Narrator.ToString()
                    || parameter == TalkHeadType.Neptune.ToString()
                    || parameter == TalkHeadType.DeadParrot.ToString())
                {
                    talkHeadType = (TalkHeadType)System.Enum.Parse(typeof(TalkHeadType), parameter);
                }
                else
                {
                    talkerName = parameter;
                }
                ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
                AnimationType animationType = (AnimationType)System.Enum.Parse(typeof(AnimationType), parameter);
                ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
                // The popup text ends at the next comma, so popup text cannot contain ",".
                defaultPopupContentData = new GameplayPopupContentData(generalAlignType, talkHeadType, talkerName, animationType, parameter);
                popupContents.Add(defaultPopupContentData);
            }
            while (text != string.Empty);

            return new GameplayPopupData(popupContents);
        }

        /// <summary>
        /// Reads one integer into CP details with no ability. This is the parser used for
        /// CPAbilityOn.
        /// </summary>
        private CPAbilityScenarioFlowCondition ParseCPAbilityWithoutAbility(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string value = string.Empty;

            ParseParameter(text, ScenarioFlowContentParameterSeparator, out value, out text);
            return new CPAbilityScenarioFlowCondition(CommandPointsAbilityType.None, int.Parse(value));
        }

        /// <summary>
        /// Reads one CommandPointsAbilityType name. Any further fields are ignored.
        /// </summary>
        private CPAbilityScenarioFlowCondition ParseCPAbilityWithoutParameters(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string abilityType = string.Empty;

            ParseParameter(text, ScenarioFlowContentParameterSeparator, out abilityType, out text);
            CommandPointsAbilityType ability = (CommandPointsAbilityType)System.Enum.Parse(typeof(CommandPointsAbilityType), abilityType);
            return new CPAbilityScenarioFlowCondition(ability);
        }

        /// <summary>
        /// Reads an ability name and then an integer. Example: "&lt;ability&gt;,3" gives that
        /// ability with 3 as its cost or parameter, depending on the content type.
        /// </summary>
        private CPAbilityScenarioFlowCondition ParseCPAbilityWithParameterOne(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string abilityType = string.Empty;

            ParseParameter(text, ScenarioFlowContentParameterSeparator, out abilityType, out text);
            CommandPointsAbilityType ability = (CommandPointsAbilityType)System.Enum.Parse(typeof(CommandPointsAbilityType), abilityType);
            string parameter = string.Empty;
            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            return new CPAbilityScenarioFlowCondition(ability, int.Parse(parameter));
        }

        /// <summary>
        /// Only the first field is read, as a RelocateType. Later fields are ignored.
        /// </summary>
        private RelocateData ParseRelocateData(string text)
        {
            if(text == string.Empty)
            {
                return null;
            }

            string relocateType = string.Empty;
            ParseParameter(text, ScenarioFlowContentParameterSeparator, out relocateType, out text);
            RelocateType type = (RelocateType)System.Enum.Parse(typeof(RelocateType), relocateType);

            return new RelocateData(type);
        }

        /// <summary>
        /// The body is one effect in the form ParseEffect accepts, such as "Medic,Self,2". An
        /// unknown effect id gives details that wrap null.
        /// </summary>
        private ActionEffectScenarioFlowData ParseActionEffectScenarioFlow(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            return new ActionEffectScenarioFlowData(ParseEffect(text));
        }

        /// <summary>
        /// Reads one float with the invariant culture, so "1.5" means one and a half on any locale.
        /// Unlike CreateAndMove, no comma conversion is done.
        /// </summary>
        private WaitScenarioFlowData ParseWaitScenarioFlow(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            return new WaitScenarioFlowData(float.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads "&lt;CombatEntityType&gt;,x,y,duration,side". Example: "…,2,3,0.5,Left" gives
        /// position (2,3), duration 0.5 and doRight false.
        /// </summary>
        private CreateAndMoveScenarioFlowData ParseCreateAndMoveScenarioFlow(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string parameter = string.Empty;
            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            CombatEntityType type = (CombatEntityType)System.Enum.Parse(typeof(CombatEntityType), parameter);

            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            int posX = int.Parse(parameter);

            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            int posY = int.Parse(parameter);

            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            // Any "," is changed to "." and the value is parsed with the invariant culture, so the
            // result does not depend on the machine's locale.
            parameter = parameter.Replace(",", ".");
            float duration = float.Parse(parameter, System.Globalization.CultureInfo.InvariantCulture);

            bool doRight = true;
            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            // Only the exact text "Left" sets doRight false. Any other value, or a missing field,
            // keeps it true.
            if(parameter == "Left")
            {
                doRight = false;
            }

            return new CreateAndMoveScenarioFlowData(type, posX, posY, duration, doRight);
        }

        /// <summary>
        /// Reads an ability name. Any text after it, whatever it says, marks the popup as
        /// highlighted.
        /// </summary>
        private NewCommandPointScenarioFlowContentDetails ParseNewCpAbilityPopupData(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string cpAbilityText = string.Empty;

            ParseParameter(text, ScenarioFlowContentParameterSeparator, out cpAbilityText, out text);
            CommandPointsAbilityType ability = (CommandPointsAbilityType)System.Enum.Parse(typeof(CommandPointsAbilityType), cpAbilityText);
            bool isHighlighted = text != string.Empty;

            return new NewCommandPointScenarioFlowContentDetails(ability, isHighlighted);
        }

        /// <summary>
        /// Scans comma fields. Pointer[...] sets the pointer and Pos[x:y] sets the position. Each
        /// plain field replaces the popup text, so only the last one is kept. Without gears the
        /// position is zero and the pointer is a fresh PointerData, while "Pointer[None]" gives a
        /// null pointer. Example: "Hello,Pos[10:20]" gives text "Hello" at (10,20).
        /// </summary>
        private TutorialPopupData ParseTutorialPopupData(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }
            string parameter = string.Empty;
            Vector2 position = Vector2.zero;
            PointerData pointerData = new PointerData();
            string rest = string.Empty;
            do
            {
                ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
                int beginIndice = parameter.IndexOf(ValueBeginSeparator);
                int endIndice = parameter.IndexOf(ValueEndSeparator);
                // Only a token with an opening bracket followed by a closing one is read as a
                // gear. Any other token is treated as plain text.
                if (beginIndice >= 0 && endIndice > beginIndice)
                {
                    string gearType = parameter.Substring(0, beginIndice);
                    string positionValue = parameter.Substring(beginIndice + 1, endIndice - (beginIndice + 1));
                    // A bracketed token with any other gear name is ignored and does not become
                    // text.
                    if (gearType == PointerId)
                    {
                        pointerData = ParsePointerData(positionValue);
                    }
                    else if (gearType == PosId)
                    {
                        position = ParseVector(positionValue);
                    }
                }
                else
                {
                    rest = parameter;
                }
            }
            while (text != string.Empty);
            return new TutorialPopupData(rest, position, pointerData);
        }

        /// <summary>
        /// Reads "x:y" as integers, so fractional coordinates throw. The Vector3 converts
        /// implicitly to Vector2, dropping the zero z.
        /// </summary>
        private Vector2 ParseVector(string text)
        {
            string parameter = string.Empty;
            ParseParameter(text, ScenarioFlowVisualParameterSeparator, out parameter, out text);
            int posX = int.Parse(parameter);
            ParseParameter(text, ScenarioFlowVisualParameterSeparator, out parameter, out text);
            int posY = int.Parse(parameter);
            return new Vector3(posX, posY);
        }

        /// <summary>
        /// Reads "x:y|angle|sx:sy": a position, an integer angle and an optional scale. Example:
        /// "5:6|90" gives position (5,6), angle 90 and no scale set. A first field of "None"
        /// returns null instead of a pointer.
        /// </summary>
        private PointerData ParsePointerData(string text)
        {
            PointerData pointer = new PointerData();
            string parameter = string.Empty;

            ParseParameter(text, AngleSeparator, out parameter, out text);
            if(parameter == NullPointerId)
            {
                return null;
            }
            pointer.Position = ParseVector(parameter);
            ParseParameter(text, AngleSeparator, out parameter, out text);
            pointer.Angle = int.Parse(parameter);
            if(text != string.Empty)
            {
                pointer.Scale = ParseVector(text);
            }

            return pointer;
        }

        /// <summary>
        /// Reads a single BigEuropePlaceType name. The rest of the body is ignored.
        /// </summary>
        public HighlightEuropePlaceData ParseHighlightEuropePlaceData(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string parameter = string.Empty;
            //Place
            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            BigEuropePlaceType place = (BigEuropePlaceType)System.Enum.Parse(typeof(BigEuropePlaceType), parameter);

            return new HighlightEuropePlaceData(place);
        }

        /// <summary>
        /// Reads "&lt;place&gt;,&lt;visited&gt;,name,name...". Visited is true only for the integer
        /// 1. Zero or any other number gives false, and a non-number throws. The character list
        /// stays null when no names follow.
        /// </summary>
        public SetupEuropePlaceData ParseSetupEuropePlaceData(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string parameter = string.Empty;
            //Place
            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            BigEuropePlaceType place = (BigEuropePlaceType)System.Enum.Parse(typeof(BigEuropePlaceType), parameter);

            //Visited
            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            int visited = int.Parse(parameter);
            bool isTrueVisited = visited == 1;

            List<string> characters = null;
            //Characters
            while (text != string.Empty)
            {
                ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
                if (characters == null)
                {
                    characters = new List<string>();
                }
                characters.Add(parameter);
            }



            return new SetupEuropePlaceData(place, isTrueVisited, characters);
        }

        /// <summary>
        /// Reads the place to move from, the place to move to, and then optional character names.
        /// The list stays null when no names follow.
        /// </summary>
        public MoveCrowdData ParseMoveCrowdData(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string parameter = string.Empty;
            //Place A
            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            BigEuropePlaceType placeFrom = (BigEuropePlaceType)System.Enum.Parse(typeof(BigEuropePlaceType), parameter);

            //Place B
            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            BigEuropePlaceType placeTo = (BigEuropePlaceType)System.Enum.Parse(typeof(BigEuropePlaceType), parameter);

            List<string> characters = null;
            //Characters
            while (text != string.Empty)
            {
                ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
                if (characters == null)
                {
                    characters = new List<string>();
                }
                characters.Add(parameter);
            }

            return new MoveCrowdData(placeFrom, placeTo, characters);
        }

        /// <summary>
        /// The first field is either an EmbarkShipType name, which sets the value, or the first
        /// character name, which leaves the value Default. All later fields are character names. A
        /// type name with nothing after it gives a null character list.
        /// </summary>
        public ShipEmbarkData ParseEmbarkShipData(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string parameter = string.Empty;
            List<string> characters = null;
            EmbarkShipType value = EmbarkShipType.Default;
            //Characters or event
            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
            if(System.Enum.IsDefined(typeof(EmbarkShipType), parameter))
            {
                value = (EmbarkShipType)System.Enum.Parse(typeof(EmbarkShipType), parameter);
            }
            else
            {
                characters = new List<string>();
                characters.Add(parameter);
            }
            
            while (text != string.Empty)
            {
                ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);
                if (characters == null)
                {
                    characters = new List<string>();
                }
                characters.Add(parameter);
            }
            return new ShipEmbarkData(characters,value);
        }

        /// <summary>
        /// The whole body, commas included, becomes the banner text, since nothing is split here.
        /// </summary>
        public ShowScrollBannerData ParseShowScrollBannerData(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            return new ShowScrollBannerData(text);
        }

        /// <summary>
        /// Parses each string with the single-argument ParseDiceActivator, keeping input order and
        /// skipping any null result. An empty input list gives an empty result.
        /// </summary>
        public List<DiceActivator> ParseDiceActivatorList(List<string> textList)
        {
            List<DiceActivator> diceActivators = new List<DiceActivator>();
            if (textList.Count == 0)
            {
                return diceActivators;
            }

            for (int i = 0; i < textList.Count; i++)
            {
                string text = textList[i];
                DiceActivator diceActivator = ParseDiceActivator(text);

                if (diceActivator == null)
                {
                    continue;
                }

                diceActivators.Add(diceActivator);
            }

            return diceActivators;
        }

        /// <summary>
        /// Only the first comma field is kept.
        /// </summary>
        public MonsterGuideFlowData ParseMonsterGuideData(string text)
        {
            if (text == string.Empty)
            {
                return null;
            }

            string parameter = string.Empty;

            ParseParameter(text, ScenarioFlowContentParameterSeparator, out parameter, out text);

            return new MonsterGuideFlowData(parameter);
        }

        /// <summary>
        /// Tests the substrings in a fixed order and returns the first match, so text containing
        /// both "HiveSetup" and "Swarm" gives HiveSetup. The search is case-sensitive and matches
        /// anywhere in the text. Text with none of them gives Normal.
        /// </summary>
        public ActionSetupType ParseActionSetupType(string text)
        {
            if (text.IndexOf(HiveSetupType) != -1)
            {
                return ActionSetupType.HiveSetup;
            }
            if (text.IndexOf(HiveStunnedType) != -1)
            {
                return ActionSetupType.HiveStunned;
            }
            if (text.IndexOf(HiveActionType) != -1)
            {
                return ActionSetupType.HiveAction;
            }
            if (text.IndexOf(ParticipateByAction) != -1)
            {
                return ActionSetupType.ParticipateByAction;
            }
            if (text.IndexOf(LifeLink) != -1)
            {
                return ActionSetupType.LifeLink;
            }
            if (text.IndexOf(Swarm) != -1)
            {
                return ActionSetupType.Swarm;
            }

            return ActionSetupType.Normal;
        }

        /// <summary>
        /// Reads "&lt;tag&gt;,&lt;CombatEntityType&gt;,id,id...". The first field is read and
        /// discarded, and the second sets the entity type. Each later field is appended to the
        /// caller's list, which is not cleared first. With nothing after the type, one empty id is
        /// appended because the loop runs once.
        /// </summary>
        public void ParseHiveSetupActivator(string text, out CombatEntityType combatEntityType, List<string> combatActionIds)
        {
            string parameter = string.Empty;
            ParseParameter(text, HiveParameterSeparator, out parameter, out text);

            ParseParameter(text, HiveParameterSeparator, out parameter, out text);
            combatEntityType = (CombatEntityType)System.Enum.Parse(typeof(CombatEntityType), parameter);
            do
            {
                ParseParameter(text, HiveParameterSeparator, out parameter, out text);
                combatActionIds.Add(parameter);
            }
            while (text != string.Empty);
        }

        /// <summary>
        /// Accepts an optional "ActivityType-" prefix. If the text before the first "-" is an
        /// ActivityType name, activityType is set and the part after the "-" is parsed. Otherwise
        /// activityType keeps its value and only the text before the first "-" is parsed; text with
        /// no "-" is parsed whole. Empty text gives an AND activator with no requirements.
        /// </summary>
        public DiceActivator ParseDiceActivator(string text, ref ActivityType activityType)
        {
            if (text == string.Empty)
            {
                return new DiceActivator(new List<BaseDiceActivatorRequirement>(), RequirementsEvaulationType.AND, 
                    false);
            }

            string parameter = string.Empty;

            ParseParameter(text, ActivityTypeSeparator, out parameter, out text);

            if (parameter != string.Empty && System.Enum.IsDefined(typeof(ActivityType), parameter))
            {
                activityType = (ActivityType)System.Enum.Parse(typeof(ActivityType), parameter);
                return ParseDiceActivator(text);
            }
            return ParseDiceActivator(parameter);
        }

        /// <summary>
        /// Splits requirements at "/" (OR) when the remaining text contains one, otherwise at ";"
        /// (AND). Example: "Value[6]/Any" gives two requirements under OR, and "Value[5+];Value[1]"
        /// gives two under AND. Requirements that cannot be read are stored as null.
        /// </summary>
        public DiceActivator ParseDiceActivator(string text)
        {
            RequirementsEvaulationType evaluationType = RequirementsEvaulationType.AND;
            List<BaseDiceActivatorRequirement> diceActivatorRequirements = new List<BaseDiceActivatorRequirement>();

            if (text == string.Empty)
            {
                return new DiceActivator(diceActivatorRequirements, evaluationType, false);
            }

            string parameter = string.Empty;
            string separator = string.Empty;
            do
            {
                // The choice is remade on each pass over the remaining text, but the evaluation
                // type only ever moves from AND to OR.
                if (text.IndexOf(RequirementSeparatorOr) != -1)
                {
                    separator = RequirementSeparatorOr;
                    evaluationType = RequirementsEvaulationType.OR;
                }
                else
                {
                    separator = RequirementSeparatorAnd;
                }

                ParseParameter(text, separator, out parameter, out text);
                BaseDiceActivatorRequirement diceRequirement = ParseDiceActivatorRequirement(parameter);
                diceActivatorRequirements.Add(diceRequirement);
            }
            while (text != string.Empty);

            return new DiceActivator(diceActivatorRequirements, evaluationType, false);
        }

        /// <summary>
        /// Builds the condition that owns the given effects from the text before "-&gt;". Empty
        /// text gives a NoneActionCondition. The id is the text before "[" when both brackets
        /// exist, otherwise the whole text. Unknown ids return null.
        /// </summary>
        private BaseActionCondition ParseImplication(string text, List<BaseActionEffect> effects)
        {
            BaseActionCondition actionCondition = null;

            if (text == string.Empty)
            {
                return new NoneActionCondition(effects);
            }
            int beginValueSeparatorIndex = text.IndexOf(ValueBeginSeparator);
            int endValueSeparatorIndex = text.IndexOf(ValueEndSeparator);
            string id = string.Empty;
            if (beginValueSeparatorIndex == -1 || endValueSeparatorIndex == -1)
            {
                id = text;
            }
            else
            {
                id = text.Substring(0, beginValueSeparatorIndex);
            }
            // Value forms: "Value[2,4]" gives 2 to 4, "Value[5+]" gives 5 to int.MaxValue, and
            // "Value[3]" gives 3 to 3. "Value[Odd]" or "Value[Even]" gives a parity condition
            // instead.
            if (id == ValueConditionId)
            {
                // The comma and the plus are looked up in the whole condition text. That text is
                // cut before "->", so effect fields never reach this search.
                int valuesSeparatorIndex = text.IndexOf(RequimentParameterSeparator);
                int lowValueSeparatorIndex = text.IndexOf(MinValueSign);
                int minValue = 0;
                int maxValue = 0;
                if (valuesSeparatorIndex >= 0)
                {
                    minValue = int.Parse(text.Substring(beginValueSeparatorIndex + 1, valuesSeparatorIndex - beginValueSeparatorIndex - 1));
                    maxValue = int.Parse(text.Substring(valuesSeparatorIndex + 1, endValueSeparatorIndex - valuesSeparatorIndex - 1));
                }
                else if (lowValueSeparatorIndex >= 0)
                {
                    minValue = int.Parse(text.Substring(beginValueSeparatorIndex + 1, lowValueSeparatorIndex - beginValueSeparatorIndex - 1));
                    maxValue = int.MaxValue;
                }
                else
                {
                    string targetValue = text.Substring(beginValueSeparatorIndex + 1, endValueSeparatorIndex - beginValueSeparatorIndex - 1);
                    if (targetValue == OddValueConditionId)
                    {
                        actionCondition = new OddEvenActionCondition(true, effects);
                    }
                    else if (targetValue == EvenValueConditionId)
                    {
                        actionCondition = new OddEvenActionCondition(false, effects);
                    }
                    else
                    {
                        minValue = int.Parse(targetValue);
                        maxValue = minValue;
                    }
                }
                // Only the Odd and Even path sets the condition earlier. Every other Value form
                // ends here with the minimum and maximum computed above.
                if (actionCondition == null)
                {
                    actionCondition = new ValueActionCondition(minValue, maxValue, effects);
                }
            }
            else if(id == EveryTurnConditionId)
            {
                // The bracketed integer is passed to EveryTurnActionCondition together with the
                // effects.
                int turn = int.Parse(text.Substring(beginValueSeparatorIndex + 1, endValueSeparatorIndex - beginValueSeparatorIndex - 1));
                actionCondition = new EveryTurnActionCondition(turn, effects);
            }
            else if (id == OnKillRequirementId)
            {
                if (beginValueSeparatorIndex == -1 || endValueSeparatorIndex == -1)
                {
                    actionCondition = new OnKillActionCondition(effects);
                }
            }
            else if (id == OnDeathRequirementId)
            {
                if (beginValueSeparatorIndex == -1 || endValueSeparatorIndex == -1)
                {
                    actionCondition = new OnDeathActionCondition(effects);
                }
            }
            else if (id == OnHitRequirementId)
            {
                if (beginValueSeparatorIndex == -1 || endValueSeparatorIndex == -1)
                {
                    actionCondition = new OnHitActionCondition(effects);
                }
            }
            else if (id == OnWoundRequirementId)
            {
                if (beginValueSeparatorIndex == -1 || endValueSeparatorIndex == -1)
                {
                    actionCondition = new OnWoundActionCondition(effects);
                }
            }

            return actionCondition;
        }

        /// <summary>
        /// Reads one requirement: "Any", "Value[...]" with the same range forms as conditions, or
        /// "Sum[min,source,time]". Empty text, missing brackets or any other id give null.
        /// </summary>
        public BaseDiceActivatorRequirement ParseDiceActivatorRequirement(string text)
        {
            BaseDiceActivatorRequirement diceActivatorRequirement = null;
            if (text == string.Empty)
            {
                return diceActivatorRequirement;
            }

            if (text == AnyRequirementId)
            {
                return new AnyDiceActivatorRequirement();
            }

            int beginValueSeparatorIndex = text.IndexOf(ValueBeginSeparator);
            int endValueSeparatorIndex = text.IndexOf(ValueEndSeparator);

            if (beginValueSeparatorIndex == -1 || endValueSeparatorIndex == -1)
            {
                return diceActivatorRequirement;
            }

            string requirementId = text.Substring(0, beginValueSeparatorIndex);
            int minValue = 0;
            int maxValue = 0;
            int valuesSeparatorIndex = text.IndexOf(RequimentParameterSeparator);
            if (requirementId == ValueConditionId)
            {

                int minValueSeparatorIndex = text.IndexOf(MinValueSign);
                // Same three numeric range forms as the Value case in ParseImplication. There is
                // no Odd or Even case here, so those words reach int.Parse and throw.
                if (valuesSeparatorIndex != -1)
                {
                    minValue = int.Parse(text.Substring(beginValueSeparatorIndex + 1, valuesSeparatorIndex - beginValueSeparatorIndex - 1));
                    maxValue = int.Parse(text.Substring(valuesSeparatorIndex + 1, endValueSeparatorIndex - valuesSeparatorIndex - 1));
                }
                else if (minValueSeparatorIndex != -1)
                {
                    minValue = int.Parse(text.Substring(beginValueSeparatorIndex + 1, minValueSeparatorIndex - beginValueSeparatorIndex - 1));
                    maxValue = int.MaxValue;
                }
                else
                {
                    minValue = int.Parse(text.Substring(beginValueSeparatorIndex + 1, endValueSeparatorIndex - beginValueSeparatorIndex - 1));
                    maxValue = minValue;
                }

                diceActivatorRequirement = new ValueDiceActivatorRequirement(minValue, maxValue);
            }
            else if (requirementId == SumRequirementId)
            {
                string parameter = string.Empty;
                string value = string.Empty;

                // Narrows the text to the bracket content before splitting it. Example:
                // "Sum[7,<source>,<time>]" gives minimum 7, keeps the source as text and parses a
                // SumDiceSourceTimeType from the third field.
                text = text.Substring(beginValueSeparatorIndex + 1, endValueSeparatorIndex - beginValueSeparatorIndex - 1);

                ParseParameter(text, RequimentParameterSeparator, out value, out text);
                minValue = int.Parse(value);

                ParseParameter(text, RequimentParameterSeparator, out parameter, out text);

                ParseParameter(text, RequimentParameterSeparator, out value, out text);
                SumDiceSourceTimeType timeType = (SumDiceSourceTimeType)System.Enum.Parse(typeof(SumDiceSourceTimeType), value);
                diceActivatorRequirement = new SumDiceActivatorRequirement(minValue, parameter, timeType);
            }

            return diceActivatorRequirement;
        }

        /// <summary>
        /// Parses each entry with ParseCondition in order. Null conditions are kept, so result
        /// indices match the input.
        /// </summary>
        public List<BaseActionCondition> ParseConditionList(List<string> conditionsTextList)
        {
            List<BaseActionCondition> conditions = new List<BaseActionCondition>();
            for (int i = 0; i < conditionsTextList.Count; i++)
            {
                string text = conditionsTextList[i];
                BaseActionCondition condition = ParseCondition(text);
                conditions.Add(condition);
            }
            return conditions;
        }

        /// <summary>
        /// Splits at the first "-&gt;". Example: "OnKill-&gt;Medic,Self,2" gives an OnKill
        /// condition owning one Medic effect. Without "-&gt;" the whole text is the condition, and
        /// the effect list holds a single null, because ParseEffect returns null for empty text.
        /// </summary>
        public BaseActionCondition ParseCondition(string text)
        {
            string implicationText = string.Empty;
            string effectsText = string.Empty;

            ParseParameter(text, ImplicationSeparator, out implicationText, out effectsText);

            // Effects are built first because each condition type receives its effect list in its
            // constructor.
            List<BaseActionEffect> effects = ParseEffects(effectsText);
            return ParseImplication(implicationText, effects);
        }

        /// <summary>
        /// Splits at ";" and parses each effect. The loop runs at least once, so the list is never
        /// null, and unknown effects stay as null entries.
        /// </summary>
        private List<BaseActionEffect> ParseEffects(string text)
        {
            List<BaseActionEffect> effects = null;
            string parameter = string.Empty;

            do
            {
                ParseParameter(text, EffectSeparator, out parameter, out text);
                BaseActionEffect effect = ParseEffect(parameter);

                if (effects == null)
                {
                    effects = new List<BaseActionEffect>();
                }
                effects.Add(effect);
            }
            while (text != string.Empty);

            return effects;
        }

        /// <summary>
        /// The first comma field names the effect and the remaining text goes to the matching
        /// parser. An unrecognised or empty name returns null.
        /// </summary>
        private BaseActionEffect ParseEffect(string text)
        {
            string effectTypeText = string.Empty;
            string effectValuesText = string.Empty;
            ParseParameter(text, EffectParameterSeparator, out effectTypeText, out effectValuesText);

            if (effectTypeText == DamageEffectId)
            {
                return ParseDamageEffect(effectValuesText);
            }
            if (effectTypeText == DamageByDiceEffectId)
            {
                return ParseDamageByDiceEffect(effectValuesText);
            }
            if (effectTypeText == ChangeDiceEffectId)
            {
                return ParseChangeDiceEffect(effectValuesText);
            }
            if (effectTypeText == MedicEffectId)
            {
                return ParseMedicEffect(effectValuesText);
            }
            if (effectTypeText == ExtraSalvoId)
            {
                return ParseExtraSalvoEffect(effectValuesText);
            }
            if (effectTypeText == DiceRemoveId)
            {
                return ParseDiceRemoveEffect(effectValuesText);
            }
            if (effectTypeText == PoisonId)
            {
                return ParsePoisonEffect(effectValuesText);
            }
            if (effectTypeText == SeduceId)
            {
                return ParseSeduceEffect(effectValuesText);
            }
            if (effectTypeText == SeducePoisonId)
            {
                return ParseSeducePoisonEffect(effectValuesText);
            }
            if (effectTypeText == SummonId)
            {
                return ParseSummonEffect(effectValuesText);
            }
            if (effectTypeText == SummonByDiceId)
            {
                return ParseSummonByDiceEffect(effectValuesText);
            }
            if (effectTypeText == StatsId)
            {
                return ParseStatsEffect(effectValuesText);
            }
            if (effectTypeText == DiceSpecialId)
            {
                return ParseDiceSpecialEffect(effectValuesText);
            }
            if (effectTypeText == PinDownId)
            {
                return ParsePinDownEffect(effectValuesText);
            }
            if (effectTypeText == SkipSalvoId)
            {
                return ParseSkipSalvoEffect(effectValuesText);
            }
            if (effectTypeText == SpawnId)
            {
                return ParseSpawnEffect(effectValuesText);
            }
            if (effectTypeText == RemoveSeduceId)
            {
                return ParseRemoveSeduceEffect(effectValuesText);
            }
            if (effectTypeText == TargetForEnemyId)
            {
                return ParseTargetForEnemyEffect(effectValuesText);
            }
            if (effectTypeText == StunnedEndId)
            {
                return ParseStunnedEndEffect(effectValuesText);
            }
            if (effectTypeText == KillAllId)
            {
                return ParseKillAllEffect(effectValuesText);
            }
            if (effectTypeText == MedicByDamageId)
            {
                return ParseMedicByDamageEffect(effectValuesText);
            }
            if (effectTypeText == MedicByDiceId)
            {
                return ParseMedicByDiceEffect(effectValuesText);
            }
            if (effectTypeText == BleedingId)
            {
                return ParseBleedingEffect(effectValuesText);
            }

            return null;
        }

        /// <summary>
        /// Reads "range[,scope],value,&lt;DamageActionEffectType&gt;". Example:
        /// "Self,3,&lt;type&gt;" gives range Self, scope None and value 3.
        /// </summary>
        private BaseActionEffect ParseDamageEffect(string text)
        {
            string parameter = string.Empty;

            ActionRangeType range;
            ActionScopeType scope;

            text = ParseRangeAndScopeEffect(text, out range, out scope);


            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            int value = int.Parse(parameter);

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            DamageActionEffectType damageActionEffectType =
                (DamageActionEffectType)System.Enum.Parse(typeof(DamageActionEffectType), parameter);
            return new DamageActionEffect(range, scope, value, damageActionEffectType);
        }

        /// <summary>
        /// Same layout as Damage without the value: "range[,scope],&lt;DamageActionEffectType&gt;".
        /// </summary>
        private BaseActionEffect ParseDamageByDiceEffect(string text)
        {
            string parameter = string.Empty;

            ActionRangeType range;
            ActionScopeType scope;

            text = ParseRangeAndScopeEffect(text, out range, out scope);


            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            DamageActionEffectType damageActionEffectType =
                (DamageActionEffectType)System.Enum.Parse(typeof(DamageActionEffectType), parameter);
            return new DamageByDiceActionEffect(range, scope, damageActionEffectType);
        }

        /// <summary>
        /// Reads the range, and reads the scope only when the range is neither Self nor None;
        /// otherwise the scope stays None. Returns the unread remainder so the caller can continue
        /// from there.
        /// </summary>
        private string ParseRangeAndScopeEffect(string text, out ActionRangeType range, out ActionScopeType scope)
        {
            string parameter = string.Empty;

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            range = (ActionRangeType)System.Enum.Parse(typeof(ActionRangeType), parameter);
            scope = ActionScopeType.None;
            if (range != ActionRangeType.Self && range != ActionRangeType.None)
            {
                ParseParameter(text, EffectParameterSeparator, out parameter, out text);
                scope = (ActionScopeType)System.Enum.Parse(typeof(ActionScopeType), parameter);
            }

            return text;
        }

        /// <summary>
        /// Reads "range[,scope],value". Example: "Self,2" gives a MedicActionEffect with range
        /// Self, scope None and value 2.
        /// </summary>
        private BaseActionEffect ParseMedicEffect(string text)
        {
            string parameter = string.Empty;

            ActionRangeType range;
            ActionScopeType scope;

            text = ParseRangeAndScopeEffect(text, out range, out scope);

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            int value = int.Parse(parameter);

            return new MedicActionEffect(range, scope, value);
        }

        /// <summary>
        /// Only range and scope are read. Any further fields are ignored.
        /// </summary>
        private BaseActionEffect ParseMedicByDamageEffect(string text)
        {
            ActionRangeType range;
            ActionScopeType scope;

            ParseRangeAndScopeEffect(text, out range, out scope);

            return new MedicByDamageActionEffect(range, scope);
        }

        /// <summary>
        /// Reads range and scope only, like ParseMedicByDamageEffect.
        /// </summary>
        private BaseActionEffect ParseMedicByDiceEffect(string text)
        {
            ActionRangeType range;
            ActionScopeType scope;

            ParseRangeAndScopeEffect(text, out range, out scope);

            return new MedicByDiceActionEffect(range, scope);
        }

        /// <summary>
        /// Applies the range-then-optional-scope rule inline and then reads one integer. Example:
        /// "Self,1" gives range Self, scope None and value 1.
        /// </summary>
        private BaseActionEffect ParseChangeDiceEffect(string text)
        {
            string parameter = string.Empty;

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            ActionRangeType range = (ActionRangeType)System.Enum.Parse(typeof(ActionRangeType), parameter);
            ActionScopeType scope = ActionScopeType.None;
            if (range != ActionRangeType.Self && range != ActionRangeType.None)
            {
                ParseParameter(text, EffectParameterSeparator, out parameter, out text);
                scope = (ActionScopeType)System.Enum.Parse(typeof(ActionScopeType), parameter);
            }

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            int value = int.Parse(parameter);

            return new ChangeDiceValueActionEffect(range, scope, value);
        }

        /// <summary>
        /// Reads the range and, unless it is Self or None, the scope. Nothing else is read.
        /// </summary>
        private BaseActionEffect ParseExtraSalvoEffect(string text)
        {
            string parameter = string.Empty;


            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            ActionRangeType range = (ActionRangeType)System.Enum.Parse(typeof(ActionRangeType), parameter);
            ActionScopeType scope = ActionScopeType.None;
            if (range != ActionRangeType.Self && range != ActionRangeType.None)
            {
                ParseParameter(text, EffectParameterSeparator, out parameter, out text);
                scope = (ActionScopeType)System.Enum.Parse(typeof(ActionScopeType), parameter);
            }


            return new ExtraSalvoActionEffect(range, scope);
        }

        /// <summary>
        /// Reads removeType, range and scope, with the scope always present even for Self. Then
        /// collects "Value" conditions from the rest. Example: the rest
        /// "Value[1]-&gt;StunnedEnd,Value[6]-&gt;Bleeding" gives the condition texts
        /// "Value[1]-&gt;StunnedEnd" and "Value[6]-&gt;Bleeding", each owning one effect.
        /// </summary>
        private BaseActionEffect ParseDiceRemoveEffect(string text)
        {
            string parameter = string.Empty;
            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            DiceRemoveType removeType = (DiceRemoveType)System.Enum.Parse(typeof(DiceRemoveType), parameter);

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            ActionRangeType range = (ActionRangeType)System.Enum.Parse(typeof(ActionRangeType), parameter);
            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            ActionScopeType scope = (ActionScopeType)System.Enum.Parse(typeof(ActionScopeType), parameter);
            List<string> conditionText = null;

            // Each chunk runs from one "Value" to the next "Value" or to the end. Any text before
            // the first "Value" is dropped when the text is cut at the chunk's end.
            for (int i = text.IndexOf(ValueConditionId); i != -1; i = text.IndexOf(ValueConditionId))
            {
                int secondBeginIndice = text.IndexOf(ValueConditionId, i + 1);
                if (secondBeginIndice == -1)
                {
                    secondBeginIndice = text.Length;
                }
                string conditionValue = text.Substring(i, secondBeginIndice - i);
                // Removes the comma that joined this chunk to the next, and any comma at its
                // start.
                conditionValue = conditionValue.Trim(',');
                if (conditionText == null)
                {
                    conditionText = new List<string>();
                }
                conditionText.Add(conditionValue);
                text = text.Substring(secondBeginIndice);
            }

            List<BaseActionCondition> conditions = null;

            // conditions stays null when the rest contains no "Value".
            if (conditionText != null)
            {
                conditions = ParseConditionList(conditionText);
            }

            return new DiceRemoveActionEffect(range, scope, new List<DiceRemoveType> { removeType }, conditions);
        }

        /// <summary>
        /// Reads "range[,scope],distance,salvos". Example: "Self,2,3" gives distanceToAction 2 and
        /// numSalvos 3.
        /// </summary>
        private BaseActionEffect ParsePoisonEffect(string text)
        {
            string parameter = string.Empty;

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            ActionRangeType range = (ActionRangeType)System.Enum.Parse(typeof(ActionRangeType), parameter);
            ActionScopeType scope = ActionScopeType.None;

            if (range != ActionRangeType.Self && range != ActionRangeType.None)
            {
                ParseParameter(text, EffectParameterSeparator, out parameter, out text);
                scope = (ActionScopeType)System.Enum.Parse(typeof(ActionScopeType), parameter);
            }
            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            int distanceToAction = int.Parse(parameter);

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            int numSalvos = int.Parse(parameter);

            return new PoisonDamageActionEffect(range, scope, distanceToAction, numSalvos);
        }

        /// <summary>
        /// Ignores its text. The effect always has range and scope None.
        /// </summary>
        private BaseActionEffect ParseSeduceEffect(string text)
        {
            return new SeduceActionEffect(ActionRangeType.None, ActionScopeType.None);
        }

        /// <summary>
        /// Like Poison without the salvo count: "range[,scope],distance".
        /// </summary>
        private BaseActionEffect ParseSeducePoisonEffect(string text)
        {
            string parameter = string.Empty;

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            ActionRangeType range = (ActionRangeType)System.Enum.Parse(typeof(ActionRangeType), parameter);
            ActionScopeType scope = ActionScopeType.None;

            if (range != ActionRangeType.Self && range != ActionRangeType.None)
            {
                ParseParameter(text, EffectParameterSeparator, out parameter, out text);
                scope = (ActionScopeType)System.Enum.Parse(typeof(ActionScopeType), parameter);
            }
            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            int distanceToAction = int.Parse(parameter);

            return new SeducePoisonDamageActionEffect(range, scope, distanceToAction);
        }

        /// <summary>
        /// Reads one integer and passes a fixed 1 as the second constructor argument. Later fields
        /// are ignored.
        /// </summary>
        private BaseActionEffect ParseSummonEffect(string text)
        {
            string parameter = string.Empty;


            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            int value = int.Parse(parameter);


            return new SummonActionEffect(value, 1);
        }

        /// <summary>
        /// Ignores its text. The effect takes no parameters.
        /// </summary>
        private BaseActionEffect ParseSummonByDiceEffect(string text)
        {
            return new SummonByDiceActionEffect();
        }

        /// <summary>
        /// Reads "range[,scope],value,&lt;StatsActionType&gt;". Example: "Self,2,&lt;type&gt;"
        /// gives range Self, scope None and value 2.
        /// </summary>
        private BaseActionEffect ParseStatsEffect(string text)
        {
            string parameter = string.Empty;

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            ActionRangeType range = (ActionRangeType)System.Enum.Parse(typeof(ActionRangeType), parameter);
            ActionScopeType scope = ActionScopeType.None;

            if (range != ActionRangeType.Self && range != ActionRangeType.None)
            {
                ParseParameter(text, EffectParameterSeparator, out parameter, out text);
                scope = (ActionScopeType)System.Enum.Parse(typeof(ActionScopeType), parameter);
            }
            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            int value = int.Parse(parameter);

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            StatsActionType statsActionType = (StatsActionType)System.Enum.Parse(typeof(StatsActionType), parameter);
            return new StatsActionEffect(range, scope, value, statsActionType);
        }

        /// <summary>
        /// The rest of the text is parsed as a complete nested effect, so
        /// "DiceSpecial,Medic,Self,2" wraps a Medic effect. An unknown nested id wraps null.
        /// </summary>
        private BaseActionEffect ParseDiceSpecialEffect(string text)
        {
            return new DiceSpecialActionEffect(ActionRangeType.None, ActionScopeType.None, ParseEffect(text));
        }

        /// <summary>
        /// Reads the salvo count only. Range and scope are fixed to None.
        /// </summary>
        private BaseActionEffect ParsePinDownEffect(string text)
        {
            string parameter = string.Empty;


            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            int numSalvos = int.Parse(parameter);

            return new PinDownActionEffect(ActionRangeType.None, ActionScopeType.None, numSalvos);
        }

        /// <summary>
        /// Reads the range and, unless it is Self or None, the scope.
        /// </summary>
        private BaseActionEffect ParseSkipSalvoEffect(string text)
        {
            string parameter = string.Empty;

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            ActionRangeType range = (ActionRangeType)System.Enum.Parse(typeof(ActionRangeType), parameter);
            ActionScopeType scope = ActionScopeType.None;

            if (range != ActionRangeType.Self && range != ActionRangeType.None)
            {
                ParseParameter(text, EffectParameterSeparator, out parameter, out text);
                scope = (ActionScopeType)System.Enum.Parse(typeof(ActionScopeType), parameter);
            }

            return new SkipSalvoActionEffect(range, scope);
        }

        /// <summary>
        /// Reads an entity id and then one or more salvo ids. Example: "E1,S1,S2" gives entity "E1"
        /// with two salvo ids. With no id after the entity, one empty salvo id is added because the
        /// loop runs once.
        /// </summary>
        private BaseActionEffect ParseSpawnEffect(string text)
        {
            string parameter = string.Empty;
            List<string> salvoIds = new List<string>();
            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            string combatEntityId = parameter;
            do
            {
                ParseParameter(text, EffectParameterSeparator, out parameter, out text);
                salvoIds.Add(parameter);
            }
            while (text != string.Empty);

            return new SpawnCombatEntityActionEffect(ActionRangeType.None, ActionScopeType.None, combatEntityId, salvoIds);
        }

        /// <summary>
        /// Reads only the range. The scope is never read, even for ranges other than Self and None.
        /// </summary>
        private BaseActionEffect ParseRemoveSeduceEffect(string text)
        {
            string parameter = string.Empty;

            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            ActionRangeType range = (ActionRangeType)System.Enum.Parse(typeof(ActionRangeType), parameter);

            return new RemoveSeduceActionEffect(range, ActionScopeType.None);
        }

        /// <summary>
        /// Only the exact text "0" turns targeting off. Any other value, or a missing field, leaves
        /// it on. The range is fixed to Self.
        /// </summary>
        private BaseActionEffect ParseTargetForEnemyEffect(string text)
        {
            string parameter = string.Empty;
            bool targetForEnemy = true;
            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            if(parameter == "0")
            {
                targetForEnemy = false;
            }

            return new TargetForEnemyActionEffect(targetForEnemy, ActionRangeType.Self, ActionScopeType.None);
        }

        /// <summary>
        /// Ignores its text. Range and scope are None.
        /// </summary>
        private BaseActionEffect ParseStunnedEndEffect(string text)
        {
            return new StunnedEndActionEffect(ActionRangeType.None, ActionScopeType.None);
        }

        /// <summary>
        /// Reads "&lt;CombatEntityType&gt;,flag". affectPlayer is false only for "0", and true for
        /// any other value or when the flag is missing.
        /// </summary>
        private BaseActionEffect ParseKillAllEffect(string text)
        {
            string parameter = string.Empty;
            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            CombatEntityType entityType = (CombatEntityType)System.Enum.Parse(typeof(CombatEntityType), parameter);
            bool affectPlayer = true;
            ParseParameter(text, EffectParameterSeparator, out parameter, out text);
            if(parameter == "0")
            {
                affectPlayer = false;
            }

            return new KillAllActionEffect(ActionRangeType.None, ActionScopeType.None, entityType, affectPlayer);
        }

        /// <summary>
        /// Ignores its text. Range and scope are None.
        /// </summary>
        private BaseActionEffect ParseBleedingEffect(string text)
        {
            return new BleedingActionEffect(ActionRangeType.None, ActionScopeType.None);
        }

        /// <summary>
        /// Returns the text before the first occurrence of the separator and everything after it,
        /// skipping the whole separator so that multi-character ones like "-&gt;" work. Without the
        /// separator, the whole text is the parameter and rest is empty, which is how the loops in
        /// this class stop. Examples with ",": "a,b,c" gives "a" and "b,c", "a," gives "a" and "",
        /// ",b" gives "" and "b", and "" gives "" and "".
        /// </summary>
        private void ParseParameter(string text, string separator, out string parameter, out string rest)
        {
            int separartorIndex = text.IndexOf(separator);
            if (separartorIndex != -1)
            {
                parameter = text.Substring(0, separartorIndex);
                rest = text.Substring(separartorIndex + separator.Length);
            }
            else
            {
                parameter = text;
                rest = string.Empty;
            }
        }
    }
}
