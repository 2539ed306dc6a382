using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// End screen prefab: shows the battle's result (the scene's state when it appears).
/// </summary>
public class LevelEndScreenController : MonoBehaviour
{
    [SerializeField]
    private Text mResult;

    void Start()
    {
        mResult.text = LanguageManager.Instance.GetTextValue("LevelEnd" + GamePlaySceneController.Instance.GetGamePlayState());
    }
}
