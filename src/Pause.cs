/*
 * Toggles the pause panel and time scale together: showing the panel plays the click sound and
 * sets timeScale to 0, and hiding it sets timeScale back to 1. The other two handlers switch
 * SysControll.LineCreate, which Line checks before drawing.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
    /// <summary>
    /// ポーズUIオブジェクト
    /// </summary>
    public GameObject pauseUI;
    public AudioClip se;

    /// <summary>
    /// ポーズボタンをクリック設定用
    /// </summary>
    public void PauseClick()
    {
        pauseUI.SetActive(!pauseUI.activeSelf);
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
        SysControll.GetInstance().LineCreate = false;
    }

    public void LineCreateTrue()
    {
        SysControll.GetInstance().LineCreate = true;
    }
}
