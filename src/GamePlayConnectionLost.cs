/*
 * Makes a serialized canvas group fully transparent when the component wakes, so its content
 * starts invisible.
 */
using UnityEngine;

public class GamePlayConnectionLost : MonoBehaviour 
{
    [SerializeField]
    private CanvasGroup mContent;

    private bool mDisconnected = false;
    private float mDisconnectedTime = 0.0f;

    private void Awake()
    {
        mContent.alpha = 0.0f;
    }
}
