/*
 * Pairs an interaction type with a flag telling whether that interaction is to be blocked or not.
 */
namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class InteractionBlocker
    {
        private InteractionType _interactionType;
        private bool _isInteractionToBlock;

        public InteractionBlocker(bool newIsInteractionToBlock, InteractionType newInteractionType)
        {
            _isInteractionToBlock = newIsInteractionToBlock;
            _interactionType = newInteractionType;
        }

        public InteractionType InteractionType => _interactionType;

        public bool IsInteractionToBlock => _isInteractionToBlock;
    }
}
