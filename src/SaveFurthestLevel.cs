/*
 * On start, raises the saved "level" progress to this level, never lowering it.
 */
using UnityEngine;

public class SaveFurthestLevel : MonoBehaviour {

	public int level;
	
	void Start () {
		if (level > PlayerPrefs.GetInt("level")) {
			PlayerPrefs.SetInt("level", level);
		}
	}
}
