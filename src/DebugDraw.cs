using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Immediate wire drawing for the editor's gizmos. During a frame the gizmos queue lines and icon
/// quads through the current matrix and colour; a camera carrying DebugDrawObject takes the
/// frame's queue before culling and draws it with GL after it has rendered. A queued shape lasts
/// one frame.
/// </summary>
public class DebugDraw
{
    private struct Line
    {
        public Vector3 start;
        public Vector3 end;
        public Color color;
    }

    private struct Quad
    {
        public Matrix4x4 matrix;
        public Color color;
        public int spriteIndex;
    }

    /// <summary>
    /// The quad icons sit in a 4 by 4 sprite atlas, row by row from the top left.
    /// </summary>
    private const int QuadAtlasColumns = 4;

    private static DebugDraw m_instance;

    public static DebugDraw Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new DebugDraw();
            }
            return m_instance;
        }
    }

    private Matrix4x4 m_matrix = Matrix4x4.identity;
    private Color m_color = Color.white;

    // The queue of the frame being built, and the queue a camera took to draw.
    private List<Line> m_lines = new List<Line>();
    private List<Quad> m_quads = new List<Quad>();
    private List<Line> m_drawLines = new List<Line>();
    private List<Quad> m_drawQuads = new List<Quad>();
    private int m_queueFrame = -1;

    private Material m_lineMaterial;

    public void SetMatrix(Matrix4x4 matrix)
    {
        m_matrix = matrix;
    }

    public void SetColor(Color color)
    {
        m_color = color;
    }

    /// <summary>
    /// Drops everything queued and resets the matrix and colour.
    /// </summary>
    public void Clear()
    {
        m_lines.Clear();
        m_quads.Clear();
        m_drawLines.Clear();
        m_drawQuads.Clear();
        m_matrix = Matrix4x4.identity;
        m_color = Color.white;
    }

    /// <summary>
    /// The camera is about to render: the frame's queue becomes the one it draws.
    /// </summary>
    public void OnPreCull()
    {
        List<Line> lines = m_drawLines;
        m_drawLines = m_lines;
        m_lines = lines;
        m_lines.Clear();

        List<Quad> quads = m_drawQuads;
        m_drawQuads = m_quads;
        m_quads = quads;
        m_quads.Clear();
    }

    /// <summary>
    /// Draws the taken queue in world space with GL lines and quads.
    /// </summary>
    public void OnPostRender()
    {
        if (m_lineMaterial == null)
        {
            m_lineMaterial = new Material(Shader.Find("Hidden/Internal-Colored"));
        }
        m_lineMaterial.SetPass(0);

        GL.PushMatrix();
        GL.Begin(GL.LINES);
        for (int i = 0; i < m_drawLines.Count; i++)
        {
            GL.Color(m_drawLines[i].color);
            GL.Vertex(m_drawLines[i].start);
            GL.Vertex(m_drawLines[i].end);
        }
        GL.End();

        GL.Begin(GL.QUADS);
        float cell = 1f / QuadAtlasColumns;
        for (int i = 0; i < m_drawQuads.Count; i++)
        {
            Quad quad = m_drawQuads[i];
            float u = (quad.spriteIndex % QuadAtlasColumns) * cell;
            float v = 1f - (quad.spriteIndex / QuadAtlasColumns + 1) * cell;
            GL.Color(quad.color);
            GL.TexCoord2(u, v);
            GL.Vertex(quad.matrix.MultiplyPoint(new Vector3(-0.5f, -0.5f, 0f)));
            GL.TexCoord2(u, v + cell);
            GL.Vertex(quad.matrix.MultiplyPoint(new Vector3(-0.5f, 0.5f, 0f)));
            GL.TexCoord2(u + cell, v + cell);
            GL.Vertex(quad.matrix.MultiplyPoint(new Vector3(0.5f, 0.5f, 0f)));
            GL.TexCoord2(u + cell, v);
            GL.Vertex(quad.matrix.MultiplyPoint(new Vector3(0.5f, -0.5f, 0f)));
        }
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// A queue left over from an earlier frame that no camera took is dropped.
    /// </summary>
    private void BeginQueue()
    {
        if (m_queueFrame != Time.frameCount)
        {
            m_lines.Clear();
            m_quads.Clear();
            m_queueFrame = Time.frameCount;
        }
    }

    private void AddWorldLine(Vector3 start, Vector3 end, Color color)
    {
        BeginQueue();
        m_lines.Add(new Line { start = start, end = end, color = color });
    }

    private void AddLine(Matrix4x4 matrix, Vector3 start, Vector3 end)
    {
        AddWorldLine(matrix.MultiplyPoint(start), matrix.MultiplyPoint(end), m_color);
    }

    /// <summary>
    /// A line between two points of the current matrix's space.
    /// </summary>
    public void DrawLine(Vector3 start, Vector3 end)
    {
        AddLine(m_matrix, start, end);
    }

    /// <summary>
    /// Two unit vectors that span the plane at right angles to the normal. For the normal back the
    /// first is +X and the second +Y.
    /// </summary>
    private static void GetPlaneAxes(Vector3 normal, out Vector3 axisU, out Vector3 axisV)
    {
        normal = normal.normalized;
        axisU = Vector3.Cross(normal, Vector3.up);
        if (axisU.sqrMagnitude < 0.0001f)
        {
            axisU = Vector3.Cross(normal, Vector3.forward);
        }
        axisU = axisU.normalized;
        axisV = Vector3.Cross(axisU, normal);
    }

    private static Vector3 ArcPoint(Vector3 center, Vector3 axisU, Vector3 axisV, float angle, float radius)
    {
        float rad = angle * Mathf.Deg2Rad;
        return center + (axisU * Mathf.Cos(rad) + axisV * Mathf.Sin(rad)) * radius;
    }

    private void AddArc(Vector3 center, Vector3 axisU, Vector3 axisV, float radius, int segments, float startAngle, float arc)
    {
        int steps = Mathf.Max(1, segments);
        Vector3 previous = ArcPoint(center, axisU, axisV, startAngle, radius);
        for (int i = 1; i <= steps; i++)
        {
            Vector3 next = ArcPoint(center, axisU, axisV, startAngle + arc * i / steps, radius);
            AddLine(m_matrix, previous, next);
            previous = next;
        }
    }

    /// <summary>
    /// The point at the angle (degrees) on the circle around the normal, in the current matrix's
    /// space.
    /// </summary>
    public Vector3 GetCirclePoint(Vector3 center, Vector3 normal, float angle, float radius)
    {
        Vector3 axisU;
        Vector3 axisV;
        GetPlaneAxes(normal, out axisU, out axisV);
        return ArcPoint(center, axisU, axisV, angle, radius);
    }

    /// <summary>
    /// A circle, or the part of it from startAngle over arc degrees, in segments lines.
    /// </summary>
    public void DrawWireCircle(Vector3 center, float radius, Vector3 normal, int segments, float startAngle, float arc)
    {
        Vector3 axisU;
        Vector3 axisV;
        GetPlaneAxes(normal, out axisU, out axisV);
        AddArc(center, axisU, axisV, radius, segments, startAngle, arc);
    }

    /// <summary>
    /// Three circles around the axes; the arc limits the one around Z, the axis an emitter's arc
    /// turns about.
    /// </summary>
    public void DrawWireSphere(Vector3 center, float radius, int segments, float arc)
    {
        DrawWireCircle(center, radius, Vector3.back, segments, 0f, arc);
        DrawWireCircle(center, radius, Vector3.up, segments, 0f, 360f);
        DrawWireCircle(center, radius, Vector3.right, segments, 0f, 360f);
    }

    /// <summary>
    /// The half sphere on the +Z side: its base circle and two half circles over it.
    /// </summary>
    public void DrawWireHemiSphere(Vector3 center, float radius, int segments, float arc)
    {
        DrawWireCircle(center, radius, Vector3.back, segments, 0f, arc);
        AddArc(center, Vector3.right, Vector3.forward, radius, segments / 2, 0f, 180f);
        AddArc(center, Vector3.up, Vector3.forward, radius, segments / 2, 0f, 180f);
    }

    /// <summary>
    /// A cone along the direction: a base circle of the radius, opening by the full angle over
    /// the length, with four side lines inside the arc.
    /// </summary>
    public void DrawWireCone(Vector3 direction, float radius, float angle, float length, float arc)
    {
        Vector3 axisU;
        Vector3 axisV;
        GetPlaneAxes(direction, out axisU, out axisV);
        Vector3 end = direction.normalized * length;
        float endRadius = radius + Mathf.Tan(angle * 0.5f * Mathf.Deg2Rad) * length;

        if (radius > 0f)
        {
            AddArc(Vector3.zero, axisU, axisV, radius, 32, 0f, arc);
        }
        AddArc(end, axisU, axisV, endRadius, 32, 0f, arc);

        for (float sideAngle = 0f; sideAngle < 360f; sideAngle += 90f)
        {
            if (sideAngle > arc)
            {
                break;
            }
            AddLine(m_matrix, ArcPoint(Vector3.zero, axisU, axisV, sideAngle, radius), ArcPoint(end, axisU, axisV, sideAngle, endRadius));
        }
        if (arc < 360f)
        {
            AddLine(m_matrix, ArcPoint(Vector3.zero, axisU, axisV, arc, radius), ArcPoint(end, axisU, axisV, arc, endRadius));
        }
    }

    /// <summary>
    /// A ring of the radius in the XY plane with a tube of donutRadius around it: its inner, outer,
    /// upper and lower rings and four tube circles inside the arc.
    /// </summary>
    public void DrawWireDonut(Vector3 center, float radius, float donutRadius, int segments, float arc)
    {
        DrawWireCircle(center, radius + donutRadius, Vector3.back, segments, 0f, arc);
        DrawWireCircle(center, Mathf.Max(0f, radius - donutRadius), Vector3.back, segments, 0f, arc);
        DrawWireCircle(center + Vector3.forward * donutRadius, radius, Vector3.back, segments, 0f, arc);
        DrawWireCircle(center - Vector3.forward * donutRadius, radius, Vector3.back, segments, 0f, arc);

        for (float tubeAngle = 0f; tubeAngle <= arc && tubeAngle < 360f; tubeAngle += 90f)
        {
            Vector3 ringPoint = GetCirclePoint(center, Vector3.back, tubeAngle, radius);
            Vector3 outward = (ringPoint - center).normalized;
            AddArc(ringPoint, outward, Vector3.forward, donutRadius, 16, 0f, 360f);
        }
    }

    /// <summary>
    /// The twelve edges of a box, through the given matrix rather than the current one.
    /// </summary>
    public void DrawWireCube(Vector3 center, Vector3 size, Matrix4x4 matrix)
    {
        Vector3 h = size * 0.5f;
        Vector3[] c = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            c[i] = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
        }
        for (int i = 0; i < 8; i++)
        {
            // Each corner joins the corners that differ from it in one axis bit above its own.
            for (int bit = 1; bit < 8; bit <<= 1)
            {
                if ((i & bit) == 0)
                {
                    AddLine(matrix, c[i], c[i | bit]);
                }
            }
        }
    }

    /// <summary>
    /// A capsule of full height along the axis of the direction (0 X, 1 Y, 2 Z): two end rings,
    /// four side lines and the half circles of both caps.
    /// </summary>
    public void DrawCapsule(Vector3 center, float height, float radius, int direction)
    {
        Vector3 axis = direction == 0 ? Vector3.right : (direction == 2 ? Vector3.forward : Vector3.up);
        Vector3 axisU;
        Vector3 axisV;
        GetPlaneAxes(axis, out axisU, out axisV);
        float halfCylinder = Mathf.Max(0f, height * 0.5f - radius);
        Vector3 top = center + axis * halfCylinder;
        Vector3 bottom = center - axis * halfCylinder;

        AddArc(top, axisU, axisV, radius, 32, 0f, 360f);
        AddArc(bottom, axisU, axisV, radius, 32, 0f, 360f);
        AddLine(m_matrix, top + axisU * radius, bottom + axisU * radius);
        AddLine(m_matrix, top - axisU * radius, bottom - axisU * radius);
        AddLine(m_matrix, top + axisV * radius, bottom + axisV * radius);
        AddLine(m_matrix, top - axisV * radius, bottom - axisV * radius);

        AddArc(top, axisU, axis, radius, 16, 0f, 180f);
        AddArc(top, axisV, axis, radius, 16, 0f, 180f);
        AddArc(bottom, axisU, -axis, radius, 16, 0f, 180f);
        AddArc(bottom, axisV, -axis, radius, 16, 0f, 180f);
    }

    /// <summary>
    /// The camera's view volume from its near to its far plane, along +Z of the current matrix.
    /// </summary>
    public void DrawFrustrum(Camera camera)
    {
        Vector3[] near = FrustumCorners(camera, camera.nearClipPlane);
        Vector3[] far = FrustumCorners(camera, camera.farClipPlane);
        for (int i = 0; i < 4; i++)
        {
            AddLine(m_matrix, near[i], near[(i + 1) % 4]);
            AddLine(m_matrix, far[i], far[(i + 1) % 4]);
            AddLine(m_matrix, near[i], far[i]);
        }
    }

    private static Vector3[] FrustumCorners(Camera camera, float distance)
    {
        float halfHeight = camera.orthographic ? camera.orthographicSize : Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
        float halfWidth = halfHeight * camera.aspect;
        return new Vector3[]
        {
            new Vector3(-halfWidth, -halfHeight, distance),
            new Vector3(-halfWidth, halfHeight, distance),
            new Vector3(halfWidth, halfHeight, distance),
            new Vector3(halfWidth, -halfHeight, distance)
        };
    }

    /// <summary>
    /// A world grid on the ground plane around the origin: lineCount + 1 lines each way over the
    /// size, every tenth line and the lines through the origin in the bold colour.
    /// </summary>
    public void DrawGrid(int lineCount, float size, Color32 color, Color32 boldColor)
    {
        float half = size * 0.5f;
        float spacing = size / lineCount;
        for (int i = 0; i <= lineCount; i++)
        {
            float offset = -half + i * spacing;
            Color lineColor = (i - lineCount / 2) % 10 == 0 ? boldColor : color;
            AddWorldLine(new Vector3(offset, 0f, -half), new Vector3(offset, 0f, half), lineColor);
            AddWorldLine(new Vector3(-half, 0f, offset), new Vector3(half, 0f, offset), lineColor);
        }
    }

    /// <summary>
    /// Every triangle edge of the mesh once, in the transform's space; the transform's matrix
    /// becomes the current one.
    /// </summary>
    public void DrawMesh(Mesh mesh, Transform transform)
    {
        SetMatrix(transform.localToWorldMatrix);
        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;
        HashSet<long> drawnEdges = new HashSet<long>();
        for (int i = 0; i + 2 < triangles.Length; i += 3)
        {
            for (int e = 0; e < 3; e++)
            {
                int a = triangles[i + e];
                int b = triangles[i + (e + 1) % 3];
                long key = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
                if (drawnEdges.Add(key))
                {
                    AddLine(m_matrix, vertices[a], vertices[b]);
                }
            }
        }
    }

    /// <summary>
    /// An icon quad of the sprite atlas, one unit wide in the XY plane of the current matrix.
    /// </summary>
    public void DrawQuad(int spriteIndex)
    {
        BeginQueue();
        m_quads.Add(new Quad { matrix = m_matrix, color = m_color, spriteIndex = spriteIndex });
    }

    /// <summary>
    /// A line with an arrow head at its end, the head spread along right.
    /// </summary>
    public void DrawWireArrow(Vector3 from, Vector3 to, Vector3 right)
    {
        Vector3 line = to - from;
        Vector3 headBase = to - line * 0.25f;
        Vector3 spread = right.normalized * line.magnitude * 0.125f;
        AddLine(m_matrix, from, to);
        AddLine(m_matrix, to, headBase + spread);
        AddLine(m_matrix, to, headBase - spread);
    }

    /// <summary>
    /// A rectangle of the size centred on the origin, in the plane at right angles to the normal.
    /// </summary>
    public void DrawWireSquare(Vector2 size, Vector3 normal)
    {
        Vector3 axisU;
        Vector3 axisV;
        GetPlaneAxes(normal, out axisU, out axisV);
        Vector3 u = axisU * size.x * 0.5f;
        Vector3 v = axisV * size.y * 0.5f;
        AddLine(m_matrix, -u - v, -u + v);
        AddLine(m_matrix, -u + v, u + v);
        AddLine(m_matrix, u + v, u - v);
        AddLine(m_matrix, u - v, -u - v);
    }
}
