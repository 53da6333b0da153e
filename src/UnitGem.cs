/*
 * A pickup that, while parented under a planet, is pulled toward that planet's centre each physics
 * step until it rests on a "Planet"-tagged collider. After a half-second delay the player may
 * collect it by trigger contact; otherwise it expires 15 seconds later. Either way it is
 * reparented under the game manager's sleeping root and deactivated, and InitGem resets it for
 * reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitGem : MonoBehaviour {
	public GameManager							_GameManager;
	public List<GameObject>     		_GemObjList;

	public UnitPlanet 							_MotherPlanet; 			//MotherPlanet

	public Rigidbody            		_RigidBody              = null;

	public GemType 									_GemType;         	//Gem종류

	public int 											_GemCount = 0;      //몇개를 획득하는지
	public bool 										_IsContactedWithLand=false;

	public bool 										_CanBeEaten = false;

	void Awake	(){
		_GameManager 			= GetComponentInParent<GameManager> ();
		_RigidBody				= GetComponent <Rigidbody> ();
	}

	void Start () {
		InitGem ();
	}
	
	void FixedUpdate () {
		if (_MotherPlanet != null) {
			if (_IsContactedWithLand == false) {
				// Force grows with distance and ignores mass: 10 units away gives a velocity
				// change of 150 per step.
				_RigidBody.AddForce	((_MotherPlanet.transform.position - this.transform.position ) * 15f, ForceMode.VelocityChange);
			}
		}
	}

	void OnTriggerEnter (Collider other){
		if (_CanBeEaten == false)
			return;

		if (other.transform.CompareTag ("UnitPlayer") && other.transform.GetComponent<UnitPlayer>()._IsPlayer==true) {
			// With the collector passive the reward doubles, so a gem counted 3 gives 6.
			if (other.transform.GetComponent<UnitPlayer> ().CheckTheSpecificPassive (TypeLvUpComponent.PASSIVE_COLLECTER)) {
				other.transform.GetComponent<UnitPlayer> ().GetGem (_GemType, (_GemCount*2));
			}else {
				other.transform.GetComponent<UnitPlayer> ().GetGem (_GemType, _GemCount);
			}

			_GameManager._DataManager._BGMManager.SoundPlay (3);

			this.gameObject.transform.SetParent(_GameManager._SleepingGemObjectRoot.transform);
			this.gameObject.SetActive (false);
		}
	}

	void OnCollisionStay (Collision collision){
		if (collision.gameObject.CompareTag ("Planet")) {
			_IsContactedWithLand = true;
		}
	}

	void OnCollisionExit (Collision collision){
		// Leaving any collider clears the flag, so the pull resumes until OnCollisionStay next
		// touches a planet.
		_IsContactedWithLand = false; 
	}

	public void InitGem () {
		_MotherPlanet				= GetComponentInParent <UnitPlanet> ();
		_CanBeEaten = false;

		// All five visuals are hidden first; a type outside the listed five leaves none shown.
		_GemObjList [0].SetActive (false);
		_GemObjList [1].SetActive (false);
		_GemObjList [2].SetActive (false);
		_GemObjList [3].SetActive (false);
		_GemObjList [4].SetActive (false);

		if (_GemType == GemType.Diamond)
		{
			_GemObjList [0].SetActive (true);
		}
		else if (_GemType == GemType.Heart)
		{
			_GemObjList [1].SetActive (true);
		}
		else if (_GemType == GemType.Tear)
		{
			_GemObjList [2].SetActive (true);
		}
		else if (_GemType == GemType.Pyramid)
		{
			_GemObjList [3].SetActive (true);
		}
		else if (_GemType == GemType.Star)
		{
			_GemObjList [4].SetActive (true);
		}
		else {
		}


		StartCoroutine (EatenDelayer ());
	}

	IEnumerator EatenDelayer()
	{
		_CanBeEaten = false;

		// Keeps a freshly spawned gem uneatable for its first half second.
		yield return new WaitForSeconds(0.5f);
		_CanBeEaten = true;

		yield return new WaitForSeconds(15f);

		this.gameObject.transform.SetParent(_GameManager._SleepingGemObjectRoot.transform);
		this.gameObject.SetActive (false);
	}
}
