using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat
{
	public class UI_TalkHeadRoot : MonoBehaviour
	{
		public Transform RootPosition;
	}
}
