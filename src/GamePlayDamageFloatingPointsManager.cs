/*
 * Collects damage hits and, after a short delay, merges hits that land close together on screen
 * into one floating number. OnHit queues each hit with its time. Update works from the front of
 * the queue and drops hits that are off screen or behind the camera. Once the first visible hit is
 * older than MAX_DELAY, it adds every later visible hit within MAX_DISTANCE_TO_BOUND into it and
 * spawns one number at the group's average world point.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayDamageFloatingPointsManager : MonoBehaviour
{
    private const float MAX_DELAY = 0.5f;
    private const float MAX_DISTANCE_TO_BOUND = 250.0f;
    private static GamePlayDamageFloatingPointsManager sInstance;

    [SerializeField]
    private GamePlayDamageFloatingPoints mDamageFloatingPointsPrefab;

    private RectTransform mRectTransform;
    private Camera mWorldCamera;
    private List<GamePlayDamageFloatingPointData> mHits = new List<GamePlayDamageFloatingPointData>();

    public static GamePlayDamageFloatingPointsManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    private void Awake()
    {
        sInstance = this;
        mRectTransform = GetComponent<RectTransform>();
        mWorldCamera = GamePlayGlobalData.Instance.GetWorldCamera();
    }

    private void Update()
    {
        if (mHits.Count > 0)
        {
            // Nothing is processed until the oldest queued hit has waited longer than half a
            // second, which gives nearby hits time to arrive and be merged.
            if (Time.time - mHits[0].time > MAX_DELAY)
            {
                float width = mRectTransform.rect.width;
                float height = mRectTransform.rect.height;

                // The increment leaves i unchanged, so the loop keeps looking at index 0. Removing
                // an off-screen hit brings the next one into place, and the first visible hit ends
                // the loop through the break, so at most one number is spawned per frame.
                for (int i = 0; i < mHits.Count; i--, i++)
                {
                    Vector3 viewportPosition = mWorldCamera.WorldToViewportPoint(mHits[i].worldPoint);

                    if (viewportPosition.z > 0.0f &&
                        MyMath.IsInUnitRectangle(viewportPosition))
                    {
                        if (Time.time - mHits[i].time > MAX_DELAY)
                        {
                            int damage = mHits[i].damage;
                            Vector3 averagePoint = mHits[i].worldPoint;
                            int count = 1;

                            for (int j = i + 1; j < mHits.Count; j++)
                            {
                                Vector3 currentPosition = mWorldCamera.WorldToViewportPoint(mHits[j].worldPoint);

                                if (currentPosition.z > 0.0f &&
                                    MyMath.IsInUnitRectangle(currentPosition))
                                {

                                    // Distance is viewport offset scaled by the rect size, with
                                    // depth left unscaled. For example, on a 1000-wide rect, two
                                    // hits 0.2 apart in x at equal depth are 200 apart and merge,
                                    // while 0.3 apart gives 300 and they stay separate.
                                    if (Vector3.Scale(currentPosition - viewportPosition,
                                                      new Vector3(width, height, 1.0f)).magnitude <= MAX_DISTANCE_TO_BOUND)
                                    {
                                        damage += mHits[j].damage;
                                        averagePoint += mHits[j].worldPoint;
                                        ++count;

                                        mHits.RemoveAt(j);
                                        // Stepping j back after a removal keeps the element that
                                        // slid into slot j from being skipped.
                                        j--;
                                    }
                                }
                                else
                                {
                                    mHits.RemoveAt(j);	// Out of screen - can remove it
                                    j--;
                                }
                            }

                            mHits.RemoveAt(i);
                            i--;

                            averagePoint /= count;
                            StartFloatingPoints(averagePoint, damage);
                        }
                        break;
                    }
                    else
                    {
                        mHits.RemoveAt(i);
                    }
                }
            }
        }
    }

    public void OnHit(Vector3 worldPoint, int damage)
    {
        mHits.Add(new GamePlayDamageFloatingPointData(worldPoint, damage, Time.time));
    }

    private void StartFloatingPoints(Vector3 worldPoint, int damage)
    {
        GamePlayDamageFloatingPoints damageFloatingPoints = Instantiate(mDamageFloatingPointsPrefab);
        damageFloatingPoints.transform.SetParent(transform, false);
        damageFloatingPoints.Reuse(mRectTransform, worldPoint, damage);
    }
}
