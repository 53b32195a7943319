/*
 * Builds combat actions from imported raw rows, using an injected parser to read the text fields.
 * An action with several activities spans several rows, and each later row id is built from the
 * previous one. Setup types for hive, participate, life link and swarm return their own action
 * type from the first row, with no activities. Initialize runs the base import once Zenject has
 * injected the parser.
 */
using Google2u;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.SetupAction;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.Import;
using System.Collections.Generic;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Action
{
    public class CombatActionDataFactory : RawDataFactory<ActionRaw, CombatActionData>, IInitializable
    {
        public const string RemoveSeduceId = "ID_RemoveSeduce";

        /// <summary>
        /// Filled in by Zenject injection. CreateConcreteData needs it, so building must not start
        /// before injection, which is why import runs from Initialize.
        /// </summary>
        [Inject]
        private ImportParser _importParser;

        public CombatActionDataFactory() : base(true)
        {
        }

        public void Initialize()
        {
            ImportData();
        }

        protected override CombatActionData CreateConcreteData(string id, Google2u.ActionRaw rawData)
        {
            List<BaseActivity> activities = new List<BaseActivity>();

            string currentId = id;
            // The loop count comes from the first row only. With a count of 0 the result is a
            // Normal action with no activities, and the setup field is never parsed.
            int actionCount = rawData.ActivitiesCount;
            ActionSetupType setupType = ActionSetupType.Normal;

            for (int i = 0; i < actionCount; i++)
            {
                // The setup type is parsed from every row, and the action takes the type of the
                // last row read.
                setupType = _importParser.ParseActionSetupType(rawData.Setup);

                if (setupType == ActionSetupType.HiveSetup)
                {
                    return CreateHiveSetup(id, rawData.Setup);
                }
                else if (setupType == ActionSetupType.ParticipateByAction)
                {
                    return new ParticipateByAction(id);
                }
                else if (setupType == ActionSetupType.LifeLink)
                {
                    return new LifeLink(id);
                }
                else if (setupType == ActionSetupType.Swarm)
                {
                    return new Swarm(id);
                }

                // Create Activity
                BaseActivity activity = CreateActivity(rawData.Activator, rawData.Conditions, rawData.Bonuses);
                // One activity per row, in row order, which is the order BaseAction uses to save
                // and load.
                activities.Add(activity);

                // on next round take the next action dataline
                if (i + 1 < rawData.ActivitiesCount)
                {
                    // Ids build on the previous id: for "ID_X" with three activities the rows read
                    // are "ID_X", then "ID_X_1", then "ID_X_1_2".
                    currentId = currentId + "_" + (i + 1);
                    rawData = GetRawData(currentId);
                }
            }

            return new CombatActionData(id, setupType, activities);
        }

        private BaseActivity CreateActivity(string activatorText, List<string> conditionsTextList, List<string> bonusesTextList)
        {
            ActivityType activityType = ActivityType.Base;

            // The parser sets activityType through ref, and that value alone chooses between an
            // OfferingActivity and a BaseActivity.
            DiceActivator diceActivator = _importParser.ParseDiceActivator(activatorText, ref activityType);
            List<BaseActionCondition> costs = _importParser.ParseConditionList(conditionsTextList);
            List<BaseActionCondition> bonuses = _importParser.ParseConditionList(bonusesTextList);

            if (activityType == ActivityType.Offering)
            {
                return new OfferingActivity(diceActivator, costs, bonuses);
            }

            return new BaseActivity(diceActivator, costs, bonuses);
        }

        private HiveSetup CreateHiveSetup(string id, string activatorText)
        {
            CombatEntityType entityType = CombatEntityType.None;
            List<string> stunnedActionIds = new List<string>();

            // The parser fills entityType and the stunned id list from the setup text.
            _importParser.ParseHiveSetupActivator(activatorText, out entityType, stunnedActionIds);

            return new HiveSetup(id, entityType, stunnedActionIds);
        }
    }
}
