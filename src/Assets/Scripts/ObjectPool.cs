/*
 * Recycles ball objects: init takes the game panel of the first manager found as the parent and
 * empties the list, popBall hands out a pooled ball or makes a new one, and pushBall parks a
 * returned ball for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPool : Singleton<ObjectPool> {

	public GameObject ball;
	public GameObject parent;
	public GameObject brickReck;

	[SerializeField] List<GameObject> ballList = new List<GameObject>();
	
	void Awake () {
		DontDestroyOnLoad (gameObject);
	}

	public void init()
	{
		if (Vars.gameManager != null) {
			parent = Vars.gameManager.gamePanel;
		} else if (Vars.oneShotManager != null) {
			parent = Vars.oneShotManager.gamePanel;
		} else if (Vars.classicManager != null) {
			parent = Vars.classicManager.gamePanel;
		} else if (Vars.multiManager != null) {
			parent = Vars.multiManager.gamePanel;
		}

		ballList.Clear ();
	}

	GameObject createBall()
	{
		GameObject b = NGUITools.AddChild (parent, ball);
		// An x of 1000 places a new ball out of view until it is used.
		b.transform.localPosition = new Vector3 (1000, 0, 0);
		return b;
	}

	public void pushBall(GameObject item)
	{
		item.transform.localPosition = new Vector3 (1000, 0, 0);
		item.transform.parent = gameObject.transform.parent;
		ballList.Add (item);
	}

	public GameObject popBall()
	{
		// An empty pool makes a new ball first, so the list has one to take.
		if(ballList.Count == 0)
			ballList.Add (createBall());

		GameObject b = ballList [0];
		ballList.RemoveAt (0);
		b.transform.parent = parent.transform;
		return b;
	}


}
