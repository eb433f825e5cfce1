/*
 * Ends a run when the hero falls to y ≤ -5 or when GlobalStopGame is called. A coroutine freezes
 * the player, stores a new high score in PlayerPrefs and shows the game-over UI. It then waits for
 * the UI animation to finish, stops time and may show an ad. The startGameOver flag stops the fall
 * check from starting the coroutine on every frame, GlobalStopGame starts it without that check,
 * and Continue stops any coroutine still running. Ads are spaced adsPlayTime seconds apart,
 * counted from Time.time at Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameOver : MonoBehaviour
{
    private static class GameOverHolder
    {
        public static GameOver Instance;
    }

    public GameObject hero;
    public GameObject gameOverUI;
    public GameObject gameOverScore;

    private Animator animator;

    private bool startGameOver = true;
    private int adsCount;
    private int adsPlayTime = 180;

    public bool StartGameOver { set => startGameOver = value; }

    /// <summary>
    /// GameOverのインスタンスを取得
    /// *シングルトン*
    /// </summary>
    /// <returns>GameOverのインスタンス</returns>
    public static GameOver GetInstance()
    {
        if (GameOverHolder.Instance == null)
        {
            GameOverHolder.Instance = FindObjectOfType(typeof(GameOver)) as GameOver;
        }

        return GameOverHolder.Instance;
    }
    /// <summary>
    /// Awakeメソッド。
    /// オブジェクトを破壊する。
    /// </summary>
    private void Awake()
    {
        if (this != GetInstance())
        {
            Destroy(this.gameObject);
        }
        // Counts the whole 180-second blocks of Time.time that had passed at load: Awake at 400 s
        // gives 2, so an ad is allowed once Time.time reaches 540.
        adsCount = (int)Time.time / adsPlayTime;
    }
    // Use this for initialization
    void Start()
    {
        animator = gameOverUI.GetComponent<Animator>();
    }
    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale == 0) return;

        if (hero.transform.position.y <= -5f && startGameOver)
        {
            StartCoroutine(StopGame());
        }
    }
    /// <summary>
    /// ゲームストップ
    /// </summary>
    public void GlobalStopGame()
    {
        StartCoroutine(StopGame());
    }
    public void Continue()
    {
        // Stops a StopGame still running, so it does not freeze time and show an ad after the
        // continue.
        StopAllCoroutines();
    }
    /// <summary>
    /// GameOverメソッド
    /// </summary>
    /// <returns>アニメーションが終わるまで待機</returns>
    IEnumerator StopGame()
    {
        // Cleared first so that Update does not start a second StopGame while this one waits for
        // the animation.
        startGameOver = false;
        Player player = FindObjectOfType(typeof(Player)) as Player;
        player.GameOver = true;
        float score = DistanceManager.GetInstance().Dis;

        // The high score is replaced only when strictly beaten, so a tie shows the plain score.
        if (PlayerPrefs.GetFloat("HighScore", 0) < score)
        {
            PlayerPrefs.SetFloat("HighScore", score);
            gameOverScore.GetComponent<Text>().text = "NEW RECORD " + score + "m";
            PlayerPrefs.Save();
        }
        else
        {
            gameOverScore.GetComponent<Text>().text = "Score " + score + "m";
        }
        gameOverUI.SetActive(true);

        animator.SetTrigger("GameOver");
        // Checks once per frame whether layer 0's current state has played through once, shown by
        // normalizedTime reaching 1.
        while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            yield return null;
        }
        // With timeScale at 0, the Update methods here and in the other scripts return early;
        // GameStart and GoTitle set it back to 1.
        Time.timeScale = 0;
        if (Advertisement.IsReady() && Time.time / adsPlayTime >= (adsCount + 1)) Advertisement.Show();
    }
}
