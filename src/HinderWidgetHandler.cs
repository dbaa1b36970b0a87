/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class HinderWidgetHandler : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
