using UnityEngine;

// Require a CharacterController to move with
[RequireComponent(typeof(CharacterController))]
public class ThumbstickFPSWalker : MonoBehaviour {
    // Link a joystick in the inspector for mobile controls
    public Joystick movementStick;

    public float speed = 6.0f;
    public float jumpSpeed = 8.0f;
    public float gravity = 20.0f;
    public float sensitivityX = 1;
    public float sensitivityZ = 1;
    public bool strafe = true;
    private Vector3 moveDirection = Vector3.zero;
    private bool grounded = true;

    void Start ()
    {   
    }

    void Update() 
    {
        // Only calculate a new direction if we are on the ground
        if (grounded)
        {
            // With strafe the joystick's X axis moves sideways
            if (strafe)
            {   
                // This is the original Unity FPS walker.
                // We let the user strafe via mobile joystick as well.
                moveDirection = new Vector3(movementStick.position.x*sensitivityX, 0, movementStick.position.y*sensitivityZ);
            }
            else
            {
                // Without strafe only the forward direction is used
                moveDirection = new Vector3(0, 0, movementStick.position.y*sensitivityZ);
            }

            // Check for keyboard overrides last so we can player online but also play with keyboard
            if (movementStick.position.y == 0 && movementStick.position.x == 0)
            {
                // This direction is calculated from the mubile joystick or keyboard
                if (Input.GetKey("w") || Input.GetKey(KeyCode.UpArrow))
                {
                    moveDirection = new Vector3(0, 0, 1*sensitivityZ);
                }
		        else if (Input.GetKey("s") || Input.GetKey(KeyCode.DownArrow))
		        {
		            moveDirection = new Vector3(0, 0, -1*sensitivityZ);
		        }

		        if(strafe)
		        {
			        // This direction is calculated from the mubile joystick or keyboard
			        // Strafe direction is left and right
			        if (Input.GetKey("a") || Input.GetKey(KeyCode.LeftArrow))
			        {
			                    // Sideways keys use sensitivityZ, not sensitivityX, unlike the
			                    // stick path.
			                    moveDirection = new Vector3(-1*sensitivityZ, 0, moveDirection.z);
			        }
			        else if (Input.GetKey("d") || Input.GetKey(KeyCode.RightArrow))
			        {
			            moveDirection = new Vector3(1*sensitivityZ, 0, moveDirection.z);
			        }
                }
            }
    		
    		// Move in a direction trajectory based on player looking direction
            moveDirection = transform.TransformDirection(moveDirection);
            moveDirection *= speed;
        }
    
        // Nothing moves or falls while the direction is zero, so grounded keeps its last value and
        // gravity builds only while moving.
        if (moveDirection != Vector3.zero)
		{
            // Apply gravity by constantly subtracting from our y motion
	        moveDirection.y -= gravity * Time.deltaTime;

            // Attempt to make a move, checking for collisions
            CharacterController controller = (CharacterController)GetComponent(typeof(CharacterController));
	    	CollisionFlags flags = controller.Move(moveDirection * Time.deltaTime);

            // If we collided with something below us, we are on the ground
            grounded = (flags & CollisionFlags.CollidedBelow) != 0;
        }
    }
}
