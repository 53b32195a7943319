/*
 * Loops a trailer fight between one ship and three tritons. The ship fires salvos at the tritons
 * in turn, advancing _currentTargetIndex after each completion and wrapping back to zero. Each
 * triton on its own swims out, fires one salvo at the ship, swims down and repeats. _trackToEntity
 * links Spine track entries back to their triton. Run must be called once to fill _targets before
 * anything indexes it.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Entity;
using Spine;
using UnityEngine;
using Event = Spine.Event;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class BattleOne : MonoBehaviour
    {
        public UI_Ship Ship;
        public UI_CombatEntity Triton1;
        public UI_CombatEntity Triton2;
        public UI_CombatEntity Triton3;

        /// <summary>
        /// Starts at 0, but Run increments it before the first salvo, so the opening shot targets
        /// Triton2 at index 1.
        /// </summary>
        private int _currentTargetIndex = 0;
        private List<UI_CombatEntity> _targets = new List<UI_CombatEntity>();

        private Dictionary<TrackEntry, UI_CombatEntity> _trackToEntity = new Dictionary<TrackEntry, UI_CombatEntity>();

        private string TritonSwimUpAnimationName = "swimOut";
        private string TritonSwimDownAnimationName = "swimDown";
        
        public void Run()
        {
            _targets.Add(Triton1);
            _targets.Add(Triton2);
            _targets.Add(Triton3);

            _currentTargetIndex++;
            Ship.PlaySalvoAttackSequence(DamageActionEffectType.Sniper, _targets[_currentTargetIndex],
                OnAttackSequenceCompleted);

            RunTriton(Triton1, TritonSwimUpAnimationName,0.5f);
            RunTriton(Triton2, TritonSwimUpAnimationName,1.0f);
            RunTriton(Triton3, TritonSwimUpAnimationName,1.4f);

        }

        public void OnAttackSequenceCompleted(UI_CombatEntity combatEntity)
        {
            // Example: from 2 it becomes 3, which equals Count, so it resets to 0 and Triton1 is
            // fired at next.
            _currentTargetIndex++;
            
            if (_currentTargetIndex >= _targets.Count)
            {
                _currentTargetIndex = 0;
            }
            
            Ship.PlaySalvoAttackSequence(DamageActionEffectType.Sniper, _targets[_currentTargetIndex],
                OnAttackSequenceCompleted);
        }

        /// <summary>
        /// The entry is mapped to its triton before Complete is hooked. The delays of 0.5, 1.0 and
        /// 1.4 seconds from Run stagger the first emergence.
        /// </summary>
        public void RunTriton(UI_CombatEntity combatEntity, string animationName, float delay)
        {
            TrackEntry trackEntry = combatEntity.SkeletonAnimation.state.SetAnimation(0, animationName, false);

            _trackToEntity[trackEntry] = combatEntity;

            trackEntry.Complete += OnTritonSwimUpCompleted;

            trackEntry.delay = delay;
        }

        public void OnTritonSwimUpCompleted(TrackEntry trackEntry)
        {
            UI_CombatEntity targert = _trackToEntity[trackEntry];
            _trackToEntity.Remove(trackEntry);

            // After swimming out, the triton fires at the ship, and its swim down waits for the
            // salvo callback.
            targert.PlaySalvoAttackSequence(DamageActionEffectType.Sniper, Ship, OnTritonAttackSequenceCompleted);
        }

        public void OnTritonAttackSequenceCompleted(UI_CombatEntity combatEntity)
        {
            // The salvo callback hands back the triton itself, so no lookup is needed here. The
            // new entry is still mapped because the swim-down handler finds the triton through it.
            TrackEntry trackEntry = combatEntity.SkeletonAnimation.state.SetAnimation(0, TritonSwimDownAnimationName, false);

            _trackToEntity[trackEntry] = combatEntity;

            trackEntry.Complete += OnTritonSwimDownCompleted;
        }

        public void OnTritonSwimDownCompleted(TrackEntry trackEntry)
        {
            // Looks up and removes the finished entry, then restarts the swim out with no delay.
            UI_CombatEntity targert = _trackToEntity[trackEntry];
            _trackToEntity.Remove(trackEntry);

            RunTriton(targert, TritonSwimUpAnimationName, 0f);
        }
    }
}
