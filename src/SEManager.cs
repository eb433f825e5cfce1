/*
 * Keeps one set of sound-effect AudioSources on its object across scene loads and seeds both sound
 * volumes from PlayerPrefs once BGMManager has its main source. StartSE always plays on source 0,
 * while ContinuousSE hands out sources from 1 upward in turn for repeated sounds. When they run
 * out, a ten-frame wait resets the rotation to 1. StartBGM turns true only after Init has
 * finished, and Volume reports the BGM volume read there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SEManager : MonoBehaviour
{
    /// <summary>BGMと異なり、複数のオーディオソースを持つ</summary>
    private AudioSource[] audios;
    /// <summary>オーディオソースの数</summary>
    private int audioCount;
    /// <summary>1からオーディオソースの数まで循環する</summary>
    private int audioIndex = 1;

    //==============================================
    /// <summary>
    /// StopFrame()が実行中であることを表明するフラグ
    /// </summary>
    private bool isRunning;
    //==============================================

    /// <summary>BGM開始フラグ</summary>
    private bool startBGM;
    /// <summary>現在の音量。他の場面に引き継ぐ。</summary>
    private float volume;

    /// <summary>
    /// Managerを呼ぶたびにインスタンス化してたのでそれを阻止するシングルトン
    /// </summary>
    public static SEManager GetInstance()
    {
        // The holder's readonly field keeps the result of the first lookup, which is null if no
        // SEManager existed at that point.
        return SEManagerHolder.Instance;
    }

    //=============================================
    private static class SEManagerHolder
    {
        // 存在しなかったらnull
        public static readonly SEManager Instance =
            FindObjectOfType(typeof(SEManager)) as SEManager;
    }
    //=============================================

    public bool StartBGM
    {
        get { return startBGM; }
    }

    public float Volume
    {
        get { return volume; }
    }
    
    /// <summary>
    /// シングルトンとonstart用
    /// </summary>
    private void Awake()
    {
        // A second copy destroys its own object; the kept one survives scene loads.
        if (this != GetInstance())
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        StartCoroutine(Init());
    }

    /// <summary>
    /// オーディオソースをゲットするだけの処理
    /// </summary>
    private IEnumerator Init()
    {
        audios = gameObject.GetComponents<AudioSource>();

        // Polls once per frame until BGMManager exposes a main audio source.
        while (BGMManager.GetInstance().MainAudioSource == null)
        {
            yield return null;
        }

        // 前の音量をBGMManagerに送ったりしている
        if (PlayerPrefs.HasKey("BGMVolume"))
        {
            volume = PlayerPrefs.GetFloat("BGMVolume", 0.5f);
            // The stored BGM volume, or the 0.5 default below, is also handed to BGMManager as
            // NextAudioVolume.
            BGMManager.GetInstance().NextAudioVolume = PlayerPrefs.GetFloat("BGMVolume", 0.5f);
        }
        else
        {
            // 初期値は0.5
            volume = 0.5f;
            BGMManager.GetInstance().NextAudioVolume = 0.5f;
        }
        if (PlayerPrefs.HasKey("SEVolume"))
        {
            foreach (AudioSource audio in audios)
            {
                audio.volume = PlayerPrefs.GetFloat("SEVolume", 0.5f);
                // audioCount ends equal to the number of AudioSource components on this object.
                audioCount++;
            }
        }
        else
        {
            foreach (AudioSource audio in audios)
            {
                audio.volume = 0.5f;
                audioCount++;
            }
        }

        startBGM = true;
    }

    /// <summary>
    /// GlobalStartSE用
    /// </summary>
    public void StartSE(AudioClip clip)
    {
        // 0番目に置いたオーディオソースは原因不明のバグを引き起こす
        audios[0].PlayOneShot(clip);
    }

    /// <summary>
    /// GlobalContinuousSE用。キーを押し続けるように対応
    /// </summary>
    public void ContinuousSE(AudioClip clip)
    {
        try
        {
            SelectAudioSource().PlayOneShot(clip);
        }
        // オーディオソースの数の限界値を超えた場合
        catch (System.NullReferenceException)
        {
            // A null reference while choosing or playing a source stops every source.
            StopSE();
        }
        // オーディオソースの数がaudioIndexの最大値を超えた場合
        catch (System.IndexOutOfRangeException)
        {

        }
    }

    /// <summary>
    /// キーを押し続けた場合にサウンドを止める
    /// </summary>
    public void StopSE()
    {
        foreach (AudioSource audio in audios)
        {
            audio.Stop();
        }
    }

    /// <summary>
    /// Slider(設定)で音量を変更した時にオーディオプレイヤーの音量を変える
    /// </summary>
    public void ChangeVolume(float volume)
    {
        foreach (AudioSource audio in audios)
        {
            // Covers every source, including source 0; Volume still reports the value read in
            // Init.
            audio.volume = volume;
        }
    }

    private AudioSource SelectAudioSource()
    {
        // With four sources, calls play on 1, 2 and 3; the fourth indexes audios[4], throws out of
        // range (ignored by ContinuousSE) and starts the reset wait, after which source 1 is used
        // again.
        if (audioIndex < audioCount)
        {
            return audios[audioIndex++];
        }
        else
        {
            // 指定した値だけ待機してから制限を解除
            StartCoroutine(StopFrame(10));
            return audios[audioIndex++];
        }
    }

    /// <summary>
    /// 最大、オーディオソースの数までしか配置されない
    /// </summary>
    private IEnumerator StopFrame(int frame)
    {
        // isRunning allows only one pending reset, so repeated overflows within the ten frames do
        // not restart the count.
        if (isRunning)
        {
            yield break;
        }
        isRunning = true;

        for (int i = 0; i < frame; i++)
        {
            yield return null;
        }
        audioIndex = 1;

        isRunning = false;
    }
}
