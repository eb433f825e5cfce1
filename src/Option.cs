/*
 * Drives the options screen. The same component sits on the BGM and SE scrollbars and on buttons:
 * Start picks its behaviour from the object's name, and otherwise the method a UI event calls
 * decides it. Volume changes go straight to the audio managers and into PlayerPrefs, and ClickBack
 * writes PlayerPrefs to disk.
 */
using UnityEngine;
using UnityEngine.UI;

public class Option : MonoBehaviour
{
    /// <summary>
    /// オプションUIオブジェクト
    /// </summary>
    public GameObject optionUI;
    public AudioClip se;

    // Use this for initialization
    void Start()
    {
        // A saved volume is loaded only if its key exists, so a scrollbar with nothing saved keeps
        // its Inspector value; when the key exists, the 0.5 default passed to GetFloat is never
        // returned.
        if (name == "BGMScrollbar" && PlayerPrefs.HasKey("BGMVolume"))
        {
            GetComponent<Scrollbar>().value = PlayerPrefs.GetFloat("BGMVolume", 0.5f);
        }
        else if (name == "SEScrollbar" && PlayerPrefs.HasKey("SEVolume"))
        {
            GetComponent<Scrollbar>().value = PlayerPrefs.GetFloat("SEVolume", 0.5f);
        }
    }

    /// <summary>
    /// BGMボリューム設定変更関数
    /// </summary>
    public void BgmChangeVolume()
    {
        var volume = gameObject.GetComponent<Scrollbar>().value;
        BGMManager.GetInstance().MainAudioSource.volume = volume;
        BGMManager.GetInstance().NextAudioVolume = volume;
        PlayerPrefs.SetFloat("BGMVolume", volume);
    }
    /// <summary>
    /// SEボリューム設定変更関数
    /// </summary>
    public void SeChangeVolume()
    {
        var volume = gameObject.GetComponent<Scrollbar>().value;
        SEManager.GetInstance().ChangeVolume(volume);
        PlayerPrefs.SetFloat("SEVolume", volume);
    }

    public void ClickOption()
    {
        SEManager.GetInstance().StartSE(se);
        optionUI.SetActive(true);
    }
    public void ClickBack()
    {
        SEManager.GetInstance().StartSE(se);
        optionUI.SetActive(false);
        PlayerPrefs.Save();
    }
}
