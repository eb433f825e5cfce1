/*
 * Button handler that resets a zero time scale, plays the click sound, blocks for 300 ms and then
 * loads the Title scene.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoTitle : MonoBehaviour
{
    public AudioClip se;

    public void GoToTitle()
    {
        if (Time.timeScale == 0) Time.timeScale = 1;

        SEManager.GetInstance().StartSE(se);
        Thread.Sleep(300);
        SceneManager.LoadScene("Title");
    }
}
