/*
 * Moves a ball each physics step along a unit direction scaled by a fixed speed, and resolves
 * bounces against walls, flat faces and angled edges. Collision handlers don't change velocity
 * directly. They stage a new direction in velocity_normal or velocity_edge, and FixedUpdate
 * applies it on the next step, flips x after a side hit, moves the ball and checks the play
 * bounds. The collider is switched off by each handler and back on after the move, and the
 * per-step contact counters are cleared at the end of FixedUpdate. When the ball leaves through
 * the bottom or falls in a hole, the first non-null manager in Vars is told; remove returns it to
 * the object pool.
 */
using UnityEngine;

public class BallScript : MonoBehaviour {
	/// <summary>
	/// Pending direction from a flat-face bounce; zero means none. FixedUpdate applies it ahead of
	/// velocity_edge.
	/// </summary>
	private Vector3 velocity_normal = Vector3.zero;
	/// <summary>
	/// Pending direction from an angled-edge bounce; it is discarded in a step where
	/// velocity_normal is also set.
	/// </summary>
	private Vector3 velocity_edge = Vector3.zero;
	
	public CircleCollider2D coll = null;
	
	private float angle2;
	private float _dx;
	private float _dy;

	private float speed = 9.5f;

	public Vector3 velocity;
	public bool isSet = false;

	/// <summary>
	/// Distance of the current recall. While non-zero, further callHome calls are ignored until
	/// remove resets it.
	/// </summary>
	private float calltime = 0.0f;
	
	private bool isSide = false;
	
	/// <summary>
	/// Contacts handled in the current physics step, including side-wall hits; reset at the end of
	/// every unpaused FixedUpdate.
	/// </summary>
	private int collCount = 0;
	
	private float _ddx;
	
	private float _ddy;
	private float bounceAngle;
	private float upAng;

	private float _dAngle;
	private float ballAngle;	
	/// <summary>
	/// First contact code seen this step; bounce may combine a second code in the same step with
	/// it.
	/// </summary>
	private int firstNum = 0;
	private int secondNum = 0;


	/// <summary>
	/// Sets a unit direction from degrees. For example, 60 gives (0.5, 0.866, 0), which FixedUpdate
	/// scales by speed to about (4.75, 8.23) per step.
	/// </summary>
	public void setVelocity(float angle)
	{
		angle2 = angle;
		_dx = Mathf.Cos(angle2 * Mathf.Deg2Rad);
		_dy = Mathf.Sin(angle2 * Mathf.Deg2Rad);
		velocity = new Vector3(_dx, _dy, 0);
		isSet = true;
	}

	public void callHome(Vector3 pos)
	{
		if(calltime > 0)
			return;
		
		// The tween covers 2000 units per second, and the bottom handling fires at half that rate.
		// A distance of 1000 gives a 0.5 s tween and moveEnd after 1 s times timeScale.
		calltime = Vector3.Distance(pos, transform.localPosition);
		isSet = false;
		coll.enabled = false;
		
		// Only one TweenPosition is kept, so an earlier tween can't keep driving the position.
		if(GetComponent<TweenPosition>())
			Destroy(GetComponent<TweenPosition>());
		TweenPosition _pos = gameObject.AddComponent<TweenPosition>();
		_pos.from = gameObject.transform.localPosition;
		_pos.to = pos;
		_pos.duration = calltime / 2000f;
		_pos.enabled = true;
		
		Invoke("moveEnd", (calltime / 1000) * Time.timeScale);
	}
	
	void moveEnd()
	{
		triggerBottom();
	}
	
	public void move(Vector3 pos)
	{
		if(GetComponent<TweenPosition>())
			Destroy(GetComponent<TweenPosition>());
		TweenPosition _pos = gameObject.AddComponent<TweenPosition>();
		_pos.from = gameObject.transform.localPosition;
		_pos.to = pos;
		int duration = 300;
		_pos.duration = (float) duration / 1000;
		_pos.enabled = true;
		
		// remove runs 30 ms after the 300 ms tween would end.
		Invoke("remove", (duration + 30) / 1000f * Time.timeScale);
	}
	
	public void remove()
	{
		calltime = 0;
		isSet = false;
		isSide = false;
		velocity = Vector3.zero;
		velocity_normal = Vector3.zero; 
		velocity_edge = Vector3.zero;
		// Parks the ball outside the play area at x 1000 before it goes back to the pool.
		transform.localPosition = new Vector3(1000, 0, 0);
		
		Singleton<ObjectPool>.Instance.pushBall(this.gameObject);
	}
	
	void FixedUpdate()
	{
		
		if (Vars.pause)
		{
			return;
		}

		if(isSet) {
		
			// A staged flat-face bounce wins over a staged edge bounce. Both are cleared, so each
			// is applied once.
			if(velocity_normal != Vector3.zero)
			{
				velocity = velocity_normal;
				velocity_normal = Vector3.zero;
				velocity_edge = Vector3.zero;

			} else {
			
				if(velocity_edge != Vector3.zero)
				{
					velocity = velocity_edge;
					velocity_normal = Vector3.zero;
					velocity_edge = Vector3.zero;

				}
			}
			
			
			// A side hit is applied one step late. The ball stays past the wall for a step, then
			// its x direction flips.
			if(isSide)
			{
				velocity = new Vector3(velocity.x * -1, velocity.y, velocity.z);
				isSide = false;
			}
			
			
			transform.localPosition += velocity * speed;
			
			// The play area spans -360 to 360 in x. Below y -496 the ball is clamped to that line
			// and its run ends. No top bound is checked here.
			if(transform.localPosition.x < -360)
			{
				triggerSide();
			}
			
			if(transform.localPosition.x > 360)
			{
				triggerSide();
			}
			
			if(transform.localPosition.y < -496)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, -496, 0);
				triggerBottom();
			}
			
			// Switched back on only after the move, so a contact the handlers just resolved isn't
			// resolved again before the ball has moved.
			if(coll != null)
				coll.enabled = true;
			
			firstNum = 0;
			secondNum = 0;
			
		}
		// Runs even when isSet is false, but not while paused.
		collCount = 0;
	}
	
	void triggerBottom()
	{
		isSet = false;
		transform.localPosition = new Vector2(transform.localPosition.x, -496);
		coll.enabled = false;
		
		// Only the first non-null manager, in this order, is told.
		if (Vars.gameManager != null)
		{
			Vars.gameManager.removeBall(this.gameObject);
		} else if (Vars.oneShotManager != null)
		{
			Vars.oneShotManager.removeBall(this.gameObject);
		} else if (Vars.classicManager != null)
		{
			Vars.classicManager.removeBall(this.gameObject);
		} else if (Vars.multiManager != null)
		{
			Vars.multiManager.removeBall(this.gameObject);
		}
	}
	
	void triggerTop()
	{
		velocity = new Vector3(velocity.x, velocity.y * -1, velocity.z);
	}
	
	void triggerSide()
	{
		collCount++;
		
		isSide = true;
	}
	
	/// <summary>
	/// The first contact in a step reflects the live velocity, and only if it points down. Later
	/// contacts in the same step only force the staged y upward, so two faces hit together don't
	/// undo each other.
	/// </summary>
	void bounceUp()
	{
		Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
		
		coll.enabled = false;
		
		if(collCount > 0)
		{
			if(velocity_normal.y < 0)
				velocity_normal = new Vector3(velocity_normal.x, velocity_normal.y * -1, velocity_normal.z);
			
		} else {
			collCount++;
			
			if(velocity.y < 0)
				velocity_normal = new Vector3(velocity.x, velocity.y * -1, velocity.z);
		}
	}
	
	/// <summary>
	/// Same scheme as bounceUp, forcing y downward.
	/// </summary>
	void bounceDown()
	{
		Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
		
		coll.enabled = false;
		
		if(collCount > 0)
		{
			if(velocity_normal.y > 0)
				velocity_normal = new Vector3(velocity_normal.x, velocity_normal.y * -1, velocity_normal.z);
			
		} else {
			collCount++;

			if(velocity.y > 0)
				velocity_normal = new Vector3(velocity.x, velocity.y * -1, velocity.z);
		}
	}
	
	/// <summary>
	/// Same scheme, forcing x leftward.
	/// </summary>
	void bounceLeft()
	{
		Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
		
		coll.enabled = false;
		
		if(collCount > 0)
		{
			if(velocity_normal.x > 0)
				velocity_normal = new Vector3(velocity_normal.x * -1, velocity_normal.y, velocity_normal.z);
			
		} else {
			collCount++;

			if(velocity.x > 0)
				velocity_normal = new Vector3(velocity.x * -1, velocity.y, velocity.z);
		}
	}
	
	/// <summary>
	/// Same scheme, forcing x rightward.
	/// </summary>
	void bounceRight()
	{
		Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);

		coll.enabled = false;
		
		if(collCount > 0)
		{
			if(velocity_normal.x < 0)
				velocity_normal = new Vector3(velocity_normal.x * -1, velocity_normal.y, velocity_normal.z);

		} else {
			collCount++;

			if(velocity.x < 0)
				velocity_normal = new Vector3(velocity.x * -1, velocity.y, velocity.z);
		}
	}
	


	/// <summary>
	/// Reflects heading a off a surface whose normal points at angle; the steps reduce to 2·angle +
	/// 180 − a. With angle 45, a heading of 180 gives 450, which is straight up, and -135 gives
	/// 405, which is 45, straight back. The staged vector is always unit length.
	/// </summary>
	void digreeEdge(float angle)
	{
		Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
		
		coll.enabled = false;

		bounceAngle = Mathf.Rad2Deg * Mathf.Atan2 (velocity.y, velocity.x);
		
		bounceAngle -= 90;
		
		bounceAngle -= angle;
		bounceAngle *= -1;
		bounceAngle += angle;
		
		bounceAngle += 90;

		_ddx = Mathf.Cos(bounceAngle * Mathf.Deg2Rad);
		_ddy = Mathf.Sin(bounceAngle * Mathf.Deg2Rad);

		velocity_edge = new Vector3(_ddx, _ddy, 0);
	}
	void bounceUP()
	{
		Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);

		coll.enabled = false;
		// The integer Range excludes its upper bound, so the new heading is 30 to 149 degrees,
		// always upward.
		upAng = UnityEngine.Random.Range(30, 150);
		setVelocity(upAng);
	}
	void inHole()
	{
		coll.enabled = false;
		isSet = false;
		
		if (Vars.gameManager != null)
		{
			Vars.gameManager.inHole(this.gameObject);
		} else if (Vars.oneShotManager != null)
		{
			Vars.oneShotManager.inHole(this.gameObject);
		} else if (Vars.classicManager != null)
		{
			Vars.classicManager.inHole(this.gameObject);
		} else if (Vars.multiManager != null)
		{
			Vars.multiManager.inHole(this.gameObject);
		}
		
	}
	
	/// <summary>
	/// Headings above 135 or below -45 only graze this edge. Halving one component turns the
	/// direction and also shortens the vector, so the ball moves slower until setVelocity or
	/// digreeEdge sets a unit vector again.
	/// </summary>
	void edge45()
	{
		ballAngle = Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x);
		
		if(ballAngle > 0 && ballAngle > 135)
		{
			velocity_edge = new Vector3(velocity.x, velocity.y / 2, 0);
			return;
		}
		
		if(ballAngle < 0 && ballAngle < -45)
		{
			velocity_edge = new Vector3(velocity.x / 2 , velocity.y, 0);
			return;
		}
		
		_dAngle = 45;
		digreeEdge(_dAngle);
	}
	
	/// <summary>
	/// Grazing ranges here are above 45 and below -135.
	/// </summary>
	void edge_45()
	{
		ballAngle = Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x);
		
		if(ballAngle > 0 && ballAngle > 45)
		{
			velocity_edge = new Vector3(velocity.x / 2, velocity.y, 0);
			return;
		}
		
		if(ballAngle < 0 && ballAngle < -135)
		{
			velocity_edge = new Vector3(velocity.x, velocity.y / 2, 0);
			return;
		}

		_dAngle = -45;
		digreeEdge(_dAngle);
	}
	
	/// <summary>
	/// Grazing ranges here are 0 to 135 and -45 to 0.
	/// </summary>
	void edge_135()
	{
		ballAngle = Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x);
		
		if(ballAngle > 0 && ballAngle < 135)
		{
			velocity_edge = new Vector3(velocity.x / 2, velocity.y, 0);
			return;
		}
		
		if(ballAngle < 0 && ballAngle > -45)
		{
			velocity_edge = new Vector3(velocity.x, velocity.y / 2, 0);
			return;
		}

		_dAngle = -135;
		digreeEdge(_dAngle);
	}
	
	/// <summary>
	/// Grazing ranges here are 0 to 45 and -135 to 0.
	/// </summary>
	void edge_225()
	{
		ballAngle = Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x);
		
		if(ballAngle > 0 && ballAngle < 45)
		{
			velocity_edge = new Vector3(velocity.x, velocity.y / 2, 0);
			return;
		}
		
		if(ballAngle < 0 && ballAngle > -135)
		{
			velocity_edge = new Vector3(velocity.x / 2, velocity.y, 0);
			return;
		}

		_dAngle = -225;
		digreeEdge(_dAngle);
	}
	
	/// <summary>
	/// In the grazing ranges this variant only plays the sound and leaves velocity untouched;
	/// otherwise it reflects as edge45 does.
	/// </summary>
	void edge45_rect()
	{
		ballAngle = Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x);
		
		if(ballAngle > 0 && ballAngle > 135)
		{
			Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
			
			return;
		}
		
		if(ballAngle < 0 && ballAngle < -45)
		{
			Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
			return;
		}
		
		
		_dAngle = 45;
		digreeEdge(_dAngle);
	}
	
	void edge_45_rect()
	{
		ballAngle = Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x);
		
		if(ballAngle > 0 && ballAngle > 45)
		{
			Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
			return;
		}
		
		if(ballAngle < 0 && ballAngle < -135)
		{
			Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
			return;
		}
		

		_dAngle = -45;
		digreeEdge(_dAngle);
	}
	
	void edge_135_rect()
	{
		ballAngle = Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x);
		
		if(ballAngle > 0 && ballAngle < 135)
		{
			Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
			return;
		}
		
		if(ballAngle < 0 && ballAngle > -45)
		{
			Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
			return;
		}
		

		_dAngle = -135;
		digreeEdge(_dAngle);
	}
	
	void edge_225_rect()
	{
		ballAngle = Mathf.Rad2Deg * Mathf.Atan2(velocity.y, velocity.x);
		
		if(ballAngle > 0 && ballAngle < 45)
		{
			Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
			return;
		}
		
		if(ballAngle < 0 && ballAngle > -135)
		{
			Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_bounce"),1.0f);
			return;
		}
		
	
		_dAngle = -225;
		digreeEdge(_dAngle);
	}
	
	/// <summary>
	/// The first code in a step is stored and handled by the switch. A later code in the same step
	/// is checked against it. Pairs 13/14, 11/14, 11/12 and 12/13, in either order, call
	/// bounceRight, bounceDown, bounceLeft and bounceUp; for example, 14 then 11 calls bounceDown.
	/// Other pairs fall through to the switch.
	/// </summary>
	void bounce(int bounceNum)
	{
		if(firstNum == 0)
		{
			firstNum = bounceNum;
		} else {
			secondNum = bounceNum;
			
			if ( (firstNum == 13 && secondNum == 14) || (firstNum == 14 && secondNum == 13) )
			{
				bounceRight();
				return;
			}
			if ( (firstNum == 11 && secondNum == 14) || (firstNum == 14 && secondNum == 11) )
			{
				bounceDown();
				return;
			}
			if ( (firstNum == 11 && secondNum == 12) || (firstNum == 12 && secondNum == 11) )
			{
				bounceLeft();
				return;
			}
			if ( (firstNum == 13 && secondNum == 12) || (firstNum == 12 && secondNum == 13) )
			{
				bounceUp();
				return;
			}
		}
		
		
		// Codes with no case here do nothing.
		switch(bounceNum) {
		case 1:
			bounceUp();
			break;
		case 2:
			bounceRight();
			break;
		case 3:
			bounceDown();
			break;
		case 4:
			bounceLeft();
			break;
		case 11:
			edge45_rect();
			break;
		case 12:
			edge_45_rect();
			break;
		case 13:
			edge_135_rect();
			break;
		case 14:
			edge_225_rect();
			break;
		case 21:
			edge45();
			break;
		case 22:
			edge_45();
			break;
		case 23:
			edge_135();
			break;
		case 24:
			edge_225();
			break;
		}
	}
}
