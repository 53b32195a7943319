/*
 * Drives a Spine character rig that is either a world SkeletonAnimation or a UI SkeletonGraphic.
 * Setup finds whichever component is present, caches its skeleton and animation state, and starts
 * an endless blink loop on its own track. RefreshView then dresses the skeleton from appearance
 * data: it sets one attachment per slot for every part whose index isn't -1, and tints hair and
 * skin slots from colour tables. After the parts are set, the blink loop switches between the
 * normal and left-eye blink to match the right-eye decoration, and the UI graphic is tinted for
 * ghost presets. Subclasses override Setup and RefreshView and reach the cached skeleton through
 * the protected fields.
 */
using System.Collections;
using ZalroTia.Components.Animation;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.View.Animation;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.Character
{
	public class UI_CharacterSkeletonAnimation : MonoBehaviour
	{
		#region - Constants -

		/// <summary>
		/// Skin names under which the hat slot may be filled; with any other named skin,
		/// RefreshView leaves the hat slot as it is.
		/// </summary>
		public const string PersonNoLegs = "nolegs";
		public const string PersonLegsSkin = "legs";
		/// <summary>
		/// Blink animation names; the loop only starts if the skeleton data contains "blink", and
		/// the left-eye one is used only through ChangeBlinkingToSpecial.
		/// </summary>
		public const string BlinkAnimationName = "blink";    
		public const string BlinkLeftEyeAnimationName = "blinkLeftEye";
		/// <summary>
		/// Blinking has its own high track, so it is layered over lower tracks, and setting a new
		/// blink replaces only the previous blink entry.
		/// </summary>
		private const int BlinkTrackIndex = 10;
		/// <summary>
		/// Bounds in seconds of the random pause between blinks; for example, a draw of 6.3 waits
		/// 6.3 s before the next blink.
		/// </summary>
		public const float BlinkAnimationRangeTimeFrom = 4f;
		public const float BlinkAnimationRangeTimeTo = 10f;

		#endregion

		#region - Variables -

		/// <summary>
		/// Cached by Setup from whichever Spine component is present, and left null if neither
		/// component exists.
		/// </summary>
		protected Skeleton _skeleton;
		protected AnimationState _animationState;

		private ISkeletonAnimation _skeletonAnimation;
		/// <summary>
		/// Keeps a second blink coroutine from starting when Setup runs again, since RefreshView
		/// calls Setup on every refresh.
		/// </summary>
		private bool _isBlinkAnimationStarted;
		/// <summary>
		/// Handle to the running blink loop, so ChangeBlinkingToSpecial can stop it before starting
		/// one with another animation.
		/// </summary>
		private IEnumerator _blinkAnimationCoroutine;
		public int SpecialRightEyeDecoration = 8;
		#endregion

		#region - Properties -

		public ISkeletonAnimation SkeletonAnimation
		{
			get { return _skeletonAnimation; }
		}

		#endregion

		#region - Methods -

		#region - MonoBehaviour -

		/// <summary>
		/// RefreshView also calls Setup; the null check there means repeat calls only re-check
		/// blinking.
		/// </summary>
		protected void Start()
		{
			Setup();
		}

		#endregion

		/// <summary>
		/// Resolves the Spine component once, while the cached fields are unset. A
		/// SkeletonAnimation takes precedence; otherwise a SkeletonGraphic is initialized and used.
		/// If neither is found, it returns before blinking and the cached fields stay null.
		/// </summary>
		public virtual void Setup()
		{
			if (_skeleton == null || _animationState == null)
			{
				var skeletonAnimation = GetComponent<SkeletonAnimation>();
				if (skeletonAnimation != null)
				{
					_skeletonAnimation = skeletonAnimation;
					_skeleton = skeletonAnimation.Skeleton;
					_animationState = skeletonAnimation.state;
				}
				else
				{
					var skeletonGraphic = GetComponent<SkeletonGraphic>();
					if (skeletonGraphic != null)
					{
						_skeletonAnimation = skeletonGraphic;
						if (skeletonAnimation == null)
						{
							// Initialize(false) builds the graphic's skeleton and state without
							// overwriting an existing one, so Skeleton and AnimationState can be
							// read just below.
							skeletonGraphic.Initialize(false);
						}
						_skeleton = skeletonGraphic.Skeleton;
						_animationState = skeletonGraphic.AnimationState;
					}
					else
					{
						return;
					}
				}
			}

			// Reached both on first resolve and when already cached; StartBlinking itself prevents
			// duplicates.
			StartBlinking();
		}

		/// <summary>
		/// Starts the loop only once, only if the data has the "blink" animation, and only while
		/// the GameObject is active, since coroutines can't start on an inactive object. If the
		/// object is inactive, the flag stays false so a later Setup can try again.
		/// </summary>
		private void StartBlinking()
		{
			if (!_isBlinkAnimationStarted && _skeletonAnimation.Skeleton.Data.FindAnimation(BlinkAnimationName) != null && gameObject.activeInHierarchy)
			{
				_isBlinkAnimationStarted = true;
				_blinkAnimationCoroutine = BlinkAnimation(BlinkAnimationName);
				StartCoroutine(_blinkAnimationCoroutine);
			}
		}

		/// <summary>
		/// Matches the blink loop to the right-eye decoration. If the blink track shows the normal
		/// blink and the slot holds "rightEyeDecoration1", it restarts with the left-eye blink. If
		/// the track shows the left-eye blink and the slot is empty, it goes back to the normal
		/// blink. An empty track, a missing slot, an inactive object or any other combination
		/// leaves the loop running as it is.
		/// </summary>
		private void ChangeBlinkingToSpecial()
		{
			var currentAnim = _animationState.GetCurrent(BlinkTrackIndex);
			var reyeDec     = _skeleton.FindSlot("rightEyeDecoration");
			if (currentAnim == null || reyeDec == null || !gameObject.activeInHierarchy)
			{
				return;				
			}
			if (currentAnim.Animation.name == BlinkAnimationName &&
			    reyeDec.attachment != null && reyeDec.attachment.Name == "rightEyeDecoration1")
			{
				// The old enumerator is stopped first so only one loop writes to the blink track.
				StopCoroutine(_blinkAnimationCoroutine);
				_blinkAnimationCoroutine = BlinkAnimation(BlinkLeftEyeAnimationName);
				StartCoroutine(_blinkAnimationCoroutine);
			} else if (currentAnim.Animation.name == BlinkLeftEyeAnimationName &&
			           reyeDec.attachment == null)
			{
				StopCoroutine(_blinkAnimationCoroutine);
				_blinkAnimationCoroutine = BlinkAnimation(BlinkAnimationName);
				StartCoroutine(_blinkAnimationCoroutine);
			}
		}

		/// <summary>
		/// Each part field is an index into its matching name list, and -1 keeps the slot's current
		/// attachment; for example, Head = 2 puts HeadList[2] on slot "head". A null appearance
		/// returns after Setup and changes no attachments, colours, blink or ghost tint.
		/// </summary>
		public virtual void RefreshView(CharacterAppearanceData characterAppearance, CharacterPresetType characterPresetType)
		{
			Setup();
			
			if (characterAppearance == null)
			{
				return;
			}

			if (characterAppearance.Clothes != -1)
			{
				_skeleton.SetAttachment("clothes", characterAppearance.ClothesList[characterAppearance.Clothes]);
			}

			if (characterAppearance.LeftArm != -1)
			{
				_skeleton.SetAttachment("leftArm", characterAppearance.LeftArmList[characterAppearance.LeftArm]);
			}

			if (characterAppearance.RightArm != -1)
			{
				_skeleton.SetAttachment("rightArm", characterAppearance.RightArmList[characterAppearance.RightArm]);
			}

			if (characterAppearance.Head != -1)
			{
				_skeleton.SetAttachment("head", characterAppearance.HeadList[characterAppearance.Head]);
			}
			if( characterAppearance.Hat != -1)
			{
				// The hat is set only with no skin or one of the two person skins.
				if(_skeleton.Skin == null || (_skeleton.Skin != null && ( _skeleton.Skin.Name == PersonLegsSkin || _skeleton.Skin.Name == PersonNoLegs)))
				{
					_skeleton.SetAttachment("hat", characterAppearance.HatList[characterAppearance.Hat]);
				}
			}

			if (characterAppearance.BeardA != -1)
			{
				_skeleton.SetAttachment("beardA", characterAppearance.BeardAList[characterAppearance.BeardA]);
			}

			if (characterAppearance.BeardB != -1)
			{
				_skeleton.SetAttachment("beardB", characterAppearance.BeardBList[characterAppearance.BeardB]);
			}

			// One entry from the hair colour table tints the hair, hair-back, beard-B and
			// mustache-B slots so they share the same colour.
			if (characterAppearance.HairColorCode != -1)
			{
				var slot = _skeleton.FindSlot("beardB");
				SpineHelper.SetSlotColor(slot, HairColor.HairColorCodesList[characterAppearance.HairColorCode].GetColor());

				slot = _skeleton.FindSlot("leftMustacheB");
				SpineHelper.SetSlotColor(slot, HairColor.HairColorCodesList[characterAppearance.HairColorCode].GetColor());

				slot = _skeleton.FindSlot("rightMustacheB");
				SpineHelper.SetSlotColor(slot, HairColor.HairColorCodesList[characterAppearance.HairColorCode].GetColor());

				slot = _skeleton.FindSlot("hairB");
				SpineHelper.SetSlotColor(slot, HairColor.HairColorCodesList[characterAppearance.HairColorCode].GetColor());

				slot = _skeleton.FindSlot("hairBackA");
				SpineHelper.SetSlotColor(slot, HairColor.HairColorCodesList[characterAppearance.HairColorCode].GetColor());

				slot = _skeleton.FindSlot("hairBackB");
				SpineHelper.SetSlotColor(slot, HairColor.HairColorCodesList[characterAppearance.HairColorCode].GetColor());
			}

			if (characterAppearance.LeftMustageA != -1)
			{
				_skeleton.SetAttachment("leftMustacheA", characterAppearance.LeftMustageAList[characterAppearance.LeftMustageA]);
			}

			if (characterAppearance.LeftMustageB != -1)
			{
				_skeleton.SetAttachment("leftMustacheB", characterAppearance.LeftMustageBList[characterAppearance.LeftMustageB]);
			}

			if (characterAppearance.RightMustageA != -1)
			{
				_skeleton.SetAttachment("rightMustacheA", characterAppearance.RightMustageAList[characterAppearance.RightMustageA]);
			}

			if (characterAppearance.RightMustageB != -1)
			{
				_skeleton.SetAttachment("rightMustacheB", characterAppearance.RightMustageBList[characterAppearance.RightMustageB]);
			}

			if (characterAppearance.HairA != -1)
			{
				_skeleton.SetAttachment("hairA", characterAppearance.HairAList[characterAppearance.HairA]);
			}

			if (characterAppearance.HairB != -1)
			{
				_skeleton.SetAttachment("hairB", characterAppearance.HairBList[characterAppearance.HairB]);
			}
			if (characterAppearance.HairB != -1)
			{
				_skeleton.SetAttachment("hairBackA", characterAppearance.HairBackAList[characterAppearance.HairBackA]);
			}
			if (characterAppearance.HairB != -1)
			{
				_skeleton.SetAttachment("hairBackB", characterAppearance.HairBackBList[characterAppearance.HairBackB]);
			}
			if (characterAppearance.LeftEye != -1)
			{
				_skeleton.SetAttachment("leftEye", characterAppearance.LeftEyeList[characterAppearance.LeftEye]);
			}

			if (characterAppearance.RightEye != -1)
			{
				_skeleton.SetAttachment("rightEye", characterAppearance.RightEyeList[characterAppearance.RightEye]);
			}

			if (characterAppearance.LeftEyelid != -1)
			{
				_skeleton.SetAttachment("leftEyelid", characterAppearance.LeftEyelidList[characterAppearance.LeftEyelid]);
			}

			if (characterAppearance.RightEyelid != -1)
			{
				_skeleton.SetAttachment("rightEyelid", characterAppearance.RightEyelidList[characterAppearance.RightEyelid]);
			}

			if (characterAppearance.Nose != -1)
			{
				_skeleton.SetAttachment("nose", characterAppearance.NoseList[characterAppearance.Nose]);
			}

			if (characterAppearance.Mouth != -1)
			{
				_skeleton.SetAttachment("mouth", characterAppearance.MouthList[characterAppearance.Mouth]);
			}

			if (characterAppearance.LeftEyebrow != -1)
			{
				_skeleton.SetAttachment("leftEyebrow", characterAppearance.LeftEyebrowList[characterAppearance.LeftEyebrow]);
			}

			if (characterAppearance.RightEyebrow != -1)
			{
				_skeleton.SetAttachment("rightEyebrow", characterAppearance.RightEyebrowList[characterAppearance.RightEyebrow]);
			}

			if (characterAppearance.RightEyeDecoration != -1)
			{
				_skeleton.SetAttachment("rightEyeDecoration", characterAppearance.RightEyeDecorationList[characterAppearance.RightEyeDecoration]);
			}
			

			if (characterAppearance.Other != -1)
			{
				_skeleton.SetAttachment("other1", characterAppearance.OtherList[characterAppearance.Other]);
			}
			if (characterAppearance.Other != -1)
			{
				_skeleton.SetAttachment("leftEar", characterAppearance.LeftEarList[characterAppearance.LeftEar]);
			}
			if (characterAppearance.Other != -1)
			{
				_skeleton.SetAttachment("rightEar", characterAppearance.RightEarList[characterAppearance.RightEar]);
			}
			// One skin colour tints the head, ears, eyelids, top eyelids and nose slots so exposed
			// skin matches.
			if (characterAppearance.SkinColorCode != -1)
			{
				var slot = _skeleton.FindSlot("head");
				SpineHelper.SetSlotColor(slot, SkinColor.SkinColorCodesList[characterAppearance.SkinColorCode].GetColor());

				slot = _skeleton.FindSlot("leftEar");
				SpineHelper.SetSlotColor(slot, SkinColor.SkinColorCodesList[characterAppearance.SkinColorCode].GetColor());

				slot = _skeleton.FindSlot("rightEar");
				SpineHelper.SetSlotColor(slot, SkinColor.SkinColorCodesList[characterAppearance.SkinColorCode].GetColor());

				slot = _skeleton.FindSlot("leftEyelid");
				SpineHelper.SetSlotColor(slot, SkinColor.SkinColorCodesList[characterAppearance.SkinColorCode].GetColor());

				slot = _skeleton.FindSlot("rightEyelid");
				SpineHelper.SetSlotColor(slot, SkinColor.SkinColorCodesList[characterAppearance.SkinColorCode].GetColor());

				slot = _skeleton.FindSlot("nose");
				SpineHelper.SetSlotColor(slot, SkinColor.SkinColorCodesList[characterAppearance.SkinColorCode].GetColor());

				slot = _skeleton.FindSlot("leftEyelidTop");
				SpineHelper.SetSlotColor(slot, SkinColor.SkinColorCodesList[characterAppearance.SkinColorCode].GetColor());

				slot = _skeleton.FindSlot("rightEyelidTop");
				SpineHelper.SetSlotColor(slot, SkinColor.SkinColorCodesList[characterAppearance.SkinColorCode].GetColor());
			}
			// Runs after the decoration attachment is set above, so the check sees the new
			// rightEyeDecoration.
			ChangeBlinkingToSpecial();
			GhostMode(characterPresetType == CharacterPresetType.Ghost);
		}

		/// <summary>
		/// Endless loop: plays the named animation once on the blink track, then waits a random
		/// 4–10 s. It ends only through StopCoroutine or when Unity stops the object's coroutines.
		/// </summary>
		private IEnumerator BlinkAnimation(string animationName)
		{
			while (true)
			{
				_animationState.SetAnimation(BlinkTrackIndex, animationName, false);

				var delay = UnityEngine.Random.Range(BlinkAnimationRangeTimeFrom, BlinkAnimationRangeTimeTo);
				yield return new WaitForSeconds(delay);
			}
		}

		/// <summary>
		/// Tints only a UI SkeletonGraphic; a world SkeletonAnimation is left unchanged. Disabling
		/// resets the colour to white, so a reused view doesn't keep the ghost tint.
		/// </summary>
		private void GhostMode(bool isEnable)
		{
			var skeletonGraphic = SkeletonAnimation as SkeletonGraphic;

			if (skeletonGraphic == null)
			{
				return;
			}

			if (isEnable)
			{
				// If parsing fails, the graphic keeps its previous colour.
				if (ColorUtility.TryParseHtmlString("#72BDF3", out var color))
				{
					skeletonGraphic.color = color;
				}
			}
			else
			{
				skeletonGraphic.color = Color.white;
			}
		}
		#endregion
	}
}
