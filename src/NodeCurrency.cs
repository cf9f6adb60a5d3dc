/*
 * Chooses up to five surface points in a ring around this object. It casts rays straight down
 * against layer 10 at very fine angle steps, then ranks the hits so the most upward-facing
 * surfaces come first. It then picks points greedily, keeping them at least 35 degrees apart
 * around the ring. The result is stored in positions, and gameMap is taken from a parent when the
 * object starts.
 */
using System.Collections.Generic;
using UnityEngine;
using WELLAVIO.Utility;

public class NodeCurrency : MonoBehaviour
{
    public int currency;

    public const int points = 5;

    [System.Serializable]
    public struct CurrencyPoint
    {
        public Vector3 position;
        public Vector3 normal;
        public float angle;

        public CurrencyPoint(Vector3 position, Vector3 normal, float angle)
        {
            this.position = position;
            this.normal = normal;
            this.angle = angle;
        }
    }

    public CurrencyPoint[] positions;

    public GameMap gameMap;

    // Start is called before the first frame update
    void Start()
    {
        gameMap = GetComponentInParent<GameMap>();
    }

    private MeshFilter[] filters;
    private GameObject[] gameObjects;


    /// <summary>
    /// positions is only replaced when all five points are found. If there are no hits at all, or
    /// the pool runs out early, the previous array is kept.
    /// </summary>
    public void UpdatePositions()
    {
        Vector3 up = Vector3.up;
        float raycastDistance = 1.3f;
        float minDegreeDiference = 35;
        List<CurrencyPoint> currencyPointsPPool = new List<CurrencyPoint>();
        // A step of 1/90 gives 32,400 samples from 0 up to 360. Each sample's ray starts 1.3 units
        // out from a point one unit above the object and reaches at most 1.5 units down.
        float step = 1 / 90f;
        for (float i = 0; i < 360; i += step)
        {
            if (Physics.Raycast(ZPMath.CirclePosition(transform.position + up, raycastDistance, i), Vector3.down, out RaycastHit hit, 1.5f, 1 << 10))
            {
                currencyPointsPPool.Add(new CurrencyPoint(hit.point, hit.normal, i));
            }
        }
        // Higher normal.y, meaning a flatter surface, sorts first. Normals whose y values differ
        // by less than 0.05 count as equal, and List.Sort does not keep the order of equal items.
        currencyPointsPPool.Sort(new System.Comparison<CurrencyPoint>((CurrencyPoint x, CurrencyPoint y) =>
        {
            float dif = Mathf.Abs(x.normal.y - y.normal.y);
            if (x.normal.y == y.normal.y)
                return 0;
            else if (dif < 0.05f)
                return 0;
            if (x.normal.y > y.normal.y)
                return -1;
            return 1;
        }));

        if (currencyPointsPPool.Count == 0)
            return;
        List<CurrencyPoint> cPs = new List<CurrencyPoint>();

        for (int i = 0; i < points; i++)
        {
            // The flattest remaining hit is taken next. Then every hit within 35 degrees of it,
            // measured with DeltaAngle so the ring wraps around, is dropped. For example, a pick
            // at 90 removes the hits from just above 55 to just below 125.
            cPs.Add(currencyPointsPPool[0]);
            currencyPointsPPool.RemoveAt(0);
            for (int j = 0; j < currencyPointsPPool.Count;)
            {
                if (Mathf.Abs(Mathf.DeltaAngle(currencyPointsPPool[j].angle, cPs[i].angle)) < minDegreeDiference)
                {
                    currencyPointsPPool.RemoveAt(j);
                    continue;
                }
                j++;
            }
            if(currencyPointsPPool.Count == 0 && cPs.Count < points)
            {
                return;
            }
        }
        positions = cPs.ToArray();
    }

}
