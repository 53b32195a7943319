/*
 * Holds references to one ruler marker's icon, value backdrop and number text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.Combat
{
	public class UI_CombatInitiativeSide : MonoBehaviour
	{
		public Image Icon;
		public Image ValueBackground;
		public Text  Value;
	}
}
