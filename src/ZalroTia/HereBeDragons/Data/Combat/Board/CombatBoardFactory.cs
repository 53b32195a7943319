/*
 * Creates the 20-by-20 combat board and puts each kind's combat entities on it. Entities named in
 * the board position data go to their given coordinates. The others go through a scan whose start
 * column, start row and row step depend on the kind's type, with a fallback to the first empty
 * field searched column by column from (0,0). The scan position is passed by ref, so each entity
 * of a kind continues from where the previous one landed.
 */
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Combat.Board
{
    public class CombatBoardFactory : IInitializable
    {
        #region Class Variabels
        public const int Board1_1Rows = 20;
        public const int Board1_1Cols = 20;


        /// <summary>
        /// Injected by Zenject; used only to create entities for listed positions that match no
        /// remaining entity of the given kinds.
        /// </summary>
        [Inject] private CombatEntityDataFactory _combatEntityDataFactory;
        #endregion

        #region Class Methods

        public void Initialize()
        {
        }


       

        public CombatBoardData CombatBoard1_1(List<KindData> kindDatas, List<EntityBoardPositionData> entityBoardPositions)
        {
            CombatBoardData combatBoardData = new CombatBoardData(Board1_1Cols, Board1_1Rows);
            StandardPlaceCombatEntities(combatBoardData, kindDatas, entityBoardPositions);
            return combatBoardData;
        }

        /// <summary>
        /// Tries the listed positions in order and uses the first empty one. If all listed fields
        /// are occupied, it falls back to the kind's start scan. Every listed position must lie on
        /// the board, because Field returns null off it.
        /// </summary>
        public void PlaceEntity(CombatBoardData combatBoardData, KindData kindData, CombatEntityData combatEntityData,
            List<EntityBoardPositionData> entityBoardPositions)
        {
            for (int i = 0; i < entityBoardPositions.Count; i++)
            {
                CombatBoardFieldData field = combatBoardData.Field(entityBoardPositions[i].X, entityBoardPositions[i].Y);

                if (field.IsEmpty())
                {
                    combatBoardData.RefreshEntityPosition(combatEntityData, entityBoardPositions[i].X,
                    entityBoardPositions[i].Y);
                    return;
                }
            }

            PlaceEntityOnFirstFreeSpace(combatBoardData, kindData, combatEntityData);


        }

        private void PlaceEntityOnFirstFreeSpace(CombatBoardData combatBoardData, KindData kindData, CombatEntityData combatEntityData)
        {
            int stepRow = -1;
            int currentRow = -1;
            int currentColumn = -1;
            GetStartBoardCoordinatesForKindId(kindData, ref currentColumn, ref currentRow, ref stepRow);

            // A kind of none of the three handled types leaves all three values at -1, and the
            // entity is then not placed.
            if (stepRow == -1 || currentRow == -1 || currentColumn == -1)
            {
                return;
            }
            PlaceEntity(combatBoardData, combatEntityData, ref currentColumn, ref currentRow, ref stepRow);
        }

        /// <summary>
        /// Takes the kind's entities off their origin fields, then places all of them again with
        /// the kind's start scan, ignoring any listed positions.
        /// </summary>
        public void RepositionCombatEntitiesForKind(CombatBoardData combatBoardData, KindData kindData)
        {
            ClearCombatEntitiesBoadData(combatBoardData, kindData);
            PlaceCombatEntitiesForKind(combatBoardData, kindData, kindData.CombatEntities);
        }


        /// <summary>
        /// Picks the start values by runtime type, testing MankindData, MonsterKindData and
        /// EnvironmentKindData in that order. Any other kind leaves the ref values as they were
        /// passed in.
        /// </summary>
        private void GetStartBoardCoordinatesForKindId(KindData kindData, ref int currentColumn, ref int currentRow, ref int stepRow)
        {
            if (kindData is MankindData)
            {
                currentColumn = 6;
                stepRow = 6;
                currentRow = 9;
            }
            else if (kindData is MonsterKindData)
            {
                currentColumn = 14;
                stepRow = 4;
                currentRow = 6;
            }
            else if (kindData is EnvironmentKindData)
            {
                currentColumn = 11;
                stepRow = 1;
                currentRow = 14;
            }
        }

        private void ClearCombatEntitiesBoadData(CombatBoardData combatBoardData,
            KindData kindData)
        {
            int originX;
            int originY;

            for (int i = 0; i < kindData.CombatEntities.Count; i++)
            {
                originX = -1;
                originY = -1;
                // An entity not on the board gives -1, -1, which the check below skips. Only the
                // origin field is cleared; the recorded shape stays in the board's map until the
                // entity is placed again.
                combatBoardData.GetCombatEntityOrigin(kindData.CombatEntities[i], out originX, out originY);

                if (originX >= 0 && originY >= 0)
                {
                    CombatBoardFieldData boardField = combatBoardData.Field(originX, originY);
                    boardField.RemoveEntity(kindData.CombatEntities[i]);
                }
            }
        }

        private void PlaceCombatEntitiesForKind(CombatBoardData combatBoardData, KindData kindData, List<CombatEntityData> combatEntities)
        {
            int currentRow = -1;
            int currentColumn = -1;
            int stepRow = -1;
            GetStartBoardCoordinatesForKindId(kindData,ref currentColumn, ref currentRow, ref stepRow);

            // Raises the -1 defaults to 0, so a kind without start values begins at column 0, row
            // 0.
            currentRow = Mathf.Max(0, currentRow);
            currentColumn = Mathf.Max(0, currentColumn);
            stepRow = Mathf.Max(0, stepRow);

            for (int i = 0; i < combatEntities.Count; i++)
            {
                PlaceEntity(combatBoardData, combatEntities[i], ref currentColumn, ref currentRow, ref stepRow);
            }
        }

        /// <summary>
        /// The first pass starts at the current column and visits rows currentRow,
        /// currentRow+stepRow and so on, taking the first empty field. It moves currentRow past
        /// each visited field whether or not it was taken. Trace for MankindData on an empty board:
        /// entity 1 lands on (6,9) and currentRow becomes 15; entity 2 lands on (6,15) and
        /// currentRow becomes 21. For entity 3 every column starts at row 21, past the last row, so
        /// it goes to the second pass.
        /// </summary>
        private void PlaceEntity(CombatBoardData combatBoardData, CombatEntityData combatEntity, 
            ref int currentColumn, ref int currentRow, ref int stepRow)
        {
            for (int col = currentColumn; col < Board1_1Cols; col++)
            {
                for (int row = currentRow; row < Board1_1Rows; row += stepRow)
                {
                    currentColumn = col;
                    currentRow = row + stepRow;
                    CombatBoardFieldData field = combatBoardData.Field(col, row);

                    if (field.IsEmpty())
                    {
                        combatBoardData.RefreshEntityPosition(combatEntity, col, row);
                        return;
                    }
                }
            }

            // The second pass takes the first empty field column by column from (0,0); on a full
            // board the entity is left unplaced.
            for (int col = 0; col < Board1_1Cols; col++)
            {
                for (int row = 0; row < Board1_1Rows; row++)
                {
                    CombatBoardFieldData field = combatBoardData.Field(col, row);

                    if (field.IsEmpty())
                    {
                        combatBoardData.RefreshEntityPosition(combatEntity,col,row);
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Works in two phases. First, for each kind, entities whose RawId is not listed are placed
        /// by the kind's start scan, while each listed entity uses up one occurrence of its id.
        /// Then each listed position, in order, takes the first unused entity with that RawId from
        /// all kinds, or a new factory entity if none is left. That entity goes to the listed field
        /// whether or not it is occupied. Example: positions [A, A] with one entity A put that
        /// entity at the first position and a factory-made A at the second.
        /// </summary>
        private void StandardPlaceCombatEntities(CombatBoardData combatBoardData, List<KindData> kindDatas, List<EntityBoardPositionData> entityBoardPositions)
        {
            List<string> entityBoardPositionsIds = entityBoardPositions.Select(x => x.RawId).ToList();

            for (int i = 0; i < kindDatas.Count; i++)
            {
                List<CombatEntityData> remainingCombatEntities = new List<CombatEntityData>();

                for (int j = 0; j < kindDatas[i].CombatEntities.Count; j++)
                {
                    if (!entityBoardPositionsIds.Contains(kindDatas[i].CombatEntities[j].RawId))
                    {
                        remainingCombatEntities.Add(kindDatas[i].CombatEntities[j]);
                    }
                    else
                    {
                        entityBoardPositionsIds.Remove(kindDatas[i].CombatEntities[j].RawId);
                    }
                }

                PlaceCombatEntitiesForKind(combatBoardData, kindDatas[i], remainingCombatEntities);
            }

            var placementIndex = 0;

            List<CombatEntityData> combatEntityDatas = new List<CombatEntityData>();

            for (int i = 0; i < kindDatas.Count; i++)
            {
                combatEntityDatas.AddRange(kindDatas[i].CombatEntities);
            }

            while (placementIndex < entityBoardPositions.Count)
            {
                CombatEntityData combatEntityData =
                    combatEntityDatas.Find(x => x.RawId == entityBoardPositions[placementIndex].RawId);

                if (combatEntityData == null)
                {
                    combatEntityData = _combatEntityDataFactory.GetConcreteData(entityBoardPositions[placementIndex].RawId);
                }
                else
                {
                    combatEntityDatas.Remove(combatEntityData);
                }

                combatBoardData.RefreshEntityPosition(combatEntityData, entityBoardPositions[placementIndex].X,
                    entityBoardPositions[placementIndex].Y);
                placementIndex++;
            }

        }
        #endregion


    }
}
