using UnityEngine;

/// <summary>
/// Persistent music player: one AudioSource, kept through scene loads like SEManager.
/// </summary>
public class BGMManager : MonoBehaviour
{
    /// <summary>BGMを鳴らすオーディオソース</summary>
    private AudioSource mainAudioSource;
    /// <summary>次に鳴らすBGMの音量</summary>
    private float nextAudioVolume;

    /// <summary>
    /// BGMManagerを取得する唯一の方法
    /// </summary>
    public static BGMManager GetInstance()
    {
        return BGMManagerHolder.Instance;
    }

    //=============================================
    private static class BGMManagerHolder
    {
        // 存在しなかったらnull
        public static readonly BGMManager Instance =
            FindObjectOfType(typeof(BGMManager)) as BGMManager;
    }
    //=============================================

    public AudioSource MainAudioSource
    {
        get { return mainAudioSource; }
    }

    public float NextAudioVolume
    {
        get { return nextAudioVolume; }
        set { nextAudioVolume = value; }
    }

    /// <summary>
    /// シングルトンとオーディオソースの取得
    /// </summary>
    private void Awake()
    {
        if (this != GetInstance())
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        mainAudioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// "BGM/" + nameの曲をループ再生する
    /// </summary>
    public void StartBGM(string name)
    {
        mainAudioSource.clip = Resources.Load("BGM/" + name, typeof(AudioClip)) as AudioClip;
        mainAudioSource.volume = nextAudioVolume;
        mainAudioSource.loop = true;
        mainAudioSource.Play();
    }
}
