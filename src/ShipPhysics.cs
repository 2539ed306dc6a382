using UnityEngine;

/// <summary>
/// Moves the ship: speed eases toward the speed position's share of the maximum speed, the heading turns by the
/// turn direction (1 left, -1 right) at a rate that grows with speed. A dead ship coasts to a stop without turning.
/// </summary>
public class ShipPhysics : MonoBehaviour
{
    private static readonly float[] sSpeedPositionRatios = { -0.25f, 0.0f, 0.25f, 0.5f, 1.0f };

    [SerializeField] private float mMaxSpeed;
    [SerializeField] private float mAcceleration;
    [SerializeField] private float mTurnSpeed;

    private Ship mShip;
    private float mSpeed;

    private void Awake()
    {
        mShip = GetComponent<Ship>();
    }

    private void Update()
    {
        bool alive = mShip.GetState() == ShipState.Fighting;
        float targetSpeed = alive ? mMaxSpeed * sSpeedPositionRatios[mShip.GetSpeedPosition() + 1] : 0.0f;
        float step = mAcceleration * Time.deltaTime;
        mSpeed += Mathf.Clamp(targetSpeed - mSpeed, -step, step);

        // Full turn rate from a quarter of the maximum speed up; none when standing still.
        float turnRate = mTurnSpeed * Mathf.Clamp01(Mathf.Abs(mSpeed) / (mMaxSpeed * 0.25f));
        float turn = alive ? -mShip.GetTurnDirection() * turnRate * Time.deltaTime : 0.0f;

        transform.rotation = Quaternion.Euler(0.0f, transform.eulerAngles.y + turn, 0.0f);
        transform.position += transform.forward * mSpeed * Time.deltaTime;
    }

    /// <summary>
    /// Speed in the ship's local space (z forward).
    /// </summary>
    public Vector3 GetCurrentSpeed()
    {
        return new Vector3(0.0f, 0.0f, mSpeed);
    }

    /// <summary>
    /// Stops the ship at once and for good.
    /// </summary>
    public void Stop()
    {
        mSpeed = 0.0f;
        enabled = false;
    }
}
