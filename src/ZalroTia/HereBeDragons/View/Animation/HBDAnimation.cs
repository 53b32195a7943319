/*
 * Plays Spine animations on a SkeletonAnimation or SkeletonGraphic. It looks up entries of the
 * serialized Animations array by AnimationType and starts each matching entry on its own track.
 * Callers of the public PlayAnimation receive an integer id. The track entries started for that id
 * are recorded in static dictionaries shared by every HBDAnimation, and Spine's Complete and Event
 * callbacks are routed back through those maps to the caller's delegates. Attack subtypes with no
 * entries of their own fall back to the Attack entries when playing or stopping. Lookups reuse
 * static helper lists, so each returned list is valid only until the next lookup.
 */
using ZalroTia.HereBeDragons.Data.Animation;
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

namespace ZalroTia.HereBeDragons.View.Animation
{
    public class HBDAnimation : MonoBehaviour
    {
        /// <summary>
        /// Serialized descriptions searched by type; several entries of one type play together,
        /// each on its own TrackID.
        /// </summary>
        public AnimationDescriptionData[] Animations;

        /// <summary>
        /// Checks only the exact type; the fallback to Attack that playing uses is not applied
        /// here.
        /// </summary>
        public bool DoesTypeOfAnimationExist(AnimationType animationType)
        {
            List<AnimationDescriptionData> animationData = FindAnimationDesc(animationType);
            return animationData.Count > 0;
        }
        
        #region Find
        /// <summary>
        /// Shared by all instances and cleared at the start of every lookup.
        /// </summary>
        private static List<AnimationDescriptionData> s_helperList = new List<AnimationDescriptionData>();
        /// <summary>
        /// Scans Animations in order and collects the entries whose Type matches, stopping once
        /// maxAnimations entries are gathered; -1 means no limit and 0 yields an empty list. For
        /// example, with three Melee entries and maxAnimations 1, only the first Melee entry is
        /// returned. The result is the static s_helperList itself, so a later call on any instance
        /// overwrites it; copy it if it must outlive the next lookup.
        /// </summary>
        public List<AnimationDescriptionData> FindAnimationDesc(AnimationType type, int maxAnimations = -1)
        {
            s_helperList.Clear();
            for (int i = 0; i < Animations.Length; i++)
            {
                if (maxAnimations != -1 && s_helperList.Count >= maxAnimations)
                {
                    break;
                }

                if (Animations[i].Type == type)
                {
                    s_helperList.Add(Animations[i]);
                }
            }

            return s_helperList;
        }
        #endregion

        #region Play Animation
        /// <summary>
        /// Like s_helperList, refilled on every call and returned directly rather than copied.
        /// </summary>
        private static List<TrackEntry> s_helperTrackList = new List<TrackEntry>();
        /// <summary>
        /// Starts every matching animation with the same delay and returns the started track
        /// entries in the shared s_helperTrackList.
        /// </summary>
        private List<TrackEntry> PlayAnimation(AnimationType animationType, ISkeletonAnimation skeletonAnimation, float delay = 0f, int maxAnimations = -1)
        {
            TrackEntry animTrackEntry = null;
            s_helperTrackList.Clear();

            List<AnimationDescriptionData> animationDescriptionData = FindAnimationDesc(animationType, maxAnimations);
            // Sniper, Melee, Charge, SpawnAttack and ScareAttack fall back to the generic Attack
            // entries when they have none of their own.
            if (animationDescriptionData.Count == 0)
            {
                if (animationType == AnimationType.Sniper 
                    || animationType == AnimationType.Melee 
                    || animationType == AnimationType.Charge 
                    || animationType == AnimationType.SpawnAttack 
                    || animationType == AnimationType.ScareAttack)
                {
                    animationType = AnimationType.Attack;
                    animationDescriptionData = FindAnimationDesc(animationType, maxAnimations);
                }
            }

            for (int i = 0; i < animationDescriptionData.Count; i++)
            {
                AnimationDescriptionData anim = animationDescriptionData[i];

                // Time scale belongs to the whole skeleton component, so when several entries
                // play, the last entry's TimeScale is the one left in effect.
                if (skeletonAnimation is SkeletonAnimation)
                {
                    SkeletonAnimation skeletonAnimationInstance = skeletonAnimation as SkeletonAnimation;
                    skeletonAnimationInstance.timeScale = anim.TimeScale;
                }
                else if (skeletonAnimation is SkeletonGraphic)
                {
                    SkeletonGraphic skeletonAnimationInstance = skeletonAnimation as SkeletonGraphic;
                    skeletonAnimationInstance.timeScale = anim.TimeScale;
                }

                AnimationState animState = GetAnimationState(skeletonAnimation);
                // SetAnimation replaces whatever was playing on that track.
                animTrackEntry = animState.SetAnimation(anim.TrackID, anim.Name, anim.IsLoop);
                // Every started entry is postponed by the same number of seconds.
                animTrackEntry.delay = delay;
                s_helperTrackList.Add(animTrackEntry);
            }

            return s_helperTrackList;
        }

        /// <summary>
        /// These three maps are static, so ids are unique across all HBDAnimation instances, and
        /// the completion and event handlers can resolve an entry whichever instance registered it.
        /// </summary>
        private static Dictionary<int, HBDAnimationEntry> s_idToAnimationEntry = new Dictionary<int, HBDAnimationEntry>();
        private static Dictionary<TrackEntry, int> s_trackEntryToId = new Dictionary<TrackEntry, int>();
        private static Dictionary<int, TrackEntry> s_idToTrackEntry = new Dictionary<int, TrackEntry>();
        /// <summary>
        /// Next id to hand out; it starts at 0 and grows by one per successful play.
        /// </summary>
        private static int s_animationId = 0;
        /// <summary>
        /// Returns the id that identifies this play in the callbacks, or -1 when nothing was
        /// started. In the -1 case, onAnimationComplete is invoked at once with -1.
        /// </summary>
        public int PlayAnimation(AnimationType animationType, ISkeletonAnimation skeletonAnimation, Action<int> onAnimationComplete = null, float delay = 0f, Action<int, Event> onEvent = null, int maxAnimations = -1)
        {
            List<TrackEntry> trackEntriry = PlayAnimation(animationType, skeletonAnimation, delay, maxAnimations);
            if (trackEntriry == null || trackEntriry.Count == 0)
            {
                if (onAnimationComplete != null)
                {
                    onAnimationComplete.Invoke(-1);
                }
                return -1;
            }

            // The entry is registered before the track handlers are attached, so OnTrackCompleted
            // and OnTrackEvent can find it by id.
            HBDAnimationEntry entry = new HBDAnimationEntry(s_animationId, onAnimationComplete, onEvent);
            s_idToAnimationEntry[s_animationId] = entry;

            for (int i = 0; i < trackEntriry.Count; i++)
            {
                TrackEntry trackEntry = trackEntriry[i];
                if (trackEntry != null)
                {
                    trackEntry.Complete += OnTrackCompleted;
                    trackEntry.Event += OnTrackEvent;
                    entry.TrackList.Add(trackEntry);
                    s_trackEntryToId[trackEntry] = s_animationId;
                    // With several tracks, only the last one stays mapped here, and GetTrackEntry
                    // returns that one.
                    s_idToTrackEntry[s_animationId] = trackEntry;
                }
            }

            // Post-increment: the first successful call returns 0 and leaves the counter at 1.
            return s_animationId++;
        }

        /// <summary>
        /// Clears the tracks of every description whose type is one of the attack subtypes; tracks
        /// of descriptions typed plain Attack are left playing.
        /// </summary>
        public void StopAttackAnimations(ISkeletonAnimation skeletonAnimation)
        {
            for(int i = 0; i < Animations.Length; i++)
            {
                AnimationType type = Animations[i].Type;
                if (type == AnimationType.Sniper
                    || type == AnimationType.Melee
                    || type == AnimationType.Charge
                    || type == AnimationType.SpawnAttack
                    || type == AnimationType.ScareAttack
                    || type == AnimationType.ScareAttack)
                {
                    // This overwrites s_helperList, which does not disturb the loop because the
                    // outer loop walks Animations rather than that list.
                    List<AnimationDescriptionData> animationData = FindAnimationDesc(type);
                    for (int j = 0; j < animationData.Count; j++)
                    {
                        AnimationDescriptionData anim = animationData[j];
                        AnimationState animState = GetAnimationState(skeletonAnimation);
                        animState.ClearTrack(anim.TrackID);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the tracks that PlayAnimation would use for this type, applying the same Attack
        /// fallback.
        /// </summary>
        private void StopAnimation(AnimationType animationType, ISkeletonAnimation skeletonAnimation)
        {
            List<AnimationDescriptionData> animationDescriptionData = FindAnimationDesc(animationType);
            if (animationDescriptionData.Count == 0)
            {
                if (animationType == AnimationType.Sniper
                    || animationType == AnimationType.Melee
                    || animationType == AnimationType.Charge
                    || animationType == AnimationType.SpawnAttack
                    || animationType == AnimationType.ScareAttack)
                {
                    animationType = AnimationType.Attack;
                    animationDescriptionData = FindAnimationDesc(animationType);
                }
            }

            for (int i=0; i<animationDescriptionData.Count; i++)
            {
                AnimationDescriptionData anim = animationDescriptionData[i];
                AnimationState animState = GetAnimationState(skeletonAnimation);
                animState.ClearTrack(anim.TrackID);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Spine raises Complete at the end of each loop of a track. The first completion removes
        /// the track from its entry, and the callback fires once the id's last track is removed.
        /// For example, with two tracks, the first completion leaves one track in TrackList and
        /// does nothing; the second empties it and invokes OnCompleted with the id. Later loops
        /// find the track already removed and do nothing.
        /// </summary>
        public void OnTrackCompleted(TrackEntry trackEntry)
        {
            int id = s_trackEntryToId[trackEntry];
            HBDAnimationEntry entry = s_idToAnimationEntry[id];
            bool removed = entry.TrackList.Remove(trackEntry);

            if (removed && entry.TrackList.Count == 0)
            {
                if (entry.OnCompleted != null)
                {
                    entry.OnCompleted.Invoke(id);
                }
            }
        }

        /// <summary>
        /// Forwards every Spine event on any of the id's tracks, paired with that id.
        /// </summary>
        public void OnTrackEvent(TrackEntry trackEntry, Event e)
        {
            int id = s_trackEntryToId[trackEntry];
            HBDAnimationEntry entry = s_idToAnimationEntry[id];
            if (entry.OnEvent != null)
            {
                entry.OnEvent.Invoke(id, e);
            }
        }
        #endregion

        #region Misc
        /// <summary>
        /// Returns the unscaled length in seconds of the first description of the exact type, or 0
        /// when there is none; the Attack fallback is not applied.
        /// </summary>
        private float GetAnimationDuration(AnimationType type, ISkeletonAnimation skeletonAnimation)
        {
            List<AnimationDescriptionData> animationData = FindAnimationDesc(type, 1);
            if (animationData.Count == 0)
            {
                return 0f;
            }

            AnimationDescriptionData anim = animationData[0];
            AnimationState animState = GetAnimationState(skeletonAnimation);
            Spine.Animation animation = animState.Data.SkeletonData.FindAnimation(anim.Name);
            return animation.duration;
        }

        /// <summary>
        /// Only the two Spine component types are recognised; any other implementation yields null.
        /// </summary>
        private AnimationState GetAnimationState(ISkeletonAnimation skeletonAnimation)
        {
            if (skeletonAnimation is SkeletonAnimation)
            {
                return (skeletonAnimation as SkeletonAnimation).state;
            }
            else if (skeletonAnimation is SkeletonGraphic)
            {
                return (skeletonAnimation as SkeletonGraphic).AnimationState;
            }

            return null;
        }

        /// <summary>
        /// Returns null for -1 and for any id never registered.
        /// </summary>
        public TrackEntry GetTrackEntry(int animationId)
        {
            if (!s_idToTrackEntry.ContainsKey(animationId))
            {
                return null;
            }

            return s_idToTrackEntry[animationId];
        }
        #endregion
    }
}
