/*
 * Holds a combat entity together with the board column and row index it was given, plus an
 * optional list of MateData linked to it. The entity and both indices are fixed at construction
 * and exposed read-only, while the list is handed out by reference.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.Data.CombatEntity;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public class CemeteryEntityData
    {
        private readonly CombatEntityData _combatEntityData;

        private readonly int _boardColumnIndex;
        private readonly int _boardRowIndex;

        /// <summary>
        /// The three-argument constructor keeps this empty list; the four-argument one replaces it
        /// with the caller's list, which may be null.
        /// </summary>
        private List<MateData> _mateDatas = new List<MateData>();

        public CemeteryEntityData(CombatEntityData combatEntityData, List<MateData> mateDatas, int boardColumnIndex,
            int boardRowIndex)
        {
            _combatEntityData = combatEntityData;
            _boardColumnIndex = boardColumnIndex;
            _boardRowIndex = boardRowIndex;
            _mateDatas = mateDatas;
        }

        public CemeteryEntityData(CombatEntityData combatEntityData, int boardColumnIndex, int boardRowIndex)
        {
            _combatEntityData = combatEntityData;
            _boardColumnIndex = boardColumnIndex;
            _boardRowIndex = boardRowIndex;
        }

        public CombatEntityData EntityData => _combatEntityData;

        public int BoardRowIndex => _boardRowIndex;

        public int BoardColumnIndex => _boardColumnIndex;

        /// <summary>
        /// Returns the stored list itself, so callers that add or remove items change this record.
        /// </summary>
        public List<MateData> MateDatas => _mateDatas;
    }
}
