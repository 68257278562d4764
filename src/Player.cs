/*
 * An arena piece steered as an AI. While a round is in play, Update reports the piece to
 * GameManager once it is at height 0.1 or lower; otherwise it picks a piece to chase, or a ground
 * point when none is given, once a second, and turns flat toward it, while FixedUpdate pushes
 * along that direction each step. A contact marks the struck piece as last hit by this one, puts
 * it on layer 9 until its two-second timer returns it to layer 0, and pushes this piece along the
 * struck one's direction.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public Vector3 direction;
	public Player lastBeenHitBy;
	public float canDropTimer;
	public float hitPower = 10f;
	public float moveForce = 10f;
	public ParticleSystem _particleSystem;
	protected Rigidbody _rigidbody;
	private int score;
	private Player target;
	private Vector3 targetPos;
	private float targetTimer;

	public void init()
	{
		_rigidbody = GetComponent<Rigidbody>();
		GetComponent<Renderer>().material.color = ColorManager.instance.getRandomColor();
	}

	public void prepareForGame()
	{
		score = 0;
		lastBeenHitBy = null;
		_rigidbody.isKinematic = false;
	}

	public void freeze()
	{
		direction = Vector3.zero;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.isKinematic = true;
	}

	public int getScore()
	{
		return score;
	}

	public void addScore()
	{
		score++;
		if (this == GameManager.instance.myPlayer)
		{
			UIManager.instance.setInGameKillCount(score);
		}
	}

	// Ground (layer 8) straight below the point that lies distance ahead.
	public bool isDirectionSuitableForAI(Vector3 dir, float distance)
	{
		// The probe starts distance ahead and looks 10 units down: from (-4, 1.8, -7), three units
		// in -x lands at x = -7, past the ground's -5 edge, so the result is false.
		return Physics.Raycast(transform.position + dir * distance, Vector3.down, 10f, 1 << 8);
	}

	public void SetRotation(Vector3 dir)
	{
		if (dir != Vector3.zero)
		{
			// Atan2(x, z) measures the heading from +z toward +x: direction (1, 0, 1) gives 45
			// degrees.
			transform.eulerAngles = new Vector3(0, Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg, 0);
		}
	}

	void Update()
	{
		if (GameManager.instance.gameState != GameStates.IN_GAME)
		{
			return;
		}

		// Once off the platform the AI is removed, so this fires one time.
		if (transform.position.y <= 0.1f)
		{
			GameManager.instance.anAIDied(this);
			return;
		}

		targetTimer -= Time.deltaTime;
		if (targetTimer <= 0)
		{
			// A new pick every second; targetPos is refreshed only when no piece is given.
			targetTimer = 1f;
			target = GameManager.instance.getATargetForAI(this);
			if (target == null)
			{
				targetPos = GameManager.instance.getATargetPosforAI(this);
			}
		}

		var toTarget = (target != null ? target.transform.position : targetPos) - transform.position;
		direction = new Vector3(toTarget.x, 0, toTarget.z).normalized;
		SetRotation(direction);
	}

	void FixedUpdate()
	{
		if (canDropTimer > 0)
		{
			canDropTimer -= Time.fixedDeltaTime;
			if (canDropTimer <= 0)
			{
				gameObject.layer = 0;
			}
		}

		if (GameManager.instance.gameState == GameStates.IN_GAME)
		{
			_rigidbody.AddForce(direction * moveForce);
		}
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		var other = collision.gameObject.GetComponent<Player>();
		var forceVector = Vector3.zero;
		if (other != null)
		{
			other.lastBeenHitBy = this;
			other.canDropTimer = 2f;
			other.gameObject.layer = 9;
			forceVector = other.direction;
		}
		_rigidbody.AddForce(forceVector * hitPower, ForceMode.Impulse);
	}
}
