/*
 * Once StartEndingSequence runs, each frame places the main camera at a random point within
 * shakeAmount of where it stood at Start, so the shake never drifts. It also spawns a static
 * effect 25 units ahead along z and plays a conversation that advances without input.
 */
using UnityEngine;

public class EndingSpecialEffects : MonoBehaviour
{

    public DialogueBox manager;
    public DialogueTree conversation;
    public GameObject staticFX;

    private bool screenShake = false;
    public float shakeAmount = 2.0f;
    private Vector3 originalCameraPos;

	// Use this for initialization
	void Start ()
    {
        originalCameraPos = Camera.main.transform.position;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (screenShake)
        {
            Camera.main.transform.position = originalCameraPos + (Random.insideUnitSphere * shakeAmount);
        }
	}

    void StartEndingSequence()
    {
        screenShake = true;
        Instantiate(staticFX, originalCameraPos + (Vector3.forward * 25), Quaternion.identity);
        manager.waitForInput = false;
        manager.dialogueTickTime = 0.04f;
        manager.StartNewDialogue(conversation);
    }
}
