/*
 * Destroys its object lifetime seconds after it starts.
 */
using UnityEngine;

public class DestroyAfterLifetime : MonoBehaviour
{
    public float lifetime;

	// Use this for initialization
	void Start ()
    {
        Destroy(gameObject, lifetime);
	}
}
