/*
 * Scrolls this object up or down each frame, speeding up toward topSpeed in the current direction.
 * The direction starts as Down, and FlipGravity switches it between Up and Down.
 */
using UnityEngine;

public class BackgroundMover : MonoBehaviour 
{	
	public float acceleration;
	public float topSpeed;
	
	float velocity;
	
	public enum Direction {Up, Down};
	Direction direction = Direction.Down;
	
	void Update()
	{	
		Move(direction);
	}
	
	void Move(Direction moveDir)
	{
		switch(moveDir)
		{
			case Direction.Up:
				velocity += acceleration * Time.deltaTime;
				if(velocity > topSpeed)
					velocity = topSpeed;
				break;
			case Direction.Down:
				velocity -= acceleration * Time.deltaTime;
				// Clamping on the absolute value caps downward speed, e.g. topSpeed 5 and velocity
				// -5.2 becomes -5.
				if(Mathf.Abs (velocity) > topSpeed)
					velocity = topSpeed * -1;
				break;
		}
		
		transform.Translate(Vector3.up * velocity * Time.deltaTime);
	}
	
	public void FlipGravity()
	{
		if(direction == Direction.Up)
			direction = Direction.Down;
		else
			direction = Direction.Up;
	}
}
