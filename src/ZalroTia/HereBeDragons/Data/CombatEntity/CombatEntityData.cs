/*
 * Describes one combat participant: identity, health, base attack and defence, dice activators
 * that add to attack and defence, actions, modifiers, salvo settings and upgrade caps. Effective
 * attack and defence are base value plus satisfied dice plus salvo modifiers, floored at zero. A
 * static counter gives each fully constructed entity a numeric suffix for its ID until `RestartId`
 * resets it. Saving writes only actions, extended activators and current health. Loading fills
 * already-built objects in place, so an entity must be constructed from config before its saved
 * state is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.CombatEntity
{
    [Serializable]
    public class CombatEntityData : Evsalor.Serialize.IDataSerializable
    {
        /// <summary>
        /// Shared by all instances. Each full constructor takes the current value and then
        /// increments it; the parameterless constructor leaves it untouched.
        /// </summary>
        private static int NextID = 0;

        private readonly string _rawID;
        private readonly int _ID;
        private readonly CombatEntityType _type;
        private CombatEntitySubType _subType;
        private readonly string _name;
        private KindData _kindOwner;

        /// <summary>
        /// Created inline, so `Health` is non-null even after the parameterless constructor.
        /// </summary>
        private readonly HealthData _health = new HealthData();
        private int _baseAttack;
        private int _baseDefence;
        private readonly int _maximalExtends;
        /// <summary>
        /// The extended activator lists may be null; `ExtendedValue` and `SaveData` both handle
        /// that.
        /// </summary>
        private List<DiceActivator> _extendedAttacks;
        private List<DiceActivator> _extendedDefences;
        private List<BaseAction> _actions = new List<BaseAction>();
        private bool _isActive = true;
        private List<BaseModifier> _baseModifiers = new List<BaseModifier>();
        private int _maximalHealthToUpgrade;
        private int _maximalBaseAttackToUpgrade;
        private int _maximalBasDefenceToUpgrade;
        
        private List<SalvoModifier> _salvoModifiers = new List<SalvoModifier>();
        private readonly DamageActionEffectType _salvoAttackType;
        private SalvoForbiddenType _salvoForbidden;

        private List<BaseAction> _setupActions;

        public CombatEntityData()
        {
            
        }
        
        public CombatEntityData(string newRawId, string newName, CombatEntityType newType,  CombatEntitySubType newSubType, int newCurrentHealth, int newMaximalHealth, DamageActionEffectType salvoAttackType,
            int newBaseAttack, int newBaseDefence, int newMaximalExtends,
            List<DiceActivator> newExtendedAttacks, List<DiceActivator> newExtendedDefences,
            List<BaseAction> newActions, List<BaseAction> newSetupActions, int newMaximalHealthToUpgrade = -1,
            int newMaximalBaseAttackToUpgrade = -1, int newMaximalBaseDefenceToUpgrade = -1)
        {
            _rawID = newRawId;
            _ID = NextID++;
            _name = newName;
            _type = newType;
            _subType = newSubType;
            // The maximum is set before current health so the cap in `HealthData` uses the new
            // maximum.
            _health.MaximalHealth = newMaximalHealth;
            _health.CurrentHealth = newCurrentHealth;
            _salvoAttackType = salvoAttackType;
            _baseAttack = newBaseAttack;
            _baseDefence = newBaseDefence;
            _maximalExtends = newMaximalExtends;
            _extendedAttacks = newExtendedAttacks;
            _extendedDefences = newExtendedDefences;
            _actions = newActions;
            _setupActions = newSetupActions;
            // -1 means "cap at the starting value". For example, maximal health 20 with -1 gives
            // an upgrade cap of 20.
            if (newMaximalHealthToUpgrade == -1)
            {
                _maximalHealthToUpgrade = _health.MaximalHealth;
            }
            else
            {
                _maximalHealthToUpgrade = newMaximalHealthToUpgrade;
            }

            if (newMaximalBaseAttackToUpgrade == -1)
            {
                _maximalBaseAttackToUpgrade = _baseAttack;
            }
            else
            {
                _maximalBaseAttackToUpgrade = newMaximalBaseAttackToUpgrade;
            }

            if (newMaximalBaseDefenceToUpgrade == -1)
            {
                _maximalBasDefenceToUpgrade = _baseDefence;
            }
            else
            {
                _maximalBasDefenceToUpgrade = newMaximalBaseDefenceToUpgrade;
            }
        }

        /// <summary>
        /// Looks up this entity by `ID` in its owning kind; `KindOwner` must be set first.
        /// </summary>
        public int GetEntityIndex()
        {
            return KindOwner.CombatEntityIndexForId(ID);
        }

        public static void RestartId()
        {
            NextID = 0;
        }

        public string RawId => _rawID;

        public int BaseAttack
        {
            get { return _baseAttack; }
            set { _baseAttack = value; }
        }

        public int BaseDefence
        {
            get { return _baseDefence; }
            set { _baseDefence = value; }
        }

        public List<DiceActivator> ExtendedAttacks => _extendedAttacks;

        public List<DiceActivator> ExtendedDefences => _extendedDefences;

        public string Name => _name;

        public List<BaseAction> SetupActions => _setupActions;

        /// <summary>
        /// Built on each read by joining type name, subtype name and counter value. For example,
        /// names X and Y with counter 3 give "XY3".
        /// </summary>
        public string ID => _type + _subType.ToString() + _ID;

        public CombatEntityType Type => _type;

        public HealthData Health => _health;

        public List<BaseAction> Actions => _actions;

        public int MaximalExtends => _maximalExtends;

        public List<SalvoModifier> SalvoModifiers
        {
            get { return _salvoModifiers; }
            set { _salvoModifiers = value; }
        }

        /// <summary>
        /// Example: base 2, three satisfied dice, and attack salvo modifiers +1 and -4 give 2+3-3 =
        /// 2. A negative total returns 0.
        /// </summary>
        public int Attack()
        {
            var v=_baseAttack + ExtendedValue(_extendedAttacks) + GetAllAttackSalvoModifiersValue();
            return v > 0 ? v : 0;
        }

        public int Defence()
        {
            var v=_baseDefence + ExtendedValue(_extendedDefences) + GetAllDefenceSalvoModifiersValue();
            return v > 0 ? v : 0;
        }

        /// <summary>
        /// Sums `Value` over modifiers whose `IsAttack` is true; the defence version takes the
        /// false ones. An empty list gives 0.
        /// </summary>
        public int GetAllAttackSalvoModifiersValue()
        {
            return SalvoModifiers.Where(x => x.IsAttack == true).Select(x => x.Value).Sum();
        }
        public int GetAllDefenceSalvoModifiersValue()
        {
            return SalvoModifiers.Where(x => x.IsAttack == false).Select(x => x.Value).Sum();
        }

        public DamageActionEffectType SalvoAttackType => _salvoAttackType;

        public int MaximalHealthToUpgrade => _maximalHealthToUpgrade;

        public int MaximalBaseAttackToUpgrade => _maximalBaseAttackToUpgrade;

        public int MaximalBasDefenceToUpgrade => _maximalBasDefenceToUpgrade;

        public CombatEntitySubType SubType => _subType;

        public KindData KindOwner
        {
            get { return _kindOwner; }
            set { _kindOwner = value; }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        public List<BaseModifier> BaseModifiers
        {
            get { return _baseModifiers; }
            set { _baseModifiers = value; }
        }

        public bool IsPinedDown
        {
            // `is` also matches subclasses of `PinDownModifier`.
            get { return _baseModifiers.Exists(x => x is PinDownModifier); }
        }

        public SalvoForbiddenType SalvoForbidden
        {
            get { return _salvoForbidden; }
            set { _salvoForbidden = value; }
        }

        public bool IsSalvoForbidden()
        {
            // Any value other than `None` counts as forbidden.
            return _salvoForbidden != SalvoForbiddenType.None;
        }

        /// <summary>
        /// Adds one per assigned die whose requirement at the same slot index accepts its value;
        /// empty (null) slots are skipped. This assumes `DiceRequirements` has at least as many
        /// entries as `DiceAssigned`. For example, three slots with dice in two, one of which meets
        /// its requirement, give 1.
        /// </summary>
        protected int ExtendedValue(List<DiceActivator> diceActivators)
        {
            if (diceActivators == null)
                return 0;
            int val = 0;
            for (int d = 0; d < diceActivators.Count; d++)
            {
                DiceActivator da = diceActivators[d];
                for(int i = 0; i < da.DiceAssigned.Count; i++)
                {
                    HBDDiceData dd = da.DiceAssigned[i];
                    if (dd == null)
                        continue;
                    if (da.DiceRequirements[i].IsFulfil(dd.Value))
                    {
                        val++;
                    }
                }
            }

            return val;
        }
        
        public void SaveData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
        {
            // Stream layout is: action count and actions, extended attack count and activators,
            // extended defence count and activators, then current health. A null activator list is
            // written as count 0, so the loader always finds a count.
            bformatter.Serialize(stream, _actions.Count);
            for (int i = 0; i < _actions.Count; i++)
            {
                _actions[i].SaveData(stream, bformatter);
            }

            if (ExtendedAttacks != null)
            {
                bformatter.Serialize(stream, _extendedAttacks.Count);
                for (int i = 0; i < _extendedAttacks.Count; i++)
                {
                    _extendedAttacks[i].SaveData(stream, bformatter);
                }
            }
            else
            {
                bformatter.Serialize(stream, 0);
            }
           
            if (_extendedDefences != null)
            {
                bformatter.Serialize(stream, _extendedDefences.Count);
                for (int i = 0; i < _extendedDefences.Count; i++)
                {
                    _extendedDefences[i].SaveData(stream, bformatter);
                }
            }
            else
            {
                bformatter.Serialize(stream, 0);
            }
            _health.SaveData(stream, bformatter);
        }

        public void LoadData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
        {
                        
        }

        /// <summary>
        /// Reads the `SaveData` layout. Saved entries map by position onto existing actions and
        /// activators. Surplus entries are loaded into throwaway objects only to advance the
        /// stream, and existing items beyond the saved count keep their current state.
        /// </summary>
        public void LoadData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter, string version)
        {
            int count = (int) bformatter.Deserialize(stream);
            for (int i = 0; i < count; i++)
            {
                if (i < _actions.Count)
                {
                    _actions[i].LoadData(stream, bformatter);
                }
                else
                {
                    // This temporary action exists only to consume the bytes of a saved action
                    // with no matching slot.
                    CombatActionData tempData = new CombatActionData(string.Empty, ActionSetupType.Normal, null);
                    tempData.LoadData(stream, bformatter);
                }
            }

            // "HBD_v_001" streams carry two extra values at this point, which are read and
            // discarded.
            if (version == "HBD_v_001")
            {
                bformatter.Deserialize(stream );
                bformatter.Deserialize(stream );
            }

            count = (int) bformatter.Deserialize(stream);
            for (int i = 0; i < count; i++)
            {
                if (_extendedAttacks != null && i < _extendedAttacks.Count )
                {
                    _extendedAttacks[i].LoadData(stream, bformatter);
                }
                else
                {
                    DiceActivator d=new DiceActivator(null, RequirementsEvaulationType.AND, false);
                    d.LoadData(stream, bformatter);
                }
            }

            count = (int) bformatter.Deserialize(stream);
            for (int i = 0; i < count; i++)
            {
                if (_extendedDefences != null && i < _extendedDefences.Count)
                {
                    _extendedDefences[i].LoadData(stream, bformatter);
                }
                else
                {
                    var d=new DiceActivator(null, RequirementsEvaulationType.AND, false);
                    d.LoadData(stream, bformatter);
                }
            }
            // The version is passed on so `HealthData` also skips its own legacy value.
            _health.LoadData(stream, bformatter, version);
        }
    }
}
