/*
 * Sets how one stage-select button looks (locked, current or cleared, plus its star count). When
 * clicked, it sends its stage number to the panel's setStage.
 */
using UnityEngine;

public class StageBtn : MonoBehaviour {

	public UISprite img;
	public UISprite star;
	public UISprite levelTxtImg;
	public UISprite lockTxtImg;
	public UILabel stageTxt;
	
	public int stageNum;
	
	public void stageSet(int num, bool isLock, bool cur) {

		stageTxt.text = stageNum.ToString();
		stageTxt.alpha = 0.7f;

		if(isLock) {
			lockTxtImg.spriteName = "lock";
			img.spriteName = "stage_03";
			
			levelTxtImg.alpha = 0.5f;
			// Outside test mode the collider is removed, so a locked button no longer receives
			// clicks.
			if(!Vars.isTest) {
				Destroy(this.GetComponent<BoxCollider>());
			}
		} else if(cur) {
			lockTxtImg.enabled = false;
			img.spriteName = "stage_02";
			stageTxt.color = Color.white;
			stageTxt.fontSize = 47;
			stageTxt.transform.localPosition = new Vector3(0, -14, 0);
			stageTxt.alpha = 1f;
		} else {
			lockTxtImg.spriteName = "clear02";
			img.spriteName = "stage_01";
		}
		
		if(num > 0) {
			star.enabled = true;
			// The sprite is named after the star count, e.g. 2 stars gives star_2.
			star.spriteName = "star_" + num.ToString();
			star.MakePixelPerfect();
		} else {
			star.enabled = false;
		}

		// The country suffix is appended to the current sprite names, so each further call would
		// add another suffix.
		string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
		
		if(countryCode.Contains ("kr")) {
			levelTxtImg.spriteName = levelTxtImg.spriteName + "_" + countryCode;
			levelTxtImg.MakePixelPerfect();
			
			lockTxtImg.spriteName = lockTxtImg.spriteName + "_" + countryCode;
			lockTxtImg.MakePixelPerfect();
		} else if(countryCode.Contains ("jp")) {
			levelTxtImg.spriteName = levelTxtImg.spriteName + "_" + countryCode;
			levelTxtImg.MakePixelPerfect();
			
			lockTxtImg.spriteName = lockTxtImg.spriteName + "_" + countryCode;
			lockTxtImg.MakePixelPerfect();
		}

	}

	void btnClick() {
		// The panel is looked up by object name, so it must be named SelectStagePanel in the
		// scene.
		GameObject.Find("SelectStagePanel").SendMessage("setStage", stageNum);
	}
}
