// Stand-in for BitStrap (BitStrap): ButtonAttribute, which shows a method as a button in Unity's inspector;
// it does nothing outside the editor.
using System;

namespace BitStrap
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ButtonAttribute : Attribute
	{
	}
}
