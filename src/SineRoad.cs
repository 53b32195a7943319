/*
 * Draws a sine wave as a LineRenderer polyline between two 2D points, either all at once or
 * growing vertex by vertex over frames. DrawAndAnimate stores the endpoints, derives the vertex
 * and wave counts, and primes the first segment. Update then moves the line's tip from each sine
 * vertex to the next, adding a vertex per finished segment and reporting each tip position through
 * OnLineAnimationStep. GetSinglePointPosition and DrawSine place vertices by the same formula, so
 * an animated line and one drawn by ResetAndDrawImmediately have the same shape. Initialize must
 * run before anything touches the cached LineRenderer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SineRoad : MonoBehaviour
{
    [SerializeField]
    private int _acuracyMultiplier = 50;
    [SerializeField]
    private float _amplitude = 0.2f;
    [SerializeField]
    private float _numWavesInUnit = 0.5f;
    [SerializeField]
    private float _lineDrawSpeed = 1.0f;

    private LineRenderer _lineRenderer;

    private Vector3 _lineStartPos;
    private Vector3 _lineDestinationPos;
    private int _lineRendererPointsCount;
    private int _wavesNumber;
    private int _currentLinePointIndex;

    private float _animationTimeCounter;
    private float _animationDistance;
    private Vector3 _animationStartPoint;
    private Vector3 _animatioDestinationPoint;

    private bool _isAnimationStarted = false;
    private Action _onAnimationCompleted;
    public Action<Vector3> OnLineAnimationStep;

    /// <summary>
    /// Caches the LineRenderer on this GameObject; GetComponent returns null if none is attached.
    /// </summary>
    public void Initialize()
    {
        _lineRenderer = GetComponent<LineRenderer>();
    }

    public void StopLineAnimation()
    {
        _isAnimationStarted = false;
    }
    /// <summary>
    /// Collapses the line to two points at the origin and zeroes the stored endpoints; it does not
    /// stop an animation, which StopLineAnimation does.
    /// </summary>
    public void ClearPoints()
    {
        _lineStartPos = Vector3.zero;
        _lineDestinationPos = Vector3.zero;
        _lineRenderer.positionCount = 2;
        _lineRenderer.SetPosition(0, Vector3.zero);
        _lineRenderer.SetPosition(1, Vector3.zero);
    }

    /// <summary>
    /// Stops any animation and drops the completion callback so it never fires. It then draws every
    /// vertex at once from the count, wave number and endpoints saved by the last DrawAndAnimate.
    /// </summary>
    public void ResetAndDrawImmediately()
    {
        _isAnimationStarted = false;
        _onAnimationCompleted = null;
        _lineRenderer.positionCount = _lineRendererPointsCount;
        DrawSine();
    }

    /// <summary>
    /// Returns the stored destination, not the animated tip, so during an animation it is where the
    /// line will end.
    /// </summary>
    public Vector3 GetLastPointPosition()
    {
        return _lineDestinationPos;
    }

    /// <summary>
    /// Example: from (0,0) to (5,0) with the defaults, distance 5 gives 5 * 0.2 * 50 = 50 vertices
    /// and (int)(5 * 0.5) = 2 waves. The renderer starts with two points: vertex 0 at the start,
    /// and vertex 1, which Update moves toward the first sine vertex.
    /// </summary>
    public void DrawAndAnimate(Vector2 startPos, Vector2 destinationPos, Action OnAnimationCompleted = null)
    {
        SetPoints(startPos, destinationPos);

        _currentLinePointIndex = 1;
        _lineRenderer.positionCount = 2;
        _lineRenderer.SetPosition(0, _lineStartPos);
        float distance = Vector3.Distance(_lineStartPos, _lineDestinationPos);
        // The casts truncate, and the vertex count grows with both length and amplitude; for
        // example, distance 0.3 gives (int)3.0 = 3 vertices.
        _lineRendererPointsCount = (int)(distance * _amplitude * _acuracyMultiplier);
        _wavesNumber = (int)(distance * _numWavesInUnit);
        _onAnimationCompleted = OnAnimationCompleted;

        _isAnimationStarted = true;
        _animationTimeCounter = 0.0f;
        // The segment endpoints must be computed after the counts above, since
        // GetSinglePointPosition reads them.
        _animationStartPoint = GetSinglePointPosition(_currentLinePointIndex - 1);
        _animatioDestinationPoint = GetSinglePointPosition(_currentLinePointIndex);
        _animationDistance = Vector3.Distance(_animationStartPoint, _animatioDestinationPoint);
    }

    /// <summary>
    /// Runs one animation step per frame. While the counter is below the segment length, it lerps
    /// the tip along the current segment. Once the counter reaches that length, it moves on to the
    /// next vertex, or it ends and fires the completion callback when no vertices remain.
    /// </summary>
    public void Update()
    {
        if (!_isAnimationStarted)
        {
            return;
        }
        if (_currentLinePointIndex < _lineRendererPointsCount)
        {
            if (_animationTimeCounter < _animationDistance)
            {
                // The counter rises by 0.1 / speed each frame, so the speed depends on frame rate.
                // It counts distance along the segment, so the Lerp t is the counter over the distance.
                _animationTimeCounter += 0.1f / _lineDrawSpeed;
                // Vector3.Lerp clamps t to 1, so a counter that overshoots the segment length
                // leaves the tip on the destination vertex.
                Vector3 nextPointPos = Vector3.Lerp(_animationStartPoint, _animatioDestinationPoint, _animationTimeCounter / _animationDistance);
                _lineRenderer.SetPosition(_currentLinePointIndex, nextPointPos);
                if (OnLineAnimationStep != null)
                {
                    OnLineAnimationStep(nextPointPos);
                }
                float counterDistance = Vector3.Distance(nextPointPos, _animatioDestinationPoint);
                // Within 0.01 of the target, the counter is forced to the segment length, so the
                // next frame moves on instead of taking another tiny step.
                if (counterDistance < 0.01f)
                {
                    _animationTimeCounter = _animationDistance;
                }
            }
            else
            {
                _currentLinePointIndex++;
                if (_currentLinePointIndex < _lineRendererPointsCount)
                {
                    // The new vertex first sits on the previous target, which is also the new
                    // segment's start, so the line grows from there without a jump.
                    _lineRenderer.positionCount = _currentLinePointIndex + 1;
                    _lineRenderer.SetPosition(_currentLinePointIndex, _animatioDestinationPoint);
                    _animationTimeCounter = 0.0f;
                    _animationStartPoint = GetSinglePointPosition(_currentLinePointIndex - 1);
                    _animatioDestinationPoint = GetSinglePointPosition(_currentLinePointIndex);
                    _animationDistance = Vector3.Distance(_animationStartPoint, _animatioDestinationPoint);
                }
                else
                {
                    // Reached when the index equals the vertex count. The flag is cleared first,
                    // so Update returns early afterwards and the callback runs once.
                    _isAnimationStarted = false;
                    if (_onAnimationCompleted != null)
                    {
                        _onAnimationCompleted();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops z, so the line always lies in the z = 0 plane.
    /// </summary>
    private void SetPoints(Vector2 startPos, Vector2 destinationPos)
    {
        _lineStartPos = new Vector3(startPos.x, startPos.y, 0.0f);
        _lineDestinationPos = new Vector3(destinationPos.x, destinationPos.y, 0.0f);
    }

    /// <summary>
    /// Gives vertex pointIndex of the wave: step times the index along the straight line, plus a
    /// sine offset across it. Example with 50 vertices and 2 waves over length 5: step = 5 / 49 ≈
    /// 0.102 and frequency = 4π / 50 ≈ 0.251 rad. Vertex 10 therefore lies about 1.02 along the
    /// line, offset by 0.2 * sin(2.51) ≈ 0.118.
    /// </summary>
    private Vector2 GetSinglePointPosition(int pointIndex)
    {
        // Compute the direction and the length of the line
        Vector3 direction = _lineDestinationPos - _lineStartPos;
        float length = direction.magnitude;
        Vector3 normalizedDirection = direction.normalized;

        // Compute the perpendicular vector
        Vector3 perpendicular = Vector3.Cross(normalizedDirection, Vector3.forward);

        // Compute the step for each line vertex
        float step = length / (_lineRendererPointsCount - 1);

        // Compute the frequency of the sine wave (in radians per point)
        float frequency = 2 * Mathf.PI * _wavesNumber / _lineRendererPointsCount;

        // Compute the offset from the line
        float distance = _amplitude * Mathf.Sin(pointIndex * frequency);

        // Compute the position of the current vertex
        Vector3 positionOnLine = _lineStartPos + pointIndex * step * normalizedDirection;
        // For a direction along +x, the cross product with Vector3.forward is (0, -1, 0), so
        // positive offsets go toward -y. Narrowing to Vector2 loses nothing, since z is 0.
        Vector2 returnedPos = positionOnLine + distance * perpendicular;
        return returnedPos;
    }

    /// <summary>
    /// Writes all _lineRendererPointsCount vertices with the same formula as
    /// GetSinglePointPosition. positionCount must already equal that count, as
    /// ResetAndDrawImmediately sets it.
    /// </summary>
    private void DrawSine()
    {
        // Compute the direction and the length of the line
        Vector3 direction = _lineDestinationPos - _lineStartPos;
        float length = direction.magnitude;
        Vector3 normalizedDirection = direction.normalized;

        // Compute the perpendicular vector
        Vector3 perpendicular = Vector3.Cross(normalizedDirection, Vector3.forward);

        // Compute the step for each line vertex
        float step = length / (_lineRendererPointsCount - 1);

        // Compute the frequency of the sine wave (in radians per point)
        float frequency = 2 * Mathf.PI * _wavesNumber / _lineRendererPointsCount;

        // Generate the vertices for the sinusoidal pattern
        for (int i = 0; i < _lineRendererPointsCount; i++)
        {
            // Compute the offset from the line
            float distance = _amplitude * Mathf.Sin(i * frequency);

            // Compute the position of the current vertex
            Vector3 positionOnLine = _lineStartPos + i * step * normalizedDirection;
            Vector3 positionOnSinewave = positionOnLine + distance * perpendicular;
            _lineRenderer.SetPosition(i, positionOnSinewave);
        }
    }
}
