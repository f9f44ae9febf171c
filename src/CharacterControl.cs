/*
 * Drives the player character in a one-tap jumping game. Each frame it reads mouse or touch input
 * and turns a press into a jump: first an upward impulse, then extra upward velocity while the
 * press is held. It also reacts to the named objects it hits or overlaps. Flags shared by Update,
 * the input handlers and the collision callbacks decide whether a jump may start: landing or a
 * pickup allows one, and starting a jump uses it up. While rising, the body collider becomes a
 * trigger so the character passes through platforms. Reaching the goal or a losing object sets
 * isDeath, stops updates and hands the outcome to GameplayController.
 */
using System;
using UnityEngine;

public class CharacterControl : MonoBehaviour 
{	


	/// <summary>
	/// Y position where the current jump began. Update measures the rise from here against
	/// JumpHeightLimit.
	/// </summary>
	public float startJumpHeight = 0;
	/// <summary>
	/// Example: start 2.0 and limit 3.0 means the held boost stops once y reaches 5.0.
	/// </summary>
	public float JumpHeightLimit = 0;
	public float InitialForce = 0;
	/// <summary>
	/// Added to vertical velocity on each Update call while isGettingForce is set.
	/// </summary>
	public float ForceAddEachFrame = 0;
	/// <summary>
	/// Set when a jump starts. Cleared by release or cancel, by reaching the height limit, by
	/// landing, or by hitting TopSurface.
	/// </summary>
	public bool isGettingForce = false;
	public bool isQueuedJump = false;
	public bool isInfiniteJumpOn = false;
	/// <summary>
	/// Set by landing on a standable object or collecting DoubleJump. Cleared when a jump starts or
	/// the character leaves that surface.
	/// </summary>
	public bool isJumpable = false;
	/// <summary>
	/// Once true, Update returns at once, so input and held force stop for good.
	/// </summary>
	public bool isDeath = false;
	public int JumpCount = 0;
	
	public AudioClip sfxJump;
	public AudioClip sfxItem;
	
	public Collider2D BodyCollider;
	public Collider2D HeadCollider;

	/// <summary>
	/// Last cursor world position, so TouchMoved fires only when the cursor has actually moved.
	/// </summary>
	private Vector3 MouseLastPosition;
	public Animator animator;
	// Use this for initialization
	void Start () 
	{
		
		isGettingForce = false;
		isJumpable = false;
		isDeath = false;
		isQueuedJump = false;
		isInfiniteJumpOn = false;
		
		JumpCount = 0;
		
		animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isDeath == true)
		{
			return;
		}

		//PC Controller usage
		UpdateTouchInput();
		
		//Handle Incremental Force
		if(isGettingForce == true)
		{
			PushCharacter(true);
		}
		
		//Meet the height required for jumping
		if(transform.position.y - startJumpHeight >= JumpHeightLimit)
		{
			isGettingForce = false;
		}
		
		//Jump
		if(isJumpable == true || isInfiniteJumpOn == true)
		{
			
			
			// A tap made while jumping is impossible is queued. It fires once, on the first frame a
			// landing or pickup allows a jump, but only while the touch is still held, because
			// TouchEnded clears the queue.
			if(isQueuedJump == true)
			{
				isQueuedJump = false;
				isGettingForce = true;
				PushCharacter(false);
				isJumpable = false;
				BodyCollider.isTrigger = true;
				startJumpHeight = transform.position.y;
			}
		}
		
		
		//End the falling
		if(rigidbody2D.velocity.y <= 0)
		{
			// Makes the collider solid again once the character stops rising, so it can land on
			// the platforms it passed through.
			BodyCollider.isTrigger = false;
		}
	}
	
	/// <summary>
	/// The initial push replaces the whole velocity with (0, InitialForce), dropping any fall
	/// speed, counts the jump and plays the sound. The continuous push adds to the current velocity
	/// instead.
	/// </summary>
	void PushCharacter(bool isContinuosPushing) //false = single initial push
	{
		if(isContinuosPushing == true)
		{
			rigidbody2D.velocity += new Vector2(0,ForceAddEachFrame);
		}
		else
		{
			JumpCount++;
			rigidbody2D.velocity = new Vector2(0,InitialForce);
			SoundManager.PlaySFX(sfxJump);
		}
	}
	
	void OnFailedEvent()
	{
		isDeath = true;
		
		// Unfreezing rotation and removing both colliders lets the torque and the up-left force
		// send the body tumbling through everything.
		rigidbody2D.fixedAngle = false;
		Destroy(BodyCollider);
		Destroy(HeadCollider);
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.angularVelocity = 0f;
		rigidbody2D.AddTorque(500f);
		rigidbody2D.AddForce(new Vector2(-2000f,2000f));
		GameplayController.Instance.FailedEvent();
	}
	
	void OnSuccessEvent()
	{
		// The rigidbody is left as is here; the Goal handlers make it kinematic before calling
		// this.
		isDeath = true;
		
		GameplayController.Instance.SuccessEvent();
		
	}
	
	public void SelfDestroy()
	{
		Destroy(gameObject);
	}
	
		//----------------------------------------------------------------------------------
	//FOR PC EMULATION
	void UpdateTouchInput () 
	{
		//Add this mod for (PC) EMULATING TOUCH
		if(Input.GetMouseButtonDown(0)) 
		{
			// Mouse input is checked first. Any mouse down, held or up state returns before
			// touches are read.
			Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			TouchBegan(touch);
			MouseLastPosition = touch;
			return;
		} 
		else if(Input.GetMouseButton(0)) 
		{
			Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
			if(MouseLastPosition != touch)
			{
				TouchMoved(touch);
				MouseLastPosition = touch;
			}
			return;
		} 
		else if (Input.GetMouseButtonUp(0)) 
		{
			Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			TouchEnded(touch);
			return;
		}
		//----------------------------------------------------------------------------------
		//FOR MOBILE TOUCH EVENT
		
		for(int i=0; i<Input.touchCount; i++) 
		{
			
			// At most one touch is handled per frame: the first one whose phase is listed here.
			// Stationary touches fall through.
			if(Input.GetTouch(i).phase == TouchPhase.Began)
			{
				Vector3 touch = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
				TouchBegan(touch);
				return;
			}
			else if(Input.GetTouch(i).phase == TouchPhase.Moved)
			{
				Vector3 touch = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
				TouchMoved(touch);
				return;
			}
			else if(Input.GetTouch(i).phase == TouchPhase.Ended)
			{
				Vector3 touch = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
				TouchEnded(touch);
				return;
			}
			else if(Input.GetTouch(i).phase == TouchPhase.Canceled)
			{
				Vector3 touch = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
				TouchCanceled(touch);
				return;
			}
		}
	}
	//----------------------------------------------------------------------------------
	void TouchBegan(Vector3 touch)
	{
		// Starts the jump at once when allowed. Otherwise it sets a queued jump that Update fires
		// on the first frame a jump becomes allowed.
		if(isJumpable == true || isInfiniteJumpOn == true)
		{
			isGettingForce = true;
			PushCharacter(false);
			isJumpable = false;
			BodyCollider.isTrigger = true;
			startJumpHeight = transform.position.y;
		}
		else
		{
			isQueuedJump = true;
		}
	}
	
	void TouchMoved(Vector3 touch)
	{
		
	}
	
	void TouchEnded(Vector3 touch)
	{
		// Releasing ends the boost early, so shorter presses give lower jumps.
		isGettingForce = false;
		isQueuedJump = false;
	}
	
	void TouchCanceled(Vector3 touch)
	{
		isGettingForce = false;
		isQueuedJump = false;
	}
	
	void OnCollisionEnter2D(Collision2D collision)
	{
		// Matching uses exact GameObject names; CompareTo returning 0 means the strings are equal.
		// Landing also ends infinite jump.
		if(collision.gameObject.name.CompareTo("StandableSurface") == 0 || collision.gameObject.name.CompareTo("HorizontaleGate") == 0)
		{
			isJumpable = true;
			isGettingForce = false;
			isInfiniteJumpOn = false;
		}
		else
		if(collision.gameObject.name.CompareTo("TopSurface") == 0)
		{	
			// A ceiling hit stops the boost but keeps the current upward velocity.
			isGettingForce = false;
		}
		else
		if(collision.gameObject.name.CompareTo("Goal") == 0)
		{
			rigidbody2D.isKinematic = true;
			animator.Play("RotateToDisappearCharacter");
			collision.gameObject.animation.Play("RotateToDisappear");
			OnSuccessEvent();
		}
		else
		if(collision.gameObject.name.CompareTo("Non-StandableSurface") == 0 || collision.gameObject.name.CompareTo("VerticalGate") == 0)
		{	
			OnFailedEvent();
		}
	}
	
	void OnCollisionExit2D(Collision2D collision)
	{
		// Walking or falling off the surface takes away the ground jump.
		if(collision.gameObject.name.CompareTo("StandableSurface") == 0 || collision.gameObject.name.CompareTo("HorizontaleGate") == 0)
		{
			isJumpable = false;
		}
	}
	
	/// <summary>
	/// Goal and losing objects are handled in both callbacks, because the body collider switches
	/// between trigger and solid.
	/// </summary>
	void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.gameObject.name.CompareTo("DoubleJump") == 0)
		{	
			SoundManager.PlaySFX(sfxItem);	
			isJumpable = true;
			// Disabling the collider before Destroy prevents further trigger events on it during
			// the frame before removal.
			collider.enabled = false;
			Destroy(collider.gameObject);
		}
		else
		if(collider.gameObject.name.CompareTo("InfiniteJump") == 0)
		{	
			SoundManager.PlaySFX(sfxItem);
			isInfiniteJumpOn = true;
			collider.enabled = false;
			Destroy(collider.gameObject);
		}
		else
		if(collider.gameObject.name.CompareTo("TheKey") == 0)
		{	
			SoundManager.PlaySFX(sfxItem);
			// GateController is read from the key object itself; OpenGate is called on that
			// component.
			GateController theGate = collider.GetComponent<GateController>();
			theGate.OpenGate();
			collider.enabled = false;
			Destroy(collider.gameObject);
		}
		else
		if(collider.gameObject.name.CompareTo("Goal") == 0)
		{
			rigidbody2D.isKinematic = true;
			animator.Play("RotateToDisappearCharacter");
			collider.gameObject.animation.Play("RotateToDisappear");
			OnSuccessEvent();
		}
		else
		if(collider.gameObject.name.CompareTo("Non-StandableSurface") == 0 || collider.gameObject.name.CompareTo("VerticalGate") == 0)
		{	
			OnFailedEvent();
		}
		
	}
}
