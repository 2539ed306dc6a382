using UnityEngine;

/// <summary>Scene object: the popups are the children of mPopupsParent; a popup is open while its object is active.</summary>
public class PopupsManager : MonoBehaviour
{
    private static PopupsManager sInstance;

    [SerializeField] private Transform mPopupsParent;

    public static PopupsManager Instance
    {
        get { return sInstance; }
    }

    private void Awake()
    {
        sInstance = this;
    }

    public int ActivePopups()
    {
        int count = 0;
        foreach (Transform child in mPopupsParent)
        {
            if (child.gameObject.activeSelf) count++;
        }
        return count;
    }
}
