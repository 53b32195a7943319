// Stand-in for LeanTween 2.4x (global namespace): LTDescr, one tween: what it changes, its timing, loops and
// callbacks. The set calls return the same LTDescr; the LeanTween updater advances it every frame.
using System;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
	public TweenAction type;

	internal readonly Transform trans;
	internal Vector3 from;
	internal Vector3 to;
	internal Color fromColor;
	internal Color toColor;
	internal Vector3 axis;
	internal Transform toTransform;
	internal LTSpline spline;
	internal LTBezierPath path;
	internal bool removed;

	private readonly int _id;
	private float _time;
	private float _passed;
	private float _delay;
	private float _speed = -1f;
	private float _direction = 1f;
	private int _loopCount;
	private LeanTweenType _loopType = LeanTweenType.once;
	private LeanTweenType _easeType = LeanTweenType.linear;
	private bool _hasFrom;
	private bool _initialized;
	private bool _orientToPath;
	private Quaternion _startRotation;
	private Action _onComplete;
	private Action<object> _onCompleteObject;
	private object _onCompleteParam;
	private Action<float> _onUpdateFloat;
	private Action<Color> _onUpdateColor;
	private Action<Vector3, object> _onUpdateVector3Object;
	private object _onUpdateParam;

	internal LTDescr(int id, TweenAction type, Transform trans, float time)
	{
		_id = id;
		this.type = type;
		this.trans = trans;
		_time = time;
	}

	/// <summary>Every tween's own number; id and uniqueId are the same here.</summary>
	public int id
	{
		get { return _id; }
	}

	public int uniqueId
	{
		get { return _id; }
	}

	#region Setup

	public LTDescr setDelay(float delay)
	{
		_delay = delay;
		return this;
	}

	/// <summary>
	/// Only turns a tween that has already started; before the start it changes nothing, as in
	/// LeanTween.
	/// </summary>
	public LTDescr setDirection(float direction)
	{
		if (_initialized)
		{
			_direction = direction;
		}
		return this;
	}

	/// <summary>
	/// Every curve but easeShake (out to the end value, back past the start and home again) runs
	/// linearly here.
	/// </summary>
	public LTDescr setEase(LeanTweenType easeType)
	{
		_easeType = easeType;
		return this;
	}

	public LTDescr setEaseInCirc()
	{
		return setEase(LeanTweenType.easeInCirc);
	}

	public LTDescr setEaseLinear()
	{
		return setEase(LeanTweenType.linear);
	}

	public LTDescr setEaseOutCirc()
	{
		return setEase(LeanTweenType.easeOutCirc);
	}

	public LTDescr setEaseOutElastic()
	{
		return setEase(LeanTweenType.easeOutElastic);
	}

	/// <summary>
	/// Replaces the start value read when the tween starts; single-value tweens read its x.
	/// </summary>
	public LTDescr setFrom(Vector3 from)
	{
		this.from = from;
		_hasFrom = true;
		return this;
	}

	public LTDescr setFrom(float from)
	{
		return setFrom(new Vector3(from, 0f, 0f));
	}

	public LTDescr setLoopClamp()
	{
		_loopType = LeanTweenType.clamp;
		if (_loopCount == 0)
		{
			_loopCount = -1;
		}
		return this;
	}

	public LTDescr setLoopOnce()
	{
		_loopType = LeanTweenType.once;
		return this;
	}

	/// <summary>Endless unless setRepeat gave a count before.</summary>
	public LTDescr setLoopPingPong()
	{
		_loopType = LeanTweenType.pingPong;
		_loopCount = _loopCount == 0 ? -1 : _loopCount;
		return this;
	}

	/// <summary>Each loop is there and back again; -1 loops forever.</summary>
	public LTDescr setLoopPingPong(int loops)
	{
		_loopType = LeanTweenType.pingPong;
		_loopCount = loops == -1 ? loops : loops * 2;
		return this;
	}

	/// <summary>
	/// The number of passes, -1 for endless; more than one pass (or endless) restarts each pass
	/// from the start unless the loop is a ping-pong.
	/// </summary>
	public LTDescr setRepeat(int repeat)
	{
		_loopCount = repeat;
		if ((repeat > 1 || repeat < 0) && _loopType == LeanTweenType.once)
		{
			_loopType = LeanTweenType.clamp;
		}
		return this;
	}

	/// <summary>Units a second; the duration then follows from the distance to cover.</summary>
	public LTDescr setSpeed(float speed)
	{
		_speed = speed;
		if (_initialized)
		{
			_time = Distance() / speed;
		}
		return this;
	}

	/// <summary>A spline move then turns the object to look along the path.</summary>
	public LTDescr setOrientToPath(bool doesOrient)
	{
		_orientToPath = doesOrient;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		_onComplete = onComplete;
		return this;
	}

	public LTDescr setOnComplete(Action<object> onComplete)
	{
		_onCompleteObject = onComplete;
		return this;
	}

	public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam)
	{
		_onCompleteObject = onComplete;
		_onCompleteParam = onCompleteParam;
		return this;
	}

	public LTDescr setOnCompleteParam(object onCompleteParam)
	{
		_onCompleteParam = onCompleteParam;
		return this;
	}

	/// <summary>Called each frame with the current value (the x of vector tweens).</summary>
	public LTDescr setOnUpdate(Action<float> onUpdate)
	{
		_onUpdateFloat = onUpdate;
		return this;
	}

	public LTDescr setOnUpdate(Action<Color> onUpdate)
	{
		_onUpdateColor = onUpdate;
		return this;
	}

	public LTDescr setOnUpdate(Action<Vector3, object> onUpdate, object onUpdateParam = null)
	{
		_onUpdateVector3Object = onUpdate;
		_onUpdateParam = onUpdateParam;
		return this;
	}

	#endregion

	#region Running

	/// <summary>
	/// Moves the tween on by deltaTime. Returns true once it is over: all its loops done, or its
	/// object destroyed.
	/// </summary>
	internal bool Advance(float deltaTime)
	{
		if (trans == null)
		{
			return true;
		}
		if (_delay > 0f)
		{
			_delay -= deltaTime;
			return false;
		}
		if (!_initialized)
		{
			Init();
		}

		float direction = _direction;
		_passed = Mathf.Clamp(_passed + deltaTime * direction, 0f, _time);
		Apply(_passed / _time);

		bool passEnded = direction > 0f ? _passed >= _time : _passed <= 0f;
		if (!passEnded)
		{
			return false;
		}
		_loopCount--;
		if (_loopType == LeanTweenType.pingPong)
		{
			_direction = -direction;
		}
		else
		{
			_passed = float.Epsilon;
		}
		return _loopCount == 0 || _loopType == LeanTweenType.once;
	}

	internal void CallOnCompletes()
	{
		if (_onComplete != null)
		{
			_onComplete();
		}
		else if (_onCompleteObject != null)
		{
			_onCompleteObject(_onCompleteParam);
		}
	}

	// Reads the start value from the object when the tween starts (after its delay).
	private void Init()
	{
		_initialized = true;
		Vector3 current = from;
		switch (type)
		{
			case TweenAction.MOVE:
			case TweenAction.MOVE_TO_TRANSFORM:
				current = trans.position;
				break;
			case TweenAction.MOVE_LOCAL:
				current = trans.localPosition;
				break;
			case TweenAction.MOVE_X:
				current = new Vector3(trans.position.x, 0f, 0f);
				break;
			case TweenAction.MOVE_Y:
				current = new Vector3(trans.position.y, 0f, 0f);
				break;
			case TweenAction.MOVE_LOCAL_X:
				current = new Vector3(trans.localPosition.x, 0f, 0f);
				break;
			case TweenAction.MOVE_LOCAL_Y:
				current = new Vector3(trans.localPosition.y, 0f, 0f);
				break;
			case TweenAction.ROTATE:
				current = trans.eulerAngles;
				break;
			case TweenAction.ROTATE_LOCAL:
				current = trans.localEulerAngles;
				break;
			case TweenAction.ROTATE_Z:
				current = new Vector3(trans.eulerAngles.z, 0f, 0f);
				break;
			case TweenAction.ROTATE_AROUND:
				_startRotation = trans.rotation;
				break;
			case TweenAction.ROTATE_AROUND_LOCAL:
				_startRotation = trans.localRotation;
				break;
			case TweenAction.SCALE:
				current = trans.localScale;
				break;
			case TweenAction.SCALE_X:
				current = new Vector3(trans.localScale.x, 0f, 0f);
				break;
			case TweenAction.CANVAS_ALPHA:
			case TweenAction.CANVAS_COLOR:
				Graphic graphic = trans.GetComponent<Graphic>();
				fromColor = graphic == null ? Color.white : graphic.color;
				current = new Vector3(fromColor.a, 0f, 0f);
				break;
		}
		if (!_hasFrom)
		{
			from = current;
		}

		// Rotations take the shorter way round, as LeanTween does.
		if (type == TweenAction.ROTATE || type == TweenAction.ROTATE_LOCAL)
		{
			to = new Vector3(ClosestRotation(from.x, to.x), ClosestRotation(from.y, to.y), ClosestRotation(from.z, to.z));
		}
		else if (type == TweenAction.ROTATE_Z)
		{
			to.x = ClosestRotation(from.x, to.x);
		}

		if (_speed > 0f)
		{
			_time = Distance() / _speed;
		}
		if (_time <= 0f)
		{
			_time = float.Epsilon;
		}
	}

	private float Distance()
	{
		return type == TweenAction.MOVE_SPLINE ? spline.Length() : Vector3.Distance(from, to);
	}

	private void Apply(float ratio)
	{
		if (type == TweenAction.MOVE_TO_TRANSFORM && toTransform != null)
		{
			to = toTransform.position;
		}
		float eased = Ease(ratio);
		Vector3 value = from + (to - from) * eased;
		var color = new Color(fromColor.r + (toColor.r - fromColor.r) * eased, fromColor.g + (toColor.g - fromColor.g) * eased,
			fromColor.b + (toColor.b - fromColor.b) * eased, fromColor.a + (toColor.a - fromColor.a) * eased);

		switch (type)
		{
			case TweenAction.MOVE:
			case TweenAction.MOVE_TO_TRANSFORM:
				trans.position = value;
				break;
			case TweenAction.MOVE_LOCAL:
				trans.localPosition = value;
				break;
			case TweenAction.MOVE_X:
				trans.position = new Vector3(value.x, trans.position.y, trans.position.z);
				break;
			case TweenAction.MOVE_Y:
				trans.position = new Vector3(trans.position.x, value.x, trans.position.z);
				break;
			case TweenAction.MOVE_LOCAL_X:
				trans.localPosition = new Vector3(value.x, trans.localPosition.y, trans.localPosition.z);
				break;
			case TweenAction.MOVE_LOCAL_Y:
				trans.localPosition = new Vector3(trans.localPosition.x, value.x, trans.localPosition.z);
				break;
			case TweenAction.MOVE_SPLINE:
				value = spline.Point(eased);
				trans.position = value;
				if (_orientToPath)
				{
					// Turns the object's forward axis towards the path just ahead.
					Vector3 ahead = spline.Point(eased + 0.001f) - value;
					Vector3 turnAxis = Vector3.Cross(Vector3.forward, ahead);
					if (turnAxis.magnitude > 0f)
					{
						trans.rotation = Quaternion.AngleAxis(Mathf.Atan2(turnAxis.magnitude, ahead.z) * 180f / Mathf.PI, turnAxis);
					}
				}
				break;
			case TweenAction.MOVE_CURVED:
				value = path.Point(eased);
				trans.position = value;
				break;
			case TweenAction.ROTATE:
				trans.eulerAngles = value;
				break;
			case TweenAction.ROTATE_LOCAL:
				trans.localEulerAngles = value;
				break;
			case TweenAction.ROTATE_Z:
				trans.eulerAngles = new Vector3(trans.eulerAngles.x, trans.eulerAngles.y, value.x);
				break;
			case TweenAction.ROTATE_AROUND:
				trans.rotation = Quaternion.AngleAxis(value.x, axis) * _startRotation;
				break;
			case TweenAction.ROTATE_AROUND_LOCAL:
				trans.localRotation = _startRotation * Quaternion.AngleAxis(value.x, axis);
				break;
			case TweenAction.SCALE:
				trans.localScale = value;
				break;
			case TweenAction.SCALE_X:
				trans.localScale = new Vector3(value.x, trans.localScale.y, trans.localScale.z);
				break;
			case TweenAction.CANVAS_ALPHA:
			case TweenAction.CANVAS_COLOR:
				Graphic graphic = trans.GetComponent<Graphic>();
				if (graphic != null)
				{
					if (type == TweenAction.CANVAS_COLOR)
					{
						graphic.color = color;
					}
					else
					{
						Color c = graphic.color;
						c.a = value.x;
						graphic.color = c;
					}
				}
				break;
		}

		_onUpdateFloat?.Invoke(value.x);
		_onUpdateColor?.Invoke(color);
		_onUpdateVector3Object?.Invoke(value, _onUpdateParam);
	}

	private float Ease(float ratio)
	{
		if (_easeType != LeanTweenType.easeShake)
		{
			return ratio;
		}
		if (ratio < 0.25f)
		{
			return ratio * 4f;
		}
		if (ratio < 0.75f)
		{
			return 1f - (ratio - 0.25f) * 4f;
		}
		return (ratio - 0.75f) * 4f - 1f;
	}

	private static float ClosestRotation(float from, float to)
	{
		float minusWhole = to - 360f;
		float plusWhole = to + 360f;
		float toDiff = Mathf.Abs(to - from);
		float minusDiff = Mathf.Abs(minusWhole - from);
		float plusDiff = Mathf.Abs(plusWhole - from);
		if (toDiff < minusDiff && toDiff < plusDiff)
		{
			return to;
		}
		return minusDiff < plusDiff ? minusWhole : plusWhole;
	}

	#endregion
}
