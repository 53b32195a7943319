// Stand-in for LeanTween 2.4x (global namespace): TweenAction, what a tween changes (LTDescr.type).
public enum TweenAction
{
	MOVE_X,
	MOVE_Y,
	MOVE_LOCAL_X,
	MOVE_LOCAL_Y,
	MOVE_CURVED,
	MOVE,
	MOVE_LOCAL,
	MOVE_SPLINE,
	MOVE_TO_TRANSFORM,
	ROTATE,
	ROTATE_Z,
	ROTATE_AROUND,
	ROTATE_AROUND_LOCAL,
	SCALE,
	SCALE_X,
	ALPHA,
	CANVAS_ALPHA,
	CANVAS_COLOR,
	CALLBACK,
	CALLBACK_COLOR
}
