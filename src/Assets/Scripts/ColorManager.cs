using UnityEngine;

// 벽돌, 공, 점수의 색상 테마 (Vars.colorNum)
class ColorManager
{
	// 테마별 가장 약한 벽돌과 가장 강한 벽돌의 색상
	public static Color[] minColor = {new Color(1.0f, 0.85f, 0.3f, 1f), new Color(0.3f, 0.8f, 1.0f, 1f)};
	static Color[] maxColor = {new Color(0.9f, 0.15f, 0.3f, 1f), new Color(0.6f, 0.15f, 0.9f, 1f)};

	public static Color[] ballColor = {new Color(1f, 1f, 1f, 1f), new Color(1f, 0.9f, 0.4f, 1f)};
	public static Color[] scoreColor = {new Color(1f, 0.9f, 0.3f, 1f), new Color(0.4f, 0.9f, 1f, 1f)};

	public static Color stepColor = new Color(0, 0, 0, 0);

	public static int startNum = 0;
	public static int endNum = 0;

	// minColor + stepColor * hp : endNum(가장 강한 벽돌)이 maxColor가 되도록 한다.
	public static void makeColor(){
		Color min = minColor[Vars.colorNum];
		Color max = maxColor[Vars.colorNum];
		// Zero endNum (no counted bricks) is treated as one step, so the division never divides by
		// zero.
		float steps = endNum > 0 ? endNum : 1;
		// The alpha step is 0, so every brick keeps minColor's opacity.
		stepColor = new Color((max.r - min.r) / steps, (max.g - min.g) / steps, (max.b - min.b) / steps, 0);
	}
}
