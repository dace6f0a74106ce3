/*
 * Defines a Unity component whose Start and Update hooks perform no actions.
 */
using UnityEngine;

public class RevMobHandler : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
}
