/*
 * Draws a road as a LineRenderer through a list of 2D points and can grow its last segment frame
 * by frame. Initialize must run first, because it fetches the LineRenderer and resets the points.
 * Points arrive through AddPoints or the Points setter. DrawRoadAndAnimateLastPoint draws every
 * point but the last, then Update extends the last vertex toward its target, reports each tip
 * position through OnLineAnimationStep and calls the completion callback once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Game
{
  [RequireComponent(typeof(LineRenderer))]
  public class Road : MonoBehaviour
  {
    /// <summary>
    /// Receives the tip position of the growing segment on each animation frame.
    /// </summary>
    public Action<Vector3> OnLineAnimationStep;

    public float LineDrawSpeed = 6.0f;

    /// <summary>
    /// Spacing used only by DelcareAllPoints when it resamples the road.
    /// </summary>
    [SerializeField]
    private float _partDistance = 0.8f;
    private List<Vector2> _points = new List<Vector2>();
    private LineRenderer _lineRenderer;
    private float _counter;
    private float _distance;
    private bool _isAnimationStarted;
    private Action _onAnimationCompleted;

    /// <summary>
    /// Both the getter and the setter copy the list, so callers never hold the internal list.
    /// </summary>
    public List<Vector2> Points
    {
      get { return _points.ToList(); }
      set { _points = value.ToList(); }
    }

    public void Initialize()
    {
      _lineRenderer = GetComponent<LineRenderer>();
      ClearPoints();
    }

    public void DrawRoadAndAnimateLastPoint(Action OnAnimationCompleted = null)
    {
      RebuildLineRendererExceptLastPoint();
  
      // With fewer than two points nothing is animated, and the completion callback is never
      // called.
      if (_points.Count > 1)
      {
        AnimateLastConnection(OnAnimationCompleted);
      }
    }
    
    public void RebuildLineRendererExceptLastPoint()
    {
      _lineRenderer.positionCount = _points.Count - 1;
      for (int i = 0; i < _points.Count - 1; i++)
      {
        _lineRenderer.SetPosition(i, _points[i]);
      }
    }

    public void AnimateLastConnection(Action OnAnimationCompleted)
    {
      _onAnimationCompleted = OnAnimationCompleted;
      _lineRenderer.positionCount = _points.Count;
      // The new last vertex starts on the previous point, so the segment grows from zero length.
      // At least two points are needed.
      _lineRenderer.SetPosition(_points.Count - 1, _points[_points.Count - 2]);
      _isAnimationStarted = true;
      _counter = 0;
      _distance = Vector3.Distance(_points[_points.Count - 2], _points[_points.Count - 1]);
    }

    public void AddPoints(Vector2[] points)
    {
      _points.AddRange(points);
    }

    public void ClearPoints()
    {
      _points.Clear();
      _lineRenderer.positionCount = 2;
      _lineRenderer.SetPosition(0, Vector3.zero);
      _lineRenderer.SetPosition(1, Vector3.zero);
    }

    public void StopLineAnimation()
    {
      _isAnimationStarted = false;
    }

    void Update()
    {
      if (!_isAnimationStarted || _points.Count < 1)
      {
        return;
      }

      // Example: a segment of length 3 at speed 6 moves the tip 0.05 per frame. At frame 57 the
      // tip is 0.15 from the end, so the counter snaps to 1, the tip stays at 2.85, and the next
      // frame completes the animation.
      if (_counter < 1f)
      {
        // The counter grows 0.1/LineDrawSpeed per frame, so the speed depends on frame rate: at 6,
        // a segment of any length takes at most 60 frames.
        _counter += .1f / LineDrawSpeed;

        // Lerp clamps the counter at 1, so the tip never passes the segment's end.
        float x = Mathf.Lerp(0, _distance, _counter);
        Vector3 pointA = _points[_points.Count - 2];
        Vector3 pointB = _points[_points.Count - 1];

        Vector3 pointAlongLine = x * Vector3.Normalize(pointB - pointA) + pointA;

        _lineRenderer.SetPosition(_points.Count - 1, pointAlongLine);

        if (OnLineAnimationStep != null)
        {
          OnLineAnimationStep(pointAlongLine);
        }
        
        float distance = Vector3.Distance (pointAlongLine, _points[_points.Count - 1]);
        
        if (distance < 0.2f)
        {
          _counter = 1f;
        }
        
      }
      else
      {
        _isAnimationStarted = false;

        if (_onAnimationCompleted != null)
        {
          _onAnimationCompleted();
        }
      }
    }

    private void ReversePoints()
    {
      _points.Reverse();
    }

    public void SetLastPoint(Vector2 point, int index)
    {
      // Truncates the line to index + 1 vertices and puts the last one at point.
      _lineRenderer.positionCount = index + 1;
      _lineRenderer.SetPosition(index, point);
    }
    
    private void DelcareAllPoints()
    {
      var tempPoints = new List<Vector2>();
      Vector2 pointA = Vector2.zero;
      Vector2 pointB = Vector2.zero;
      float distanceBetweenA_B = 0;
      int numParts = 0;

      // Each segment is cut into whole steps of _partDistance, and the final endpoint is added
      // once. Example: a segment of length 2 with a spacing of 0.8 gives two steps, so its points
      // sit at 0 and 0.8, followed by the next segment's start or the final point. A segment
      // shorter than the spacing adds no points of its own.
      for (int i = 0; i < _points.Count - 1; i++)
      {
        pointA = _points[i];
        pointB = _points[i + 1];

        distanceBetweenA_B = Vector2.Distance(pointA, pointB);
        numParts = (int)(distanceBetweenA_B / _partDistance);

        for (int k = 0; k < numParts; k++)
        {
          tempPoints.Add(pointA);
          pointA = Vector2.MoveTowards(pointA, pointB, _partDistance);
        }
      }

      tempPoints.Add(pointB);

      _points = tempPoints.ToList();
    }

    public void SetColor(Color color)
    {
	    _lineRenderer.material.SetColor("_Emission", color);
    }

    public List<Vector2> GetPartialRoadPoints(Vector2 position)
    {
	    // Returns the points from the first match onward. For example, B in [A, B, C] gives [B,
	    // C], and a position not in the list gives an empty list.
	    if (_points.Contains(position))
	    {
		    int index = _points.IndexOf(position);
		    int count = _points.Count - index;
		    return _points.GetRange(index, count);
	    }

	    return new List<Vector2>();
    }
  }
}
