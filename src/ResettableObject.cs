using UnityEngine;

public class ResettableObject : MonoBehaviour {

	private Vector3 startPos;
	private Quaternion startRot;

	// Use this for initialization
	void Awake () {
		startPos = transform.position;
		startRot = transform.rotation;
	}

	// Update is called once per frame
	void Update () {
	}

	public void Restart() {
		transform.position = startPos;
		transform.rotation = startRot;
	}

}
