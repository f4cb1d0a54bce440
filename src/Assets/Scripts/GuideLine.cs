/*
 * Places a row of dot sprites along an aim direction and mirrors any dot that passes a side wall
 * back inside. checkShow only sets a flag, setAngle enables the dots as it places them, checkHide
 * disables them and setColor tints them.
 */
using UnityEngine;

public class GuideLine : MonoBehaviour {

	public UISprite[] points;
	float posX, posY;

	public bool isShow;
	float r = 350f;

	int firstShowNum = 20;

	// Use this for initialization
	void Start () {
		firstShowNum =  points.Length;
	}

	public void checkShow(){
		isShow = true; 
	}

	public void checkHide(){
		isShow = false; 

		for( int i = 0; i < firstShowNum ; i++){
			points[i].enabled = false;
		}
	}
	
	public void setAngle(float _angle, float _x){
		// Mathf.Cos and Mathf.Sin take radians, so the angle is scaled from degrees. Each dot then
		// sits 40 units further along that direction than the one before.
		float radian = _angle*0.017452778f;

		float posFixedX = 0.0f;
		posX = 0.0f; posY = 0.0f;
		for( int i = 0; i < firstShowNum ; i++){

			if(isShow){
				points[i].enabled = true;
			}
			posX = posX + 40f * Mathf.Cos(radian);
			posY = posY + 40f * Mathf.Sin(radian);
			posFixedX = posX;
			// A dot is mirrored once only. With r 350 and _x 0, a dot at posX 380 is drawn at 320.
			if(posX > r-_x){
				posFixedX = r-_x - (posX-(r-_x));
				points[i].transform.localEulerAngles = new Vector3(0, 0, -_angle);
			}
			if(posX < -r-_x){
				posFixedX = -r-_x + (-r-_x - posX);
				points[i].transform.localEulerAngles = new Vector3(0, 0, -_angle);
			}
			points[i].transform.localPosition = new Vector2(posFixedX, posY);
		}
	}

	public void setColor(){
		for( int i = 0; i < firstShowNum ; i++){
			points[i].color = ColorManager.ballColor[Vars.colorNum];
		}
	}
}
