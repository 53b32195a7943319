/*
 * Base UI operation that carries only its operation type. Subclasses add targets or counts and
 * pass the type up.
 */
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class UiOperationExecute
    {
        private UiOperationType _uiOperationType;

        public UiOperationExecute(UiOperationType newUiOperationType)
        {
            _uiOperationType = newUiOperationType;
        }
        
        public UiOperationType UiOperationType => _uiOperationType;
    }
}
