/*
 * Extends the character rig for talking-head portraits. Setup additionally caches an HBDAnimation
 * component and registers half-second crossfades among the normal, happy and angry idle
 * expressions. RefreshView first lets the base apply all appearance parts, then either clears the
 * torso slots for a bare head or fills them with the officer portrait attachments. It always
 * clears the forearm, hand, leg, foot and pelvis slots so only an upper portrait remains.
 */
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.View.Animation;
using Spine;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Character
{
    public class UI_TalkHeadSkeletonAnimation : UI_CharacterSkeletonAnimation
    {
        #region - Constants -

        /// <summary>
        /// Expression idles; a crossfade is registered for each of the six ordered pairs of these
        /// three.
        /// </summary>
        public const string NORMAL_EXPRESSION_ANIMATION_NAME = "normal_idle";
        public const string HAPPY_EXPRESSION_ANIMATION_NAME = "positive_idle";
        public const string ANGRY_EXPRESSION_ANIMATION_NAME = "negative_idle";
        protected const string PERSON_BODY_PORTRAIT_ATTACHMENT_NAME = "bodyOfficer";
        private const string PERSON_CLOTHES_PORTRAIT_ATTACHMENT_NAME = "bodyClothesOfficer";
        private const string PERSON_LEFTARM_PORTRAIT_ATTACHMENT_NAME = "leftArmOfficer";
        private const string PERSON_RIGHTARM_PORTRAIT_ATTACHMENT_NAME = "rightArmOfficer";
        private const string PERSON_OFFICER_FRAME_ATTACHMENT_NAME = "popup_windowOfficerFrame";
        private const string PERSON_IDLE1_ANIMATION_NAME = "idle1";
        public const string PERSON_ROOT_PORTRAIT_BONE_NAME = "rootPortrait";
        public const string PERSON_BB_PORTRAIT_NAME = "BBPortrait";
        /// <summary>
        /// Crossfade length in seconds for every expression pair.
        /// </summary>
        private const float MIX_EXPRESSION_TIME = 0.5f;

        #endregion

        #region - Variables -

        /// <summary>
        /// True empties the clothes, body and arm slots; false fills them with the officer portrait
        /// attachments. Read on each RefreshView.
        /// </summary>
        public bool IsPureHead = true;
        private HBDAnimation _talkHeadHbdAnimation;

        #endregion

        #region - Properties -

        public HBDAnimation TalkHeadHbdAnimation
        {
            get => _talkHeadHbdAnimation;
        }

        #endregion

        #region - Methods -

        /// <summary>
        /// Base Setup runs first because MixAnimations needs the cached skeleton and animation
        /// state. This runs on Start and on every refresh, and setting the same pair's mix again
        /// just sets its duration again.
        /// </summary>
        public override void Setup()
        {
            base.Setup();
            _talkHeadHbdAnimation = GetComponent<HBDAnimation>();

            MixAnimations();
        }

        /// <summary>
        /// Returns if no skeleton was resolved, and checks only for normal_idle before setting all
        /// six mixes.
        /// </summary>
        public void MixAnimations()
        {
            if (_skeleton == null)
            {
                return;
            }

            if (_skeleton.data.FindAnimation(NORMAL_EXPRESSION_ANIMATION_NAME) != null)
            {
                _animationState.Data.SetMix(NORMAL_EXPRESSION_ANIMATION_NAME, HAPPY_EXPRESSION_ANIMATION_NAME, MIX_EXPRESSION_TIME);
                _animationState.Data.SetMix(NORMAL_EXPRESSION_ANIMATION_NAME, ANGRY_EXPRESSION_ANIMATION_NAME, MIX_EXPRESSION_TIME);
                _animationState.Data.SetMix(HAPPY_EXPRESSION_ANIMATION_NAME, NORMAL_EXPRESSION_ANIMATION_NAME, MIX_EXPRESSION_TIME);
                _animationState.Data.SetMix(HAPPY_EXPRESSION_ANIMATION_NAME, ANGRY_EXPRESSION_ANIMATION_NAME, MIX_EXPRESSION_TIME);
                _animationState.Data.SetMix(ANGRY_EXPRESSION_ANIMATION_NAME, NORMAL_EXPRESSION_ANIMATION_NAME, MIX_EXPRESSION_TIME);
                _animationState.Data.SetMix(ANGRY_EXPRESSION_ANIMATION_NAME, HAPPY_EXPRESSION_ANIMATION_NAME, MIX_EXPRESSION_TIME);
            }
        }

        /// <summary>
        /// Runs after the base refresh because the base may set clothes and arms from the
        /// appearance lists, and these lines override them.
        /// </summary>
        public override void RefreshView(CharacterAppearanceData characterAppearance, CharacterPresetType characterPresetType)
        {
            base.RefreshView(characterAppearance, characterPresetType);

            if (IsPureHead)
            {
                _skeleton.SetAttachment("clothes", null);
                _skeleton.SetAttachment("body", null);
                _skeleton.SetAttachment("leftArm", null);
                _skeleton.SetAttachment("rightArm", null);
            }
            else
            {
                _skeleton.SetAttachment("clothes", PERSON_CLOTHES_PORTRAIT_ATTACHMENT_NAME);
                _skeleton.SetAttachment("body", PERSON_BODY_PORTRAIT_ATTACHMENT_NAME);
                _skeleton.SetAttachment("leftArm", PERSON_LEFTARM_PORTRAIT_ATTACHMENT_NAME);
                _skeleton.SetAttachment("rightArm", PERSON_RIGHTARM_PORTRAIT_ATTACHMENT_NAME);
            }

            // These slots are cleared whatever IsPureHead is.
            _skeleton.SetAttachment("rightForearm", null);
            _skeleton.SetAttachment("leftForearm", null);
            _skeleton.SetAttachment("rightHand", null);
            _skeleton.SetAttachment("leftHand", null);
            _skeleton.SetAttachment("leftThigh", null);
            _skeleton.SetAttachment("rightThigh", null);
            _skeleton.SetAttachment("leftCalf", null);
            _skeleton.SetAttachment("rightCalf", null);
            _skeleton.SetAttachment("leftFoot", null);
            _skeleton.SetAttachment("rightFoot", null);
            _skeleton.SetAttachment("pelvis", null);
        }
        #endregion
    }
}
