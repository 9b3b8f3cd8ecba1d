/*
 * Keeps this object at a fixed offset from a target object every frame. The offset is captured
 * from the current positions when a new target is assigned, or at Start from the serialized target
 * if initializeOnStart is set.
 */
using UnityEngine;

public class BindPosition : MonoBehaviour {

	public bool initializeOnStart;
	[SerializeField]
	private GameObject gObj;
	private Vector3 offset;

	// Use this for initialization
	void Start () {
		if (initializeOnStart) {
			offset = transform.position - gObj.transform.position;
		}
	}

	public GameObject target {
		get {
			return gObj;
		}
		set {
			if (gObj != value) {
				gObj = value;
				OnTargetChanged ();
			}
		}
	}

	void OnTargetChanged () {

		if (gObj) {
			offset = transform.position - gObj.transform.position;
		}

    }

    void OnDisable() {
		target = null;
	}

	// Update is called once per frame
	void Update () {
		if (target) {
			transform.position = target.transform.position + offset;
		}
	}
}
