/*
 * Copies a Unity color's red, green and blue onto a Spine slot, leaving the slot's alpha
 * unchanged.
 */
using UnityEngine;

using Spine;

namespace ZalroTia.Components.Animation
{
	public class SpineHelper
	{

		public static void SetSlotColor(Slot slot, Color color)
		{
			slot.r = color.r;
			slot.g = color.g;
			slot.b = color.b;
		}
	}
}
