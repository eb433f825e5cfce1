using UnityEngine;

public class CameraFixing : MonoBehaviour {

    Vector2 screenLeftPoint; //カメラから見て画面の左端
    Vector2 screenRightPoint; //カメラから見て画面の右端

    // Use this for initialization
    void Awake () {
        //スクリーン左端の値を取得
        screenLeftPoint = GetComponent<Camera>().ScreenToWorldPoint(Vector3.zero);
         //スクリーン右端の値を取得
        screenRightPoint = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width,Screen.height,0));
        //画面幅の半分を代入
        SysControll.GetInstance().ScreenHalfX = (screenRightPoint.x - screenLeftPoint.x) / 2;
    }
	
	void Start ()
    {
        // Negated half of the world x at the screen's left edge. With the left edge at x = -10,
        // offsetX = 5 and the camera moves to x = -2.5.
        float offsetX = -(GetComponent<Camera>().ScreenToWorldPoint(Vector3.zero).x / 2);
        //カメラをイイ感じに画面左端に移動
        transform.position = new Vector3(offsetX - 7.5f,transform.position.y,transform.position.z);
    }
	
	// Update is called once per frame
	void Update ()
    {
        //y軸の0を動かさないように
        Vector3 position = transform.position;
        // Runs every frame, so vertical movement applied to the camera elsewhere is undone and it
        // stays at y = 0.
        position.y = 0;
        transform.position = position;
	}
}
