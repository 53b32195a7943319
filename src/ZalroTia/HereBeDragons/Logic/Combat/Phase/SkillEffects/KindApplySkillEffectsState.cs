/*
 * Runs the skill effects for one kind in a fixed order: poison, then seduce, then removal of
 * pinned down. Each call of Execute marks the next step done and then starts its child state, so
 * the call made after that child returns moves on to the step after it. After the third step,
 * control goes back to the previous state.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.SkillEffects
{
    public class KindApplySkillEffectsState : CombatState
    {
        private bool _isPoisonProcessed;

        private bool _isPinnedDownProcessed;

        private bool _isSeduceProcessed;

        private KindID _kindId;

        public KindApplySkillEffectsState(FsmDispatcher newFsmDispatcher, KindID newKindId)
            : base(newFsmDispatcher)
        {
            _kindId = newKindId;
        }

        public KindID KindId
        {
            get
            {
                return _kindId;
            }
        }

        public override void Execute()
        {
            // The order of these checks sets the effect order; pinned down is checked last even
            // though its flag is declared second.
            if (!_isPoisonProcessed)
            {
                _isPoisonProcessed = true;
                _fsmDispatcher.ChangeState(new ApplyPoisonSkillEffectState(_fsmDispatcher, _kindId));
            }
            else if(!_isSeduceProcessed)
            {
                _isSeduceProcessed = true;
                _fsmDispatcher.ChangeState(new ApplySeduceEffectState(_fsmDispatcher, _kindId));
            }
            else if (!_isPinnedDownProcessed)
            {
                _isPinnedDownProcessed = true;
                _fsmDispatcher.ChangeState(new RemovePinnedDownSkillEffectState(_fsmDispatcher, _kindId));
            }
            else
            {
                _fsmDispatcher.BackToPreviousState();
            }
        }
    }
}
