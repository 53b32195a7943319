// Stands in for the scene file scn_game (the campaign board): the facts of its objects that the host's blank build of
// its installers can't tell.
using System;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.DevMode;
using ZalroTia.HereBeDragons.View.Game;
using ZalroTia.HereBeDragons.View.Game.DevMode;
using ZalroTia.HereBeDragons.View.Game.Europe;
using ZalroTia.HereBeDragons.View.ScenarioConversation;

namespace Host
{
	public static class GameScene
	{
		public static readonly SceneFacts Facts = new SceneFacts()
			// GameUpdater fetches the transition from the camera, UI_GameManager the letterbox.
			.Siblings<ProCamera2D>(typeof(ProCamera2DTransitionsFX), typeof(ProCamera2DLetterbox))
			// UI_GameBoardView.Awake fetches both from its own object.
			.Siblings<UI_GameBoardView>(typeof(UI_GridBoard), typeof(GameBoardEntitiesFactory))
			// The factory's boards, one a board type, are looked up by that type.
			.Entries<GameBoardEntitiesFactory>("GameBoardEntitiesInstances", SceneFacts.NamesOf<GameBoardType>())
			// The places of the big Europe board, one a place type, are looked up by that type.
			.Entries<UI_BigEuropeManager>("_places", SceneFacts.NamesOf<BigEuropePlaceType>())
			// The relocation places, one a place to relocate to (all but None), are found by their type; hidden till then.
			.Values<UI_EuropePlaceManager>(manager => SceneFacts.Set(manager, "_places", Enum.GetValues<RelocateType>()
				.Where(type => type != RelocateType.None)
				.Select(type => new UI_EuropePlaceManager.EuropePlace
				{
					RelocateType = type,
					Renderer = SceneFacts.Hidden(SceneFacts.Child(manager, type.ToString()))
				})
				.ToList()))
			// A place fetches its portraits from its own object. Its animator would play clips (art) whose events end
			// its animations: without them a place is one without an animator, which the code animates itself.
			.Siblings<UI_BigEuropePlace>(typeof(PortraitsManager))
			.Field<UI_BigEuropePlace>("_renderer")
			// The crowd and the ship fetch their animation, skeleton and portraits from their own objects.
			.Siblings<UI_Crowd>(typeof(HBDAnimation), typeof(SkeletonAnimation), typeof(PortraitsManager))
			.Siblings<UI_EuropeShip>(typeof(HBDAnimation), typeof(SkeletonAnimation), typeof(PortraitsManager))
			// RevealTextEffect.Awake fetches the text it reveals from its own object.
			.Siblings<RevealTextEffect>(typeof(TextMeshProUGUI))
			// The conversation's talk heads sit at the fixed positions its lookup names.
			.Entries<UI_GameplayConversation>("TalkHeadInstances", SceneFacts.Positions(6))
			// TalkHeadTester.Awake fetches the portrait it drives from its own object; a talk head or portrait (a
			// UI_MateSkeletonAnimation) fetches its UI skeleton and its animation from its own.
			.Siblings<TalkHeadTester>(typeof(UI_MateSkeletonAnimation))
			.Siblings<UI_TalkHeadSkeletonAnimation>(typeof(SkeletonGraphic), typeof(HBDAnimation))
			// The dev mode's toggles, which show and hide the dev panel, sit on an object no field refers to.
			.Object("DevMode", typeof(UI_GameDevModeMain))
			// The header's stamps are images made from its stamp prefab; its stamp skeleton is played by the animation
			// beside it.
			.Field<UI_GameHeaderView>("_stampPrefab", typeof(Image))
			.Field<UI_GameHeaderView>("StampAnimation", typeof(SkeletonGraphic), typeof(HBDAnimation))
			// The end of the story is hidden till the story ends.
			.Values<UI_EndGameView>(view => SceneFacts.HiddenChild(view, "Renderer"))
			// The story button replays the previous campaign's story, the skip button skips the cutscene.
			.Field<UI_GameManager>("_campaignPrologButton", typeof(UI_CampaignStoryButton))
			.Field<UI_GameManager>("_skipGameCutsceneButton", typeof(UI_SkipGameCutscene))
			// The monster guide button's click opens the guide, a popup listing the guide's entries on text buttons.
			.Object("MonsterGuide", typeof(UI_MenuMonsterGuide))
			.Click<UI_MenuMonsterGuide>("_monsterGuideButton", guide => guide.Open)
			// The world map button's click opens the world map with the buttons of the campaigns reached, whatever the
			// board (the open that takes the scene's argument, true).
			.Click<UI_CampaignHubManager>("_explorationMapButton", hub => () => hub.Open(true))
			// The world map is hidden till opened; its campaign buttons are on it.
			.Values<UI_CampaignHubManager>(hub => SceneFacts.Set(hub, "_campaignButtonsParent",
				SceneFacts.Child(SceneFacts.HiddenChild(hub, "_renderer").transform, "_campaignButtonsParent").transform))
			.Field<UI_MenuMonsterGuide>("_monsterButtonPrefab", typeof(ZalroTia.HereBeDragons.View.Utils.TextButton));
	}
}
