/*
 * Sets a layer on a GameObject and, recursively, on every descendant; a null object or child is
 * skipped.
 */
using UnityEngine;

public class Util{

	public static void SetLayerRecursively(GameObject _obj , int _newlayer){

		if(_obj == null){
			return;
		}
		_obj.layer = _newlayer;
		foreach(Transform child in _obj.transform){
			if(child == null){
				continue;
			}
			SetLayerRecursively(child.gameObject , _newlayer);
		}
	}
	
}
