/*
 * Button handlers for the game scene cover scene changes, pausing, the LineCreate flag on
 * SysControll, and one continue after game over. The continue moves the hero, hides the game-over
 * canvas and then tries to show a rewarded video ad. Handlers that leave a paused state restore
 * Time.timeScale to 1. When the ad ends, its callback restores it again and turns on the hero's
 * power mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Threading;

public class ClickEvent : MonoBehaviour {

    //オブジェクトたち
    public GameObject hero;
    public GameObject pauseUI;
    //SE
    public AudioClip se;
    //コンティニュー回数
    private int continueCount = 1;


    //リトライボタンでSCENE_MAINに戻る
    public void GoToMain()
    {
        // Time.timeScale is global and survives scene loads, so a pause left at 0 would freeze the
        // loaded scene.
        if (Time.timeScale == 0f)
        {
            Time.timeScale = 1;
        }
        SEManager.GetInstance().StartSE(se);
        // Blocks the main thread for 300 ms before the load, with the sound effect already
        // started.
        Thread.Sleep(300);
        SceneManager.LoadScene("Main");
    }

    //タイトルボタンでSCENE_Titleに戻る
    public void GoToTitle()
    {
        if (Time.timeScale == 0f)
        {
            Time.timeScale = 1;
        }
        SEManager.GetInstance().StartSE(se);
        Thread.Sleep(300);
        SceneManager.LoadScene("Title");
    }

    //ポーズボタンで発動
    public void Pause()
    {
        //ポーズ画面の機能
        pauseUI.SetActive(!pauseUI.activeSelf);
        // The check reads the state after toggling, so true means the pause screen was just
        // opened.
        if (pauseUI.activeSelf)
        {
            SEManager.GetInstance().StartSE(se);
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }

    }

    public void LineCreateFalse()
    {
        //このスクリプトがアタッチされたボタンが押された時はLineCreateがfalseになる
        SysControll.GetInstance().LineCreate = false;
    }

    public void LineCreateTrue()
    {
        //このスクリプトがアタッチされたボタンが押された時はLineCreateがtrueになる
        SysControll.GetInstance().LineCreate = true;
    }

    //コンティニューするボタン
    public void GameOverContinue()
    {
        //すでにコンティニューしている場合はなにもせず終了
        if (continueCount == 0)
        {
            // With continueCount starting at 1, every call after the first ends here.
            return;
        }

        //コンティニュー回数をDecrement
        continueCount--;

        //主人公をリトライ位置に設定
        hero.transform.position = new Vector2(hero.transform.position.x, 2);

        //コンティニュー回数を反映
        GetComponent<Text>().text = "Continue : " + continueCount;

        //ゲームオーバークラスのコンティニュー関数を呼び出す
        GameOver.GetInstance().Continue();

        //親の子のTransformをすべて取得
        Transform[] children = transform.parent.gameObject.GetComponentsInChildren<Transform>();
        //親の子コンポーネントすべてアルファ値を0にして見えなくする
        foreach (Transform child in children)
        {
            //親自身はスキップ
            if (child == transform.parent.transform)
            {
                // GetComponentsInChildren includes the parent's own Transform, so it is skipped;
                // every other child except BackGround must carry a Text component.
                continue;
            }
            else if(child.name == "BackGround")
            {
                //子の背景の現在の色を取得(アルファ値だけ操作するから)
                Color color = child.gameObject.GetComponent<Image>().color;
                //アルファ値を0に
                color.a = 0;
                //色をオブジェクトにセット
                child.GetComponent<Image>().color = color;
            }
            else
            {
                //子の現在の色を取得(アルファ値だけ操作するから)
                Color color = child.gameObject.GetComponent<Text>().color;
                //アルファ値を0に
                color.a = 0;
                //色をオブジェクトにセット
                child.GetComponent<Text>().color = color;
            }
        }
        //自分の親オブジェクト（GameOverButtonsCanvas）を非アクティブにする
        transform.parent.gameObject.SetActive(false);
        //ゲームオーバーで止められてた処理を動かす
        GameOver.GetInstance().StartGameOver = true;


        //広告を再生する
        ShowAds();
    }

    
    /// <summary>
    /// Does nothing when the rewardedVideo placement is not ready, so the callback then never runs
    /// and power mode is not granted.
    /// </summary>
    public void ShowAds()
    {
        //広告の準備が出来た時True
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // The callback runs when the video ends, is skipped or fails.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            //動画再生とリザルトコールバックを実行
            Advertisement.Show("rewardedVideo", options);
        }
    }

    //リザルトコールバック関数
    private void HandleShowResult(ShowResult result)
    {
        // All three results take the same action: resume time, call StopTimeItem on the hero and
        // switch on its power mode.
        switch (result)
        {
            case ShowResult.Finished:
                Time.timeScale = 1;
                SysControll.GetInstance ().StopTimeItem(hero);
                hero.GetComponent<Player>().PowerMode = true;
                break;
            case ShowResult.Skipped:
                Time.timeScale = 1;
                SysControll.GetInstance().StopTimeItem(hero);
                hero.GetComponent<Player>().PowerMode = true;
                break;
            case ShowResult.Failed:
                Time.timeScale = 1;
                SysControll.GetInstance().StopTimeItem(hero);
                hero.GetComponent<Player>().PowerMode = true;
                break;
        }
    }
}
