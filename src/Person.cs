/*
 * A passenger figure. setType recolours every child renderer with the matching material. MoveTo
 * sets a point the figure walks to at a fixed speed each frame, optionally destroying itself on
 * arrival.
 */
using UnityEngine;

public class Person : MonoBehaviour {
	public int type;
	public Material[] materials;
	public float speed = 3;

	Vector3? target;
	bool vanish;

	public void setType (int t) {
		type = t;
		// An out-of-range type is still stored but leaves the materials unchanged.
		if (t < 0 || t >= materials.Length) {
			return;
		}
		foreach (var r in GetComponentsInChildren<Renderer>()) {
			r.sharedMaterial = materials[t];
		}
	}

	public void MoveTo (Vector3 target, bool vanish = false) {
		this.target = target;
		this.vanish = vanish;
	}

	void Update () {
		if (target == null) {
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, target.Value, speed * Time.deltaTime);
		// Exact equality works because MoveTowards returns the target itself once it is within one
		// step.
		if (transform.position == target.Value) {
			target = null;
			if (vanish) {
				Destroy(gameObject);
			}
		}
	}
}
