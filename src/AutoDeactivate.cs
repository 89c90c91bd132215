/*
 * Unity component whose Start method runs no statements, so attaching it changes nothing.
 */
using UnityEngine;

public class AutoDeactivate : MonoBehaviour {

	void Start () {
        
	}


}
