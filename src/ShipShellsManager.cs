using UnityEngine;

/// <summary>
/// A ship's main gun shell stock per ShellType and the shell type its main guns fire.
/// </summary>
public class ShipShellsManager : MonoBehaviour
{
    [SerializeField] private int[] mShellsCount = new int[2];
    [SerializeField] private ShellType mActiveShellType;

    public int GetShellsCount(ShellType type)
    {
        return mShellsCount[(int)type];
    }

    public void SetShellsCountForEachType(int count)
    {
        for (int i = 0; i < mShellsCount.Length; i++)
        {
            mShellsCount[i] = count;
        }
    }

    public ShellType GetActiveShellType()
    {
        return mActiveShellType;
    }

    /// <summary>
    /// Takes up to count shells of the type and returns how many were taken.
    /// </summary>
    public int TakeShells(ShellType type, int count)
    {
        int taken = Mathf.Min(count, mShellsCount[(int)type]);
        mShellsCount[(int)type] -= taken;
        return taken;
    }
}
