/*
 * Tracks whether this object's renderer is seen by a camera, using Unity's visibility callbacks;
 * State can also be overwritten from outside.
 */
using UnityEngine;

public class CheckVisible : MonoBehaviour {

    //フィールド
    private bool state;

    
	// Use this for initialization
	void Start ()
    {
        state = false;     
	}

    //プロパティ
    public bool State
    {
        get { return state; }
        set { state = value; }
    }

    //オブジェクトがカメラに映る時呼ばれる
    void OnBecameVisible()
    {
        state = true;
    }

    //オブジェクトがカメラの表示範囲からずれたら呼ばれる
    void OnBecameInvisible()
    {
        state = false;
    }
}
