/*
 * Flow content that describes creating a combat entity of a given type at a column and row, moving
 * at a given speed and in the direction set by IsRight.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class CreateAndMoveScenarioFlowData : BaseScenarioFlowContentDetails
    {
        private CombatEntityType _combatEntityType;
        private int _columnIndex;
        private int _rowIndex;
        private float _speed;
        private bool _isRight;

        public CreateAndMoveScenarioFlowData(CombatEntityType newCombatEntityType, int newColumn, int newRow,
            float newSpeed, bool newIsRight)
        {
            _combatEntityType = newCombatEntityType;
            _columnIndex = newColumn;
            _rowIndex = newRow;
            _speed = newSpeed;
            _isRight = newIsRight;
        }

        public CombatEntityType CombatEntityType => _combatEntityType;

        public int ColumnIndex => _columnIndex;

        public int RowIndex => _rowIndex;

        public float Speed => _speed;

        public bool IsRight => _isRight;
    }
}
