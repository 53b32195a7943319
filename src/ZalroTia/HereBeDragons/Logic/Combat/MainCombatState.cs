/*
 * Drives a combat as a loop over CombatData.AvailableCombatPhases. The first Execute only switches
 * to InitialSetupCombatState. Each later Execute advances to the next phase, resets the subphase,
 * builds a fresh child state for that phase and switches to it. When the rules report the combat
 * finished, the phase is forced to End and _isEndCombatDone is set, so the Execute after that
 * returns to the previous state. NextCombatPhase must run before StateForDiceSystemPhase, because
 * it is what sets that flag.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.State;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Phase;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.SkillEffects;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat
{
    public class MainCombatState : CombatState
    {
        /// <summary>
        /// Stays false until the first Execute, so that call runs setup and advances no phase.
        /// </summary>
        private bool _isStarted;

        // Control phases.
        private bool _isEndCombatDone;
        /// <summary>
        /// Index into AvailableCombatPhases; it starts at -1 so the first increment reads index 0.
        /// </summary>
        private int _currentPhaseIndex = -1;

        public MainCombatState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            if (!_isStarted)
            {
                _currentPhaseIndex = -1;
                _isStarted = true;
                _fsmDispatcher.ChangeState(new InitialSetupCombatState(_fsmDispatcher));
            }
            else if (_isEndCombatDone)
            {
                // Back to previous fsm.
                _fsmDispatcher.BackToPreviousState();
            }
            else
            {
                // NextCombatPhase may set _isEndCombatDone here, which turns the next Execute into
                // the exit branch.
                GetCombatData().CombatPhase = NextCombatPhase();
                // Cleared on every phase so no subphase from the previous phase carries over; only
                // the End branch below can set Defeat.
                GetCombatData().CombatSubphase = CombatSubphaseType.None;
                BaseState nextState = StateForDiceSystemPhase(GetCombatData().CombatPhase);

                if (nextState is EndCombatState)
                {
                    KindID winnerID = GetCombatRules().KindIdWinner(GetCombatData());
                    KindData winner = GetCombatData().KindDataForID(winnerID);

                    // Any winner whose KindData is not a MankindData marks the end as Defeat; a
                    // MankindData winner leaves the subphase at None.
                    if (!(winner is MankindData))
                        GetCombatData().CombatSubphase = CombatSubphaseType.Defeat;
                }

                _fsmDispatcher.ChangeState(nextState);
            }
        }

        /// <summary>
        /// Reads the next listed phase, and wraps to the start when it reaches End while the combat
        /// is still running. For phases [BeginTurn, RollingDice, End], index 2 yields End; the
        /// combat is not finished, so the index resets to -1 and the recursive call returns
        /// BeginTurn at index 0. The wrap relies on End being in the list before the index runs
        /// past it. Once IsCombatFinished is true, End is returned whatever phase was read.
        /// </summary>
        public CombatPhaseType NextCombatPhase()
        {
            _currentPhaseIndex++;
            CombatPhaseType nextPhase = GetCombatData().AvailableCombatPhases[_currentPhaseIndex];
            bool isCombatFinished = GetCombatRules().IsCombatFinished(GetCombatData());

            if (!isCombatFinished && nextPhase == CombatPhaseType.End)
            {
                _currentPhaseIndex = -1;
                return NextCombatPhase();
            }
            else if (isCombatFinished)
            {
                _isEndCombatDone = true;
                nextPhase = CombatPhaseType.End;
            }

            return nextPhase;
        }

        /// <summary>
        /// Builds a new state instance on every call, so no phase state is reused between turns; a
        /// phase with no case here yields null.
        /// </summary>
        private BaseState StateForDiceSystemPhase(CombatPhaseType combatPhase)
        {
            switch (combatPhase)
            {
                case CombatPhaseType.BeginTurn:
                    return new BeginTurnCombatState(_fsmDispatcher);

                case CombatPhaseType.ApplySkillEffects:
                    return new MainApplySkillEffectsState(_fsmDispatcher);

                case CombatPhaseType.RollingDice:
                    return new RollingDiceCombatState(_fsmDispatcher);

                case CombatPhaseType.AssignDice:
                    return new AssignDiceCombatState(_fsmDispatcher);

                case CombatPhaseType.Upkeep:
                    return new UpkeepCombatState(_fsmDispatcher);

                case CombatPhaseType.Salvo:
                    return new Phase.Salvo.MainSalvoCombatState(_fsmDispatcher);

                case CombatPhaseType.ExecuteAction:
                    return new Phase.Action.MainExecuteActionCombatState(_fsmDispatcher);

                case CombatPhaseType.EndTurn:
                    return new EndTurnCombatState(_fsmDispatcher);

                case CombatPhaseType.End:
                    return new EndCombatState(_fsmDispatcher);

                default:
                    return null;
            }
        }
    }
}
