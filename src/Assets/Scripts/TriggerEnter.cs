/*
 * Sends triggerTop (type 1) or triggerSide (type 2) to whatever enters this trigger; other types
 * send nothing.
 */
using UnityEngine;

public class TriggerEnter : MonoBehaviour {
	
	public int triggerType = 0;
	//1 : top
	//2 : side
	
	void OnTriggerEnter2D(Collider2D colla) {
		if(triggerType == 1) {
			colla.SendMessage("triggerTop");
		} else if(triggerType == 2) {
			colla.SendMessage("triggerSide");
		}
	}
}
