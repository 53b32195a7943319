/*
 * Represents one square of the combat board: its grid coordinates, whether it can be walked on, a
 * movement penalty, and an ordered stack of combat entities standing on it. Entities keep their
 * insertion order, the last one counts as the top, and the same entity is never stored twice.
 * GCost, HCost and Parent are plain settable slots for outside path-search code to fill in, and
 * FCost is derived from them on each read.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Combat.Board
{
    public class CombatBoardFieldData
    {
        private List<CombatEntityData> _combatEntities;
        private readonly int _gridX;
        private readonly int _gridY;
        private bool _isWalkable;
        private float _penalty;
        private int _GCost;
        private int _HCost;
        private CombatBoardFieldData _parent;

        public CombatBoardFieldData(float newPrice, int newGridX, int newGridY)
        {
            _combatEntities = new List<CombatEntityData>();
            // A price of zero, within float tolerance, marks the field as not walkable; any other
            // price, negative ones included, leaves it walkable and is kept as the penalty, so 0.5
            // gives a walkable field with penalty 0.5.
            _isWalkable = !Mathf.Approximately(newPrice, 0);
            _penalty = newPrice;
            _gridX = newGridX;
            _gridY = newGridY;
        }

        public bool IsWalkable
        {
            get => _isWalkable;
            set => _isWalkable = value;
        }
        public float Penalty
        {
            get => _penalty;
            set => _penalty = value;
        }
        public int GCost
        {
            get => _GCost;
            set => _GCost = value;
        }
        public int HCost
        {
            get => _HCost;
            set => _HCost = value;
        }
        public CombatBoardFieldData Parent
        {
            get => _parent;
            set => _parent = value;
        }

        public List<CombatEntityData> CombatEntities => _combatEntities;

        public int GridX => _gridX;

        public int GridY => _gridY;

        /// <summary>
        /// Computed on every read, so it follows later changes to either cost; GCost 14 and HCost
        /// 20 give 34.
        /// </summary>
        public int FCost => _GCost + _HCost;

        public bool IsEmpty()
        {
            // The null check also covers a missing list, although the constructor always creates
            // one and nothing here reassigns it.
            return _combatEntities == null || _combatEntities.Count == 0;
        }

        public CombatEntityData TopEntity()
        {
            // The last element is the top of the stack; an empty field returns null instead of
            // throwing.
            if (_combatEntities.Count == 0) return null;

            return _combatEntities[_combatEntities.Count - 1];
        }

        public void AddEntity(CombatEntityData combatEntity)
        {
            // Appends at the end, so the new entity becomes the one TopEntity returns.
            AddEntityAt(combatEntity, _combatEntities.Count);
        }

        public void AddEntityAt(CombatEntityData combatEntityData, int currentIndex)
        {
            // An entity already on this field is ignored, so it keeps its old position rather than
            // moving to the requested index.
            if (_combatEntities.Contains(combatEntityData)) return;

            // Any index at or beyond Count appends, index 0 puts the entity at the bottom, and a
            // negative index reaches Insert, which throws ArgumentOutOfRangeException.
            if (currentIndex >= _combatEntities.Count)
            {
                _combatEntities.Add(combatEntityData);
            }
            else
            {
                _combatEntities.Insert(currentIndex, combatEntityData);
            }
        }

        public void RemoveEntity(CombatEntityData combatEntityData)
        {
            // Removes the first equal entry, the only one since duplicates are refused on add; an
            // entity that is not present is ignored.
            _combatEntities.Remove(combatEntityData);
        }

        public bool IsMovePossible()
        {
            for (int i = 0; i < _combatEntities.Count; i++)
            {
                var entity = _combatEntities[i];
                if (!IsMovePossible(entity))
                    return false;
            }

            return true;
        }

        public static bool IsMovePossible(CombatEntityData combatEntityData)
        {
            return true;
        }
    }
}
