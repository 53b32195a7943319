/*
 * Models a combat board as a grid of fields indexed by column and row, plus a map from each placed
 * combat entity to the shape of fields it covers and that shape's origin. RefreshEntityPosition
 * records a one-field shape and adds the entity to that field; RemoveEntity undoes both, keeping
 * grid and map in step. Id lookups scan the map's keys. Position queries go through Field, which
 * returns null off the board.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;


namespace ZalroTia.HereBeDragons.Data.Combat.Board
{
    public class CombatBoardData
    {
        #region Class Variabels

        /// <summary>
        /// The first index is the column (x) and the second the row (y); InitializeMap fills every
        /// cell once.
        /// </summary>
        private CombatBoardFieldData[,] _map;
        private Dictionary<CombatEntityData, CombatMapShape> _combatEntityToShape;

        private int _columns;
        private int _rows;

        #endregion
        #region Class Methods

        public CombatBoardData(int cols, int rows)
        {
            _columns = cols;
            _rows = rows;
            InitializeMap();
        }

        #endregion
        #region Class Properties

        public int Columns
        {
            get { return _columns; }
        }

        public int Rows
        {
            get { return _rows; }
        }

        public Dictionary<CombatEntityData, CombatMapShape> CombatEntityToShape
        {
            get { return _combatEntityToShape; }
        }
        #endregion

        /// <summary>
        /// Scans column by column and, within each column, from row 0 upward. It keeps entities
        /// whose KindOwner is not != kindData. Several entities in one field are added in that
        /// field's list order.
        /// </summary>
        public List<CombatEntityData> GetCombatEntitiesFromTopToBottom(KindData kindData)
        {
            List<CombatEntityData> combatEntityDatas = new List<CombatEntityData>();

            for (int col = 0; col < Columns; col++)
            {
                for (int row = 0; row < Rows; row++)
                {
                    CombatBoardFieldData field = Field(col, row);

                    if (field.IsEmpty()) continue;

                    foreach (CombatEntityData combatEntityData in field.CombatEntities)
                    {
                        if (combatEntityData.KindOwner != kindData) continue;
                        combatEntityDatas.Add(combatEntityData);
                    }
                }
            }
            return combatEntityDatas;
        }

        private void InitializeMap()
        {
            _map = new CombatBoardFieldData[Columns, Rows];

            for (int x = 0; x < Columns; x++)
            {
                for (int y = 0; y < Rows; y++)
                {
                    _map[x, y] = new CombatBoardFieldData(1, x, y);
                }
            }

            _combatEntityToShape = new Dictionary<CombatEntityData, CombatMapShape>();
        }

        /// <summary>
        /// Returns null instead of throwing for any coordinate off the board, e.g. Field(20, 0) on
        /// a 20-column board. Callers that use the result directly must pass coordinates on the
        /// board.
        /// </summary>
        public CombatBoardFieldData Field(int x, int y)
        {
            if (x < 0 || x >= Columns || y < 0 || y >= Rows)
            {
                return null;
            }

            return _map[x, y];
        }

        /// <summary>
        /// Linear scan that returns the first placed entity with a matching ID. It returns null
        /// when no entity in the map has that id, so unplaced entities are never found here.
        /// </summary>
        private CombatEntityData GetCombatEntityDataById(string combatEntityId)
        {
            foreach (CombatEntityData combatEntityData in _combatEntityToShape.Keys)
            {
                if (combatEntityData.ID == combatEntityId)
                {
                    return combatEntityData;
                }
            }

            return null;
        }

        public bool GetCombatEntityOriginById(string combatEntityId, out int x, out int y)
        {
            x = -1;
            y = -1;
            CombatEntityData combatEntityData = GetCombatEntityDataById(combatEntityId);

            if (combatEntityData == null)
            {
                return false;
            }

            return GetCombatEntityOrigin(combatEntityData, out x, out y);
        }

        /// <summary>
        /// Gives the origin of the entity's recorded shape, or -1, -1 and false when the entity has
        /// no shape on this board.
        /// </summary>
        public bool GetCombatEntityOrigin(CombatEntityData combatEntityData, out int x, out int y)
        {
            if (!_combatEntityToShape.ContainsKey(combatEntityData))
            {
                x = -1;
                y = -1;
                return false;
            }

            CombatMapShape combatMapShape = _combatEntityToShape[combatEntityData];
            x = combatMapShape.Origin.GridX;
            y = combatMapShape.Origin.GridY;

            return true;
        }


        /// <summary>
        /// Replaces any earlier shape with a single-field shape at the destination and adds the
        /// entity to that field. The fields of the earlier shape are left as they are, so callers
        /// take the entity off them first or it stays listed there. The destination must be on the
        /// board, because a null field fails at AddEntity.
        /// </summary>
        public void RefreshEntityPosition(CombatEntityData combatEntityData, int destX, int destY)
        {

            CombatBoardFieldData field = Field(destX, destY);
            CombatMapShape singleSquareShape = new CombatMapShape(new List<CombatBoardFieldData>() { field }, field);
            _combatEntityToShape[combatEntityData] = singleSquareShape;
            field.AddEntity(combatEntityData);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an entity that was never placed;
        /// RemoveEntityById checks first and ignores unknown ids.
        /// </summary>
        public void RemoveEntity(CombatEntityData combatEntityData)
        {
            CombatMapShape combatMapShape = _combatEntityToShape[combatEntityData];

            foreach (CombatBoardFieldData boardField in combatMapShape.Shape)
            {
                boardField.RemoveEntity(combatEntityData);
            }
            _combatEntityToShape.Remove(combatEntityData);
        }

        public void RemoveEntityById(string combatEntityId)
        {
            CombatEntityData combatEntityData = GetCombatEntityDataById(combatEntityId);

            if (combatEntityData == null)
            {
                return;
            }

            RemoveEntity(combatEntityData);
        }

        /// <summary>
        /// Empties only the fields that belong to a recorded shape, then drops every shape. The
        /// grid's field objects stay allocated.
        /// </summary>
        public void Clear()
        {
            foreach (CombatMapShape combatMapShape in _combatEntityToShape.Values)
            {
                foreach (CombatBoardFieldData field in combatMapShape.Shape)
                {
                    field.CombatEntities.Clear();
                }
            }
            _combatEntityToShape.Clear();
        }

        /// <summary>
        /// Collects the fields in the square of side 2*radius+1 around node, leaving out node
        /// itself and anything off the board. Radius 1 gives 8 fields inside the board and 3 at
        /// corner (0,0); radius 2 gives 24 inside; radius 0 gives an empty list. Fields are ordered
        /// by x offset, then by y offset.
        /// </summary>
        public List<CombatBoardFieldData> GetNeighbours(CombatBoardFieldData node, int radius = 1)
        {
            int start = radius * -1;
            int end = radius;

            List<CombatBoardFieldData> nodes = new List<CombatBoardFieldData>();

            for (int xMove = start; xMove <= end; xMove++)
            {
                for (int yMove = start; yMove <= end; yMove++)
                {
                    if (xMove == 0 && yMove == 0)
                    {
                        continue;
                    }

                    int gridX = node.GridX + xMove;
                    int gridY = node.GridY + yMove;

                    if (gridX >= 0 && gridX < Columns && gridY >= 0 && gridY < Rows)
                    {
                        nodes.Add(_map[gridX, gridY]);
                    }
                }
            }

            return nodes;
        }
    }
}
