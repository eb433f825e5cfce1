/*
 * Holds the shared stop flag that the player sets on jumping, and turns a stop that lasts too long
 * into a game over. While PlayerStop is true, Update starts StopCheck each frame, but only one
 * proceeds: it waits 2 real-time seconds, then counts 3, 2, 1 on countDownUI before calling
 * GameOver. Clearing the flag cancels it and hides the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StopPlayer : MonoBehaviour
{
    /// <summary>プレイヤーステータス</summary>
    private bool playerStop;
    /// <summary>2秒計測テキストのキャンバスオブジェクト</summary>
    public GameObject countDownUI;
    /// <summary>カウントダウンアニメーション</summary>
    private Animator countDownAnim;
    /// <summary>ボタン長押し対策</summary>
    private bool isRunning;


    //=============================
    private static class StopPlayerHolder
    {
        public static StopPlayer Instance;
    }

    public static StopPlayer GetInstance()
    {
        // The lookup repeats while the cached instance is null and stops once one is found.
        if (StopPlayerHolder.Instance == null)
        {
            StopPlayerHolder.Instance
            //存在しなかったらnull
                = FindObjectOfType(typeof(StopPlayer)) as StopPlayer;
        }

        return StopPlayerHolder.Instance;
    }
    //=============================

    public bool PlayerStop
    {
        set { playerStop = value; }
        get { return playerStop; }
    }

    /// <summary>
    /// シングルトン用
    /// </summary>
    void Awake()
    {
        // Duplicates destroy their objects; the kept one is not marked to survive scene loads.
        if (this != GetInstance())
        {
            Destroy(this.gameObject);
            // シーン移動したら消したいので無し
            return;
        }
    }

    void Start()
    {
        isRunning = false;

        playerStop = false;

        // countDownUI must be assigned and carry the Animator read here as well as the Text
        // written by the countdown.
        countDownAnim = countDownUI.GetComponent<Animator>();
    }

    void Update()
    {
        // ジャンプした時はここを通る
        if (playerStop)
        {
            // Runs every frame while stopped; later StopCheck calls return at once because
            // isRunning is already set.
            StartCoroutine(StopCheck());
        }
        // ジャンプ中じゃないとき(ないときということにしたい)は取り消し
        else if (isRunning)
        {
            // StopAllCoroutines ends the waiting or counting coroutine, so GameOver is never
            // reached for this stop.
            StopAllCoroutines();
            isRunning = false;
            countDownUI.GetComponent<Text>().text = string.Empty;
            countDownUI.SetActive(false);
        }
    }

    public IEnumerator StopCheck()
    {
        if (isRunning)
        {
            yield break;
        }
        isRunning = true;

        // Timeに左右されない時間待機後に以下の処理へ
        yield return new WaitForSecondsRealtime(2.0f);
        yield return GameOverCheck();
    }

    /// <summary>
    /// カウントダウンをしてからゲームオーバーに切り替える
    /// </summary>
    public IEnumerator GameOverCheck()
    {
        countDownUI.SetActive(true);
        // Shows 3, 2 and 1 one real-time second apart, first waiting out any pause (timeScale 0)
        // before each number.
        for (int i = 3; i > 0; i--)
        {
            // StopかつisRunningだからここで処理を止める
            if (Time.timeScale == 0f)
            {
                while (Time.timeScale == 0f)
                {
                    yield return null;
                }
            }
            // 停止時間が減っていないことの証明ページでもあるからそれ用
            countDownUI.GetComponent<Text>().text = i.ToString();
            // Timeに左右されない時間待機
            yield return new WaitForSecondsRealtime(1.0f);
        }
        // A pause during the last count holds the game over until the game resumes.
        while (Time.timeScale == 0f)
        {
            yield return null;
        }
        // カウントアニメーションの終了
        countDownAnim.SetBool("CountDown", false);
        // Reached only if the stop was never cleared: 2 s plus 3 s of real time, and not while
        // paused.
        GameOver.GetInstance().GlobalStopGame();
    }
}
