using UnityEngine;

/// <summary>
/// On a drying piece: while touch is true, Index is the wall slot whose collider the piece overlaps
/// (the nearest one when it overlaps several), as row*10 + column counted from 1 (the slot colliders
/// are named so, e.g. "23"), 0 when none; while touch is false it stays 0.
/// </summary>
public class GY_ZPColliderEvent : MonoBehaviour {
	public bool touch = false;
	public int Index = 0;

	private Collider slot;

	void Update () {
		if (!touch) {
			Index = 0;
			slot = null;
		}
	}

	void OnTriggerEnter (Collider other) {
		OnTriggerStay (other);
	}

	void OnTriggerStay (Collider other) {
		int index;
		if (!touch || !int.TryParse (other.name, out index)) {
			return;
		}
		if (slot == null || distance (other) < distance (slot)) {
			slot = other;
			Index = index;
		}
	}

	void OnTriggerExit (Collider other) {
		if (other == slot) {
			slot = null;
			Index = 0;
		}
	}

	private float distance (Collider other) {
		return Vector3.Distance (other.bounds.center, transform.position);
	}
}
