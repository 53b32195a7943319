/*
 * Holds the scene references for one side of the conversation panel: head background, caption,
 * message, prompt, talk head anchor and reveal effect.
 */
using ZalroTia.HereBeDragons.View.Animation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.ScenarioConversation
{
	public class UI_GameplayConversationDisplayDetails : MonoBehaviour 
	{
		public Image HeadBackground;
		public TMP_Text Caption;
		public TMP_Text Message;
		public TMP_Text Prompt;
		public Transform TalkHeadPosition;
		public RevealTextEffect RevealTextEffect;
	}
}
