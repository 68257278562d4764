/*
 * Controls the human Player. While IN_GAME, a mouse drag sets a flat heading and the body turns to
 * face it. Falling to height 0.1 or below plays the particle effect and schedules a loss one
 * second later. LateUpdate keeps the main camera 20 units behind in z, and resetPosition readies
 * the body for a new round.
 */
using UnityEngine;

public class MyPlayer : Player {
	private Vector3 previousPos;
	private Vector3 currentPos;
	// Use this for initialization
	void Start () {
		init();
	}
	// Update is called once per frame
	void Update ()
	{
		if (GameManager.instance.gameState != GameStates.IN_GAME)
		{
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			previousPos = Input.mousePosition;
			if (GameManager.instance.gameState == GameStates.MAIN_MENU)
			{
				return;
			}
		}

		if (GameManager.instance.gameState == GameStates.IN_GAME)
		{
			if (Input.GetMouseButton(0))
			{
				var current = Input.mousePosition;
				// The drag is measured from the press point, not from the last frame, so holding
				// still after a drag keeps the heading. Normalizing cancels the 0.2 scaling, e.g.
				// a drag of (30, 40) gives the heading (0.6, 0, 0.8).
				var difX = (current - previousPos).x;
				var difY = (current - previousPos).y;
				difX *= 0.2f;
				difY *= 0.2f;
				var v = new Vector2(difX,difY).normalized;
				direction = new Vector3(v.x,0,v.y);
			} else if(Input.GetMouseButtonUp (0))
			{
			}
		}
		
		

		SetRotation(direction);
		if (transform.position.y <= 0.1f)
		{
			_particleSystem.gameObject.transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
			_particleSystem.Play();
			Invoke("delayedGameOver", 1f);
			// Leaving IN_GAME at once stops this block from running again each frame and
			// scheduling more game-over calls.
			GameManager.instance.gameState = GameStates.MAIN_MENU;
		}
	}

	void LateUpdate()
	{
		Camera.main.transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z - 20f);
	}

	void delayedGameOver()
	{
		GameManager.instance.gameOver(false);
	}

	public void resetPosition(Vector3 startPos)
	{
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().isKinematic = true;
		transform.position = startPos;
		direction = Vector3.right;
		SetRotation(direction);
		transform.eulerAngles = new Vector3(0, 90, 0);
		Camera.main.transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z - 20f);
	}

	public override void OnCollisionEnter(Collision collision)
	{
		var forceVector = Vector3.zero;
		if (collision.gameObject.GetComponent<Player>() != null)
		{
			// Marks the other Player as last hit by this one, which GameManager.anAIDied uses to
			// credit the kill, and sets its canDropTimer to 2 and its layer to 9.
			collision.gameObject.GetComponent<Player>().lastBeenHitBy = this;
			collision.gameObject.GetComponent<Player>().canDropTimer = 2f;
			collision.gameObject.GetComponent<Player>().gameObject.layer = 9;

			forceVector = collision.gameObject.GetComponent<Player>().direction;
		}
		
		// The impulse is the other player's heading times hitPower; hitting a non-Player adds zero
		// force.
		_rigidbody.AddForce(forceVector * hitPower, ForceMode.Impulse);
	}
}
