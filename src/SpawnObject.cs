/*
 * Creates a copy of objectToSpawn at this object's position and rotation.
 */
using UnityEngine;

public class SpawnObject : MonoBehaviour {

public GameObject objectToSpawn;

public void SpawnTheObject ()
{
	Instantiate(objectToSpawn, transform.position, transform.rotation);
}
	

}
