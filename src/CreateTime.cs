/*
 * Keeps a line-drawing time budget of 400 units and shows it on the Image named Gauge. Pressing or
 * dragging while SysControll.LineCreate is true costs 8 per frame, frames with no input refill 4,
 * and paused frames change nothing. TimeManager reports whether any budget remains. mouseDownInObj
 * records a touch that began, or passed, where LineCreate was false, so that the rest of the drag
 * is not charged.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateTime : MonoBehaviour {
    
    private float timeLimit; //ラインの生成時間

    private float maxTimeLimit;//最大時間

    private RectTransform gaugeTransform; // UIであるゲージのためのRectTransform

    private Image gauge; // タイムゲージ
    private bool mouseDownInObj;

    // Use this for initialization
    void Start () {
        //ゲージを初期化
        InitParameter();

	    //時間
        timeLimit = 400;
        maxTimeLimit = 400;
    }
	
	// Update is called once per frame
	void Update () {
        //ポーズボタンが押されている間は動かさない
        if(Time.timeScale == 0)
        {
            return;
        }

        //タイムゲージの表示を変える
        gauge.fillAmount = timeLimit / maxTimeLimit;
       
        //入力値取得
        CrossInput.Action action = CrossInput.GetAction();

        switch(action)
        {
            //押されたら
            case CrossInput.Action.Began:
                //ボタンを押したときにオブジェクトの上に指がない時
                if(SysControll.GetInstance().LineCreate == true)
                {
                    // Began always charges 8, even with the gauge already at 0.
                    mouseDownInObj = false;
                    //ラインを生成する時間を引く
                    timeLimit -= 8;
                    // The clamp keeps the budget from going negative; 4 left minus 8 becomes 0.
                    if(timeLimit <= 0)
                    {
                        timeLimit = 0;
                    }
                }
                else
                {
                    mouseDownInObj = true;
                }
                break;

            //マウスが移動している時
            case CrossInput.Action.Moved:
                //ボタンを押した状態
                if(SysControll.GetInstance().LineCreate == true)
                {
                    //最初にボタンを押したときにオブジェクトの上に指がなかった時
                    if(!mouseDownInObj && timeLimit > 0)
                    {
                        //ラインを生成する時間を引く
                        timeLimit -= 8;
                        if (timeLimit <= 0)
                        {
                            timeLimit = 0;
                        }

                    }
                }
                else
                {
                    // Once set here, charging stays off until a frame with no input or a new press
                    // while LineCreate is true clears the flag.
                    mouseDownInObj = true;
                }
                break;

            //マウスのボタンが押されていない時
            case CrossInput.Action.None:
                mouseDownInObj = false;
                // Every step is a multiple of 4 starting from 400, so the refill stops at exactly
                // maxTimeLimit.
                if(timeLimit < maxTimeLimit)
                {
                    timeLimit += 4;
                }

                break;
        }
    }



    /// <summary>
    /// Returns false once the budget has reached 0, which the clamps make its lowest value.
    /// </summary>
    public bool TimeManager()
    {
        if(timeLimit <= 0)
        {
            return false;
        }
        return true;
    }


    private void InitParameter()
    {
        // Needs a GameObject named Gauge with an Image in the scene when Start runs.
        GameObject gaugeObj = GameObject.Find("Gauge");
        gauge = gaugeObj.GetComponent<Image>();


        gauge.fillAmount = 1;
    }

}
