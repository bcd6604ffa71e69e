/*
 * Wakes the required Rigidbody on every physics step so it never sleeps.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody))]
public class PhysicsWakeUp : MonoBehaviour {

	void FixedUpdate () {
		rigidbody.WakeUp();
	}
}
