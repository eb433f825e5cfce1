/*
 * Measures how far the hero has moved right of its starting x, shows that as the score text, and
 * uses it to drive stage progress. That progress covers boost items spawned at doubling distances,
 * a change of the hero's visible child, and a new background texture every changeDis units. A
 * background change runs a coroutine that fades the fade image to opaque, swaps the sprite,
 * restarts the music under the next track name, and then fades back. The instance is a scene
 * singleton found on the first GetInstance call, and GameOver reads Dis from it when a run ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DistanceManager : MonoBehaviour
{
    /// <summary>
    /// Static slot that caches the instance found by GetInstance; it is filled lazily and only
    /// assigned there.
    /// </summary>
    private static class DistanceManagerHolder
    {
        public static DistanceManager Instance;
    }

    #region フェードエフェクト
    /// <summary>
    /// プレイヤの見た目番号
    /// *getter*
    /// </summary>
    public int ChBo { get => chBo; }
    /// <summary>
    /// フェードアニメーションフラグ
    /// </summary>
    private bool fadeAnimation = false;
    /// <summary>
    /// フェードイン終了フラグ
    /// </summary>
    private bool fadeCheck = false;
    /// <summary>
    /// テクスチャ変更フラグ
    /// </summary>
    private bool chImage = false;
    /// <summary>
    /// 背景エフェクトを終了するフラグ
    /// </summary>
    private bool finalBg = false;
    /// <summary>
    /// フェードエフェクトのスピード
    /// </summary>
    public float fadeSpeed = 0.01f;
    /// <summary>
    /// 背景テクスチャ変更距離
    /// </summary>
    public int changeDis = 400;
    /// <summary>
    /// プレイヤ変化距離
    /// </summary>
    public int changeBody = 10;
    /// <summary>
    /// プレイヤの見た目番号
    /// </summary>
    private int chBo = 1;
    /// <summary>
    /// 背景変更番号
    /// </summary>
    private int chBg = 1;
    #endregion

    /// <summary>
    /// 音楽のファイル名
    /// </summary>
    [SerializeField]
    private System.Text.StringBuilder audioName = new System.Text.StringBuilder("Stage1");
    /// <summary>
    /// ブーストアイテム生成距離
    /// </summary>
    private int boostItemCreateDistance = 50;
    /// <summary>
    /// ゲーム開始地点。
    /// *初期化に使用*
    /// </summary>
    private float startX;
    /// <summary>
    /// スコア
    /// *getter*
    /// </summary>
    private float dis;
    /// <summary>
    /// 背景
    /// </summary>
    private System.Text.StringBuilder backGroundPath = new System.Text.StringBuilder("Images/BackGround");
    /// <summary>
    /// 背景ImageComponent
    /// </summary>
    private Image image;
    /// <summary>
    /// フェードImageComponent
    /// </summary>
    private Image fade;
    /// <summary>
    /// フェードの色コンポーネント
    /// </summary>
    private Color color;
    /// <summary>
    /// アルファ値
    /// </summary>
    private float alpha;
    /// <summary>
    /// 背景のテクスチャ
    /// </summary>
    private Texture2D tex;
    /// <summary>
    /// スコア表示コンポーネント
    /// </summary>
    private System.Text.StringBuilder scoreBuilder = new System.Text.StringBuilder();

    /// <summary>
    /// スコアテキスト
    /// </summary>
    public GameObject scoreText;
    /// <summary>
    /// 背景
    /// </summary>
    public GameObject bgUI;
    /// <summary>
    /// フェードUI
    /// </summary>
    public GameObject fadeUI;
    /// <summary>
    /// ゲームプレイヤ
    /// </summary>
    public GameObject hero;

    /// <summary>
    /// スコアを取得
    /// </summary>
    public float Dis { get => dis; }

    /// <summary>
    /// DistanceManagerのインスタンスを取得
    /// *シングルトン*
    /// </summary>
    /// <returns>DistanceManagerのインスタンス</returns>
    public static DistanceManager GetInstance()
    {
        // Unity's equality treats a destroyed object as null, so after the cached manager is
        // destroyed the next call searches the scene again.
        if (DistanceManagerHolder.Instance == null)
        {
            DistanceManagerHolder.Instance = FindObjectOfType(typeof(DistanceManager)) as DistanceManager;
        }

        return DistanceManagerHolder.Instance;
    }
    /// <summary>
    /// DistanceManagerが参照されている数が１つ以上の場合は、
    /// 自身を破壊する。
    /// </summary>
    private void Awake()
    {
        // Whichever DistanceManager FindObjectOfType returns becomes the instance, and any other
        // one destroys its whole game object.
        if (this != GetInstance())
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Starts the track named by audioName, "Stage1" at first; each later background change
        // swaps the digit in this same builder.
        BGMManager.GetInstance().StartBGM(audioName.ToString());
        //フラグを初期化
        fadeAnimation = false;
        fadeCheck = false;
        chImage = false;
        finalBg = false;
        //初期化値を代入
        startX = hero.transform.position.x;
        // bgUI and fadeUI must carry Image components, and the fade starts from whatever alpha the
        // fade image already has.
        image = bgUI.GetComponent<Image>();
        fade = fadeUI.GetComponent<Image>();
        alpha = fade.color.a;
    }
    // Update is called once per frame
    void Update()
    {
        // Rounded to one decimal place: a hero at x 13.47 with startX 1.2 gives 12.27, shown as
        // 12.3.
        dis = (float)System.Math.Round((hero.transform.position.x - startX), 1);

        // The builder is reused every frame and emptied by setting Length to 0 once its text has
        // been copied to the label.
        scoreBuilder.Append(dis);
        scoreBuilder.Append("m");
        scoreText.GetComponent<Text>().text = scoreBuilder.ToString();
        scoreBuilder.Length = 0;

        // Each boost item spawns at x = threshold + 20, height 2, and then the threshold doubles:
        // passing 50 spawns one at x 70, passing 100 spawns one at x 120, then 200 spawns one at x
        // 220.
        if (boostItemCreateDistance < dis)
        {
            SysControll.GetInstance().CreateBoostItem(new Vector2(boostItemCreateDistance + 20, 2));
            boostItemCreateDistance *= 2;
        }
        // Integer division must equal the current body number, and changeBody then grows by 200 ×
        // the new number. Starting from 10, the first switch happens at 10 and changeBody becomes
        // 410, so the next needs dis / 410 == 2, at 820. The switches after that come at 3030,
        // 7240 and 14050; once chBo reaches 6 no more happen.
        if ((int)dis / changeBody == chBo && chBo <= 5)
        {
            hero.transform.GetChild(chBo).gameObject.SetActive(false);
            hero.transform.GetChild(chBo + 1).gameObject.SetActive(true);
            chBo++;
            changeBody += 200 * chBo;
        }
        // With changeDis 400, reaching 400 moves chBg to 2 and appends "2", giving
        // "Images/BackGround2". Reaching 800 then replaces "2" with "3". Because chBg advances at
        // once, the check cannot fire twice within the same 400-unit band.
        if (chBg <= 4)
        {
            if ((int)dis / changeDis == chBg)
            {
                fadeAnimation = true;
                chBg++;
                try
                {
                    // Keeps the current texture so it can be restored when the next one cannot be
                    // loaded.
                    var nowTex = tex;
                    if (chBg == 2)
                    {
                        backGroundPath.Append(chBg);
                    }
                    else
                    {
                        backGroundPath.Replace((chBg - 1).ToString(), chBg.ToString());
                    }
                    tex = Resources.Load(backGroundPath.ToString()) as Texture2D;
                    // A missing texture keeps the old one and starts no fade or music change,
                    // although chBg has still advanced.
                    if (tex == null)
                    {
                        finalBg = true;
                        tex = nowTex;
                    }
                    else
                    {
                        // The track name follows the same digit swap, "Stage1" to "Stage2", but
                        // the new track is started only inside FadeOut2 once the screen is
                        // covered.
                        SysControll.GetInstance().StageNum = chBg;
                        audioName.Replace((chBg - 1).ToString(), chBg.ToString());
                        StartCoroutine(FadeOut2());
                    }
                }
                catch (System.Exception exception)
                {
                    finalBg = true;
                }
            }
        }
    }

    /// <summary>
    /// フェードアウトエフェクト
    /// </summary>
    private void FadeOut()
    {
        if (alpha < 1)
        {
            Color fadeColor = fade.color;
            alpha += fadeSpeed;
            fadeColor.a = alpha;
            fade.color = fadeColor;
        }
        else
        {
            fadeCheck = true;
            chImage = true;
        }
    }
    /// <summary>
    /// フェードアウトエフェクト2。コルーチン使用。
    /// </summary>
    /// <returns></returns>
    IEnumerator FadeOut2()
    {
        // Raises alpha by fadeSpeed once per frame until it reaches 1, which takes about 100
        // frames from 0 at the default 0.01. alpha is a field, so FadeIn2 starts from the value
        // left here.
        while (true)
        {
            if (alpha < 1)
            {
                color = fade.color;
                alpha += fadeSpeed;
                color.a = alpha;
                fade.color = color;
            }
            else
            {
                break;
            }
            yield return null;
        }
        // The sprite covers the whole new texture, with its pivot at the bottom-left corner.
        image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        BGMManager.GetInstance().StartBGM(audioName.ToString());
        // Yielding FadeIn2 runs it as a nested coroutine, so this one finishes only after the
        // fade-in ends.
        yield return FadeIn2();
    }
    /// <summary>
    /// フェードインエフェクト
    /// </summary>
    private void FadeIn()
    {
        if (alpha > 0)
        {
            Color fadeColor = fade.color;
            alpha -= fadeSpeed;
            fadeColor.a = alpha;
            fade.color = fadeColor;
        }
        else
        {
            fadeCheck = false;
            fadeAnimation = false;
            chBg++;
        }
    }
    /// <summary>
    /// フェードイン2
    /// </summary>
    /// <returns></returns>
    IEnumerator FadeIn2()
    {
        // Lowers alpha by fadeSpeed each frame until it is no longer above 0; float steps can
        // leave it slightly below 0.
        while (true)
        {
            if (alpha > 0)
            {
                color = fade.color;
                alpha -= fadeSpeed;
                color.a = alpha;
                fade.color = color;
            }
            else
            {
                break;
            }
            yield return null;
        }
    }
}
