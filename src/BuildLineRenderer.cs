/*
 * Draws a line renderer along a Bezier spline, in edit mode too. In play, each interior control
 * point accelerates toward a random target within maxDist of its starting position and picks a new
 * one on arrival. Anchors then pin the first, second and last points before the spline is
 * resampled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuildLineRenderer : MonoBehaviour
{    
    public BezierSpline spline;
    public LineRenderer lineRenderer;

    public int segments = 20;

    public bool update;

    public GameObject startAnchor;
    public GameObject startAnchor2;
    public GameObject endAnchor;
    float maxDist = .1f;
    float arriveDist = 0.01f;
    float maxSpeed = .1f;
    float acceleration = .1f;

    Vector3[] targets;
    Vector3[] velocities;
    Vector3[] originalPositions;

    void Start()
    {
        velocities = new Vector3[spline.ControlPointCount];
        targets = new Vector3[spline.ControlPointCount];
        originalPositions = new Vector3[spline.ControlPointCount];

        for (int i = 0; i < originalPositions.Length; i++)
        {
            originalPositions[i] = spline.GetControlPoint(i);
            targets[i] = originalPositions[i] + Random.insideUnitSphere * maxDist;
        }
    }

    void Update()
    {
        if (Application.isPlaying)
        {
            update = true;
            DoMovement();
        }

        if (startAnchor != null)
            spline.SetControlPoint(0, startAnchor.transform.position);
        if (startAnchor2 != null)
            spline.SetControlPoint(1, startAnchor2.transform.position);
        if (endAnchor != null)
            spline.SetControlPoint(spline.ControlPointCount - 1, endAnchor.transform.position);

        UpdateRenderer();
    }

    void DoMovement()
    {
        // Targets are refreshed in a separate pass before any point moves; the ends are skipped,
        // and anchors override index 1 afterwards.
        for (int i = 1; i < spline.ControlPointCount - 1; i++)
        {
            if (Vector3.Distance(targets[i], spline.GetControlPoint(i)) < arriveDist)
            {
                targets[i] = originalPositions[i] + Random.insideUnitSphere * maxDist;
            }  
        }
        for (int i = 1; i < spline.ControlPointCount - 1; i++)
        {
            Vector3 cp = spline.GetControlPoint(i);

            velocities[i] += (targets[i] - cp).normalized * acceleration * Time.deltaTime;
            // Caps speed at maxSpeed while keeping direction; a velocity of length 0.3 becomes
            // 0.1.
            velocities[i] = velocities[i].normalized * Mathf.Min(velocities[i].magnitude, maxSpeed);

            cp += velocities[i] * Time.deltaTime;

            spline.SetControlPoint(i, cp);
        }

    }

    void UpdateRenderer()
    {      
        Vector3[] positions = new Vector3[segments + 1];
        // With 20 segments the step is 0.05, giving t = 0, 0.05, …, 1 and both spline ends.
        double segmentSize = (float)1 / segments;
        for (int i = 0; i <= segments; i++)
        {
            double t = segmentSize * i;
            positions[i] = spline.GetPoint((float)t);
        }

        lineRenderer.positionCount = positions.Length;
        lineRenderer.SetPositions(positions);

        update = false;

    }
}
