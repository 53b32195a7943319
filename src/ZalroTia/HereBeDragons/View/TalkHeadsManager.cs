/*
 * Instantiates talk heads for a character id: an id that names a TalkHeadType value selects that
 * type, and any other id is treated as an Other preset id. The matching prototype from
 * TalkHeadInstances is cloned under this object and its Setup runs. Other heads are then dressed
 * from the character preset, and the Idle animation starts before the component is returned.
 */
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Character;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View
{
	public class TalkHeadsManager : MonoBehaviour
	{
		public Character.UI_TalkHeadSkeletonAnimation[] TalkHeadInstances;
		
		[Inject]
		private global::Data.Character.CharacterPresetFactory _characterPresetFactory;
		
		public Character.UI_TalkHeadSkeletonAnimation CreateTalkHeadInstance(string characterId, Transform parent)
		{
			TalkHeadType talkHeadType = TalkHeadType.None;

			// Enum.IsDefined with a string matches names exactly, so "Alchemist" is parsed while
			// "alchemist" is treated as a preset id.
			if (global::System.Enum.IsDefined(typeof(TalkHeadType), characterId))
			{
				talkHeadType = (TalkHeadType) global::System.Enum.Parse(typeof(TalkHeadType), characterId);
			}
			else
			{
				talkHeadType = TalkHeadType.Other;
			}

			Character.UI_TalkHeadSkeletonAnimation uiTalkHeadSkeletonAnimation = CreateTalkHeadInstance(talkHeadType, base.transform);
			if (talkHeadType == TalkHeadType.Other)
			{
				// Other maps to slot 3, which must hold a UI_MateSkeletonAnimation for this cast
				// to succeed.
				Character.UI_MateSkeletonAnimation mateTalkHead = (Character.UI_MateSkeletonAnimation)uiTalkHeadSkeletonAnimation;
				global::Data.Character.CharacterPresetData characterPresetData =
					_characterPresetFactory.GetConcreteData(characterId);
				mateTalkHead.RefreshView(characterPresetData.AppearanceData,
					characterPresetData.CharacterData, characterPresetData.CharacterPresetType);
			}
		
			uiTalkHeadSkeletonAnimation.TalkHeadHbdAnimation.PlayAnimation(AnimationType.Idle, uiTalkHeadSkeletonAnimation.SkeletonAnimation);

			return uiTalkHeadSkeletonAnimation.GetComponent<Character.UI_TalkHeadSkeletonAnimation>();
		}
		
		private Character.UI_TalkHeadSkeletonAnimation CreateTalkHeadInstance(TalkHeadType talkHeadType, Transform parent)
		{
			Character.UI_TalkHeadSkeletonAnimation talkHeadSkeletonAnimation = TalkHeadInstance(talkHeadType);
			// Clones the prototype at this object's position with no rotation; Setup runs on the
			// clone, not on the prototype.
			GameObject GO = Instantiate(talkHeadSkeletonAnimation.gameObject, base.transform.position, Quaternion.identity, parent);
			Character.UI_TalkHeadSkeletonAnimation uiTalkHeadSkeletonAnimationVariable = GO.GetComponent<Character.UI_TalkHeadSkeletonAnimation>();
			uiTalkHeadSkeletonAnimationVariable.Setup();
			return GO.GetComponent<Character.UI_TalkHeadSkeletonAnimation>();
		}
		
		/// <summary>
		/// Slots 0 to 4 follow the same order as in UI_GameplayConversation; types not listed here
		/// return null.
		/// </summary>
		private Character.UI_TalkHeadSkeletonAnimation TalkHeadInstance(TalkHeadType talkHeadType)
		{
			if (talkHeadType == TalkHeadType.None)
			{
				return TalkHeadInstances[0];
			}
			if (talkHeadType == TalkHeadType.Alchemist)
			{
				return TalkHeadInstances[1];
			}
			if (talkHeadType == TalkHeadType.Inkeeper)
			{
				return TalkHeadInstances[2];
			}
			if (talkHeadType == TalkHeadType.Other)
			{
				return TalkHeadInstances[3];
			}
			if (talkHeadType == TalkHeadType.Neptune)
			{
				return TalkHeadInstances[4];
			}
			return null;
		}
	}
}
