/*
 * Shows a score label tinted with the score color of the current color scheme.
 */
using UnityEngine;

public class scoreEffect : MonoBehaviour {

	public UILabel txt;
	
	public void setScore(int score) {
		txt.text = score.ToString();
		txt.color = ColorManager.scoreColor[Vars.colorNum];
	}

}
