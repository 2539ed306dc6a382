/*
 * Draws one damage number pinned to a world point and destroys it when its lifetime runs out. The
 * spawner must call Reuse before the first frame, because Update reads the parent rect that only
 * Reuse sets. Reuse also runs Update once so the label is placed straight away.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayDamageFloatingPoints : MonoBehaviour
{
	[SerializeField]
    private float mTimeToLive;
	[SerializeField]
	private Text mText;
	[SerializeField]
	private AudioClip mSound;

    private Vector3 mTargetPoint;
    private RectTransform mRectTransform;
    private RectTransform mParentRectTransform;
    private Camera mWorldCamera;

    private void Awake()
    {
        mRectTransform = GetComponent<RectTransform>();
        mWorldCamera = GamePlayGlobalData.Instance.GetWorldCamera();
    }

	private void Start()
	{
		Sound2DManager.Instance.PlaySFX(mSound);
	}

    private void Update()
    {
        Vector3 viewportPosition = mWorldCamera.WorldToViewportPoint(mTargetPoint);
		if (viewportPosition.z > 0.0f &&
			MyMath.IsInUnitRectangle(viewportPosition))
		{
			mRectTransform.localScale = Vector3.one;
			// Viewport x and y run from 0 to 1, so (0.5, 0.25) in an 800 by 600 parent places the
			// label at (400, 150).
			mRectTransform.anchoredPosition = new Vector2(viewportPosition.x * mParentRectTransform.rect.width, viewportPosition.y * mParentRectTransform.rect.height);
		}
		else
		{
			mRectTransform.localScale = Vector3.zero;
			// Returning here skips the countdown, so the lifetime only drains while the point is
			// on screen.
			return;
		}
		
        mTimeToLive -= Time.deltaTime;
        if (mTimeToLive <= 0.0f)
        {
            Destroy(gameObject);
        }
    }

    public void Reuse(RectTransform parentRectTranform, Vector3 worldPoint, int damage)
    {
        mParentRectTransform = parentRectTranform;
        mTargetPoint = worldPoint;     
        mText.text = StringUtils.GetFormatedInt(damage);
        Update();
    }
}
