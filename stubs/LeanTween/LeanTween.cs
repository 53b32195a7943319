// Stand-in for LeanTween 2.4x (global namespace): LeanTween, the tween factory and updater. The first tween
// creates a hidden GameObject, kept across scene loads, whose LeanTween component advances every tween by
// Time.deltaTime each frame. A tween whose object was destroyed stops without calling its completion.
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
	private static readonly List<LTDescr> s_tweens = new List<LTDescr>();
	private static LeanTween s_updater;
	private static int s_lastId;

	#region Tweens

	/// <summary>
	/// Fades the object's renderers; renderers hold no colour in this engine, so the tween only takes
	/// its time.
	/// </summary>
	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		return Push(TweenAction.ALPHA, gameObject.transform, time, new Vector3(to, 0f, 0f));
	}

	/// <summary>Fades the object's UI Graphic.</summary>
	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		return Push(TweenAction.CANVAS_ALPHA, rectTrans, time, new Vector3(to, 0f, 0f));
	}

	public static LTDescr color(RectTransform rectTrans, Color to, float time)
	{
		LTDescr tween = Push(TweenAction.CANVAS_COLOR, rectTrans, time, Vector3.zero);
		tween.toColor = to;
		return tween;
	}

	public static LTDescr move(GameObject gameObject, LTBezierPath to, float time)
	{
		LTDescr tween = Push(TweenAction.MOVE_CURVED, gameObject.transform, time, Vector3.zero);
		tween.path = to;
		return tween;
	}

	/// <summary>Follows the target transform while it moves.</summary>
	public static LTDescr move(GameObject gameObject, Transform to, float time)
	{
		LTDescr tween = Push(TweenAction.MOVE_TO_TRANSFORM, gameObject.transform, time, to.position);
		tween.toTransform = to;
		return tween;
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Push(TweenAction.MOVE, gameObject.transform, time, to);
	}

	/// <summary>Moves the anchored position, which is the local position in this engine.</summary>
	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
	{
		return moveLocal(rectTrans.gameObject, to, time);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Push(TweenAction.MOVE_LOCAL, gameObject.transform, time, to);
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		return Push(TweenAction.MOVE_LOCAL_X, gameObject.transform, time, new Vector3(to, 0f, 0f));
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return Push(TweenAction.MOVE_LOCAL_Y, gameObject.transform, time, new Vector3(to, 0f, 0f));
	}

	public static LTDescr moveSpline(GameObject gameObject, LTSpline to, float time)
	{
		LTDescr tween = Push(TweenAction.MOVE_SPLINE, gameObject.transform, time, Vector3.zero);
		tween.spline = to;
		return tween;
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		return Push(TweenAction.MOVE_X, gameObject.transform, time, new Vector3(to, 0f, 0f));
	}

	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		return Push(TweenAction.MOVE_Y, gameObject.transform, time, new Vector3(to, 0f, 0f));
	}

	/// <summary>Turns to the given Euler angles, each the shorter way round.</summary>
	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		return Push(TweenAction.ROTATE, gameObject.transform, time, to);
	}

	/// <summary>Turns to the given local Euler angles, each the shorter way round.</summary>
	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Push(TweenAction.ROTATE_LOCAL, gameObject.transform, time, to);
	}

	/// <summary>Turns by add degrees about a world axis through the object.</summary>
	public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
	{
		LTDescr tween = Push(TweenAction.ROTATE_AROUND, gameObject.transform, time, new Vector3(add, 0f, 0f));
		tween.axis = axis;
		return tween;
	}

	/// <summary>Turns by add degrees about an axis of the object's own.</summary>
	public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
	{
		LTDescr tween = Push(TweenAction.ROTATE_AROUND_LOCAL, gameObject.transform, time, new Vector3(add, 0f, 0f));
		tween.axis = axis;
		return tween;
	}

	public static LTDescr rotateAroundLocal(RectTransform rectTrans, Vector3 axis, float to, float time)
	{
		return rotateAroundLocal(rectTrans.gameObject, axis, to, time);
	}

	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		return Push(TweenAction.ROTATE_Z, gameObject.transform, time, new Vector3(to, 0f, 0f));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Push(TweenAction.SCALE, gameObject.transform, time, to);
	}

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
	{
		return Push(TweenAction.SCALE, rectTrans, time, to);
	}

	public static LTDescr scaleX(GameObject gameObject, float to, float time)
	{
		return Push(TweenAction.SCALE_X, gameObject.transform, time, new Vector3(to, 0f, 0f));
	}

	/// <summary>Changes nothing by itself; the value reaches the caller through setOnUpdate.</summary>
	public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
	{
		LTDescr tween = Push(TweenAction.CALLBACK_COLOR, gameObject.transform, time, Vector3.zero);
		tween.fromColor = from;
		tween.toColor = to;
		return tween;
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr tween = Push(TweenAction.CALLBACK, gameObject.transform, time, new Vector3(to, 0f, 0f));
		tween.from = new Vector3(from, 0f, 0f);
		return tween;
	}

	#endregion

	#region Cancel

	/// <summary>Stops every tween of the object without calling their completion.</summary>
	public static void cancel(GameObject gameObject)
	{
		Transform trans = gameObject.transform;
		foreach (LTDescr tween in s_tweens.ToArray())
		{
			if (ReferenceEquals(tween.trans, trans))
			{
				Remove(tween);
			}
		}
	}

	public static void cancel(GameObject gameObject, int uniqueId, bool callOnComplete = false)
	{
		LTDescr tween = s_tweens.Find(t => t.uniqueId == uniqueId && ReferenceEquals(t.trans, gameObject.transform));
		if (tween == null)
		{
			return;
		}
		Remove(tween);
		if (callOnComplete)
		{
			tween.CallOnCompletes();
		}
	}

	public static void cancel(RectTransform rect)
	{
		cancel(rect.gameObject);
	}

	public static void cancel(int uniqueId)
	{
		LTDescr tween = s_tweens.Find(t => t.uniqueId == uniqueId);
		if (tween != null)
		{
			Remove(tween);
		}
	}

	#endregion

	#region Updater

	private static LTDescr Push(TweenAction type, Transform trans, float time, Vector3 to)
	{
		if (s_updater == null)
		{
			var updater = new GameObject("~LeanTween");
			DontDestroyOnLoad(updater);
			s_updater = updater.AddComponent<LeanTween>();
		}
		var tween = new LTDescr(++s_lastId, type, trans, time);
		tween.to = to;
		s_tweens.Add(tween);
		return tween;
	}

	private static void Remove(LTDescr tween)
	{
		tween.removed = true;
		s_tweens.Remove(tween);
	}

	// Advances all tweens first, then ends the finished ones, so a completion starting or cancelling
	// tweens does not disturb this frame's pass.
	private void Update()
	{
		float deltaTime = Time.deltaTime;
		var finished = new List<LTDescr>();
		foreach (LTDescr tween in s_tweens.ToArray())
		{
			if (!tween.removed && tween.Advance(deltaTime))
			{
				finished.Add(tween);
			}
		}
		foreach (LTDescr tween in finished)
		{
			if (tween.removed)
			{
				continue;
			}
			Remove(tween);
			if (tween.trans != null)
			{
				tween.CallOnCompletes();
			}
		}
	}

	#endregion
}
