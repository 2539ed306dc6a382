/*
 * Models a square map as a 50 by 50 grid centred on the world origin and finds walkable cells and
 * routes on it. Init allocates reusable buffers and marks each cell valid by raycasting down at
 * its four corners against the terrain collider layer. GetRoute runs a breadth-first flood over
 * eight neighbours, stores wave numbers in mLengths and walks them back from the end. Routes and
 * random points are cell centres at height 0. Init must run before the other methods because every
 * array is created there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapPathFinder
{

  /// <summary>
  /// Each cell spans mSize / 50 world units; a 1000-unit map gives 20-unit cells.
  /// </summary>
  const int sGridSize = 50;
  int                              mSize;
  RaycastHit[]                     mRayCastHits;
  /// <summary>
  /// Indexed [row, column], where the row follows world z and the column world x. mLengths uses the
  /// same layout and holds 0 for unvisited cells, 1 for the start and one more for each wave.
  /// </summary>
  bool[,]                          mValidCells;
  int[,]                           mLengths;
  /// <summary>
  /// These frontier buffers swap roles every wave. A cell is marked when it is added, so it enters
  /// at most once per search and 2500 slots always suffice.
  /// </summary>
  Point[]                          mListA;
  Point[]                          mListB;
  List<Point>                      mRandomPoints;

  public MapPathFinder()
  {
  }

  public void Init(int size)
  {
    // Each corner ray keeps at most 10 hits; any further hits along the ray are not examined.
    mRayCastHits  = new RaycastHit[10];
    mValidCells   = new bool[sGridSize, sGridSize];
    mLengths      = new int[sGridSize, sGridSize];
    mListA        = new Point[sGridSize * sGridSize];
    mListB        = new Point[sGridSize * sGridSize];
    mRandomPoints = new List<Point>();

    mSize         = size;
    CalculateNavGrid();
  }

  public bool IsPositionValid(Vector3 pos)
  {
    Point point = WorldToGrid(pos);
    return
      (point.x >= 0 && point.x < sGridSize) &&
      (point.y >= 0 && point.y < sGridSize) &&
      mValidCells[point.y, point.x];
  }

  public bool GetRandomPointInSquare(Vector3 origin, float half, out Vector3 point)
  {
    mRandomPoints.Clear();

    Point originPoint = WorldToGrid(origin);

    // Converts the half-width to whole cells, truncating. A half of 100 with 20-unit cells gives a
    // range of 5 and an 11 by 11 block, minus any cells off the grid.
    int range = (int)(half / (mSize / (float)sGridSize));
    for (int j = originPoint.y - range; j <= originPoint.y + range; ++j)
    {
      if (j <= -1 || j >= sGridSize)
      {
        continue;
      }

      for (int i = originPoint.x - range; i <= originPoint.x + range; ++i)
      {
        if (i <= -1 || i >= sGridSize)
        {
          continue;
        }

        if (!mValidCells[j,i])
        {
          continue;
        }

        mRandomPoints.Add(new Point(i, j));
      }
    }

    // No path found
    if (mRandomPoints.Count == 0)
    {
      point = Vector3.zero;
      return false;
    }

    // The point returned is a cell centre at y 0, not at the origin's height.
    int index = MyMath.GetRandomInt(0, mRandomPoints.Count - 1);
    point = GridToWorld(mRandomPoints[index]);

    return true;
  }

  public bool GetRoute(Vector3 startPos, Vector3 endPos, MapPathFinderRoute outRoute)
  {
    outRoute.Clear();

    Point start = WorldToGrid(startPos);
    Point end   = WorldToGrid(endPos);
    // When both positions fall in one cell, the route is the exact inputs rather than cell
    // centres.
    if (start.x == end.x && start.y == end.y)
    {
      outRoute.Add(startPos);
      outRoute.Add(endPos);
      return true;
    }

    int j, k;

    // Every cell is reset because 0 means unvisited and an earlier search leaves numbers behind.
    for (j = 0; j < sGridSize; j++)
    {
      for (k = 0; k < sGridSize; k++)
      {
        mLengths[j,k] = 0;
      }
    }

    // buffer
    Point[] list1 = mListA;
    Point[] list2 = mListB;

    int count1 = 0;
    int count2 = 1;
    // number is the wave value written to cells found in this pass; the start holds 1, so its
    // neighbours get 2.
    int number = 2;

    list2[0] = start;
    mLengths[start.y, start.x] = 1;

    int x, y;
    int m1, n1, m2, n2, m3, n3, m4, n4, m5, n5, m6, n6, m7, n7, m8, n8;

    bool found = false;
    bool go = false;
    bool onBlockedCell;

    do
    {
      go = false;

      for (j = 0; j < count2; j++)
      {
        x = list2[j].x;
        y = list2[j].y;

        // The end is detected when it is taken from the frontier, so the search can stop partway
        // through a wave.
        if (x == end.x && y == end.y)
        {
            found = true;
            break;
        }

        // From a blocked cell every neighbour is accepted, so a start inside an obstacle can
        // spread outward; from a valid cell only valid neighbours are taken.
        onBlockedCell = !mValidCells[y, x];

        m1 = x - 1; n1 = y + 1;
        m2 = x;     n2 = y + 1;
        m3 = x + 1; n3 = y + 1;

        m4 = x - 1; n4 = y;
        m5 = x + 1; n5 = y;

        m6 = x - 1; n6 = y - 1;
        m7 = x;     n7 = y - 1;
        m8 = x + 1; n8 = y - 1;

        if (m1 > -1 && n1 < sGridSize)
        {
          if (mValidCells[n1, m1] || onBlockedCell)
          {
            if (mLengths[n1, m1] == 0)
            {
              list1[count1].x = m1;
              list1[count1].y = n1;
              count1++;
              mLengths[n1, m1] = number;
              go = true;
            }
          }
        }

        if (n2 < sGridSize)
        {
          if (mValidCells[n2, m2] || onBlockedCell)
          {
            if (mLengths[n2, m2] == 0)
            {
              list1[count1].x = m2;
              list1[count1].y = n2;
              count1++;
              mLengths[n2, m2] = number;
              go = true;
            }
          }
        }

        if (m3 < sGridSize && n3 < sGridSize)
        {
          if (mValidCells[n3, m3] || onBlockedCell)
          {
            if (mLengths[n3, m3] == 0)
            {
              list1[count1].x = m3;
              list1[count1].y = n3;
              count1++;
              mLengths[n3, m3] = number;
              go = true;
            }
          }
        }

        if (m4 > -1)
        {
          if (mValidCells[n4, m4] || onBlockedCell)
          {
            if (mLengths[n4, m4] == 0)
            {
              list1[count1].x = m4;
              list1[count1].y = n4;
              count1++;
              mLengths[n4, m4] = number;
              go = true;
            }
          }
        }

        if (m5 < sGridSize)
        {
          if (mValidCells[n5, m5] || onBlockedCell)
          {
            if (mLengths[n5, m5] == 0)
            {
              list1[count1].x = m5;
              list1[count1].y = n5;
              count1++;
              mLengths[n5, m5] = number;
              go = true;
            }
          }
        }

        if (m6 > -1 && n6 > -1)
        {
          if (mValidCells[n6, m6] || onBlockedCell)
          {
            if (mLengths[n6, m6] == 0)
            {
              list1[count1].x = m6;
              list1[count1].y = n6;
              count1++;
              mLengths[n6, m6] = number;
              go = true;
            }
          }
        }

        if (n7 > -1)
        {
          if (mValidCells[n7, m7] || onBlockedCell)
          {
            if (mLengths[n7, m7] == 0)
            {
              list1[count1].x = m7;
              list1[count1].y = n7;
              count1++;
              mLengths[n7, m7] = number;
              go = true;
            }
          }
        }

        if (m8 < sGridSize && n8 > -1)
        {
          if (mValidCells[n8, m8] || onBlockedCell)
          {
            if (mLengths[n8, m8] == 0)
            {
              list1[count1].x = m8;
              list1[count1].y = n8;
              count1++;
              mLengths[n8, m8] = number;
              go = true;
            }
          }
        }
      }

      // The new frontier becomes the current one. If a wave added nothing, go stays false and the
      // search ends without a route.
      count2 = count1;
      count1 = 0;
      Utils.Swap(ref list1, ref list2);
      number++;
    }
    while (found == false && go == true);

    if (found)
    {
      // Walks back from the end by stepping to any neighbour numbered exactly one lower, trying
      // straight neighbours before diagonals, until the start cell (number 1) is reached. Straight
      // and diagonal steps cost the same, so an open route from cell (0,0) to (3,3) has four
      // points along the diagonal.
      outRoute.Add(GridToWorld(end));

      int d;
      do
      {
        d = mLengths[end.y, end.x];

        // Bottom
        x = end.x;
        y = end.y + 1;
        if (y < sGridSize && d - mLengths[y, x] == 1)
        {
          end.x = x;
          end.y = y;
          outRoute.Add(GridToWorld(end));
          continue;
        }

        // Left
        x = end.x - 1;
        y = end.y;
        if (x > -1 && d - mLengths[y, x] == 1)
        {
          end.x = x;
          end.y = y;
          outRoute.Add(GridToWorld(end));
          continue;
        }

        // Right
        x = end.x + 1;
        y = end.y;
        if (x < sGridSize && d - mLengths[y, x] == 1)
        {
          end.x = x;
          end.y = y;
          outRoute.Add(GridToWorld(end));
          continue;
        }

        // Up
        x = end.x;
        y = end.y - 1;
        if (y > -1 && d - mLengths[y, x] == 1)
        {
          end.x = x;
          end.y = y;
          outRoute.Add(GridToWorld(end));
          continue;
        }

        // Bottom left
        x = end.x - 1;
        y = end.y + 1;
        if (x > -1 && y < sGridSize && d - mLengths[y, x] == 1)
        {
          end.x = x;
          end.y = y;
          outRoute.Add(GridToWorld(end));
          continue;
        }

        // Bottom right
        x = end.x + 1;
        y = end.y + 1;
        if (x < sGridSize && y < sGridSize && d - mLengths[y, x] == 1)
        {
          end.x = x;
          end.y = y;
          outRoute.Add(GridToWorld(end));
          continue;
        }

        // Up left
        x = end.x - 1;
        y = end.y - 1;
        if (x > -1 && y > -1 && d - mLengths[y, x] == 1)
        {
          end.x = x;
          end.y = y;
          outRoute.Add(GridToWorld(end));
          continue;
        }

        // Up right
        x = end.x + 1;
        y = end.y - 1;
        if (x < sGridSize && y > -1 && d - mLengths[y, x] == 1)
        {
          end.x = x;
          end.y = y;
          outRoute.Add(GridToWorld(end));
          continue;
        }

        CSLog.ThrowException("Cell not found");
        outRoute.Add(GridToWorld(end));
      }
      while (start.x != end.x || start.y != end.y);
      // Points were gathered from end to start, so reversing makes the route begin at the start
      // cell's centre.
      outRoute.Reverse();
      return true;
    }
    return false;
  }

  /// <summary>
  /// A cell is blocked if any of its four corner rays hits the layer above y 0. Rays with no hits,
  /// or with all hits at or below 0, leave it valid. Each ray starts 1000 units up and reaches
  /// 2000, so it covers heights from 1000 down to -1000.
  /// </summary>
  void CalculateNavGrid()
  {
    float half  = -mSize * 0.5f;
    float delta = mSize / (float)sGridSize;

    int layerMask = 1 << LayerMask.NameToLayer("TerrainProjectileCollider");

    for (int j = 0; j < sGridSize; ++j)
    {
      for (int i = 0; i < sGridSize; ++i)
      {
        // j is the row along world z and i the column along world x.
        float z0 = half + j * delta;
        float x0 = half + i * delta;
        float z1 = half + j * delta + delta;
        float x1 = half + i * delta + delta;

        Vector3 p0 = new Vector3(x0, 0, z0);
        Vector3 p1 = new Vector3(x1, 0, z0);
        Vector3 p2 = new Vector3(x0, 0, z1);
        Vector3 p3 = new Vector3(x1, 0, z1);

        Vector3 up = new Vector3(0, 1000, 0);
        Vector3 dn = -Vector3.up;

        int hits = Physics.RaycastNonAlloc(p0 + up, dn, mRayCastHits, 2000.0f, layerMask, QueryTriggerInteraction.Ignore);
        if (hits > 0 && !AllHitsAreUnderwater(mRayCastHits, hits))
        {
          mValidCells[j, i] = false;
          continue;
        }

        hits = Physics.RaycastNonAlloc(p1 + up, dn, mRayCastHits, 2000.0f, layerMask, QueryTriggerInteraction.Ignore);
        if (hits > 0 && !AllHitsAreUnderwater(mRayCastHits, hits))
        {
          mValidCells[j, i] = false;
          continue;
        }

        hits = Physics.RaycastNonAlloc(p2 + up, dn, mRayCastHits, 2000.0f, layerMask, QueryTriggerInteraction.Ignore);
        if (hits > 0 && !AllHitsAreUnderwater(mRayCastHits, hits))
        {
          mValidCells[j, i] = false;
          continue;
        }

        hits = Physics.RaycastNonAlloc(p3 + up, dn, mRayCastHits, 2000.0f, layerMask, QueryTriggerInteraction.Ignore);
        if (hits > 0 && !AllHitsAreUnderwater(mRayCastHits, hits))
        {
          mValidCells[j, i] = false;
          continue;
        }

        mValidCells[j, i] = true;
      }
    }
  }

  /// <summary>
  /// Builds a flat quad 0.1 above the plane for each valid cell, wound to face upward. The arrays
  /// are sized for the full grid, so unused triangle slots stay 0 and form degenerate triangles on
  /// vertex 0 that draw nothing.
  /// </summary>
  void ShowGridMesh()
  {
    GameObject go = new GameObject();
    go.AddComponent<MeshRenderer>();
    MeshFilter filter = go.AddComponent<MeshFilter>();

    Vector3[] vertices  = new Vector3[sGridSize * sGridSize * 4];
    int[]     triangles = new int[sGridSize * sGridSize * 6];

    float half  = -mSize * 0.5f;
    float delta = mSize / (float)sGridSize;

    int vIndex  = 0;
    int fIndex  = 0;

    for (int j = 0; j < sGridSize; ++j)
    {
      for (int i = 0; i < sGridSize; ++i)
      {
        if (!mValidCells[j, i])
        {
          continue;
        }

        float z0 = half + j * delta;
        float x0 = half + i * delta;
        float z1 = half + j * delta + delta;
        float x1 = half + i * delta + delta;

        vertices[vIndex + 0] = new Vector3(x0, 0.1f, z0);
        vertices[vIndex + 1] = new Vector3(x1, 0.1f, z0);
        vertices[vIndex + 2] = new Vector3(x0, 0.1f, z1);
        vertices[vIndex + 3] = new Vector3(x1, 0.1f, z1);

        triangles[fIndex + 0] = vIndex;
        triangles[fIndex + 1] = vIndex + 2;
        triangles[fIndex + 2] = vIndex + 1;

        triangles[fIndex + 3] = vIndex + 2;
        triangles[fIndex + 4] = vIndex + 3;
        triangles[fIndex + 5] = vIndex + 1;

        vIndex += 4;
        fIndex += 6;
      }
    }

    Mesh mesh     = filter.mesh;
    mesh.vertices = vertices;
    mesh.triangles= triangles;
    mesh.RecalculateBounds();
  }

  /// <summary>
  /// A hit counts as underwater when its point is at or below y 0.
  /// </summary>
  bool AllHitsAreUnderwater(RaycastHit[] hits, int count)
  {
    for (int i = 0; i < count; ++i)
    {
      if (hits[i].point.y > 0)
      {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Shifts by half the map so the corner maps to 0, divides by cell size and clamps, which puts
  /// positions off the map into edge cells. With mSize 1000, x -490 becomes column 0, and x 510
  /// gives 50, clamped to 49.
  /// </summary>
  Point WorldToGrid(Vector3 point)
  {
    float delta = mSize / (float)sGridSize;
    point.x += mSize * 0.5f;
    point.z += mSize * 0.5f;

    int x = Mathf.Clamp((int)(point.x / delta), 0, sGridSize - 1);
    int y = Mathf.Clamp((int)(point.z / delta), 0, sGridSize - 1);

    return new Point(x,y);
  }

  /// <summary>
  /// Returns the cell centre at y 0; on a 1000-unit map cell (0,0) is (-490, 0, -490).
  /// </summary>
  Vector3 GridToWorld(Point point)
  {
    float half  = -mSize * 0.5f;
    float delta = mSize / (float)sGridSize;
    return new Vector3(half + delta * point.x + delta * 0.5f, 0, half + delta * point.y + delta * 0.5f);
  }

  /// <summary>
  /// x is the column along world x and y the row along world z.
  /// </summary>
  struct Point
  {

    public int x;
    public int y;

    public Point(int _x, int _y)
    {
      x = _x;
      y = _y;
    }
  }
}
