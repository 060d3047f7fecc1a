using UnityEngine;

/// <summary>
/// On a drying piece: while touch is true, Index is the wall slot whose collider the piece overlaps,
/// as row*10 + column counted from 1 (the slot colliders are named so, e.g. "23"), 0 when none;
/// while touch is false it stays 0.
/// </summary>
public class GY_ZPColliderEvent : MonoBehaviour {
	public bool touch = false;
	public int Index = 0;

	void Update () {
		if (!touch) {
			Index = 0;
		}
	}

	void OnTriggerEnter (Collider other) {
		setIndex (other);
	}

	void OnTriggerStay (Collider other) {
		setIndex (other);
	}

	void OnTriggerExit (Collider other) {
		int index;
		if (int.TryParse (other.name, out index) && index == Index) {
			Index = 0;
		}
	}

	private void setIndex (Collider other) {
		int index;
		if (touch && int.TryParse (other.name, out index)) {
			Index = index;
		}
	}
}
