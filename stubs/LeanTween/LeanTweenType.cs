// Stand-in for LeanTween 2.4x (global namespace): LeanTweenType, the easing curves and loop kinds, in
// LeanTween's order.
public enum LeanTweenType
{
	notUsed,
	linear,
	easeOutQuad,
	easeInQuad,
	easeInOutQuad,
	easeInCubic,
	easeInOutCubic,
	easeOutQuart,
	easeInOutQuart,
	easeInSine,
	easeInOutSine,
	easeInCirc,
	easeOutCirc,
	easeInOutCirc,
	easeInBack,
	easeOutBack,
	easeOutElastic,
	easeSpring,
	easeShake,
	once,
	clamp,
	pingPong
}
