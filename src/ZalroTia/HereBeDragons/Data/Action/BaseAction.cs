/*
 * Base for named actions. It holds an ordered list of activities, a setup type and the used,
 * exhausted and active flags, and derives a display name by swapping the id prefix. Saving and
 * loading cover only each activity's dice data, in list order; the flags and names are not
 * written. On load, saved entries beyond the current activities are read into a temporary activity
 * that is then discarded.
 */
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Serialize;

namespace ZalroTia.HereBeDragons.Data.Action
{
    [Serializable]
    public abstract class BaseAction : IDataSerializable
    {
        private string _name;
        private string _fullname;
        /// <summary>
        /// Can be null, as HiveSetup passes null; LoadData checks for null, while SaveData reads
        /// Count directly.
        /// </summary>
        private List<BaseActivity> _activities;

        private bool _isUsed;
        private bool _isExhausted;
        /// <summary>
        /// Active starts true, used and exhausted start false; none of the three is saved.
        /// </summary>
        private bool _isActive = true;
        private ActionSetupType _actionSetupType;

        /// <summary>
        /// The instance of the action. Every individual action instance is unique in case of two equal action names.
        /// </summary>
        public BaseAction(string newName, ActionSetupType newActionSetupType, List<BaseActivity> newActivities)
        {
            _name = newName;
            // Replaces every "ID_", not only a prefix. "ID_Fire" becomes "STR_Fire", and
            // "ID_A_ID_B" becomes "STR_A_STR_B". A null name throws here.
            _fullname = newName.Replace("ID_", "STR_");
            _actionSetupType = newActionSetupType;
            _activities = newActivities;
        }

        public string Name => _name;
        public List<BaseActivity> Activities => _activities;

        public bool IsUsed { get => _isUsed; set => _isUsed = value; }
        public bool IsExhausted { get => _isExhausted; set => _isExhausted = value; }
        public bool IsActive { get => _isActive; set => _isActive = value; }

        public string Fullname => _fullname;
        public ActionSetupType SetupType => _actionSetupType;

        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            // Format: the activity count, then each activity's dice data in list order.
            bformatter.Serialize(stream, _activities.Count);
            for (int i = 0; i < _activities.Count; i++)
            {
                _activities[i].SaveData(stream, bformatter);
            }
        }

        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            int count = (int)bformatter.Deserialize(stream);
            // Saved entries are matched to activities by position, so the activity order must be
            // the same when saving and loading.
            for (int i = 0; i < count; i++)
            {
                if (_activities != null && i < _activities.Count)
                {
                    _activities[i].LoadData(stream, bformatter);
                }
                else
                {
                    BaseActivity activity = new BaseActivity(new DiceActivator(null, RequirementsEvaulationType.AND), null);
                    activity.LoadData(stream, bformatter);
                }
            }            
        }
    }
}
