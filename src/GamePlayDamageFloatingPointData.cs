/*
 * Holds a world position, an integer damage amount and a float time, filled in together by its one
 * constructor.
 */
using UnityEngine;

///<summary>
/// See comments to GamePlayDamageFloatingPointsManager.
///</summary>
public struct GamePlayDamageFloatingPointData
{
	public Vector3 worldPoint;
	public int damage;
	public float time;
	
	public GamePlayDamageFloatingPointData(Vector3 _worldPoint, int _damage, float _time) {
		worldPoint = _worldPoint;
		damage = _damage;
		time = _time;
	}
}
