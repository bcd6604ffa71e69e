using UnityEngine;

[RequireComponent(typeof(Rigidbody))] //This is the line that will trigger an automatic Rigidbody component to be added to the attached GameObject if it does not already have one

public class TwoDRoundPhysicsDude : MonoBehaviour //Creates a new class, hence the word "class" and shares the name of the file. class names are case-sensitive.
{
	public LevelManager levelManager;
	public ChallengeLevelManager challengeLevelManager;
	public SparksOnCollision sparksManager;
	
	public float moveSpeed; //This sets a value in Units-per-second. This will determine how fast the player will move horizontally
	
	public float jumpPower; //this sets a value of instantaneous power. How much oomph the player will get when he hits the jump button.
	public float jumpTime; //how long the character will gain upwards momentum for. Acts as a sort of time limit for the jump.
	
	public float gravity; //for fine tuning the gravity felt by the player to make sure it's not too floaty or too drop-happy
	
	public float terminalVelocity; //terminal velocity can be thought of as a maximum falling speed
	
	public GameObject deathPFX;
	
	private Vector3 frameVelocity = Vector3.zero; //velocity to be realised during the current frame
	private float stateTimeRemaining; //used to keep track of how much time the player has left in the current state
	
	private TrailRenderer trail;
	private SphereCollider sphere;
	private float sphereHeight;
	private BoxCollider box;
	private float boxHeight;
	
	private PlayerState state; // used to hold the current state of the character
	
	private bool grounded = false; //whether or not the character is standing on flat ground
	private bool flipped = false; //whether or not the character has flipped upside-down
	
	private LayerMask terrainLayerMask = 1; //the player uses a layermask to interact with specific parts of the environment
	
	private float raycastDistance = .76f; //how long the character's raycasts are
	
	//the different states that the player can occupy
	public enum PlayerState
	{
		Walking,
		Jumping,
		Dead
	}
		
	void Start ()
	{
		trail = GetComponent<TrailRenderer>();
		sphere = GetComponent<SphereCollider>();
		sphereHeight = sphere.radius;
		Physics.gravity = new Vector3 (0, Mathf.Abs(Physics.gravity.y) * -1, 0);
	}
	
	void Update () 
	{
		switch (state) //Creates a new switch statement with the what we declared as state.
		{
			case PlayerState.Walking:
			Walking(); //if the char is walking, feed him these methods
			break; //stops it from going through the other cases, since that's all that needs to happen in this frame
			
			case PlayerState.Jumping:
			Jumping();
			break;
			
			case PlayerState.Dead:
			break;
		}

	}
	
	void FixedUpdate()
	{
		ExecuteMovement(); //this needs to happen in FixedUpdate because otherwise it compounds each frame, and throws everything out of whack
	}	
		
	//the player can only do a few things when he's walking around on the ground
	void Walking()
	{
		MoveHorizontal(); //call the function for horizontal movement
		
		UpRays();//check whether the player is touching any walls right now
		DownRays(); //check whether the player is touching the ground right now
		
		MoveVertical();//call the function for vertical movement
		
		//if the jump button is hit and the player is on the ground, send him into the Jumping state
		if (Input.GetButtonDown("Jump") && grounded)
		{
			stateTimeRemaining = jumpTime;
			if(!flipped)
				jumpPower = Mathf.Abs(jumpPower);
			else
				jumpPower = Mathf.Abs(jumpPower) * -1;
			state = PlayerState.Jumping;
		}
	}
	
	//and there's not too much he can do while he's in the air either
	void Jumping()
	{
		MoveHorizontal();
		
		UpRays();
		DownRays();
	
		
		MoveVertical();
		//if the player runs into a wall, don't let him travel in the Y axis for the remainder of the jump
		if(stateTimeRemaining > .1f)
		{
			if((!flipped && UpRays()) || (flipped && DownRays()))
			{
				stateTimeRemaining = .1f;
			}
		}
		
		//if the player lets go of the jump button while more than 1/3rd of the jump remains, cut the remainder down to 1/3rd
		if(Input.GetButtonUp("Jump") && stateTimeRemaining > jumpTime/3)
		{
			stateTimeRemaining = jumpTime/3;
		}
		
		//returns the player to the Walking state
		if( stateTimeRemaining <= 0)
		{
			state = PlayerState.Walking;
		}
		else
			stateTimeRemaining -= Time.deltaTime;
	}
	
	//this method sets the velocity of the player to the velocity stored in frameVelocity, scaled by the frame time
	void ExecuteMovement ()
	{
		rigidbody.velocity = frameVelocity * Time.deltaTime;
	}
	
	//this method assigns the player's X-axis velocity depending on which way the player is pressing in conjunction with the speed set in moveSpeed
	void MoveHorizontal()
	{
		frameVelocity.x = Input.GetAxis("Horizontal") * moveSpeed;
	}
	
	void MoveVertical()
	{
		//this makes the player's jump strongest at the initial jump, then weakens as it nears the end
		if(state == PlayerState.Jumping)
		{
			frameVelocity.y = stateTimeRemaining * jumpPower;
		}
		else
		{
			//this checks if the player is outside of his terminal velocity and sets him back into bounds if so
			//otherwise continue gaining downward momentum until maximum velocity is reached
			frameVelocity.y += gravity * Time.deltaTime;
			if(!grounded)
			{
				if(frameVelocity.y < terminalVelocity)
					frameVelocity.y = terminalVelocity;
				else if(frameVelocity.y > terminalVelocity * -1) //checks if the player's velocity is outside the terminal velocity bounds, and sets it inside the bounds if it is
					frameVelocity.y = terminalVelocity * -1;
			}
			else
			{
				if(frameVelocity.y < terminalVelocity/3)
					frameVelocity.y = terminalVelocity/3;
				else if(frameVelocity.y > terminalVelocity * -1/3) //checks if the player's velocity is outside the terminal velocity bounds, and sets it inside the bounds if it is
					frameVelocity.y = terminalVelocity * -1/3;
			}
		}
	}
	
	public void FlipGravity()
	{
		gravity *= -1;
		Physics.gravity *= -1;
		Invoke("FlipJumps", .3f);
	}
	
	public void FlipJumps()
	{
		flipped = !flipped;
	}
	
	public void GameOverBro()
	{
		if(state != PlayerState.Dead)
		{
			Instantiate(deathPFX, transform.position, Quaternion.identity);
			if(levelManager != null)
				levelManager.PlayerDied();
			else
				challengeLevelManager.PlayerDied();
			Destroy(renderer);
			Destroy(trail);
			Destroy(sparksManager);
			Destroy(sphere);
			frameVelocity = Vector3.zero;
			state = PlayerState.Dead;
		}
	}
	
	bool UpRays()
	{
		if(flipped == false)
		{
			//left
			if (Physics.Raycast (transform.position - Vector3.right * sphereHeight, Vector3.up, raycastDistance, terrainLayerMask))
			{
				return true;
			}
			//center
			if (Physics.Raycast (transform.position, Vector3.up, raycastDistance, terrainLayerMask))
			{
				return true;
			}
			//right
			if (Physics.Raycast (transform.position + Vector3.right * sphereHeight, Vector3.up, raycastDistance, terrainLayerMask)) 
			{
				return true;
			}
			
			return false;
		}
		else
		{
			//left
			if (Physics.Raycast (transform.position - Vector3.right * sphereHeight, Vector3.up, raycastDistance, terrainLayerMask))
			{
				grounded = true;
				return true;
			}
			//center
			if (Physics.Raycast (transform.position, Vector3.up, raycastDistance, terrainLayerMask))
			{
				grounded = true;
				return true;
			}
			//right
			if (Physics.Raycast (transform.position + Vector3.right * sphereHeight, Vector3.up, raycastDistance, terrainLayerMask)) 
			{
				grounded = true;
				return true;
			}
			grounded = false;
			return false;
		}
	}
	
	bool RightRays()
	{
		//down
        if (Physics.Raycast (transform.position - Vector3.up * sphereHeight, Vector3.right, raycastDistance, terrainLayerMask))
		{
			return true;
		}
		//center
        if (Physics.Raycast (transform.position, Vector3.right, raycastDistance, terrainLayerMask))
		{
			return true;
		}
        //up
        if (Physics.Raycast (transform.position + Vector3.up * sphereHeight, Vector3.right, raycastDistance, terrainLayerMask))
		{
			return true;
		}
		
		return false;
	}
	
	bool DownRays()
	{
		if(flipped == false)
		{
			//left
			if (Physics.Raycast (transform.position - Vector3.right * sphereHeight, Vector3.down, raycastDistance, terrainLayerMask))
			{
				grounded = true;
				return true;
			}
			//center
			if (Physics.Raycast (transform.position, Vector3.down, raycastDistance, terrainLayerMask))
			{
				grounded = true;
				return true;
			}
			//right
			if (Physics.Raycast (transform.position + Vector3.right * sphereHeight, Vector3.down, raycastDistance, terrainLayerMask)) 
			{
				grounded = true;
				return true;
			}
			grounded = false;
			return false;
		}
		else
		{
			//left
			if (Physics.Raycast (transform.position - Vector3.right * sphereHeight, Vector3.down, raycastDistance, terrainLayerMask))
			{
				return true;
			}
			//center
			if (Physics.Raycast (transform.position, Vector3.down, raycastDistance, terrainLayerMask))
			{
				return true;
			}
			//right
			if (Physics.Raycast (transform.position + Vector3.right * sphereHeight, Vector3.down, raycastDistance, terrainLayerMask)) 
			{
				return true;
			}
			
			return false;
		}
	}

	bool LeftRays()
	{
		//down
        if (Physics.Raycast (transform.position - Vector3.up * sphereHeight, Vector3.left, raycastDistance, terrainLayerMask))
		{
			return true;
		}
		//center
        if (Physics.Raycast (transform.position, Vector3.left, raycastDistance, terrainLayerMask))
		{
			return true;
		}
        //up
        if (Physics.Raycast (transform.position + Vector3.up * sphereHeight, Vector3.left, raycastDistance, terrainLayerMask))
		{
			return true;
		}
		
		return false;
	}
}
