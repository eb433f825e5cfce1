/*
 * Shows the saved HighScore in metres on this Text, hides the object when none is saved, then
 * starts a named BGM track through BGMManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleScore : MonoBehaviour
{
    void Start()
    {
        if(PlayerPrefs.HasKey("HighScore"))
        {
            this.GetComponent<Text>().text = "HighScore : " + PlayerPrefs.GetFloat("HighScore", 0) + "m";
        }
        else
        {
            this.gameObject.SetActive(false);
        }

        BGMManager.GetInstance().StartBGM("Login-022417");
    }
}
