/*
 * Scales the orthographic camera size once at Start by the 640x806 design aspect divided by the
 * screen aspect, so screens of any shape keep the same visible width and differ in visible height.
 */
using UnityEngine;

/// <summary>
/// 解像度の違う端末でも画面の左右の見えてる部分は同じ
/// つまり 画面の上下の見えてる部分は違うけど 画面左右の見えてる部分は同じ
/// </summary>
public class AdjustCamera : MonoBehaviour {

	public Camera c;
	
	/// <summary>
	/// カメラ 
	/// </summary>
	public static readonly float DefaultOrthographicSize = 403f;
	public static readonly float DevelopCameraHeight = DefaultOrthographicSize*2;
	public static readonly float DevelopCameraWidth = 640f;
	
	void Awake()
	{
	}
	
	void Start()
	{
		float iphoneRatio = DevelopCameraWidth/DevelopCameraHeight;
		float deviceRatio = (float)Screen.width/(float)Screen.height;
		float ratio = (deviceRatio/iphoneRatio);
		
		// Example: a 1080x1920 screen gives 0.5625/(640/806)≈0.708, so the size grows about 1.41
		// times.
		c.orthographicSize = c.orthographicSize * (1.0f/ratio);
	}

	void Update()
	{
	}

}
