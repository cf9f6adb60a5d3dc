/*
 * Runs a timed minigame: the server spawns players, the timer and score UI are shown at start, and
 * the server ends the round once the timer reaches zero. GetRandomNavMeshPoint picks random
 * NavMesh points weighted by triangle area. On its first call it builds a running-area table and a
 * BinaryTree over it, then reuses them. It draws from rand, so InitializeMinigame must run before
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using WELLAVIO.Net;
using WELLAVIO.Utility;

public class SpeedDemonController : MinigameController
{
    [Header("Minigame specific attributes")]
    private System.Random rand;

    private NavMeshTriangulation triangulation;
    private BinaryTree binaryTree;
    private float totalArea = 0f;

    public override void InitializeMinigame()
    {
        base.InitializeMinigame();

        // Seeding from Unity's Random gives each controller its own sequence.
        rand = new System.Random(Random.Range(0, int.MaxValue));
        if (WELLAVIO.Net.NetSystem.IsServer)
            SpawnPlayers("SpeedDemonPlayer");

        triangulation = NavMesh.CalculateTriangulation();
    }

    public override void StartMinigame()
    {
        CreateTimer(UIAnchorType.TopRight, new Vector2(75, 75), roundLength);
        CreateScoreUI(UIAnchorType.TopLeft, new Vector2(145, 45), 68);

        base.StartMinigame();
    }

    public override void RoundEnded()
    {
        base.RoundEnded();
    }

    public override void ResetRound()
    {
        base.ResetRound();
    }

    public override void RoundStarting()
    {
        base.RoundStarting();
    }

    public override void StartNewRound()
    {
        base.StartNewRound();
    }

    private void Update()
    {
        // Only the server checks the timer, so only the server ends the round.
        if (State == MinigameControllerState.Playing && WELLAVIO.Net.NetSystem.IsServer)
        {
            if (ui_timer.time_test <= 0)
            {
                EndRound(1f, 1f);
            }
        }
    }

    public override void ReleaseMinigame()
    {
        base.ReleaseMinigame();
    }

    public override bool HasLoadedLocally()
    {
        return base.HasLoadedLocally();
    }

    public Vector3 GetRandomNavMeshPoint()
    {
        if (binaryTree == null)
        {
            triangulation = NavMesh.CalculateTriangulation();

            // An empty NavMesh leaves binaryTree null, so every later call rebuilds the table and
            // returns Vector3.zero.
            if (triangulation.vertices.Length > 0)
            {
                List<float> cumulativeAreas = new List<float>();

                // For each triangle, the first three indices of the triangulation's index array are its vertices.

                for (int i = 0; i < triangulation.indices.Length / 3; i++)
                {
                    int index = i * 3;


                    Vector3 v1 = triangulation.vertices[triangulation.indices[index]];
                    Vector3 v2 = triangulation.vertices[triangulation.indices[index + 1]];
                    Vector3 v3 = triangulation.vertices[triangulation.indices[index + 2]];

                    float sideLength1 = Vector3.Distance(v1, v2);
                    float sideLength2 = Vector3.Distance(v2, v3);
                    float sideLength3 = Vector3.Distance(v3, v1);
                    // Heron's formula with p as the semi-perimeter: sides 3, 4 and 5 give p = 6
                    // and sqrt(6*3*2*1) = 6.
                    float p = (sideLength1 + sideLength2 + sideLength3) / 2f;
                    // Max clamps the small negative products that float rounding can give on flat
                    // triangles, where Sqrt would return NaN.
                    float area = Mathf.Sqrt(Mathf.Max(0f, p * (p - sideLength1) * (p - sideLength2) * (p - sideLength3)));

                    // Each entry is the area before triangle i is added, so areas 2 and 3 give [0,
                    // 2] with totalArea 5.
                    cumulativeAreas.Add(totalArea);
                    totalArea += area;
                }

                binaryTree = new BinaryTree(cumulativeAreas.ToArray());
            }
        }

        if (binaryTree != null)
        {
            // A value of 3.1 in that example falls at or after 2, which selects the second
            // triangle.
            float randomValue = ZPMath.RandomFloat(rand, 0f, totalArea);

            // Get the index of the triangle the chosen random value falls between.

            int index = binaryTree.FindPoint(randomValue) * 3;
            Vector3[] vertices = triangulation.vertices;
            int[] indices = triangulation.indices;

            return ZPMath.RandomTrianglePoint(vertices[indices[index]], vertices[indices[index + 1]], vertices[indices[index + 2]], rand);
        }

        return Vector3.zero;
    }
}
