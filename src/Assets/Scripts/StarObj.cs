/*
 * Drives the in-game star gauge. set() resets it and places the first two star icons along a
 * 234-wide bar in proportion to the Levels thresholds. getScore() fills the bar and lights stars,
 * and getStar() turns a score into 0 to 3 stars.
 */
using UnityEngine;

public class StarObj : MonoBehaviour {

	public UISprite starImg_1;
	public UISprite starImg_2;
	public UISprite starImg_3;
	public UISprite fillGuage;
	
	private int score;
	
	public void set() {
		score = 0;
		fillGuage.fillAmount = 0f;
		starImg_1.color = Color.gray;
		starImg_2.color = Color.gray;
		starImg_3.color = Color.gray;
		
		// For example, star_1 1000 and star_3 4000 give 0.25*234-117 = -58.5.
		float pos = (float)Singleton<Levels>.Instance.star_1 / (float)Singleton<Levels>.Instance.star_3 * 234-117 ;
		starImg_1.transform.localPosition = new Vector3(pos, 32f, 0f);
		
		float pos2 = (float)Singleton<Levels>.Instance.star_2 / (float)Singleton<Levels>.Instance.star_3 * 234-117 ;
		starImg_2.transform.localPosition = new Vector3(pos2, 32f, 0f);
		
		starImg_3.transform.localPosition = new Vector3(117f, 32f, 0f);
	}
	
	public void getScore(int _score) {
		// The check compares against the score field, which set() leaves at 0.
		if(score < Singleton<Levels>.Instance.star_1 && _score >= Singleton<Levels>.Instance.star_1) {
			starImg_1.color = Color.white;
		}
		
		if(score < Singleton<Levels>.Instance.star_2 && _score >= Singleton<Levels>.Instance.star_2) {
			starImg_2.color = Color.white;
		}
		
		if(score < Singleton<Levels>.Instance.star_3 && _score >= Singleton<Levels>.Instance.star_3) {
			starImg_3.color = Color.white;
		}
		
		// The fill is the share of the third threshold, e.g. 2000 of 4000 gives 0.5.
		fillGuage.fillAmount = (float)_score/(float)Singleton<Levels>.Instance.star_3;
	}
	
	public int getStar(int score) {
		if(score >= Singleton<Levels>.Instance.star_3) {
			return 3;	
		} else if(score >= Singleton<Levels>.Instance.star_2) {
			return 2;	
		} else if(score >= Singleton<Levels>.Instance.star_1) {
			return 1;	
		} else {
			return 0;
		}
	}
}
