/*
 * Holds an ordered list of route points and an index into it. MapPathFinder.GetRoute fills it
 * through Clear, Add and Reverse.
 */
using UnityEngine;

using System.Collections.Generic;

public class MapPathFinderRoute
{

  List<Vector3> mPoints;
  int           mCurrentPoint;

  public MapPathFinderRoute()
  {
    mPoints = new List<Vector3>();
  }

  public void Clear()
  {
    mCurrentPoint = 0;
    mPoints.Clear();
  }

  /// <summary>
  /// Picks the nearest point, keeping the earlier index on ties. At least one point is needed,
  /// because index 0 is read first.
  /// </summary>
  public void UpdateCurrentPoint(Vector3 position)
  {
    mCurrentPoint = 0;
    float minDistance = Vector3.Distance(position, mPoints[0]);
    for (int i = 1; i < mPoints.Count; ++i)
    {
      float distance = Vector3.Distance(position, mPoints[i]);
      if (distance >= minDistance)
      {
        continue;
      }

      mCurrentPoint = i;
      minDistance = distance;
    }
  }

  public int GetCurrentPoint()
  {
    return mCurrentPoint;
  }

  public void Add(Vector3 point)
  {
    mPoints.Add(point);
  }

  public int PointsCount()
  {
    return mPoints.Count;
  }

  public Vector3 GetPoint(int i)
  {
    return mPoints[i];
  }

  public void Reverse()
  {
    mPoints.Reverse();
  }
}
