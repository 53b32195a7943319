/*
 * Three ships fire endless salvos at two Snot creatures, opening on the first and then picking at
 * random. Each Snot cycles through swim up, one salvo at a random ship, swim down, and then again.
 * The animation steps are chained through Spine Complete events, and _trackToEntity maps each live
 * TrackEntry to its Snot. Run must be called once so that both lists are filled before they are
 * indexed.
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
    public class BattleThree : MonoBehaviour
    {
        public UI_Ship Ship;
        public UI_Ship Ship2;
        public UI_Ship Ship3;

        public UI_CombatEntity Snot;
        public UI_CombatEntity Snot2;

        private List<UI_CombatEntity> _targets = new List<UI_CombatEntity>();

        private List<UI_CombatEntity> _shipTargets = new List<UI_CombatEntity>();

        private Dictionary<TrackEntry, UI_CombatEntity> _trackToEntity = new Dictionary<TrackEntry, UI_CombatEntity>();

        private string SnotSwimUpAnimationName = "swimUp";
        private string SnotSwimDownAnimationName = "swimDown";

        public void Run()
        {
            _targets.Add(Snot);
            _targets.Add(Snot2);

            _shipTargets.Add(Ship);
            _shipTargets.Add(Ship2);
            _shipTargets.Add(Ship3);

            for (int i = 0; i < _shipTargets.Count; i++)
            {
                _shipTargets[i].PlaySalvoAttackSequence(DamageActionEffectType.Sniper, _targets[0],
                    OnAttackSequenceCompleted);
            }

            // The delays of 0.5 and 1.0 seconds stagger the first swim up of the two Snots.
            RunSnot(_targets[0], SnotSwimUpAnimationName ,0.5f);
            RunSnot(_targets[1], SnotSwimUpAnimationName ,1.0f);
        }

        public void OnAttackSequenceCompleted(UI_CombatEntity combatEntity)
        {
            // The upper bound is excluded, so rnd is 0 or 1, which matches the two Snots in
            // _targets.
            int rnd = Random.Range(0, 2);
            combatEntity.PlaySalvoAttackSequence(DamageActionEffectType.Sniper, _targets[rnd],
                OnAttackSequenceCompleted);
        }

        public void RunSnot(UI_CombatEntity combatEntity, string animationName, float delay)
        {
            TrackEntry trackEntry = combatEntity.SkeletonAnimation.state.SetAnimation(0, animationName, false);

            _trackToEntity[trackEntry] = combatEntity;

            trackEntry.Complete += OnSnotSwimUpCompleted;

            trackEntry.delay = delay;
        }

        public void OnSnotSwimUpCompleted(TrackEntry trackEntry)
        {
            UI_CombatEntity targert = _trackToEntity[trackEntry];
            _trackToEntity.Remove(trackEntry);

            // rnd is 0, 1 or 2, one index for each of the three ships in _shipTargets.
            int rnd = Random.Range(0, 3);
            
            targert.PlaySalvoAttackSequence(DamageActionEffectType.Sniper, _shipTargets[rnd], OnSnotAttackSequenceCompleted);
        }

        /// <summary>
        /// The salvo callback passes the Snot itself, so no lookup is needed. The new swim-down
        /// entry is mapped so the next handler can find it.
        /// </summary>
        public void OnSnotAttackSequenceCompleted(UI_CombatEntity combatEntity)
        {
            TrackEntry trackEntry = combatEntity.SkeletonAnimation.state.SetAnimation(0, SnotSwimDownAnimationName, false);

            _trackToEntity[trackEntry] = combatEntity;

            trackEntry.Complete += OnTritonSwimDownCompleted;
        }

        /// <summary>
        /// Looks up and removes the finished entry, then calls RunSnot with no delay to start swim
        /// up again.
        /// </summary>
        public void OnTritonSwimDownCompleted(TrackEntry trackEntry)
        {
            UI_CombatEntity targert = _trackToEntity[trackEntry];
            _trackToEntity.Remove(trackEntry);

            RunSnot(targert, SnotSwimUpAnimationName, 0f);
        }
    }
}
