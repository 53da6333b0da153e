/*
 * Turns this object every frame to face the main player.
 */
using UnityEngine;

public class UnitLight : MonoBehaviour {
	GameManager						_GameManager;

	void Awake(){
		_GameManager 			= GetComponentInParent<GameManager> ();
	}

	void Update () {
		transform.LookAt (_GameManager._MainPlayer.transform);
	}
}
