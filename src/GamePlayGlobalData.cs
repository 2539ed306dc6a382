/*
 * Lazily creates one gameplay-only object that takes a snapshot each frame of time, delta time,
 * and the world camera's field of view and position. Instance builds the object on first access,
 * finds the camera by its WorldCamera tag, and reads the effects volume once. The getters return
 * the latest snapshot, which is refreshed in this component's own Update.
 */
using UnityEngine;

public class GamePlayGlobalData : MonoBehaviour
{
    private static GamePlayGlobalData sInstance;

    private float mTime;
    private float mDeltaTime;

    private Camera mWorldCamera;
    private Transform mWorldCameraTransform;
    private float mWorldCameraFOV;
    private Vector3 mWorldCameraPos;
    private float mSFXVolume;

    public static GamePlayGlobalData Instance
    {
        get
        {
            if (MySceneManager.ActiveScene() != Scenes.GAME_PLAY_SCENE)
            {
                // Outside the gameplay scene, access is reported through CSLog.
                CSLog.ThrowException("Use GamePlayGlobalData only in gameplay");
            }

            if (sInstance == null)
            {
                GameObject gameObject = new GameObject(typeof(GamePlayGlobalData).Name);
                sInstance = gameObject.AddComponent<GamePlayGlobalData>();
                sInstance.Init();
            }

            return sInstance;
        }
    }

    /// <summary>
    /// Values read before this Update runs in a frame still hold the previous frame's numbers.
    /// </summary>
    private void Update()
    {
        mTime = Time.time;
        mDeltaTime = Time.deltaTime;

        mWorldCameraFOV = mWorldCamera.fieldOfView;
        mWorldCameraPos = mWorldCameraTransform.position;
    }

    private void Init()
    {
        mTime = Time.time;
        mDeltaTime = Time.deltaTime;

        mWorldCamera = GameObject.FindGameObjectWithTag("WorldCamera").GetComponent<Camera>();
        mWorldCameraTransform = mWorldCamera.transform;
        mWorldCameraFOV = mWorldCamera.fieldOfView;
        mWorldCameraPos = mWorldCameraTransform.position;

        // The volume is read only here, so later settings changes are not picked up.
        mSFXVolume = GameData.Instance.GetSettings().CurrentSFXVolume();
    }

    public float GetTime()
    {
        return mTime;
    }

    public float GetDeltaTime()
    {
        return mDeltaTime;
    }

    public Camera GetWorldCamera()
    {
        return mWorldCamera;
    }

    public Transform GetWorldCameraTransform()
    {
        return mWorldCameraTransform;
    }

    public float GetWorldCameraFOV()
    {
        return mWorldCameraFOV;
    }

    public Vector3 GetWorldCameraPos()
    {
        return mWorldCameraPos;
    }

    public float GetSFXVolume()
    {
        return mSFXVolume;
    }
}
