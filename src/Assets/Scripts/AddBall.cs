/*
 * Drops the object 20 local units per frame until it rests at y = -496; getMove then tweens it to
 * a target, and the tween's finish callback credits one ball to the first non-null game-mode
 * manager and destroys the object.
 */
using UnityEngine;

public class AddBall : MonoBehaviour
{
	private bool isGet;
	private bool isMove = true;
	
	void Update ()
	{
		if (isMove) {
			transform.localPosition += new Vector3 (0, -20, 0);
			if (transform.localPosition.y < -496) {
				isMove = false;
				transform.localPosition = new Vector3 (transform.localPosition.x, -496, 0);
			}
		}
	}
	
	private void getMove (Vector3 pos)
	{
		float dis = Vector3.Distance (pos, transform.localPosition);
		
		TweenPosition tp = gameObject.AddComponent <TweenPosition>();
		
		tp.from = transform.localPosition;
		tp.to = pos;
		// The speed is fixed at 1000 units per second, so a 500-unit trip takes 0.5 s.
		tp.duration = dis / 1000;
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = "add";
		tp.enabled = true;
	}
	
	private void add ()
	{
		// isGet makes the credit happen once, even if add runs again before Destroy takes effect.
		if (isGet)
			return;
		isGet = true;
		if (Vars.gameManager != null) {
			Vars.gameManager.ballAdd ();
		}
		else if (Vars.oneShotManager != null) {
			Vars.oneShotManager.ballAdd ();
		}
		else if (Vars.classicManager != null) {
			Vars.classicManager.ballAdd ();
		}
		else if (Vars.multiManager != null) {
			Vars.multiManager.ballAdd ();
		}
		
		Destroy (gameObject);
	}
}
