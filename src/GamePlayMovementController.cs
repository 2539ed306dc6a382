/*
 * Turns keyboard presses and public button-style calls into player ship commands and camera
 * movement. W and S step the ship's speed position up or down once per press, A and D set a turn
 * direction, and Q and E set a vertical direction. The three direction fields persist between
 * calls, and Update reads them every frame to move the camera. Ship commands pass through two
 * private gates that drop input in three cases: while a carrier route is being placed, when the
 * battle is not on, or when the player's ship is missing or not fighting.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class GamePlayMovementController : MonoBehaviour
{
    /// <summary>
    /// Update sets this object's active flag every frame, so it is shown only while the game is in
    /// the Spectating state.
    /// </summary>
    [SerializeField]
    private GameObject mSpectateUpDown;
    [SerializeField]
    private AudioClip mChangeSpeedPositionSound;

    /// <summary>
    /// Holds the Time.time of the last accepted speed change. It starts at zero and moves only when
    /// a change is applied, so rejected presses do not restart the cooldown.
    /// </summary>
    private float mSpeedPositionChangeTime;
    private const float cSpeedPositionChangeDuration = 0.15f;

    /// <summary>
    /// Each direction field holds -1, 0 or 1 and stays set from key-down to key-up, so the camera
    /// keeps moving while a key is held. Pressing E while Q is held switches to 1, and releasing
    /// either key resets to 0.
    /// </summary>
    private int mCurrentUpDirection;
    private int mCurrentForwardDirection;
    private int mCurrentSideDirection;

    private void Update()
    {
        mSpectateUpDown.SetActive(GamePlaySceneController.Instance.GetGamePlayState() == GamePlayState.Spectating);

        if (Input.GetKeyDown(KeyCode.W))
        {
            OnAccelerateDown();
        }
        else if (Input.GetKeyUp(KeyCode.W))
        {
            OnAccelerateUp();
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            OnReverseDown();
        }
        else if (Input.GetKeyUp(KeyCode.S))
        {
            OnReverseUp();
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            OnTurnLeftDown();
        }
        else if (Input.GetKeyUp(KeyCode.A))
        {
            OnTurnLeftUp();
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            OnTurnRightDown();
        }
        else if (Input.GetKeyUp(KeyCode.D))
        {
            OnTurnRightUp();
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            mCurrentUpDirection = -1;
        }
        else if (Input.GetKeyUp(KeyCode.Q))
        {
            mCurrentUpDirection = 0;
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            mCurrentUpDirection = 1;
        }
        else if (Input.GetKeyUp(KeyCode.E))
        {
            mCurrentUpDirection = 0;
        }

        // These per-frame camera calls run regardless of game or camera state, unlike the ship
        // commands, which go through the gates below.
        if (mCurrentUpDirection == 1)
        {
            GamePlayCameraLook.Instance.OnMovementControllerUp();
        }
        else if (mCurrentUpDirection == -1)
        {
            GamePlayCameraLook.Instance.OnMovementControllerDown();
        }

        if (mCurrentForwardDirection == 1)
        {
            GamePlayCameraLook.Instance.OnMovementControllerForward();
        }
        else if (mCurrentForwardDirection == -1)
        {
            GamePlayCameraLook.Instance.OnMovementControllerBack();
        }

        if (mCurrentSideDirection == 1)
        {
            GamePlayCameraLook.Instance.OnMovementControllerRight();
        }
        else if (mCurrentSideDirection == -1)
        {
            GamePlayCameraLook.Instance.OnMovementControllerLeft();
        }
    }

    public void OnAccelerateDown()
    {
        // The speed steps only on key-down, so holding W changes it once. Example: at position 2 a
        // press asks for 3, and a second press asks for 4, which SetShipSpeedPosition drops.
        mCurrentForwardDirection = 1;

        Ship playerShip = GamePlayShipsManager.Instance.GetPlayerShip();
        if (playerShip)
        {
            SetShipSpeedPosition(playerShip.GetSpeedPosition() + 1);
        }
    }

    public void OnAccelerateUp()
    {
        mCurrentForwardDirection = 0;
    }

    public void OnReverseDown()
    {
        mCurrentForwardDirection = -1;

        Ship playerShip = GamePlayShipsManager.Instance.GetPlayerShip();
        if (playerShip)
        {
            SetShipSpeedPosition(playerShip.GetSpeedPosition() - 1);
        }
    }

    public void OnReverseUp()
    {
        mCurrentForwardDirection = 0;
    }

    // left hand on unity left hand > its right hand on keyboard 
    public void OnTurnLeftDown()
    {
        // Side direction and turn direction use opposite signs: left is -1 for the camera but 1
        // for the ship.
        mCurrentSideDirection = -1;
        SetShipTurnDirection(1);
    }

    // left hand on unity left hand > its right hand on keyboard 
    public void OnTurnLeftUp()
    {
        mCurrentSideDirection = 0;
        SetShipTurnDirection(0);
    }

    public void OnTurnRightDown()
    {
        mCurrentSideDirection = 1;
        SetShipTurnDirection(-1);
    }

    public void OnTurnRightUp()
    {
        mCurrentSideDirection = 0;
        SetShipTurnDirection(0);
    }

    /// <summary>
    /// Update does not call these four methods. They set the same field that Q and E set and send
    /// nothing to the ship.
    /// </summary>
    public void OnUpUp()
    {
        mCurrentUpDirection = 0;
    }

    public void OnUpDown()
    {
        mCurrentUpDirection = 1;
    }

    public void OnDownUp()
    {
        mCurrentUpDirection = 0;
    }

    public void OnDownDown()
    {
        mCurrentUpDirection = -1;
    }
    
    private void SetShipSpeedPosition(int position)
    {
        // Positions outside -1 to 3 are rejected before any other check, so pressing W at 3 or S
        // at -1 does nothing and plays no sound.
        if (position < -1 || position > 3)
        {
            return;
        }

        if (GamePlayCameraLook.Instance.GetState() == CameraState.CARRIER_ROUTE_PLACING)
        {
            return; // if planning route, allow only move camera
        }

        if (!GamePlayStateMethods.BattleGoesOn(GamePlaySceneController.Instance.GetGamePlayState()))
        {
            return;
        }

        Ship ship = GamePlayShipsManager.Instance.GetPlayerShip();
        if (!ship || ship.GetState() != ShipState.Fighting)
        {
            return;
        }

        // Accepted changes are at least 0.15 s apart. A press 0.1 s after the last accepted one is
        // dropped, not queued.
        if (Time.time - mSpeedPositionChangeTime >= cSpeedPositionChangeDuration)
        {
            mSpeedPositionChangeTime = Time.time;
            ship.SetSpeedPosition(position);
            Sound2DManager.Instance.PlaySFX(mChangeSpeedPositionSound);
        }
    }

    private void SetShipTurnDirection(int direction)
    {
        if (GamePlayCameraLook.Instance.GetState() == CameraState.CARRIER_ROUTE_PLACING)
        {
            return; // if planning route, allow only move camera
        }

        if (!GamePlayStateMethods.BattleGoesOn(GamePlaySceneController.Instance.GetGamePlayState()))
        {
            return;
        }

        Ship ship = GamePlayShipsManager.Instance.GetPlayerShip();
        if (!ship || ship.GetState() != ShipState.Fighting)
        {
            return;
        }

        // Turn changes have no cooldown. The 0 sent on key-up passes through the same gates as the
        // key-down value.
        ship.SetTurnDirection(direction);
    }
}
