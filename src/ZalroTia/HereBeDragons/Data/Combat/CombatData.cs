/*
 * Holds the mutable state of one combat: the kinds taking part and their entities, the board, turn
 * and phase markers, dice pools, salvos, hits, heals, log entries and a cemetery of removed
 * entities. The constructor indexes each kind by its KindID and gives each one an empty per-round
 * dice list. The per-kind lookups and dice methods then go through those two dictionaries, so any
 * kind ID passed in must belong to a kind given at construction. Entities leave through the
 * cemetery, which records their board position, and come back from it to that same cell. Several
 * helpers work out heal, summon and damage values from an action's activator dice total.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using ZalroTia.HereBeDragons.Data.Combat.Log;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    [Serializable]
    public class CombatData
    {
        #region Privates

        KindID _currentKindID = KindID.None;
        CombatBoardData _combatBoardData = null;
        List<KindData> _kindDatas = null;
        List<KindID> _kindOrder = null;
        List<CombatPhaseType> _availableCombatPhases = new List<CombatPhaseType>();
        List<PlayerProfileData> _playerProfileDatas = null;
        /// <summary>
        /// Mirrors _kindDatas for constant-time lookup by ID; filled once in the constructor and
        /// never updated afterwards.
        /// </summary>
        Dictionary<KindID, KindData> _kindDataByID = null;
        int _currentTurn = 0;
        List<InteractionCoordinate> _salvos = new List<InteractionCoordinate>();
        CombatPhaseType _combatPhase = CombatPhaseType.None;
        CombatSubphaseType _combatSubphase = CombatSubphaseType.None;
        UiSubphase _uiSubphase = UiSubphase.None;
        /// <summary>
        /// Slots may hold null, which marks an empty place; the index and sum helpers below rely on
        /// that.
        /// </summary>
        List<HBDDiceData> _freeDicePool = null;
        List<HBDDiceData> _pendingDicePool = null;
        /// <summary>
        /// One list per kind, created in the constructor; entries are cleared between rounds but
        /// the keys are kept.
        /// </summary>
        Dictionary<KindID, List<HBDDiceData>> _diceAssignedInCurrentRound = null;
        /// <summary>
        /// Read by HealthIncrease as the heal amount for medic-by-damage effects.
        /// </summary>
        int _hitsDamagesResolved = 0;
        Dictionary<KindID, List<CombatEntityData>> _cemetery = null;
        List<Hit> _hits = new List<Hit>();
        List<Heal> _heals = new List<Heal>();
        int _freeDicePoolAssignsCount = 0;
        List<String> _currentCombatEntityIdActionTargets = new List<string>();
        List<KindID> _currentKindIdActionTargets = new List<KindID>();
        int _potentialCommandPoints = 0;
        List<CombatLogInfo> _combatLogInfos = new List<CombatLogInfo>();
        /// <summary>
        /// Maps a dice face value to a special effect; a value with no entry has no effect.
        /// </summary>
        Dictionary<int, BaseActionEffect> _diceValueSpecialActionEffect = new Dictionary<int, BaseActionEffect>();
        /// <summary>
        /// Each record keeps the entity together with the board column and row it held, so it can
        /// be put back in the same place.
        /// </summary>
        List<CemeteryEntityData> _combatEntitiesCementary = new List<CemeteryEntityData>();

        #endregion

        #region Properties

        public CombatData(CombatBoardData newCombatBoardData, List<KindData> newKindDatas)
        {
            _combatBoardData = newCombatBoardData;
            _kindDatas = newKindDatas;
            _kindOrder = new List<KindID>(newKindDatas.Count);
            _diceAssignedInCurrentRound = new Dictionary<KindID, List<HBDDiceData>>();
            _kindDataByID = new Dictionary<KindID, KindData>();

            // Indexer assignment means a duplicate KindID replaces the earlier dictionary entry
            // and its dice list, while _kindDatas still holds both kinds.
            for (int i = 0; i < _kindDatas.Count; ++i)
            {
                KindID kindId = _kindDatas[i].KindID;
                _kindDataByID[kindId] = _kindDatas[i];
                _diceAssignedInCurrentRound[kindId] = new List<HBDDiceData>();
            }

            // Built in the same order as _kindDatas, so profile i belongs to kind i.
            PlayerProfileDatas = new List<PlayerProfileData>(_kindDatas.Count);
            for (int i = 0; i < _kindDatas.Count; ++i)
            {
                PlayerProfileDatas.Add(_kindDatas[i].ProfileData);
            }


            _freeDicePool = new List<HBDDiceData>();
            _pendingDicePool = new List<HBDDiceData>();
            _availableCombatPhases = new List<CombatPhaseType>();
        }
        public int CurrentCombatEntitySalvoIndex { get; set; }

        public CemeteryEntityData GetCombatEntityCemeteryForKindId(string combatEntityId)
        {
            // Matches by entity ID across every kind and returns null when no record has that ID.
            return _combatEntitiesCementary.Find(x => x.EntityData.ID == combatEntityId);
        }

        public List<CemeteryEntityData> GetCombatEntitiesCemeteryForKindId(KindID kindId)
        {
            // Filters on the owning kind of each recorded entity; the result is a new list, so
            // changing it does not change the cemetery.
            return _combatEntitiesCementary.FindAll(x => x.EntityData.KindOwner.KindID == kindId);
        }

        public bool IsInCementry(CombatEntityData combatEntityData)
        {
            // Compares the stored EntityData with the argument using ==, not by ID.
            return _combatEntitiesCementary.Exists(x => x.EntityData == combatEntityData);
        }

        public BaseActionEffect GetDiceActionEffect(int diceValue)
        {
            // Checking first avoids the KeyNotFoundException the indexer would throw, so an
            // unmapped value returns null instead.
            if (!_diceValueSpecialActionEffect.ContainsKey(diceValue))
            {
                return null;
            }

            return _diceValueSpecialActionEffect[diceValue];
        }

        public List<HBDDiceData> FreeDicePoolData
        {
            get
            {
                return _freeDicePool;
            } 
        }
        public CombatPhaseType CombatPhase
        {
            get
            {
                return _combatPhase;
            }
            set
            {
                _combatPhase = value;
            }
        }

        public List<KindData> KindDatas
        {
            get {
                return _kindDatas;
            } 
        }

        public List<KindID> KindOrder {
            get {
                return _kindOrder;
            }
        }

        public KindID CurrentKindID 
        {
            get
            {
                return _currentKindID;
            }
            set
            {
                _currentKindID = value;
            }
        }

        public int CurrentTurn 
        {
            get 
            {
                return _currentTurn;
            }
            set 
            {
                _currentTurn = value;
            }
        }
        public List<InteractionCoordinate> Salvos 
        {
            get 
            {
                return _salvos;
            }
        }

        public CombatBoardData CombatBoardData 
        {
            get 
            {
                return _combatBoardData;
            } 
        }

        public List<Hit> Hits
        {
            get
            {
                return _hits;
            }
        }

        public List<Heal> Heals
        {
            get
            {
                return _heals;
            }
        }

        public List<String> CurrentCombatEntityIdActionTargets
        {
            get
            {
                return _currentCombatEntityIdActionTargets;
            }
        }

        public List<KindID> CurrentKindIdActionTargets
        {
            get
            {
                return _currentKindIdActionTargets;
            }
        }
        public List<CombatLogInfo> CombatLogInfos
        {
            get
            {
                return _combatLogInfos;
            }
        }

        public int FreeDicePoolAssignsCount
        {
            get
            {
                return _freeDicePoolAssignsCount;
            }
            set
            {
                _freeDicePoolAssignsCount = value;
            }
        }

        public List<PlayerProfileData> PlayerProfileDatas
        {
            get
            {
                return _playerProfileDatas;
            }
            set
            {
                _playerProfileDatas = value;
            }
        }

        public List<HBDDiceData> PendingDicePool
        {
            get
            {
                return _pendingDicePool;
            }
        }

        public Dictionary<int, BaseActionEffect> DiceValueSpecialActionEffect
        {
            get
            {
                return _diceValueSpecialActionEffect;
            }
        }

        public List<CombatPhaseType> AvailableCombatPhases
        {
            get
            {
                return _availableCombatPhases;
            }
        }

        public CombatSubphaseType CombatSubphase
        {
            get
            {
                return _combatSubphase;
            }
            set
            {
                _combatSubphase = value;
            }
        }

        public UiSubphase UiSubphase
        {
            get
            {
                return _uiSubphase;
            }
            set
            {
                _uiSubphase = value;
            }
        }

        public int HitsDamagesResolved
        {
            get
            {
                return _hitsDamagesResolved;
            }
            set
            {
                _hitsDamagesResolved = value;
            }
        }

        public int PotentialCommandPoints
        {
            get
            {
                return _potentialCommandPoints;
            }
            set
            {
                _potentialCommandPoints = value;
            }
        }

        #endregion

        /// <summary>
        /// Sums each kind's own count; the work of deciding which entities have dice requirements
        /// is done by KindData.
        /// </summary>
        public int AllCombatEntitesWithDiceRequirements()
        {
            int count = 0;
            for (int i = 0; i < _kindDatas.Count; ++i)
            {
                count += _kindDatas[i].GetCombatEntitesWithDiceRequirementsCount();
            }

            return count;
        }

        public int AllCombatEntitesCount()
        {
            int count = 0;
            for (int i = 0; i < _kindDatas.Count; ++i)
            {
                count += _kindDatas[i].CombatEntities.Count;
            }

            return count;
        }

        /// <summary>
        /// Returns None for a null or empty name or for a name no kind has; when two kinds share a
        /// name, the first in list order wins.
        /// </summary>
        public KindID KindIDForName(string kindName)
        {
            if(string.IsNullOrEmpty(kindName) || !KindDatas.Exists(x=>x.Name == kindName))
            {
                return KindID.None;
            }

            return KindDatas.Find(x => x.Name == kindName).KindID;
        }

        /// <summary>
        /// Compares the exact runtime type, so passing a base type does not match kinds of a
        /// derived type; returns null when nothing matches.
        /// </summary>
        public KindData KindDataForType(Type kindType)
        {
            return KindDatas.Find(x=>x.GetType() == kindType);
        }
      
        /// <summary>
        /// None short-circuits to null, but any other ID that was not registered in the constructor
        /// makes the dictionary indexer throw.
        /// </summary>
        public KindData KindDataForID(KindID kindID)
        {
            if (kindID == KindID.None) return null;

            return _kindDataByID[kindID];
        }

        public KindData CurrentKindData()
        {
            return KindDataForID(_currentKindID);
        } 

        /// <summary>
        /// Returns an empty string when the kind has no entities; the kind must exist, since a null
        /// result from KindDataForID is not checked.
        /// </summary>
        public string FirstCombatEntityId(KindID kindId)
        {
            KindData kindData = KindDataForID(kindId);
            if(kindData.CombatEntities.Count > 0)
            {
                return kindData.CombatEntities[0].ID;
            }

            return String.Empty;
        }

        /// <summary>
        /// Steps one place forward in the kind's entity list: with entities A, B, C, asking after B
        /// gives C, and asking after C gives an empty string.
        /// </summary>
        public string NextCombatEntityId(KindID kindId, string combatEntityId)
        {
            KindData kindData = KindDataForID(kindId);
            CombatEntityData combatEntityData = kindData.CombatEntityForId(combatEntityId);
            int index = kindData.CombatEntities.IndexOf(combatEntityData);
            if (index + 1 < kindData.CombatEntities.Count)
            {
                return kindData.CombatEntities[index + 1].ID;
            }

            return String.Empty;
        }
        /// <summary>
        /// Mirror of NextCombatEntityId: with A, B, C, asking before B gives A, and asking before A
        /// gives an empty string.
        /// </summary>
        public string PrevCombatEntityId(KindID kindId, string combatEntityId)
        {
            KindData kindData = KindDataForID(kindId);
            CombatEntityData combatEntityData = kindData.CombatEntityForId(combatEntityId);
            int index = kindData.CombatEntities.IndexOf(combatEntityData);
            if (index-1 >= 0)
            {
                return kindData.CombatEntities[index - 1].ID;
            }

            return String.Empty;
        }

        public int CombatEntityIndex(KindID kindId, string combatEntityId)
        {
            KindData kindData = KindDataForID(kindId);
            CombatEntityData combatEntityData = kindData.CombatEntityForId(combatEntityId);
            int index = kindData.CombatEntities.IndexOf(combatEntityData);
            return index;
        }

        /// <summary>
        /// Linear scan over every kind in list order; the first entity with a matching ID is
        /// returned, and null if none matches.
        /// </summary>
        public CombatEntityData CombatEntityForId(string combatEntityId)
        {
            for (int ki = 0; ki < _kindDatas.Count; ++ki)
            {
                for (int i = 0; i < _kindDatas[ki].CombatEntities.Count; ++i)
                {
                    if(_kindDatas[ki].CombatEntities[i].ID == combatEntityId)
                    {
                        return _kindDatas[ki].CombatEntities[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Appends matches to the caller's list without clearing it first, so repeated calls
        /// accumulate results.
        /// </summary>
        public void CombatEntitiesForType(CombatEntityType combatEntityType, List<CombatEntityData> combatEntities)
        {
            for (int ki = 0; ki < _kindDatas.Count; ++ki)
            {
                for (int i = 0; i < _kindDatas[ki].CombatEntities.Count; ++i)
                {
                    if (_kindDatas[ki].CombatEntities[i].Type == combatEntityType)
                    {
                        combatEntities.Add(_kindDatas[ki].CombatEntities[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Same as the overload above but limited to one kind; the kind ID must be registered, or
        /// the lookup throws.
        /// </summary>
        public void CombatEntitiesForType(KindID kindId, CombatEntityType combatEntityType, List<CombatEntityData> combatEntities)
        {
            KindData kindData = KindDataForID(kindId);   
            for (int i = 0; i < kindData.CombatEntities.Count; ++i)
            {
                if (kindData.CombatEntities[i].Type == combatEntityType)
                {
                    combatEntities.Add(kindData.CombatEntities[i]);
                }
            }
        }

        /// <summary>
        /// The out flag reports whether the entity belongs to any hive, while the return value is
        /// true only when it sits at index 0 of that hive's member list. The search stops at the
        /// first hive that contains the ID.
        /// </summary>
        public bool FirstHiveMember(string combatEntityId, out bool hiveMember)
        {
            hiveMember = false;
            for (int ki = 0; ki < _kindDatas.Count; ++ki)
            {
                foreach (HiveData hiveData in _kindDatas[ki].Hives.Values)
                {
                    for (int i = 0; i < hiveData.Members.Count; ++i)
                    {
                        String id = hiveData.Members[i];
                        if (id == combatEntityId)
                        {
                            hiveMember = true;
                            if (i == 0)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// No bounds check here; an index outside the kind's entity list makes the list indexer
        /// throw.
        /// </summary>
        public CombatEntityData CombatEntity(KindID kindId, int combatEntityIndex)
        {
            KindData kindData = KindDataForID(kindId);
            return kindData.CombatEntities[combatEntityIndex];
        }

        /// <summary>
        /// Empties every kind's per-round list in place so the next round starts from zero.
        /// </summary>
        public void CleanDiceAssignedInCurrentRound()
        {
            for (int i = 0; i < _kindDatas.Count; ++i)
            {
                _diceAssignedInCurrentRound[KindDatas[i].KindID].Clear();
            }
        }

        /// <summary>
        /// The kind's list must already exist, which the constructor ensures for every kind it was
        /// given.
        /// </summary>
        public void AssignDiceInCurrentRound(KindID kindId, HBDDiceData hbdDiceData)
        {
            _diceAssignedInCurrentRound[kindId].Add(hbdDiceData);
        }
        /// <summary>
        /// The comparer orders salvos by destination ID with an ordinal comparison, so salvos with
        /// the same destination end up together. List.Sort is unstable, so the order within one
        /// destination depends on the sort itself.
        /// </summary>
        public void SortSalvosByDestinationCombatEntity()
        {
            _salvos.Sort(
                    (InteractionCoordinate salvoCoordinate1, InteractionCoordinate salvoCoordinate2) =>
                    {
                        return string.CompareOrdinal(salvoCoordinate1.DestinationCombatId, salvoCoordinate2.DestinationCombatId);
                    });
        }

        /// <summary>
        /// Returns the first null slot, or -1 when every slot is filled; for a pool of [3, null, 5]
        /// it returns 1.
        /// </summary>
        public int GetFirstFreeDiceIndexOnFreeDicePool()
        {
            for(int i = 0; i< _freeDicePool.Count; ++i)
            {
                if (_freeDicePool[i] == null) return i;
            }
            return -1;
        }

        /// <summary>
        /// Skips empty slots, so [3, null, 5] sums to 8.
        /// </summary>
        public int DiceSumOnFreeDicePool()
        {
            int count = 0;
            for(int i = 0; i< _freeDicePool.Count; ++i)
            {
                if (_freeDicePool[i] == null) continue;
                count += _freeDicePool[i].Value;
            }
            return count;
        }
         /// <summary>
         /// Adds the face values of the dice this kind was given this round; dice of 2 and 5 give
         /// 7.
         /// </summary>
         public int DiceSumInCurrentRoundForKindId(KindID kindId)
        {
            int count = 0;
            List<HBDDiceData> assignedDice = _diceAssignedInCurrentRound[kindId];
            for (int i = 0; i< assignedDice.Count; ++i)
            {
                count += assignedDice[i].Value;
            }
            return count;
        }

        /// <summary>
        /// Setting KindOwner lets RemoveCombatEntity and the cemetery methods reach the owning kind
        /// from the entity alone.
        /// </summary>
        public void AddCombatEntity(KindID kindId, CombatEntityData combatEntityData)
        {
            KindData kindData = KindDataForID(kindId);
            kindData.CombatEntities.Add(combatEntityData);
            combatEntityData.KindOwner = kindData;
        }

        /// <summary>
        /// Re-adds the entity to its owning kind, puts it back on the board at the recorded column
        /// and row, and only then drops the cemetery record.
        /// </summary>
        public void AddCombatEntityFromCementary(CemeteryEntityData cemeteryEntityData)
        {
            CombatEntityData combatEntityData = cemeteryEntityData.EntityData;
            combatEntityData.KindOwner.AddCombatEntity(combatEntityData);
            _combatBoardData.RefreshEntityPosition(combatEntityData, cemeteryEntityData.BoardColumnIndex, cemeteryEntityData.BoardRowIndex);
            _combatEntitiesCementary.Remove(cemeteryEntityData);
        }

        /// <summary>
        /// Takes the entity out of both its kind and the board, but does not add it to the
        /// cemetery; MoveCombatEntityToCemetery handles that separately.
        /// </summary>
        public void RemoveCombatEntity(CombatEntityData combatEntityData)
        {
            KindData kindData = combatEntityData.KindOwner;
            kindData.RemoveCombatEntity(combatEntityData);
            _combatBoardData.RemoveEntity(combatEntityData);
        }

        /// <summary>
        /// Only records the entity and its current board origin; the entity stays in its kind and
        /// on the board until removed.
        /// </summary>
        public void MoveCombatEntityToCemetery(KindData kindData, CombatEntityData combatEntityData)
        {
            int columnIndex = -1;
            int rowIndex = -1;
            _combatBoardData.GetCombatEntityOrigin(combatEntityData, out columnIndex, out rowIndex);

            // Mankind entities also keep their mate data in the record; all other kinds store only
            // the entity and its position.
            if (kindData is MankindData)
            {
                _combatEntitiesCementary.Add(new CemeteryEntityData(combatEntityData, (kindData as MankindData).GetMateDatasByCombatEntity(combatEntityData), columnIndex, rowIndex));
            }
            else
            {
                _combatEntitiesCementary.Add(new CemeteryEntityData(combatEntityData, columnIndex, rowIndex));
            }
        }

        /// <summary>
        /// Like AllCombatEntitesWithDiceRequirements, but counts only kinds that are
        /// EnvironmentKindData.
        /// </summary>
        public int EnvironmentCombatEntitiesWithDiceRequirementsCount()
        {
            int count = 0;
            for (int i = 0; i < _kindDatas.Count; ++i)
            {
                if (_kindDatas[i] is EnvironmentKindData)
                {
                    EnvironmentKindData environmentKindData = _kindDatas[i] as EnvironmentKindData;
                    count += environmentKindData.GetCombatEntitesWithDiceRequirementsCount();
                }
            }
            return count;
        }

        public int EnvironmentKindsCount()
        {
            return _kindDatas.FindAll(x => x is EnvironmentKindData).Count;
        }

        /// <summary>
        /// True as soon as any environment kind has an offering effect among its effects;
        /// non-environment kinds are skipped.
        /// </summary>
        public bool DoesOfferingExist()
        {
            for (int i = 0; i < _kindDatas.Count; ++i)
            {
                KindData kindData = _kindDatas[i];
                if (kindData is EnvironmentKindData)
                {
                    EnvironmentKindData environmentKindData = kindData as EnvironmentKindData;
                    if (environmentKindData.Effects.Find(x => x is OfferingEnvironmentEffectData) != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The effect's runtime type picks the source. Medic-by-damage returns the damage resolved
        /// so far, medic-by-dice returns the activator's dice total for the given action and
        /// activity, and any other medic effect returns its flat HealthIncrease.
        /// </summary>
        public int HealthIncrease(MedicActionEffect medicActionEffect, ActionCoordinate actionCoordinate)
        {
            if (medicActionEffect is MedicByDamageActionEffect)
            {
                return _hitsDamagesResolved;
            }
            else if(medicActionEffect is MedicByDiceActionEffect)
            {
                CombatEntityData combatEntityData = CombatEntityForId(actionCoordinate.CombatEntityId);
                // The coordinate indexes action, then activity, on the entity it names; that
                // entity must exist, since a null from CombatEntityForId is not checked.
                return combatEntityData.Actions[actionCoordinate.ActionIndex].Activities[actionCoordinate.ActivityIndex].Activator.TotalValue();
            }
            else
            {
                return medicActionEffect.HealthIncrease;
            }
            
        }

        /// <summary>
        /// The flat DiceNewValue is returned unchanged; only the by-dice variant is derived from
        /// the activator total.
        /// </summary>
        public int SummonDiceNewValue(SummonActionEffect summonActionEffect, ActionCoordinate actionCoordinate)
        {
            int newValue = summonActionEffect.DiceNewValue;
            if (summonActionEffect is SummonByDiceActionEffect)
            {
                CombatEntityData combatEntityData = CombatEntityForId(actionCoordinate.CombatEntityId);
                newValue = combatEntityData.Actions[actionCoordinate.ActionIndex].Activities[actionCoordinate.ActivityIndex].Activator.TotalValue();
                // Keeps the result a valid die face: a total of 9 becomes 6 and a total of 0
                // becomes 1.
                if (newValue > 6) newValue = 6;
                else if (newValue < 1) newValue = 1;
            }
            return newValue;
        }

        /// <summary>
        /// Uses the flat Damages value unless the effect is by-dice, in which case the activator's
        /// dice total replaces it with no clamping.
        /// </summary>
        public int DamagesValue(DamageActionEffect damageActionEffect, ActionCoordinate actionCoordinate)
        {
            int damages = damageActionEffect.Damages;
            if (damageActionEffect is DamageByDiceActionEffect)
            {
                CombatEntityData combatEntityData = CombatEntityForId(actionCoordinate.CombatEntityId);
                damages = combatEntityData.Actions[actionCoordinate.ActionIndex].Activities[actionCoordinate.ActivityIndex].Activator.TotalValue();
            }

            return damages;
        }

        /// <summary>
        /// True if any kind has at least one entity of type FogAtSea.
        /// </summary>
        public bool IsFogAtSeaExists()
        {
            for (int i = 0; i < KindDatas.Count; ++i)
            {
                if (IsFogAtSea(KindDatas[i]))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsFogAtSea(KindData kindData)
        {
            return kindData.CombatEntities.Exists(x => x.Type == CombatEntityType.FogAtSea);
        }
    }
}
