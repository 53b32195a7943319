/*
 * Shows one captain: RefreshView passes the captain's appearance, character and preset type to the
 * mate skeleton, starts its idle talk-head animation and fills the name label.
 */
using Data.Player;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
	public class UI_CaptainScenario : MonoBehaviour
	{
		[Inject] private HBDLocaleManager _hbdLocaleManager;
		public Image Renderer;
		public TMP_Text Name;

		public WarpText WarpText;
		public UI_MateSkeletonAnimation UIMateSkeletonAnimation;

		public void RefreshView(CaptainData captainData)
		{
			UIMateSkeletonAnimation.RefreshView(captainData.CharacterAppearance, captainData.Character, captainData.CharacterPresetType);
			UIMateSkeletonAnimation.TalkHeadHbdAnimation.PlayAnimation(Data.Animation.AnimationType.Idle,
				UIMateSkeletonAnimation.SkeletonAnimation);
			// The character's Name is used as a locale key, and the text shown is the localized
			// string.
			Name.text = _hbdLocaleManager.GetString(captainData.Character.Name);
		}
	}
}
