using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws a still sine-shaped line from this object's position to the world origin when it starts.
/// </summary>
public class LineSinewaveTest : MonoBehaviour
{
    [SerializeField]
    private int _acuracyMultiplier = 50;
    [SerializeField]
    private float _amplitude = 0.2f;
    [SerializeField]
    private float _numWavesInUnit = 1.0f;

    private Vector3 vmul(float s, Vector3 a)
    {
        return new Vector3(s * a.x, s * a.y, s * a.z);
    }

    private Vector3 vadd(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    private Vector3 vsub(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    /// <summary>
    /// Uses only x and y, so it gives the 2D length and ignores z.
    /// </summary>
    private float vlength(Vector3 a)
    {
        return Mathf.Sqrt(a.x * a.x + a.y * a.y);
    }

    private Vector3 vnormalize(Vector3 a)
    {
        return vmul(1.0f / vlength(a), a);
    }

    private Vector3 vrotate(Vector3 a)
    {
        return new Vector3(a.x, -a.y, a.z);
    }

    public void Start()
    {
        // get positions for both ends of the line
        Vector3 start = this.transform.position;
        Vector3 end = Vector3.zero;
        float dist = Vector3.Distance(start, end);
        // The point count grows with both distance and amplitude. For example distance 5 × 0.2 ×
        // 50 gives 50 points. Below 2 points the step divides by zero or goes negative.
        int numPoints = (int) (dist * _amplitude * _acuracyMultiplier);
        LineRenderer lineRenderer = this.gameObject.AddComponent<LineRenderer>();
        // Shader.Find returns null if the shader is not in the build.
        lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
        lineRenderer.startWidth = 0.2f;
        lineRenderer.endWidth = 0.2f;
        lineRenderer.positionCount = numPoints;
        // The wave count is truncated, so a distance under 1 with one wave per unit draws a
        // straight line.
        DrawSine(lineRenderer, start, end, _amplitude, numPoints, (int) (dist * _numWavesInUnit));
    }

    private void DrawSine(LineRenderer lineRenderer, Vector3 start, Vector3 end, float amplitude, int numPoints, int numWaves)
    {
        // Compute the direction and the length of the line
        Vector3 direction = end - start;
        float length = direction.magnitude;
        Vector3 normalizedDirection = direction.normalized;

        // Compute the perpendicular vector
        Vector3 perpendicular = Vector3.Cross(normalizedDirection, Vector3.forward);

        // Compute the step for each line vertex
        float step = length / (numPoints - 1);

        // Compute the frequency of the sine wave (in radians per point)
        float frequency = 2 * Mathf.PI * numWaves / numPoints;

        // Generate the vertices for the sinusoidal pattern
        for (int i = 0; i < numPoints; i++)
        {
            // Compute the offset from the line
            float distance = amplitude * Mathf.Sin(i * frequency);

            // Compute the position of the current vertex
            Vector3 positionOnLine = start + i * step * normalizedDirection;
            Vector3 positionOnSinewave = positionOnLine + distance * perpendicular;
            lineRenderer.SetPosition(i, positionOnSinewave);

        }
    }
}
