using UnityEngine;

public class ItemEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The effect removes itself one second after it appears.
		Invoke("remove", 1.0f);
	}

	void remove(){
		Destroy(gameObject);
	}
}
