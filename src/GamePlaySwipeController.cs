/*
 * Turns drags that begin inside this object's rectangle into camera rotation through
 * GamePlayCameraLook.OnSwiped, and moves an aim marker under the pointer while dragging. It
 * removes itself unless the swipe control type is selected. It acts only while the game is in the
 * Fighting state and the player ship exists and is not dead. Touches are read on mobile and the
 * mouse elsewhere; each finger's start position decides whether its drag counts, and its last
 * position yields the per-frame delta.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePlaySwipeController : MonoBehaviour
{
	[SerializeField]
	RectTransform mAim;
	[SerializeField]
	RectTransform mAimParent;
	
	RectTransform mRectTransform;
	
	Dictionary<int, Vector2> mFingerStartPos;
	Dictionary<int, Vector2> mFingerLastPos;
	
	Vector3 mMouseStartPosition;
	Vector3 mLastMousePosition;
	
	Camera mUICamera;
	
	void Awake() {
		mRectTransform = GetComponent<RectTransform>();
		mUICamera = Camera.main;
	}
	
	void Start() {
		// Destroy takes effect at the end of the frame, so the return also leaves the dictionaries
		// unallocated.
		if (GameData.Instance.GetSettings().CurrentControlType() != ControlType.Swipe) {
			Destroy(gameObject);
			return;
		}
		
		mFingerStartPos = new Dictionary<int, Vector2>();
		mFingerLastPos = new Dictionary<int, Vector2>();
		
		gameObject.SetActive(GameData.Instance.GetSettings().CurrentControlType() == ControlType.Swipe);
	}
	
	void Update() {
		if (GamePlaySceneController.Instance.GetGamePlayState() != GamePlayState.Fighting)
			return;
		
		var ship = GamePlayShipsManager.Instance.GetPlayerShip();
		if (ship == null || ship.GetState() == ShipState.Dead)
			return;
		
		// multi touch controller
		if (Application.isMobilePlatform) {
			for(int i = 0; i < Input.touchCount; i++) {
				var position = Input.touches[i].position;
				var fingerId = Input.touches[i].fingerId;
				
				if (Input.touches[i].phase == TouchPhase.Began) {
					mFingerStartPos[fingerId] = position;
					mFingerLastPos[fingerId] = position;
				}
				else if (mFingerStartPos.ContainsKey(fingerId) && mFingerLastPos.ContainsKey(fingerId)) {
					if (Input.touches[i].phase == TouchPhase.Moved) {
						// Tested against the start point, so a drag begun inside keeps steering
						// after the finger leaves the rectangle; e.g. last (600,300), now
						// (610,295) sends (10,-5).
						if (RectTransformUtility.RectangleContainsScreenPoint(mRectTransform, mFingerStartPos[fingerId], mUICamera)) {
							var delta = position - mFingerLastPos[fingerId];
							mFingerLastPos[fingerId] = position;
							
							GamePlayCameraLook.Instance.OnSwiped(delta);
							
							Vector2 result;
							RectTransformUtility.ScreenPointToLocalPointInRectangle(mAimParent, Input.touches[i].position, mUICamera, out result);
							mAim.anchoredPosition = result; 
							
							// Only the first qualifying moving finger drives the camera in a
							// frame.
							break;
						}
					}
					else if (Input.touches[i].phase == TouchPhase.Ended || 
						     Input.touches[i].phase == TouchPhase.Canceled) {
						if (RectTransformUtility.RectangleContainsScreenPoint(mRectTransform, mFingerStartPos[fingerId], mUICamera))
							mAim.anchoredPosition = Vector2.zero;
						
						mFingerStartPos.Remove(fingerId);
						mFingerLastPos.Remove(fingerId);
					}
				}
			}		
		}
		else {
			var mousePosition = Input.mousePosition;
			if (Input.GetMouseButtonDown(0)) {
				mMouseStartPosition = mousePosition;
				mLastMousePosition = mousePosition;
			}
			else if (Input.GetMouseButton(0)) {
				// The last position advances on every held frame, even outside the rectangle, so
				// deltas never span skipped frames.
				var delta = mousePosition - mLastMousePosition;
				mLastMousePosition = mousePosition;
			
				if (RectTransformUtility.RectangleContainsScreenPoint(mRectTransform, mMouseStartPosition, mUICamera)) {
					
					GamePlayCameraLook.Instance.OnSwiped(delta);
					
					Vector2 result;
					RectTransformUtility.ScreenPointToLocalPointInRectangle(mAimParent, mousePosition, mUICamera, out result);
					mAim.anchoredPosition = result;
				
					return;
				}
			}
			else if (Input.GetMouseButtonUp(0)) {
				// The aim returns to the parent's anchor only when the released drag had started
				// inside.
				if (RectTransformUtility.RectangleContainsScreenPoint(mRectTransform, mMouseStartPosition, mUICamera))
					mAim.anchoredPosition = Vector2.zero;
			}
		}
	}
}
