/*
 * One cell of the brick field: a brick with hit points, an item cell, or a lockable brick, chosen
 * by the numeric type setItem assigns. When a BALL-tagged collider enters, OnTriggerEnter2D stores
 * ball and brick positions in the shared TRIGGER_VARS. It then picks a bounce code from that
 * geometry, sends it to the ball, and applies damage or fires the item. Removal, extra balls,
 * lasers and bombs are passed to the first non-null of the four game-mode managers in Vars,
 * checked in a fixed order. Lockable bricks toggle with sprite animations driven by Invoke.
 */
using UnityEngine;

public class BRICK : MonoBehaviour
{
	public UISprite img;
	public UISprite lockImg;
	public UISprite lazer;
	public UISprite bomb;
	public UISprite holl;
	public UISprite hit;
	public UILabel hpTxt;
	
	public int hp;
	public int type;
	
	public int x;
	public int y;
	
	private Color hitColor = new Color(0,0,0,1f);
	/// <summary>
	/// Set only by setItem for types 12, 13, 15 and 16; useItem and useInhole play clips on it, so
	/// those cells need setItem first.
	/// </summary>
	private Animation anim;
	public Animation brickAnim;
	private int maxcolor;
	
	public bool isUsed;
	/// <summary>
	/// remove ignores damage while this is false. setItem types 22 and 26 start closed, and 23 and
	/// 27 start open.
	/// </summary>
	public bool isOpen = true;
	
	private bool isBoom;
	/// <summary>
	/// Frame counter shared by the four open and close animations; setOpen resets it to 1.
	/// </summary>
	private int animNum = 1;
	
	/// <summary>
	/// Selects the reaction in OnTriggerEnter2D; setItem itself assigns only -14 and -16.
	/// </summary>
	public int triggerType;
	
	private int bounceNum;
	private float edgeAngle = 1.5f;

	// Brick의 HP를 설정한다.
	public void setHp (int _hp)
	{
		hp = _hp;
		hpTxt.text = hp.ToString ();
		hit.enabled = false;
	}
	
	// Brick의 색상을 HP값에 따라 다르게 설정한다.
	public void setColor ()
	{
		if (type > 10 && type < 20)
			return;
		// The colour grows linearly with hp from the palette minimum: hp 3 gives minColor plus
		// three stepColor steps. Types 11–19 keep their item colour.
		img.color = ColorManager.minColor [Vars.colorNum] + ColorManager.stepColor * hp;
	}
	
	// Brick HP를 줄인다.
	public void remove (int p)
	{
		// 숨김블럭이거나 오픈되지 않은 경우
		if (type == 25 || !isOpen)
			return;
		// 아이템 블럭인 경우
		if (type >= 11 && type < 20)
			return;
		// 제거된 블럭인 경우
		if (hp == 0)
			return;
		
		// Damage is clamped at zero, so hp 2 hit with power 5 becomes 0, not -3, and the label
		// never shows a negative number.
		hp -= p;
		if (hp < 0)
			hp = 0;

		hpTxt.text = hp.ToString ();
		setColor ();

		brickAnim.Play("HIT");
			
		// 블럭의 HP 가 0 보다 작거나 같으면 파괴한다.
		if (hp <= 0) {
			// Only the first non-null manager is told. The hp == 0 guard above stops later hits
			// from reporting the same brick again.
			if (Vars.gameManager != null) {
				Vars.gameManager.removeBrick (gameObject);
			}
			else if (Vars.oneShotManager != null) {
				Vars.oneShotManager.removeBrick (gameObject);
			}
			else if (Vars.classicManager != null) {
				Vars.classicManager.removeBrick (gameObject);
			}
			else if (Vars.multiManager != null) {
				Vars.multiManager.removeBrick (gameObject);
			}
		}
	}
	
	// 아이템을 설정한다.
	public void setItem (int _type)
	{
		// Codes 23 and 27 are stored as 22 and 26 with the default open state, so they act as the
		// open form of those lockable bricks.
		type = _type;
		switch (_type) {
		case 11:
			img.spriteName = "brick_item_add";
			img.alpha = 1;
			hpTxt.enabled = false;
			break;
		case 12:
			anim = lazer.GetComponent<Animation>();
			img.spriteName = "brick_item_h";
			img.color = Color.gray;
			hpTxt.enabled = false;
			// The beam starts at zero y scale and stays invisible until the RAZER animation plays;
			// its x is the brick's x negated.
			lazer.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x * -1, 0, 0);
			lazer.transform.localScale = new Vector3(1, 0, 1);
			break;
		case 13:
			anim = lazer.GetComponent<Animation>();
			img.spriteName = "brick_item_v";
			img.color = Color.gray;
			hpTxt.enabled = false;
			// Rotated -90 degrees and widened to 930 so the beam runs vertically; its y is the
			// brick's y negated, minus 45.
			lazer.width = 930;
			lazer.transform.localEulerAngles = new Vector3 (0, 0, -90);
			lazer.transform.localPosition = new Vector3 (0,  gameObject.transform.localPosition.y * -1 - 45, 0);
			lazer.transform.localScale = new Vector3(1, 0, 1);
			break;
		case 14:
			img.spriteName = "brick_item_up";
			img.color = Color.gray;
			hpTxt.enabled = false;
			triggerType = -14;
			break;
		case 15:
			anim = bomb.GetComponent<Animation>();
			img.spriteName = "brick_bomb";
			img.color = Color.gray;
			// Zero scale hides the laser sprite on a bomb cell; the bomb sprite's animation is
			// used instead.
			lazer.transform.localScale = new Vector3(0, 0, 1);
			hpTxt.enabled = false;
			break;
		case 16:
			anim = holl.GetComponent<Animation>();
			img.enabled = false;
			holl.color = Color.gray;
			holl.transform.localScale = new Vector3(1, 1, 1);
			hpTxt.enabled = false;
			triggerType = -16;
			break;
		case 22:
			lockImg.enabled = true;
			lockImg.spriteName = "brick_close";
			isOpen = false;
			hpTxt.enabled = false;
			break;
		case 23:
			lockImg.enabled = true;
			lockImg.spriteName = "brick_open";
			type = 22;
			break;
		
		case 24:
			lockImg.enabled = true;
			lockImg.spriteName = "brick_block";
			break;
		case 25:
			lockImg.enabled = true;
			lockImg.spriteName = "brick_lock";
			hpTxt.enabled = false;
			break;
		case 26:
			lockImg.enabled = true;
			lockImg.spriteName = "brick_block_close";
			isOpen = false;
			hpTxt.enabled = false;
			break;
		case 27:
			lockImg.enabled = true;
			lockImg.spriteName = "brick_block_open";
			type = 26;
			break;
		}
	}
	
	public void setOpen ()
	{
		animNum = 1;
		if (isOpen) {
			isOpen = false;
			hpTxt.enabled = false;
			// Invoke finds these methods by their string names, so renaming one silently stops the
			// animation. Other types toggle state with no animation, and the state changes now,
			// before the 0.2 s delay.
			if (type == 22)
				Invoke ("CloseAnim", 0.2f);
			else if (type == 26)
				Invoke ("lockCloseAnim", 0.2f);
		} 
		else {
			isOpen = true;
			hpTxt.enabled = true;
			if (type == 22)
				Invoke ("OpenAnim", 0.2f);
			else if (type == 26)
				Invoke ("lockOpenAnim", 0.2f);
		}
	}
	
	// 블럭 열림 애니메이션
	private void OpenAnim ()
	{
		// animNum runs 2, 3, 4, showing brick_close2 to brick_close4 every 0.3 s, then brick_open
		// at 5. The last frame lands about 1.1 s after setOpen.
		animNum ++;
		if (animNum == 5) {
			lockImg.spriteName = "brick_open";
		} 
		else {
			lockImg.spriteName = "brick_close" + animNum;
			Invoke ("OpenAnim", 0.3f);
		}
	}
	
	// 블럭 닫힘 애니메이션
	private void CloseAnim ()
	{
		animNum ++;
		if (animNum == 5) {
			lockImg.spriteName = "brick_close";
		} 
		else {
			// The same counter read backwards: 6 - animNum gives frames 4, 3, 2, ending on
			// brick_close.
			lockImg.spriteName = "brick_close" + (6 - animNum);
			Invoke ("CloseAnim", 0.3f);
		}
	}
	
	// 자물통 열림 애니메이션
	private void lockOpenAnim ()
	{
		animNum ++;
		if (animNum == 5) {
			lockImg.spriteName = "brick_block_open";
		} 
		else {
			// Same four-step pattern as OpenAnim, using the brick_block_close frames.
			lockImg.spriteName = "brick_block_close" + animNum;
			Invoke ("lockOpenAnim", 0.3f);
		}
	}
	
	// 자물통 닫힘 애니메이션
	private void lockCloseAnim ()
	{
		animNum ++;
		if (animNum == 5) {
			lockImg.spriteName = "brick_block_close";
		} 
		else {
			lockImg.spriteName = "brick_block_close" + (6 - animNum);
			Invoke ("lockCloseAnim", 0.3f);
		}
	}
	
	// 블럭을 아래 줄로 이동시킨다.
	public void move ()
	{
		// An unfinished earlier tween is removed so two tweens never drive the position at once.
		// The new one starts wherever the brick is now and goes 65 units down over 0.5 s.
		if (gameObject.GetComponent<TweenPosition> ())
			Destroy (gameObject.GetComponent<TweenPosition> ());
		
		TweenPosition tp = gameObject.AddComponent <TweenPosition>();
		tp.from = gameObject.transform.localPosition;
		tp.to = gameObject.transform.localPosition + new Vector3 (0, -65, 0);
		tp.duration = 0.5f;
		tp.enabled = true;
		
		if (type == 13) {
			// Moving the vertical beam up 65 offsets the brick's 65-unit drop.
			lazer.transform.localPosition += new Vector3 (0, 65, 0);
		}
	}
	
	public void useItem ()
	{
		// 추가 탄환 생성
		if (type == 11) {
			// The deactivated brick's GameObject is handed to the manager's addBall.
			isUsed = true;
			gameObject.SetActive (false);
			
			if (Vars.gameManager != null) {
				Vars.gameManager.addBall (gameObject);
			}
			else if (Vars.oneShotManager != null) {
				Vars.oneShotManager.addBall (gameObject);
			}
			else if (Vars.classicManager != null) {
				Vars.classicManager.addBall (gameObject);
			}
			else if (Vars.multiManager != null) {
				Vars.multiManager.addBall (gameObject);
			}
		}
		
		// 레이저(가로)
		if (type == 12) {
			// Played through PlayLazer, so at most two of these sounds overlap; the bomb below
			// uses the same clip and path.
			Singleton<AudioManager>.Instance.PlayLazer(Vars.soundSource.getSnd("snd_lazer"), 0.05f);
			isUsed = true;
			img.color = Color.white;
			anim.Play("RAZER");
			if (Vars.gameManager != null) {
				// Type 12 passes its y to Lazer_V; type 13 below passes its x to Lazer_H.
				Vars.gameManager.Lazer_V(y);
			}else if (Vars.oneShotManager != null) {
				Vars.oneShotManager.Lazer_V(y);
			}else if (Vars.classicManager != null) {
				Vars.classicManager.Lazer_V(y);
			}else if (Vars.multiManager != null) {
				Vars.multiManager.Lazer_V(y);
			}
		}
		// 레이저(세로)
		if (type == 13) {
			Singleton<AudioManager>.Instance.PlayLazer(Vars.soundSource.getSnd("snd_lazer"), 0.05f);
			isUsed = true;
			img.color = Color.white;
			anim.Play("RAZER");
			if (Vars.gameManager != null) {
				Vars.gameManager.Lazer_H(x);
			}else if (Vars.oneShotManager != null) {
				Vars.oneShotManager.Lazer_H(x);
			}else if (Vars.classicManager != null) {
				Vars.classicManager.Lazer_H(x);
			}else if (Vars.multiManager != null) {
				Vars.multiManager.Lazer_H(x);
			}
		}
		// 폭탄
		if (type == 15) {
			Singleton<AudioManager>.Instance.PlayLazer(Vars.soundSource.getSnd("snd_lazer"), 0.05f);
			isUsed = true;
			img.color = Color.white;
			anim.Play("BOMB");
			if (Vars.gameManager != null) {
				Vars.gameManager.bomb(x, y);
			}else if (Vars.oneShotManager != null) {
				Vars.oneShotManager.bomb(x, y);
			}else if (Vars.classicManager != null) {
				Vars.classicManager.bomb(x, y);
			}else if (Vars.multiManager != null) {
				Vars.multiManager.bomb(x, y);
			}
		}
	}
	
	// 바운스 업 이벤트
	public void useBounceUp ()
	{
		isUsed = true;
		img.color = Color.white;
	}
	
	// 구멍 이벤트
	public void useInhole ()
	{
		// Uses the general Play, so hole sounds are not limited by slots.
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_hole"), 0.01f);
		isUsed = true;
		holl.color = Color.white;
		anim.Play("HOLL");
	}
	
	void OnTriggerEnter2D (Collider2D colla)
	{
		if (colla.CompareTag ("BALL")) {
			// Positions go into the static TRIGGER_VARS first, because the bounce helpers read
			// them from there instead of taking parameters.
			TRIGGER_VARS.ballx = colla.transform.localPosition.x;
			TRIGGER_VARS.bally = colla.transform.localPosition.y;
			
			TRIGGER_VARS.brickx = transform.localPosition.x;
			TRIGGER_VARS.bricky = transform.localPosition.y;
			
			int n = 0;
			
			// -1 and -20 use the square bounce and -2 to -5 the triangle orientations 1–4, all
			// followed by Vars.power damage. -10 fires the item; -14 and -16 message the ball and
			// mark the cell used, with no damage.
			switch (triggerType) {

			case -1 :
				n = getBounce ();
				colla.SendMessage ("bounce", n);
				remove(Vars.power);
				break;
			case -2 :
				n = getBounceTriangle (1);
				colla.SendMessage ("bounce", n);
				remove(Vars.power);
				break;
			case -3 :
				n = getBounceTriangle (2);
				colla.SendMessage ("bounce", n);
				remove(Vars.power);
				break;
			case -4 :
				n = getBounceTriangle (3);
				colla.SendMessage ("bounce", n);
				remove(Vars.power);
				break;
			case -5 :
				n = getBounceTriangle (4);
				colla.SendMessage ("bounce", n);
				remove(Vars.power);
				break;
			case -10 :
				useItem ();
				break;
			case -14 :
				colla.SendMessage ("bounceUP");
				useBounceUp ();
				break;
			case -16 :
				colla.SendMessage ("inHole");
				useInhole ();
				break;
			case -20 :
				n = getBounce();
				colla.SendMessage ("bounce", n);
				remove (Vars.power);
				break;
			}
		}
	}
	
	/// <summary>
	/// Within gap of the centre on x, the code is top (1) or bottom (3); within gap on y it is
	/// right (2) or left (4). Near the walls (|ballx| &gt; 350) both bands widen by 5 and the code
	/// stays 0 if neither matches. Otherwise it is a corner: 11 if the ball is left and below, 12
	/// left and not below, 14 right and below, 13 otherwise. With gap 30, a brick at (0,0) and a
	/// ball at (-40,50) miss both bands, giving 12.
	/// </summary>
	private int getBounce ()
	{
		bounceNum = 0;
		if (TRIGGER_VARS.ballx > TRIGGER_VARS.brickx - TRIGGER_VARS.gap && TRIGGER_VARS.ballx < TRIGGER_VARS.brickx + TRIGGER_VARS.gap) {
			if (TRIGGER_VARS.bally > TRIGGER_VARS.bricky)
				bounceNum = 1;
			else
				bounceNum = 3;
		} else if (TRIGGER_VARS.bally > TRIGGER_VARS.bricky - TRIGGER_VARS.gap && TRIGGER_VARS.bally < TRIGGER_VARS.bricky + TRIGGER_VARS.gap) {
			if (TRIGGER_VARS.ballx > TRIGGER_VARS.brickx)
				bounceNum = 2;
			else
				bounceNum = 4;
		} else if (TRIGGER_VARS.ballx < -350 || TRIGGER_VARS.ballx > 350) {
			if (TRIGGER_VARS.ballx > TRIGGER_VARS.brickx - TRIGGER_VARS.gap - 5 && TRIGGER_VARS.ballx < TRIGGER_VARS.brickx + TRIGGER_VARS.gap + 5) {
				if (TRIGGER_VARS.bally > TRIGGER_VARS.bricky)
					bounceNum = 1;
				else
					bounceNum = 3;
			} else if (TRIGGER_VARS.bally > TRIGGER_VARS.bricky - TRIGGER_VARS.gap - 5 && TRIGGER_VARS.bally < TRIGGER_VARS.bricky + TRIGGER_VARS.gap + 5) {
				if (TRIGGER_VARS.ballx > TRIGGER_VARS.brickx)
					bounceNum = 2;
				else
					bounceNum = 4;
			}
		} else if (TRIGGER_VARS.brickx > TRIGGER_VARS.ballx) {
			if (TRIGGER_VARS.bricky > TRIGGER_VARS.bally)
				bounceNum = 11;
			else
				bounceNum = 12;
		} else if (TRIGGER_VARS.bricky > TRIGGER_VARS.bally) {
			bounceNum = 14;
		} else {
			bounceNum = 13;
		}
		return bounceNum;
	}
	
	/// <summary>
	/// The bands use gap_tri. In the x band, orientations 1 and 4 give a top hit (1) and 2 and 3 a
	/// bottom hit (3), but only when the ball lies beyond gap_tri vertically; otherwise the code is
	/// 20 plus the orientation. The y band works the same way, with right (2) for 1 and 2 and left
	/// (4) for 3 and 4. The wall and corner branches repeat getBounce with gap. The parameter hides
	/// the type field.
	/// </summary>
	private int getBounceTriangle (int type)
	{
		bounceNum = 0;
		if (TRIGGER_VARS.ballx > TRIGGER_VARS.brickx - TRIGGER_VARS.gap_tri && TRIGGER_VARS.ballx < TRIGGER_VARS.brickx + TRIGGER_VARS.gap_tri) {
			if (type == 1) {
				if (TRIGGER_VARS.bally > TRIGGER_VARS.bricky + TRIGGER_VARS.gap_tri)
					bounceNum = 1;
				else
					bounceNum = 21;
			} else if (type == 2) {
				if (TRIGGER_VARS.bally < TRIGGER_VARS.bricky - TRIGGER_VARS.gap_tri)
					bounceNum = 3;
				else
					bounceNum = 22;
			} else if (type == 3) {
				if (TRIGGER_VARS.bally < TRIGGER_VARS.bricky - TRIGGER_VARS.gap_tri)
					bounceNum = 3;
				else
					bounceNum = 23;
			} else if (type == 4) {
				if (TRIGGER_VARS.bally > TRIGGER_VARS.bricky + TRIGGER_VARS.gap_tri)
					bounceNum = 1;
				else
					bounceNum = 24;
			}
		} else if (TRIGGER_VARS.bally > TRIGGER_VARS.bricky - TRIGGER_VARS.gap_tri && TRIGGER_VARS.bally < TRIGGER_VARS.bricky + TRIGGER_VARS.gap_tri) {
			if (type == 1) {
				if (TRIGGER_VARS.ballx > TRIGGER_VARS.brickx + TRIGGER_VARS.gap_tri)
					bounceNum = 2;
				else
					bounceNum = 21;
			} else if (type == 2) {
				if (TRIGGER_VARS.ballx > TRIGGER_VARS.brickx + TRIGGER_VARS.gap_tri)
					bounceNum = 2;
				else
					bounceNum = 22;
			} else if (type == 3) {
				if (TRIGGER_VARS.ballx < TRIGGER_VARS.brickx - TRIGGER_VARS.gap_tri)
					bounceNum = 4;
				else
					bounceNum = 23;
			} else if (type == 4) {
				if (TRIGGER_VARS.ballx < TRIGGER_VARS.brickx - TRIGGER_VARS.gap_tri)
					bounceNum = 4;
				else
					bounceNum = 24;
			}
		} else if (TRIGGER_VARS.ballx < -350 || TRIGGER_VARS.ballx > 350) {
			if (TRIGGER_VARS.ballx > TRIGGER_VARS.brickx - TRIGGER_VARS.gap - 5 && TRIGGER_VARS.ballx < TRIGGER_VARS.brickx + TRIGGER_VARS.gap + 5) {
				if (TRIGGER_VARS.bally > TRIGGER_VARS.bricky)
					bounceNum = 1;
				else
					bounceNum = 3;
			} else if (TRIGGER_VARS.bally > TRIGGER_VARS.bricky - TRIGGER_VARS.gap - 5 && TRIGGER_VARS.bally < TRIGGER_VARS.bricky + TRIGGER_VARS.gap + 5) {
				if (TRIGGER_VARS.ballx > TRIGGER_VARS.brickx)
					bounceNum = 2;
				else
					bounceNum = 4;
			}
		} else if (TRIGGER_VARS.brickx > TRIGGER_VARS.ballx) {
			if (TRIGGER_VARS.bricky > TRIGGER_VARS.bally)
				bounceNum = 11;
			else
				bounceNum = 12;
		} else if (TRIGGER_VARS.bricky > TRIGGER_VARS.bally) {
			bounceNum = 14;
		} else {
			bounceNum = 13;
		}
		return bounceNum;
	}
}
