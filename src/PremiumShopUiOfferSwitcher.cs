/*
 * A row of indicator dots that selects one index among several slides and reports it through
 * OnClicked. The first child is a hidden template button. CreateSwitchers clones it once per
 * slide, UpdateSwitchers colours the active dot, and next and previous wrap around. While auto
 * switching is allowed, a coroutine advances one slide every mAutoSwitchTime seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PremiumShopUiOfferSwitcher : MonoBehaviour
{
    public delegate void ClickAction(int index);
    public event ClickAction OnClicked;

    [SerializeField]
    private Color mActiveColor = Color.white;
    [SerializeField]
    private Color mDisableColor = Color.white;

    private int mSwitchIndex = 0;
    /// <summary>
    /// The template button is the first child. It is deactivated when first cached, so it is never
    /// counted as a dot.
    /// </summary>
    private Button mSwitchReference;

    private Button SwitchReference
    {
        get
        {
            ChacheSwitchers();
            return mSwitchReference;
        }
    }

    public bool mAllowAutoSwitch = true;
    public float mAutoSwitchTime = 1f;

    private void Awake()
    {
        ChacheSwitchers();
    }

    private void OnEnable()
    {
        if (!mAllowAutoSwitch)
        {
            return;
        }

        ResetAutoshitch();
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private void ResetAutoshitch()
    {
        StopAllCoroutines();
        if (mAllowAutoSwitch)
        {
            StartCoroutine(AutoSwitching());
        }
    }

    /// <summary>
    /// Advances one slide every mAutoSwitchTime seconds until disabled; while auto switching is
    /// allowed, every manual change restarts the wait.
    /// </summary>
    private IEnumerator AutoSwitching()
    {
        while (true)
        {
            yield return new WaitForSeconds(mAutoSwitchTime);
            ChangeToNextSlide();
        }
    }

    /// <summary>
    /// Resolves the template from child 0 and hides it. This runs in Awake and again on every
    /// SwitchReference access.
    /// </summary>
    private void ChacheSwitchers()
    {
        if (mSwitchReference == null)
        {
            mSwitchReference = transform.GetChild(0).GetComponent<Button>();
            mSwitchReference.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys only active children, so the hidden template survives; the selected index is reset
    /// to 0.
    /// </summary>
    public void ClearSwitchers()
    {
        mSwitchIndex = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }

            Destroy(child.gameObject);
        }
    }

    public void CreateSwitchers(int count = 1)
    {
        ClearSwitchers();

        for (int i = 0; i < count; i++)
        {
            // Each clone is parented with worldPositionStays false so it takes its place in this
            // object's layout.
            GameObject switchObj = Instantiate(SwitchReference.gameObject, transform.parent);
            switchObj.transform.SetParent(transform, false);
            switchObj.SetActive(true);
        }

        UpdateSwitchers();
    }

    public void UpdateSwitchers()
    {
        int index = 0;

        // Only active children are counted, so index N means the N-th visible dot.
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }

            Image switcherIcon = child.GetComponent<Image>();
            switcherIcon.color = mSwitchIndex == index ? mActiveColor : mDisableColor;
            index += 1;
        }
    }

    /// <summary>
    /// Finds the clicked button's position among the active children. A button that is not found
    /// falls back to index 0.
    /// </summary>
    public void OnSwitchClick(Button button)
    {
        int index = 0;
        int switchIndex = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }

            Button clickButton = child.GetComponent<Button>();
            if (clickButton == button)
            {
                switchIndex = index;
                break;
            }

            index += 1;
        }

        ChangeActiveSwitcher(switchIndex);
    }

    public void ChangeToNextSlide()
    {
        // Subtracting one leaves the template out of the count. For example, with 3 dots plus the
        // template, the count is 3, so moving next from index 2 gives 3, which is >= 3 and wraps
        // to 0.
        int childCount = transform.childCount - 1;

        int index = mSwitchIndex + 1;
        if (index >= childCount)
        {
            index = 0;
        }

        ChangeActiveSwitcher(index);
    }

    public void ChangeToPrevSlide()
    {
        int index = mSwitchIndex - 1;
        if (index < 0)
        {
            // Wraps to the last dot, whose index is childCount - 2 once the template is excluded;
            // the result is clamped to 0 when there are no dots.
            index = Mathf.Clamp(transform.childCount - 2, 0, int.MaxValue);
        }

        ChangeActiveSwitcher(index);
    }

    /// <summary>
    /// Every selection path ends here. It stores the index, recolours the dots, notifies listeners
    /// with the new index and restarts the auto-switch timer.
    /// </summary>
    public void ChangeActiveSwitcher(int index)
    {
        mSwitchIndex = index;
        UpdateSwitchers();

        if (OnClicked != null)
        {
            OnClicked.Invoke(index);
        }

        ResetAutoshitch();
    }
}
