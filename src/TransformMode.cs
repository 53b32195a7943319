/*
 * Bit flags with some combined members; OnlyTranslation's 7 includes 1 and 2.
 */
using System; using System.Collections.Generic; namespace Spine {
	[Flags]
	public enum TransformMode {
		Normal,
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6
	}
}
