/*
 * Abstract base for environment-effect combat states. It holds the kind ID the effect applies to
 * and the effect data for subclasses.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
    public abstract class EnvironmentEffectCombatState : Logic.Combat.State.CombatState
    {
        /// <summary>
        /// Private behind the read-only KindId property, so subclasses can read it but not reassign
        /// it.
        /// </summary>
        private KindID _kindId;
        protected BaseEnvironmentEffectData _environmentEffectData;

        public EnvironmentEffectCombatState(FsmDispatcher newFsmDispatcher, KindID newKindId, BaseEnvironmentEffectData newEnvironmentEffectData) : base(newFsmDispatcher)
        {
            _kindId = newKindId;
            _environmentEffectData = newEnvironmentEffectData;
        }

        public KindID KindId => _kindId;
    }
}
