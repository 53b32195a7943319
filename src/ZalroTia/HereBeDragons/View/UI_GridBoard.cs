// The grid of a board: one UI_GridUnit per cell, laid out rightwards and downwards from this
// object's position, and the mapping from a logic cell (column, row) to a world position.
using UnityEngine;

namespace ZalroTia.HereBeDragons.View
{
    public class UI_GridBoard : MonoBehaviour
    {
        [SerializeField]
        private Vector2 _gridUnitSize = Vector2.one;

        private UI_GridUnit[,] _gridUnits = new UI_GridUnit[0, 0];

        /// <summary>
        /// Replaces the units of an earlier grid.
        /// </summary>
        public void CreateGrid(int columns, int rows)
        {
            foreach (UI_GridUnit gridUnit in _gridUnits)
            {
                Destroy(gridUnit.gameObject);
            }

            _gridUnits = new UI_GridUnit[columns, rows];
            for (int column = 0; column < columns; column++)
            {
                for (int row = 0; row < rows; row++)
                {
                    GameObject gridUnit = new GameObject("GridUnit" + column + "_" + row);
                    gridUnit.transform.parent = transform;
                    gridUnit.transform.position = FromLogicToView(column, row);
                    _gridUnits[column, row] = gridUnit.AddComponent<UI_GridUnit>();
                }
            }
        }

        /// <summary>
        /// The cell's centre, or its top-left corner when isCentered is false (where an entity
        /// that spans several cells from this origin cell is placed).
        /// </summary>
        public Vector3 FromLogicToView(int column, int row, bool isCentered = true)
        {
            Vector3 position = transform.position + new Vector3(column * _gridUnitSize.x, -row * _gridUnitSize.y, 0);
            if (isCentered)
            {
                position += new Vector3(_gridUnitSize.x / 2, -_gridUnitSize.y / 2, 0);
            }
            return position;
        }

        public UI_GridUnit GetGridUnit(int column, int row)
        {
            return _gridUnits[column, row];
        }

        public void ActivateAllGridUnits()
        {
            SetGridUnitsActive(true);
        }

        public void DeactivateAllGridUnits()
        {
            SetGridUnitsActive(false);
        }

        private void SetGridUnitsActive(bool isActive)
        {
            foreach (UI_GridUnit gridUnit in _gridUnits)
            {
                gridUnit.gameObject.SetActive(isActive);
            }
        }
    }
}
