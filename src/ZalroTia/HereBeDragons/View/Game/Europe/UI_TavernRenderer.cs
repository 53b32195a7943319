/*
 * Fills a tavern scene with a random crowd of sailor characters, drawn over one tavern Spine
 * skeleton. RandomSetupSailors creates the random source and finds the skeleton the first time it
 * runs. It then picks how many sailors to show and gives each a distinct seat from a shuffled
 * index list. Each seat ties together a sailor object, a tavern slot and a parent bone that share
 * the same 1-based suffix. HideSailors clears every seat and uses the skeleton that the first
 * setup call found.
 */
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Character;
using Evsalor.Utils;
using Spine.Unity;
using Spine;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace ZalroTia.HereBeDragons.View.Game.Europe
{
    public class UI_TavernRenderer : MonoBehaviour
    {
        [SerializeField] private GameObject SailorPrefab;
        [SerializeField] private Transform SailorsParent;
        /// <summary>
        /// Indexed by seat 0..31, so it must hold at least MaximalSailors entries; entry i pairs
        /// with slot and bone suffix i + 1.
        /// </summary>
        [SerializeField] private List<UI_CharacterSkeletonAnimation> _sailors;
        
        /// <summary>
        /// Static, so every tavern renderer shares this buffer; each setup call refills and
        /// reshuffles it.
        /// </summary>
        private static List<int> s_slotIndexesHelper = new List<int>();

        private const int MaximalSailors = 32;
        private const int MinimalSailors = 8;
        private const int SailorsPlacesCount = 32;

        /// <summary>
        /// Inclusive seat range 17..20, which maps to slots tavern_sailor18 through
        /// tavern_sailor21; these seats get the standing attachment instead of the sitting one.
        /// </summary>
        private const int SailorStandingFrom = 17;
        private const int SailorStandingTo = 20;
        
        private const string SailorParentBoneName = "sailor";
        private const string SailorSlotName = "tavern_sailor";
        private const string SailorSitAttachmentName = "tavern_sailor";
        private const string SailorStandAttachmentName = "tavern_sailorStanding";
        
        private static List<AnimationType> s_idleAnimationsPool = new List<AnimationType>()
        {
            AnimationType.Idle,
            AnimationType.MoveBegin,
            AnimationType.MoveEnd,
            AnimationType.Positive,
            AnimationType.Negative
        };

        private ISkeletonAnimation _skeletonAnimation;
        private global::System.Random _random;
        private bool _isInitialize;

        private void Initialize()
        {
            _isInitialize = true;
            // Seeding from the current millisecond allows only 1000 distinct seeds, 0 through 999.
            _random = new global::System.Random(DateTime.Now.Millisecond);
            
            _skeletonAnimation = GetComponent<ISkeletonAnimation>();
        }

        public void HideSailors()
        {
            for (var i = 0; i < MaximalSailors; i++)
            {
                var sailorAttachmentName = SailorSlotName + (i + 1);
                // A null attachment name empties the slot, which removes this seat's legs from the
                // tavern skeleton.
                _skeletonAnimation.Skeleton.SetAttachment(sailorAttachmentName, null);
                _sailors[i].gameObject.SetActive(false);
            }
        }
        
        public void RandomSetupSailors()
        {
            if (!_isInitialize)
            {
                Initialize();
            }

            // The upper bound of Next is exclusive, so the count ranges from 8 to 32 inclusive.
            var sailorsCount = _random.Next(MinimalSailors, MaximalSailors + 1);
            PrepareSlotIndexesPool();
            for (var i = 0; i < sailorsCount; i++)
            {
                // Reading the first sailorsCount shuffled indices yields distinct seats; for
                // example, a count of 10 fills ten different seats out of 32.
                SetupSailor(s_slotIndexesHelper[i]);
            }
        }

        private void SetupSailor(int sailorIndex)
        {
            var sailor = _sailors[sailorIndex];
            sailor.gameObject.SetActive(true);
            
            var appearanceData = new CharacterAppearanceData();
            appearanceData.RandomizeAppearance();
            sailor.Setup();
            sailor.RefreshView(appearanceData, CharacterPresetType.Normal);
            
            var idleAnimationIndex = _random.Next(0, s_idleAnimationsPool.Count);
            var hbdAnimation = sailor.GetComponent<HBDAnimation>();
            // The speed lies in [0.1, 1.0); for example, NextDouble 0.5 gives 0.1 + 0.45 = 0.55,
            // so sailors do not animate in step.
            var animationSpeed = 0.1f + 0.9f * (float)_random.NextDouble();
            
            hbdAnimation.PlayAnimation(s_idleAnimationsPool[idleAnimationIndex], sailor.SkeletonAnimation, null, animationSpeed);
            EnableSailorLegs(sailorIndex);
            // The sailor faces the same way as its seat, because a negative X scale on the seat's
            // parent bone flips it.
            sailor.SkeletonAnimation.Skeleton.FlipX = IsSailorFlippedForIndex(sailorIndex);
        }

        private void PrepareSlotIndexesPool()
        {
            s_slotIndexesHelper.Clear();
            for (var i = 0; i < SailorsPlacesCount; i++)
            {
                s_slotIndexesHelper.Add(i);
            }
            
            // The result is read back from this same list, so its first N entries form a random
            // subset of the 32 seats.
            _random.Shuffle(s_slotIndexesHelper);
        }
        
        private void EnableSailorLegs(int sailorIndex)
        {
            var sailorAttachmentName = SailorSlotName + (sailorIndex + 1);
            // Seat 18 lies in 17..20, so slot tavern_sailor19 gets the standing attachment, while
            // seat 5 gets the sitting one.
            if (sailorIndex >= SailorStandingFrom && sailorIndex <= SailorStandingTo)
            {
                _skeletonAnimation.Skeleton.SetAttachment(sailorAttachmentName, SailorStandAttachmentName);
            }
            else
            {
                _skeletonAnimation.Skeleton.SetAttachment(sailorAttachmentName, SailorSitAttachmentName);
            }
        }

        private bool IsSailorFlippedForIndex(int sailorIndex)
        {
            var sailorParentBoneName = SailorParentBoneName + (sailorIndex + 1);
            var sailorParentBone = _skeletonAnimation.Skeleton.FindBone(sailorParentBoneName);
            return sailorParentBone.ScaleX < 0;
        }
    }
}
