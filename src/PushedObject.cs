using UnityEngine;

public class PushedObject : MonoBehaviour {

	public bool Pushed {
		get;
		set;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static bool IsPushedObject(GameObject gObj) {
		return gObj.GetComponent<PushedObject>() != null;
	}
}
