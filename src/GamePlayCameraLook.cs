using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GamePlayCameraLook : MonoBehaviour
{
	//--------------------------------------------------------------------------
	// Static fields and methods ---------------------------------------------
	//--------------------------------------------------------------------------
	
	const float sSpectatingEnterTime = 1f;
	const float sBattleEndEnterTime = 1f;
	
	const float sShakeTime = 1.5f;
	
	static GamePlayCameraLook sInstance;
	
	public static GamePlayCameraLook Instance {
		get {return sInstance;}
	}

	//--------------------------------------------------------------------------
	// Runtime fields and methods ---------------------------------------------
	//--------------------------------------------------------------------------
	
	///<summary>
	/// Struct contain full camera description in world space.
	///</summary>
	struct CameraLook
	{
		public Vector3 mPosition;
		public Quaternion mRotation;
		public float mFOV;
		
		public CameraLook(Vector3 position, Quaternion rotation, float FOV) {
			mPosition = position;
			mRotation = rotation;
			mFOV = FOV;
		}
		
		public static CameraLook Lerp(CameraLook start, CameraLook end, float t) {
			var camLook = new CameraLook();
			
			camLook.mPosition = Vector3.Lerp(start.mPosition, end.mPosition, t);
			camLook.mRotation = Quaternion.Lerp(start.mRotation, end.mRotation, t);
			camLook.mFOV = Mathf.Lerp(start.mFOV, end.mFOV, t);
			
			return camLook;
		}
	}
	
	CameraState mState;
	
	//used if start position calibration is not disabled
	Vector3 mCalibratedState;
	
	bool mStartLookInited = false;
	Vector2 mDefaultLook;
	Vector2 mStartLook;
	Vector2 mCurrentLook;
	Vector2 mTargetLook;
	
	float mMovingToStartPositionTime;
	
	///<summary>
	/// Time when spectating was started. 
	/// Spectating just stared when time is less than sSpectatingEnterTime.
	///</summary>
	float mSpectatingStartTime = 0;
	
	///<summary>
	/// Spectating camera position at horizontal plane.
	///</summary>
	Vector3 mSpectatingPos;
	float mCurrentSpectatingAltitude = 100;
	
	Dictionary<int, Vector2> mFingerStartPos;
	Dictionary<int, Vector2> mFingerLastPos;
	
	Vector3 mStartMousePosition;
	Vector3 mLastMousePosition;
	
	Vector3 mCarrierRoutePlacingPos;
	
	///<summary>
	/// Time when player was dead and camera entered battle end
	/// animation state.
	///</summary>
	float mBattleEndTime;
	
	///<summary>
	/// Current camera zoom level.
	/// It's discrete and can be modified by zoom in/out methods.
	///</summary>
	CameraZoom mCurrentZoom;
	
	///<summary>
	/// Zoom level before last zoom in/out.
	/// Used for lerping between zoom levels.
	/// Also, used for getting spectating state.
	///</summary>
	CameraZoom mLastZoom;
	
	///<summary>
	/// mWhen camera in zooming process mIsZooming is true.
	/// It takes about 1 second for camera to complete zooming process.
	/// During zooming process, camera lerps between mLastZoom and mCurrentZoom.
	///</summary>
	bool mIsZooming = false;
	float mZoomChangeTime;
	
	float mLastShakeTime;
	float mLastShakeIntensity;
	
	float mSensitivity;
	
	///<summary>
	/// Used for avoid memory allocations.
	/// It's used for spectatiog because player can go really far away,
	/// so we should compute the true distance from the position of the
	/// camera to the terrain bellow it.
	///</summary>
	RaycastHit[] mRayCastHits;
	int mTerrainColliderLayerMask;
	
	ControlType mControlType;
	
	Camera mWorldCamera;
	
	void Awake() {
		// The last instance to wake becomes the static instance.
		sInstance = this;
		
		mRayCastHits = new RaycastHit[10];
		mFingerStartPos = new Dictionary<int, Vector2>();
		mFingerLastPos = new Dictionary<int, Vector2>();
		
		mWorldCamera = GamePlayGlobalData.Instance.GetWorldCamera();
	}
	
	void Start() {
		mSensitivity = GameData.Instance.GetSettings().CurrentSensitivity();
		mControlType = GameData.Instance.GetSettings().CurrentControlType();
		
		// Used by the spectating raycast, which only hits this layer.
		mTerrainColliderLayerMask = 1 << LayerMask.NameToLayer("TerrainProjectileCollider");
	}
	
	///<summary>
	/// Gets camera state.
	/// Camera state is enum of possible high level camera states.
	/// DEFAULT - work state when player is on the carrier deck.
	/// ORBTING - camera state when player is outside the ship and
	/// it's possible to change zoom (zoom in/out).
	/// etc.
	///</summary> 
	public CameraState GetState() {
		return mState;
	}

	///<summary>
	/// Move camera from DEFAULT state to ORBITING state.
	/// Other words it will allow player to move camera and change zoom.
	///</summary> 
	public void StartOrbiting(Vector3 calibratedState) {
		if (mState != CameraState.DEFAULT)
			return;

		mState = CameraState.MOVING_TO_START_POSITION;
		mMovingToStartPositionTime = Time.time;
		
		mIsZooming = true;
		mLastZoom = CameraZoom.START;
		mCurrentZoom = CameraZoom.NEAR;
		mZoomChangeTime = Time.time;
		
		mCalibratedState = calibratedState;
	}
	
	public void StartCarrierRoutePlacing() {
		if (mState != CameraState.ORBITING)
			return;
		
		mState = CameraState.CARRIER_ROUTE_PLACING;
		mCarrierRoutePlacingPos = GetCamerLook(mCurrentZoom, mTargetLook).mPosition;
		
		mIsZooming = true;
		mLastZoom = mCurrentZoom;
		mCurrentZoom = CameraZoom.CARRIER_ROUTE_PLACING;
		mZoomChangeTime = Time.time;
	}
	
	public void EndCarrierRoutePlacing() {
		if (mState != CameraState.CARRIER_ROUTE_PLACING)
			return;
		
		mState = CameraState.ORBITING;
		
		mIsZooming = true;
		mLastZoom = CameraZoom.CARRIER_ROUTE_PLACING;
		mCurrentZoom = CameraZoom.NEAR;
		mZoomChangeTime = Time.time;
	}
	
	///<summary>
	/// Move camera to spectatiog state.
	/// During spectatiog state player can peek at the battle.
	///</summary> 
	public void StartSpectating() {
		if (mState != CameraState.ORBITING && mState != CameraState.CARRIER_ROUTE_PLACING)
			return;

		mState = CameraState.SPECTATING_ENTER;
		
		mIsZooming = true;
		mLastZoom = mCurrentZoom;
		mCurrentZoom = CameraZoom.FAR;
		mZoomChangeTime = Time.time;

		// Tilts the look down before the FAR zoom used on the way into spectating.
		mTargetLook.y = -20;

		mSpectatingStartTime = Time.time;
	}
	
	///<summary>
	/// Called when battle is finished.
	///</summary> 
	public void OnBattleFinished() {
		if (mState == CameraState.BATTLE_END_ENTER ||
		    mState == CameraState.BATTLE_END_ACTIVE)
			return;
		
		mState = CameraState.BATTLE_END_ENTER;
		mBattleEndTime = Time.time;
	}

	///<summary>
	/// Zoom in camera.
	/// Also, either zoom in or zoom out will started camera zooming animation 
	/// process. It takes about 1 second to complete this process.
	/// Zoom in and zoom out is working only in ORBTING camera state.
	/// Can't nested.
	///</summary> 
	public void ZoomIn() {
		//can't zoom in while already zooming
		if (mIsZooming)
			return;
	
		if (mState != CameraState.ORBITING)
			return;
	
		mIsZooming = true;
		mLastZoom = mCurrentZoom;
		// Steps one zoom level along the enum order; ClampToOrbit keeps it inside the orbit
		// levels.
		mCurrentZoom = (CameraZoom)((int)mCurrentZoom+1);
		mCurrentZoom = mCurrentZoom.ClampToOrbit();
		mZoomChangeTime = Time.time;
	}
	
	///<summary>
	/// Zoom out camera.
	/// Also, either zoom in or zoom out will started camera zooming animation 
	/// process. It takes about 1 second to complete this process.
	/// Zoom in and zoom out is working only in ORBTING camera state.
	/// Can't nested.
	///</summary> 
	public void ZoomOut() {
		//can't zoom out while already zooming
		if (mIsZooming)
			return;
		
		if (mState != CameraState.ORBITING)
			return;
		
		mIsZooming = true;
		mLastZoom = mCurrentZoom;
		mCurrentZoom = (CameraZoom)((int)mCurrentZoom-1);
		mCurrentZoom = mCurrentZoom.ClampToOrbit();
		mZoomChangeTime = Time.time;
	}
	
	///<summary>
	/// Current camera zoom.
	///</summary> 
	public CameraZoom GetZoom() {
		return mCurrentZoom;
	}
	
	///<summary>
	/// Changed camera rotation by given delta.
	/// Works in ORBITING and CARRIER_ROUTE_PLACING.
	///</summary> 
	public void OnSwiped(Vector2 delta) {
		if (mState != CameraState.ORBITING && mState != CameraState.CARRIER_ROUTE_PLACING)
			return;
		
		var xAngle = (delta.x / Screen.width) * 150 * mSensitivity;
		var yAngle = (delta.y / Screen.height) * 100 * mSensitivity;
		
		// At 60 degrees FOV the full swipe rate applies; any other FOV uses half the rate scaled
		// by FOV/60, so narrow views turn slower.
		if (MyMath.Aprox(mWorldCamera.fieldOfView, 60, 0.01f))
		{
			mTargetLook += new Vector2(xAngle, yAngle);
		}
		else
		{
			mTargetLook += new Vector2(xAngle * 0.5f, yAngle * 0.5f) * (mWorldCamera.fieldOfView / 60f);
		}
	}

	///<summary>
	/// Move camera centre to specified direction.
	/// Works in SPECTATIOANG_ACTIVE.
	///</summary> 
	public void OnMovementControllerForward() {
		OnMovement(mCurrentLook.x);
	}
	
	///<summary>
	/// Move camera centre to specified direction.
	/// Works in SPECTATIOANG_ACTIVE.
	///</summary> 
	public void OnMovementControllerBack() {
		OnMovement(mCurrentLook.x + 180f);
	}
	
	///<summary>
	/// Move camera centre to specified direction.
	/// Works in SPECTATIOANG_ACTIVE.
	///</summary>
	public void OnMovementControllerLeft() {
		OnMovement(mCurrentLook.x - 90f);
	}
	
	///<summary>
	/// Move camera centre to specified direction.
	/// Works in SPECTATIOANG_ACTIVE.
	///</summary>
	public void OnMovementControllerRight() {
		OnMovement(mCurrentLook.x + 90f);
	}
	
	///<summary>
	/// Changed spectatiog camera altitude.
	/// Works in SPECTATIOANG_ACTIVE.
	///</summary> 
	public void OnMovementControllerUp() {
		OnUpDown(1f);
	}
	
	///<summary>
	/// Changed spectatiog camera altitude.
	/// Works in SPECTATIOANG_ACTIVE.
	///</summary> 
	public void OnMovementControllerDown() {
		OnUpDown(-1f);
	}	
	
	///<summary>
	/// Shake camera.
	/// Shaking will be finished after short time.
	/// If previous shaking is still in progress, 
	/// new shaking applyed only if new shaking intensity
	/// is higher than previous one.
	///</summary>
	public void Shake(float intensity) {
		// A new shake replaces the current one when the old one has ended or the new one is at
		// least as strong.
		if(Time.time-mLastShakeTime > sShakeTime || intensity >= mLastShakeIntensity) {
			mLastShakeTime = Time.time;
			mLastShakeIntensity = intensity;
		}
	}

	void OnMovement(float angle) {
		var currentMapInstance = MapsManager.Instance.GetCurrentMapInstance();
		
		if (mState == CameraState.CARRIER_ROUTE_PLACING) {
			angle *= Mathf.Deg2Rad;
			
			// Route placing moves at 1000 units per second and spectating at 500, both kept inside
			// the level boundaries.
			mCarrierRoutePlacingPos += new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle)) * 1000 * Time.deltaTime;
			mCarrierRoutePlacingPos = currentMapInstance.GetLevelBoundaries().ClampPoint(mCarrierRoutePlacingPos);
		}
		else if (mState == CameraState.SPECTATING_ACTIVE) {
			angle *= Mathf.Deg2Rad;
			
			mSpectatingPos += new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle)) * 500 * Time.deltaTime;
			mSpectatingPos = currentMapInstance.GetLevelBoundaries().ClampPoint(mSpectatingPos);
		}
	}
	
	void OnUpDown(float value) {
		if (mState == CameraState.SPECTATING_ACTIVE) {
			// Altitude changes at 250 units per second, held between 30 and 500.
			mCurrentSpectatingAltitude = Mathf.Clamp(mCurrentSpectatingAltitude + value * Time.deltaTime * 250, 30, 500);
		}
	}
	
	void LateUpdate() {
		var playerShip = GamePlayShipsManager.Instance.GetPlayerShip();
		if (playerShip == null)
			return;
		
		// The default look is picked once, on the first frame with a player ship, from four fixed
		// offsets to the ship heading.
		if (!mStartLookInited) {
			mStartLookInited = true;

			var rand = MyMath.GetRandomInt(0, 3);
			if (rand == 0) {
				mDefaultLook = new Vector2(playerShip.transform.eulerAngles.y + 150, -3);
			}
			else if (rand == 1) {
				mDefaultLook = new Vector2(playerShip.transform.eulerAngles.y - 150, -3);
			}
			else if (rand == 2) {
				mDefaultLook = new Vector2(playerShip.transform.eulerAngles.y + 25, -3);
			}
			else {
				mDefaultLook = new Vector2(playerShip.transform.eulerAngles.y - 25, -3);
			}
			
			mStartLook = new Vector2(playerShip.transform.eulerAngles.y, 0);
		}

		if (mState == CameraState.DEFAULT)
		{
			mTargetLook = mDefaultLook;
			mCurrentLook = mDefaultLook;
		}
		else if (mState == CameraState.MOVING_TO_START_POSITION)
		{
			// Turn from the default look to the ship heading over 0.8 seconds, then orbiting
			// begins.
			var t = (Time.time - mMovingToStartPositionTime) / 0.8f;
			if (t < 1)
			{
				mTargetLook = Vector2.Lerp(mDefaultLook, mStartLook, 
				                           Easing.Cubic.InOut(t));
			}
			else
			{
				mState = CameraState.ORBITING;
				mTargetLook = mStartLook;
			}
		}
		else if (mState == CameraState.ORBITING)
		{
			if (Application.isMobilePlatform && mControlType == ControlType.Gyroscope)
			{
				var x = Input.acceleration.x;
				
				// Pitch is read from whichever acceleration axis was smaller at calibration,
				// measured against the calibrated value.
				var y = Mathf.Abs(mCalibratedState.y) < Mathf.Abs(mCalibratedState.z) ?
					Input.acceleration.y - mCalibratedState.y :
					-(Input.acceleration.z - mCalibratedState.z);

				mTargetLook += new Vector2(x, -y) * mSensitivity * (mWorldCamera.fieldOfView / 60f) * 2.0f;
			}
		}
		else if (mState == CameraState.SPECTATING_ENTER)
		{
			if (Time.time - mSpectatingStartTime >= sSpectatingEnterTime)
			{
				mState = CameraState.SPECTATING_ACTIVE;
				
				// Spectating starts from where the FAR camera is; the height becomes the altitude
				// and the position is kept flat.
				mSpectatingPos = GetCamerLook(mCurrentZoom, mTargetLook).mPosition;
				mCurrentSpectatingAltitude = mSpectatingPos.y;
				mSpectatingPos.y = 0;
				
				mIsZooming = true;
				mLastZoom = mCurrentZoom;
				mCurrentZoom = CameraZoom.SPECTATING;
				mZoomChangeTime = Time.time;
			}
		}
		else if (mState == CameraState.SPECTATING_ACTIVE)
		{
			// multi touch controller
			if (Application.isMobilePlatform) {
				for(int i = 0; i < Input.touchCount; i++) {
					var position = Input.touches[i].position;
					var fingerId = Input.touches[i].fingerId;
					
					if (Input.touches[i].phase == TouchPhase.Began)
					{
						mFingerStartPos[fingerId] = position;
						mFingerLastPos[fingerId] = position;
					}
					else if (mFingerStartPos.ContainsKey(fingerId) && mFingerLastPos.ContainsKey(fingerId))
					{
						if (Input.touches[i].phase == TouchPhase.Moved)
						{
							var startPos = mFingerStartPos[fingerId];
							//dragging on the left part is now used for dragging,
							//so exclude it from camera aiming controll 
							if (startPos.x > Screen.width * 0.5f)
							{
								var delta = position - mFingerLastPos[fingerId];
								mFingerLastPos[fingerId] = position;
								
								var xAngle = (delta.x / Screen.width) * 200;
								var yAngle = (delta.y / Screen.height) * 150;
								
								mTargetLook += new Vector2(xAngle, yAngle) * mSensitivity;
								break;
							}
						}
						else if (Input.touches[i].phase == TouchPhase.Ended ||
							 	 Input.touches[i].phase == TouchPhase.Canceled)
						{
							mFingerStartPos.Remove(fingerId);
							mFingerLastPos.Remove(fingerId);
						}
					}
				}		
			}
			else {
				var mousePosition = Input.mousePosition;
				if (Input.GetMouseButtonDown(0))
				{
					mStartMousePosition = mousePosition;
					mLastMousePosition = mousePosition;
				}
				else if (Input.GetMouseButton(0))
				{
					//dragging on the left part is now used for dragging,
					//so exclude it from camera aiming controll 
					if (mStartMousePosition.x > Screen.width * 0.5f)
					{
						var delta = mousePosition - mLastMousePosition;
						mLastMousePosition = mousePosition;
						
						var xAngle = (delta.x / Screen.width) * 200;
						var yAngle = (delta.y / Screen.height) * 150;
						
						mTargetLook += new Vector2(xAngle, yAngle) * mSensitivity;
					}
				}
			}
		}
		else if (mState == CameraState.BATTLE_END_ENTER)
		{	
			if (Time.time - mBattleEndTime > sBattleEndEnterTime)
			{
				mState = CameraState.BATTLE_END_ACTIVE;
				
				mIsZooming = true;
				mLastZoom = mCurrentZoom;
				mCurrentZoom = CameraZoom.BATTLE_END;
				mZoomChangeTime = Time.time;
			}
		}
		else if (mState == CameraState.BATTLE_END_ACTIVE)
		{
			
		}
		
		var camLook = new CameraLook();
		if (mIsZooming)
		{
			//during zooming state camera smoothly lerps from mLastZoom to mCurrentZoom
			var t = (Time.time - mZoomChangeTime) / 0.3f;
			// Zoom blend lasts 0.3 seconds. Both ends are built from the same target look, each
			// clamped to its own zoom's pitch range, so the move has no jump.
			if (t >= 1)
			{
				mIsZooming = false;
			}				
			else
			{
				t = Easing.Quadratic.InOut(t);

				//view angle constraints for last camera zoom
				var viewAngleConstraintsLast = GetViewAngleConstraints(mLastZoom);
				//view angle constraints for new camera zoom
				var viewAngleConstraintsNext = GetViewAngleConstraints(mCurrentZoom);
				
				// mCurrentLook is kept in the new zoom's range so the smoothing after the blend
				// starts from a valid pitch.
				mCurrentLook = mTargetLook;
				mCurrentLook.y = Mathf.Clamp(mCurrentLook.y, viewAngleConstraintsNext.x, viewAngleConstraintsNext.y);
				
				var lastLook = mTargetLook;
				var nextLook = mTargetLook;
				lastLook.y = Mathf.Clamp(lastLook.y, viewAngleConstraintsLast.x, viewAngleConstraintsLast.y);
				nextLook.y = Mathf.Clamp(nextLook.y, viewAngleConstraintsNext.x, viewAngleConstraintsNext.y);
				
				var camLookLast = GetCamerLook(mLastZoom, lastLook);
				var camLookNext = GetCamerLook(mCurrentZoom, nextLook);
				
				camLook = CameraLook.Lerp(camLookLast, camLookNext, t);
			}
		}
		// Also runs on the frame the blend finishes, so camLook is always set before it is
		// applied.
		if (!mIsZooming)
		{
			var viewAngleConstraints = GetViewAngleConstraints(mCurrentZoom);
			mTargetLook.y = Mathf.Clamp(mTargetLook.y, viewAngleConstraints.x, viewAngleConstraints.y);
			// Moves 10% of the way each frame, so smoothing depends on frame rate.
			mCurrentLook = Vector2.Lerp(mCurrentLook, mTargetLook, 0.1f);
			
			camLook = GetCamerLook(mCurrentZoom, mCurrentLook);
		}
		
		mWorldCamera.transform.position = camLook.mPosition + GetShakingVector();
		mWorldCamera.transform.rotation = camLook.mRotation;
		mWorldCamera.fieldOfView = camLook.mFOV;
		
		GamePlayShipInfoIndicators.Instance.ManualUpdate();
		if (GamePlayArmedShipAiming.Instance)
			GamePlayArmedShipAiming.Instance.ManualUpdate();
		
		if (GamePlayAircraftRouteInfo.Instance)
			GamePlayAircraftRouteInfo.Instance.ManualUpdate();
	}
	
	///<summary>
	/// Get camera description in world space accordign to the given zoom level
	/// and camera look angles.
	///</summary> 
	CameraLook GetCamerLook(CameraZoom zoom, Vector2 look) {
		if (zoom == CameraZoom.CARRIER_ROUTE_PLACING) {
			return new CameraLook(
				mCarrierRoutePlacingPos + Vector3.up * 350,
				Quaternion.Euler(-look.y, look.x, 0),
				60f
			);
		}
		
		//spectating zoom computes camera look very differently
		if (zoom == CameraZoom.SPECTATING) {
			//compute altitude
			var hits = Physics.RaycastNonAlloc(
				mSpectatingPos + Vector3.up * 10000, 
				Vector3.down, 
				mRayCastHits, 
				20000, 
				mTerrainColliderLayerMask, 
				QueryTriggerInteraction.Ignore);
			if (hits == 0) {
				return new CameraLook(
					mSpectatingPos + Vector3.up * mCurrentSpectatingAltitude,
					Quaternion.Euler(-look.y, look.x, 0),
					60f
				);
			}
			else {
				//to distinguish closest hit find hit with the smallest distance
				int hit = 0;
				for(int i = 1; i < hits; i++) {
					if (mRayCastHits[i].distance < mRayCastHits[hit].distance)
						hit = i;
				}
				
				//keep the camera above the terrain surface
				mCurrentSpectatingAltitude = Mathf.Max(mRayCastHits[hit].point.y, mCurrentSpectatingAltitude);
				return new CameraLook(
					mSpectatingPos + mCurrentSpectatingAltitude * Vector3.up,
					Quaternion.Euler(-look.y, look.x, 0),
					60f
				);
			}
		}
		
		var ship = GamePlayShipsManager.Instance.GetPlayerShip();
		var basePos = Vector3.Scale(ship.transform.position, new Vector3(1,0,1));
		var bounds = ship.GetBounds();
		var cameraPanTilt = ship.GetCameraBox() + Vector3.one * ship.GetCameraZoom();
		var deckPos = ship.GetDeckLevel().localPosition;
		
		//angle between ship axis and world Z+.
		var shipAngle = ship.transform.eulerAngles.y;
		
		//compute local to world matrix
		var local2World = new Matrix4x4();
		local2World.SetTRS(basePos, Quaternion.Euler(0, shipAngle, 0), Vector3.one);
		
		//compute world to local matrix
		var world2Local = local2World.inverse;
		
		//compute a camera pitch transform
		var lookQuaternion = Quaternion.Euler(-look.y, look.x, 0);
		var pitch = new Matrix4x4();
		pitch.SetTRS(Vector3.zero, lookQuaternion, Vector3.one);
		
		//compute max look direction
		var maxLook = pitch.MultiplyPoint(Vector3.forward * 1e+8f); 
		
		//if direction id directed down, place pseudo max view direction
		//to the clamped place in the sky
		//non precise.
		if (maxLook.y < 0.0001f) {
			float sky = 300;
			
			maxLook.Normalize();
			// Guards the division below; a level direction goes straight up instead.
			if (maxLook.y != 0) {
				maxLook = Vector3.up * sky + maxLook * (sky / -maxLook.y);
			}
			else {
				maxLook = Vector3.up * sky;
			}
		}
		
		maxLook += basePos;
		
		//transform to lcocal
		maxLook = world2Local.MultiplyPoint(maxLook);
		
		float lookAngle = MyMath.GetLookAngle(shipAngle, lookQuaternion.eulerAngles.y);

		//small fix
		Vector3 btfix = Vector3.forward * bounds.extents.z * (Mathf.Abs(lookAngle) - 90) / 90;
		maxLook += btfix;
		
		//magic numbers for different zoom levels.
		if (zoom == CameraZoom.START) {
			cameraPanTilt = Vector3.Scale(cameraPanTilt, new Vector3(1.44f, 0.6f, 1.32f));
		}
		else if (zoom == CameraZoom.NEAR) {
			cameraPanTilt = Vector3.Scale(cameraPanTilt, new Vector3(3f, 1.4f, 1.5f));
		}
		else if (zoom == CameraZoom.FAR) {
			cameraPanTilt.x = cameraPanTilt.z;
			cameraPanTilt = Vector3.Scale(cameraPanTilt, new Vector3(2.04f, 2.5f, 2.52f));
		}
		else if (zoom == CameraZoom.BINOCULUS) {
			cameraPanTilt.x = cameraPanTilt.z;
			cameraPanTilt = Vector3.Scale(cameraPanTilt, new Vector3(2.04f, 0, 2.52f));
			cameraPanTilt.y = 0;
		}
		else if (zoom == CameraZoom.BATTLE_END) {
			cameraPanTilt.x = cameraPanTilt.z;
			cameraPanTilt = Vector3.Scale(cameraPanTilt, new Vector3(3.06f, 0f, 3.78f));
			cameraPanTilt.y = 300;
		}
		else {
			// Only START, NEAR, FAR, BINOCULUS and BATTLE_END reach here; route placing and
			// spectating return earlier.
			CSLog.ThrowException("Unknown zoom:" + (int)zoom);
		}

		// Ratio that stretches local X so the ellipse becomes a circle of radius cameraPanTilt.z;
		// cameraPos divides it back out afterwards. For a box of x 20, z 40 this is 2, so X is doubled
		// before the intersection.
		var bonusSegmX = cameraPanTilt.z / cameraPanTilt.x;

		Vector3 cameraDelta = Vector3.Scale(maxLook, new Vector3(bonusSegmX, 0, 1));
		
		//compute ray-ellipse intersection
		Vector3 rayDown = cameraDelta - btfix;
		Vector3 rayUp = btfix;

		float cpA = Vector3.Dot(rayDown, rayDown);
		float cpB = 2 * Vector3.Dot(rayUp, rayDown);
		float cpC = Vector3.Dot(rayUp, rayUp) - cameraPanTilt.z * cameraPanTilt.z;

		// The ray starts inside the ellipse, so cpC is negative and cpD stays positive; the root
		// with the minus sign is taken.
		float cpD = cpB*cpB-4*cpA*cpC;
		// Solves |btfix + rayDown * t| = radius for t, giving where the look ray crosses the
		// camera ellipse around the ship.
		float cpt = (-cpB-Mathf.Sqrt(cpD)) / (2 * cpA);

		Vector3 cp = btfix + rayDown * cpt;

		var localLook = maxLook;
		maxLook = local2World.MultiplyPoint(maxLook);
	
		float fov = 60f;
		if(zoom == CameraZoom.BINOCULUS)
		{
			float distance = Vector3.Distance(basePos, maxLook);
			float t = Mathf.Clamp01(distance/5000f);
			// Distance to the look point, up to 5000, raises the camera from twice the deck height
			// to 300 and narrows the FOV from 60 toward 4; the repeated sine makes the FOV change
			// later and sharper.
			t = Mathf.Sin(t*Mathf.PI*0.5f);

			cameraPanTilt.y = Mathf.Lerp(deckPos.y*2f, 300f, t);

			t = Mathf.Sin(t*Mathf.PI*0.5f);
			t = Mathf.Sin(t*Mathf.PI*0.5f);
			fov = Mathf.Lerp(4f, 60f, 1f - t);
		}

		//return uncompensated angle value
		Vector3 cameraPos = Vector3.Scale(cp, new Vector3(1/bonusSegmX, 0, 1));
		if(zoom == CameraZoom.BINOCULUS)
		{
			cameraPos += Vector3.up * cameraPanTilt.y*1f;
			var lookDir = (localLook - cameraPos).normalized;
			// Pushes the binocular camera back along the look direction by twice its distance from
			// the local origin.
			cameraPos += lookDir * cameraPos.magnitude*2f;
			// If that pull-back dropped it below the deck, it slides back along the look ray until
			// it is level with the deck.
			if (cameraPos.y < deckPos.y)
			{
				cameraPos -= lookDir * ((deckPos.y - cameraPos.y) / -lookDir.y);
			}
		}
		else
		{
			cameraPos += Vector3.up * (deckPos.y+cameraPanTilt.y);
		}
		cameraPos = local2World.MultiplyPoint(cameraPos);
		
		return new CameraLook(cameraPos, Quaternion.LookRotation(maxLook - cameraPos), fov);
	}
	
	///<summary>
	/// Get pitch and yaw view angle constraints for specified camera zoom.
	///</summary> 
	Vector2 GetViewAngleConstraints(CameraZoom zoom) {
		if (zoom == CameraZoom.START) {
			return new Vector2(-80, -0.001f);	
		}
		if (zoom == CameraZoom.NEAR) {
			return new Vector2(-75, -0.001f);	
		}
		if (zoom == CameraZoom.FAR) {
			return new Vector2(-60, -0.001f);	
		}
		if (zoom == CameraZoom.BINOCULUS) {
			// Binocular view may not look up past -2 degrees or down past -30.
			return new Vector2(-30, -2f);	
		}
		if (zoom == CameraZoom.SPECTATING || zoom == CameraZoom.CARRIER_ROUTE_PLACING) {
			return new Vector2(-70, 50);	
		}
		if (zoom == CameraZoom.BATTLE_END) {
			return new Vector2(-80, -0.001f);
		}
		
		CSLog.ThrowException("Unknown zoom:" + zoom);
		return Vector2.zero;
	}
	
	Vector3 GetShakingVector() {
		var t = (Time.time-mLastShakeTime) / sShakeTime;
		if (t >= 1) {
			return Vector3.zero;	
		}
		else {
			// Perlin noise gives a signed amplitude in about -1..1 times the intensity, fading
			// with a cubic ease to zero at sShakeTime.
			var intensity = (0.5f - Mathf.PerlinNoise(0f, t * 10)) * 2 * mLastShakeIntensity * Easing.Cubic.In(1f - t);
			return Random.onUnitSphere * intensity;
		}
	}
	
	public CameraZoom GetCurrentZoom() {
		return mCurrentZoom;
	}
	
	public Vector2 GetCurrentLook() {
		return mCurrentLook;
	}
}
