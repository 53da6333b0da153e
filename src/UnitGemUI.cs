/*
 * Shows one child gem animation and hides the rest.
 */
using UnityEngine;

public class UnitGemUI : MonoBehaviour {
	public QUTransformAnimation[]  _GemObjs;

	public void OnEnable(){
		if (_GemObjs.Length == 0) {
			// Fills from children, inactive ones included, only when the array is empty.
			_GemObjs = GetComponentsInChildren <QUTransformAnimation> (true);
		}
	}

	public void TurnOnGemObj(int _num){
		for (int i = 0; i < _GemObjs.Length; i++) {
			_GemObjs [i].gameObject.SetActive (false);
		}
		_GemObjs[_num].gameObject.SetActive (true);
	}
}
