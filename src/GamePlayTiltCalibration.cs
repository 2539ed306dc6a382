using System.Collections;
using UnityEngine;

/// <summary>
/// Takes the device tilt one frame after the ships spawn as the neutral state and starts the battle.
/// </summary>
public class GamePlayTiltCalibration : MonoBehaviour
{
    private static GamePlayTiltCalibration sInstance;

    public static GamePlayTiltCalibration Instance
    {
        get
        {
            return sInstance;
        }
    }

    void Awake()
    {
        sInstance = this;
    }

    public void StartCalibration()
    {
        StartCoroutine(Calibrate());
    }

    private IEnumerator Calibrate()
    {
        yield return null;
        GamePlaySceneController.Instance.OnCalibrationDone(Input.acceleration);
    }
}
