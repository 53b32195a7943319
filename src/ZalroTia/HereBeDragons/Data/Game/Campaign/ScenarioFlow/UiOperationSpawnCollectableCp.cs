/*
 * A UI operation that adds a count of collectables to spawn to the base operation type. The count
 * is stored unchecked, so zero or negative values pass through.
 */
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class UiOperationSpawnCollectableCp : UiOperationExecute
    {
        private int _cpToSpawnCount;

        public UiOperationSpawnCollectableCp(UiOperationType newUiOperationType, int newCpToSpawnCount) : base(newUiOperationType)
        {
            _cpToSpawnCount = newCpToSpawnCount;
        }

        public int CpToSpawnCount => _cpToSpawnCount;
    }
}
