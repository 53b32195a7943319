/*
 * Runs a looping trailer skirmish in which two ships fire endless salvos at four mermaids, a third
 * ship fires endlessly at a shark, and three fleet ships drift toward local x zero. Each salvo
 * completion starts the next salvo, so once Run is called the firing never stops. Each mermaid
 * cycles through swim up, sing and swim down, with each step started by the Spine Complete event
 * of the step before. _trackToEntity is the shared map that lets each handler find which mermaid a
 * finished TrackEntry belongs to. Run must be called once, because it is the only place the lists
 * are filled.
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
    public class BattleFour : MonoBehaviour
    {
        public UI_Ship Ship;
        public UI_Ship Ship2;

        public UI_CombatEntity Mermaid;
        public UI_CombatEntity Mermaid2;
        public UI_CombatEntity Mermaid3;
        public UI_CombatEntity Mermaid4;
        public UI_Ship Ship3;
        public UI_CombatEntity Shark;
        public UI_Ship Ship4;
        public UI_Ship Ship5;
        public UI_Ship Ship6;

        /// <summary>
        /// Mermaids in the order Run adds them, so Mermaid is index 0 and is the target of every
        /// ship's opening salvo.
        /// </summary>
        private List<UI_CombatEntity> _targets = new List<UI_CombatEntity>();

        private List<UI_CombatEntity> _shipTargets = new List<UI_CombatEntity>();
        private List<UI_CombatEntity> _fleet = new List<UI_CombatEntity>();

        /// <summary>
        /// An entry is added whenever a mermaid animation is set and removed in that animation's
        /// Complete handler, so the map holds one live entry per mermaid.
        /// </summary>
        private Dictionary<TrackEntry, UI_CombatEntity> _trackToEntity = new Dictionary<TrackEntry, UI_CombatEntity>();

        private string MermaidSwimUpAnimationName = "swimUp";
        private string MermaidSwimDownAnimationName = "swimDown";
        private string MermaidSingAnimationName = "sing";

        public void Run()
        {
            _targets.Add(Mermaid);
            _targets.Add(Mermaid2);
            _targets.Add(Mermaid3);
            _targets.Add(Mermaid4);
        
            _shipTargets.Add(Ship);
            _shipTargets.Add(Ship2);

            // Both ships open on the first mermaid, and later salvos pick their targets at random
            // in OnAttackSequenceCompleted.
            for (int i = 0; i < _shipTargets.Count; i++)
            {
                _shipTargets[i].PlaySalvoAttackSequence(DamageActionEffectType.Sniper, _targets[0],
                    OnAttackSequenceCompleted);
            }

            // The delays of 0.5, 1.0, 1.5 and 1.8 seconds stagger the first swim up so the
            // mermaids surface one after another.
            RunMermaid(_targets[0], MermaidSwimUpAnimationName,0.5f);
            RunMermaid(_targets[1], MermaidSwimUpAnimationName,1.0f);
            RunMermaid(_targets[2], MermaidSwimUpAnimationName,1.5f);
            RunMermaid(_targets[3], MermaidSwimUpAnimationName,1.8f);
            
            Ship3.PlaySalvoAttackSequence(DamageActionEffectType.Sniper, Shark,
                OnAttackSequenceCompleted2);
            
            
            // FLEET SIDE

            _fleet.Add(Ship4);
            _fleet.Add(Ship5);
            _fleet.Add(Ship6);

            for (int i = 0; i < _fleet.Count; i++)
            {
                // setSpeed(.5f) makes LeanTween work out the time from the distance at that speed
                // instead of using the 40 seconds passed in.
                LeanTween.moveLocalX(_fleet[i].gameObject, 0, 40f).setSpeed(.5f);
            }
        }

        public void OnAttackSequenceCompleted(UI_CombatEntity combatEntity)
        {
            // Random.Range with int bounds excludes the upper bound, so with four mermaids rnd is
            // 0, 1, 2 or 3.
            int rnd = Random.Range(0, _targets.Count);
            
            combatEntity.PlaySalvoAttackSequence(DamageActionEffectType.Sniper, _targets[rnd],
                OnAttackSequenceCompleted);
        }
        
        /// <summary>
        /// Ship3 always aims at the shark again, so this loop never changes target.
        /// </summary>
        public void OnAttackSequenceCompleted2(UI_CombatEntity combatEntity)
        {
            Ship3.PlaySalvoAttackSequence(DamageActionEffectType.Sniper, Shark,
                OnAttackSequenceCompleted2);
        }

        /// <summary>
        /// SetAnimation on track 0 replaces whatever the entity was playing. The delay only holds
        /// back the start of this entry, and OnMermaidSwimDownCompleted passes 0 so that the next
        /// cycle starts at once.
        /// </summary>
        public void RunMermaid(UI_CombatEntity combatEntity, string animationName, float delay)
        {
            TrackEntry trackEntry = combatEntity.SkeletonAnimation.state.SetAnimation(0, animationName, false);

            _trackToEntity[trackEntry] = combatEntity;

            trackEntry.Complete += OnMermaidSwimUpCompleted;

            trackEntry.delay = delay;
        }

        public void OnMermaidSwimUpCompleted(TrackEntry trackEntry)
        {
            // The Dictionary indexer throws if the entry was never registered. Removing the entry
            // right after the lookup keeps the map from growing.
            UI_CombatEntity targert = _trackToEntity[trackEntry];
            _trackToEntity.Remove(trackEntry);

            // The sing animation follows swim up, and its new entry is registered so the next
            // handler can find this mermaid.
            trackEntry = targert.SkeletonAnimation.state.SetAnimation(0,  MermaidSingAnimationName, false);

            _trackToEntity[trackEntry] = targert;

            trackEntry.Complete += OnMermaidAttackSequenceCompleted;
        }

        /// <summary>
        /// Runs when sing finishes and swaps in swim down, moving the map entry over to the new
        /// TrackEntry.
        /// </summary>
        public void OnMermaidAttackSequenceCompleted(TrackEntry trackEntry)
        {
            UI_CombatEntity targert = _trackToEntity[trackEntry];
            _trackToEntity.Remove(trackEntry);
            
            trackEntry = targert.SkeletonAnimation.state.SetAnimation(0, MermaidSwimDownAnimationName, false);

            _trackToEntity[trackEntry] = targert;

            trackEntry.Complete += OnMermaidSwimDownCompleted;
        }

        /// <summary>
        /// Closes the cycle by calling RunMermaid with no delay, which starts swim up again.
        /// </summary>
        public void OnMermaidSwimDownCompleted(TrackEntry trackEntry)
        {
            UI_CombatEntity targert = _trackToEntity[trackEntry];
            _trackToEntity.Remove(trackEntry);

            RunMermaid(targert, MermaidSwimUpAnimationName, 0f);
        }
    }
}
