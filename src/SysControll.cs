/*
 * Runs the endless course: it spawns ground blocks, some topped with a stage item, plus two tracks
 * of floating obstacles, each placed from its own advancing x cursor (startPositionX,
 * objectStartPositionX, toriStartPositionX). Start fills the first stretch, and Update adds more
 * each time the hero covers 5 m for ground or 4 m for obstacles. The child counts of the two
 * parents cap how many objects exist. When stageNum is raised through StageNum, ChangeObject
 * rebuilds ground whose CheckVisible state is false from the new stage's prefabs. It also handles
 * the limited line-clearing bomb, hides the continue button when offline, and runs a three-second
 * real-time freeze of the player.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class SysControll : MonoBehaviour
{
    /// <summary>
    /// continueButton is hidden in Start when the device reports no network.
    /// </summary>
    public GameObject continueButton;
    /// <summary>生成した障害物を格納しておくための親</summary>
    public GameObject staticGroundObjectParent;
    /// <summary>生成した障害物を格納しておくための親</summary>
    public GameObject itemObjectParent;
    /// <summary>生成した線用の親オブジェクト</summary>
    public GameObject createLineObjectParent;

    /// <summary>ボムキャンバスの親</summary>
    public GameObject bombCanvasParent;

    /// <summary>2秒計測テキストのキャンバスオブジェクト</summary>
    public GameObject countDownUI;

    /// <summary>
    /// 実行したスクリプトと同じオブジェクトにステータスが切り替わる
    /// </summary>
    public GameObject hero;
    /// <summary>キャッシュ用</summary>
    private GameObject prefab;

    /// <summary>
    /// スクリーンエッジに接触した時の判定距離（メートル）
    /// </summary>
    private float distance;

    /// <summary>一定の距離進んだらオブジェクト（床）を生成する</summary>
    private Vector3 lastGroundCreatePosition;
    /// <summary>一定の距離進んだら動かないオブジェクトを生成する</summary>
    private float lastItemCreateX;
    /// <summary>ボム使用可能回数</summary>
    private int bombCount = 3;
    /// <summary>ステージを進ませる処理用</summary>
    private int changeStage;

    /// <summary>画面のX座標 / 2</summary>
    private float screenHalfX;

    /// <summary>オブジェクトのパス名を生成する為のキャッシュ</summary>
    private StringBuilder groundPath = new StringBuilder();
    /// <summary>地面の上に置くアイテムのパス名を生成する為のキャッシュ</summary>
    private StringBuilder groundItemPath = new StringBuilder();
    /// <summary>地面のパス名を生成するための文字列</summary>
    private string ground = "Ground";
    /// <summary>ステージのパス名を生成するための文字列</summary>
    private string stage = "Stage";
    /// <summary>ステージの番号を生成時に指定するためのデータ</summary>
    private int stageNum = 1;

    /// <summary>線を生成できる判定を取る用のフラグ</summary>
    private bool lineCreate = true;

    /// <summary>ブロック生成開始位置</summary>
    private float startPositionX = 3;
    /// <summary>その他生成開始位置</summary>
    private float objectStartPositionX = 3;
    /// <summary>赤色アイテム生成開始位置</summary>
    private float toriStartPositionX = 3;



    private static class SysControllHolder
    {
        public static SysControll Instance;
    }

    /// <summary>
    /// SysControllを取得する唯一の方法
    /// </summary>
    public static SysControll GetInstance()
    {
        // Looks the instance up only while the cached one is null.
        if (SysControllHolder.Instance == null)
        {
            SysControllHolder.Instance
            //存在しなかったらnull
                = FindObjectOfType(typeof(SysControll)) as SysControll;
        }

        return SysControllHolder.Instance;
    }

    public int StageNum
    {
        set { stageNum = value; }
        get { return stageNum; }
    }

    /// <summary>
    /// Stage.csでシーンの境界を感知した時に生成可能にしたいのでここに作成
    /// </summary>
    public bool LineCreate
    {
        set { lineCreate = value; }
        get { return lineCreate; }
    }

    /// <summary>
    /// スクリーンの大きさによって乱数を生成するための数値を変える
    /// </summary>
    public float ScreenHalfX
    {
        set { screenHalfX = value; }
        get { return screenHalfX; }
    }

    /// <summary>
    /// シングルトン
    /// </summary>
    void Awake()
    {
        // Extra copies destroy their objects; the kept instance is not carried across scene loads.
        if (this != GetInstance())
        {
            Destroy(this.gameObject);
            return;
        }
    }



    void Start()
    {
        // Only the NotReachable case changes anything, by hiding continueButton; the other two
        // cases just log.
        switch (Application.internetReachability)
        {
            // 4G,3G
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                Debug.Log("test2");
                break;
            // LAN
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                Debug.Log("test3");
                break;
            // 未接続
            case NetworkReachability.NotReachable:
                // 回線が繋がっていなかったらContinue消えてくれ
                continueButton.SetActive(false);
                Debug.Log("test1");
                break;
        }

        // ゲームの開始地点。これを基準にオブジェクトの生成（削除を含む）場所を決める
        lastGroundCreatePosition = hero.transform.position;
        // Both spawn triggers in Update measure the hero's travel from its starting x.
        lastItemCreateX = hero.transform.position.x;


        // Prefabから親を取得する。本番用に実行時に親を求める
        if (staticGroundObjectParent == null)
        {
            // Without assigned parents, spawned objects go under this object, and the two
            // child-count caps then count both kinds together.
            staticGroundObjectParent = gameObject;
        }
        if (itemObjectParent == null)
        {
            itemObjectParent = gameObject;
        }

        // changeStageがstageNumを値が変わることがなかったのでそれ用の適当な変数
        changeStage = stageNum;

        // Four rounds of CreateGround and CreateItem fill the course at start; each round stops
        // early once its parent already holds more transforms than its cap.
        CreateGround();
        CreateItem();

        for (int i = 0; i < 3; i++)
        {
            CreateGround();
            CreateItem();
        }

        if (Time.timeScale == 0f)
        {
            // A paused time scale still set at this point is reset so the stage starts running.
            Time.timeScale = 1f;
        }
    }



    /// <summary>
    /// Main
    /// </summary>
    void Update()
    {
        if (Time.timeScale == 0f)
        {
            // While paused, no spawning, stage change or bomb input is handled.
            return;
        }

        // ゲームがステージ１から始まらなかったら、始まった時にステージの番号を合わせるための記述
        if (changeStage < stageNum)
        {
            // changeStage lags stageNum, so raising StageNum from outside triggers one
            // ChangeObject, after which both match again.
            ChangeObject();
            // 対になるif文もリセットしておく
            changeStage = stageNum;
        }

        // GetButtonUp fires on the release frame only, so a held button uses one bomb.
        if (bombCount > 0 && CrossPlatformInputManager.GetButtonUp("Fire1"))
        {
            Bomb2();
        }

        // プレイヤーが一定距離進んだら必要なオブジェクトの配置と不要なオブジェクトの入れ替えを行う
        if (lastGroundCreatePosition.x + 5 <= hero.transform.position.x)
        {
            // Example: ground last spawned with the hero at x 10, so the next block spawns once
            // the hero reaches 15, and the mark then moves to the hero's x.
            CreateGround();
            lastGroundCreatePosition = hero.transform.position;
        }

        if (lastItemCreateX + 4 <= hero.transform.position.x)
        {
            // Same scheme every 4 m; only x is tracked here.
            CreateItem();

            lastItemCreateX = hero.transform.position.x;
        }
    }



    /// <summary>
    /// １マスづつ動かないオブジェクトを配置する
    /// </summary>
    private void CreateGround()
    {
        // 最初から生成してくれなかったので0→30に変更。最初にGroundを生成してCreateItem()で参照する
        if (staticGroundObjectParent.GetComponentsInChildren<Transform>().Length > 30)
        {
            // Spawning stops once the parent and its active descendants number more than 30;
            // inactive objects are not counted by this call.
            return;
        }

        // Groundの番号をランダムで指定するための変数
        int num = (int)Random.Range(1.0f, 3.9f);
        // Casting truncates the draw, so num is 1, 2 or 3; with stageNum 2 and num 3 the path is
        // Stage2/Ground3.
        groundPath.Append(stage + stageNum + "/");
        groundPath.Append(ground + num);
        // 地面の上に置くアイテムのパス
        groundItemPath.Append("Items/GroundObj" + stageNum + "-");
        // The item suffix is 1 or 2, giving paths such as Items/GroundObj2-1.
        groundItemPath.Append((int)Random.Range(1.0f, 2.9f));
        // 生成する
        GameObject prefab = Resources.Load(groundPath.ToString(), typeof(GameObject)) as GameObject;
        GameObject itemPrefab = Resources.Load(groundItemPath.ToString(), typeof(GameObject)) as GameObject;
        // If either prefab fails to load, nothing spawns and startPositionX stays where it was.
        if (prefab != null && itemPrefab != null)
        {
            // アイテムの大きさの半分
            Vector2 itemSize = itemPrefab.GetComponent<BoxCollider2D>().size;
            Vector2 itemScale = itemPrefab.transform.localScale;
            float itemHalfY = itemSize.y * itemScale.y / 2;
            // Half extents are collider size times scale divided by two; a collider 2 wide at
            // scale 1.5 gives a half width of 1.5.
            float itemHalfX = itemSize.x * itemScale.x / 2;
            // 地面の大きさの半分
            Vector2 groundSize = prefab.GetComponent<BoxCollider2D>().size;
            Vector2 groundScale = prefab.transform.localScale;
            float groundHalfX = groundSize.x * groundScale.x / 2;
            float groundHalfY = groundSize.y * groundScale.y / 2;
            // 位置は変数に記録して、乱数でずらしてInstantiateする
            float y = Random.Range(-15.0f, -12.0f);
            // startPositionX moves by a random gap plus half the width to the centre, then by
            // another half width below, so the next gap starts from this block's right edge.
            startPositionX += Random.Range(1.0f, screenHalfX / 2) + groundHalfX;
            // 計算して求めた座標をInstantiateで渡す
            Instantiate(prefab, new Vector2(startPositionX, y), prefab.transform.rotation, staticGroundObjectParent.transform);
            // 約半分の確率で地面の上にアイテムを置く
            float itemRandom = Random.Range(1.0f, 2.9f);
            // The draw truncates to 1 for values below 2, so an item appears on roughly 1 block in
            // 1.9.
            if ((int)itemRandom == 1)
            {
                // offsetX keeps the item within the block's width, and the y puts the item's
                // bottom on the block's top: a block centre of -13 with half height 0.5 and an
                // item half height of 0.25 gives -12.25.
                float offsetX = Random.Range(-groundHalfX + itemHalfX, groundHalfX - itemHalfX);
                Instantiate(itemPrefab, new Vector2(startPositionX + offsetX, y + groundHalfY + itemHalfY), itemPrefab.transform.rotation, staticGroundObjectParent.transform);
            }
            startPositionX += groundHalfX;
        }
        // The builders are emptied after every load so the next call starts a fresh path.
        groundPath.Length = 0;
        groundItemPath.Length = 0;
    }



    /// <summary>
    /// Obj生成
    /// </summary>
    private void CreateItem()
    {
        // Same cap as ground, here more than 25 counted transforms.
        if (itemObjectParent.GetComponentsInChildren<Transform>().Length > 25)
        {
            return;
        }

        // 条件を満たすprefabのパスを選択
        GameObject prefab = Resources.Load("Items/Obj" + 5, typeof(GameObject)) as GameObject;
        // Both tracks always use the Obj5 and Obj7 prefabs, so instances are named Obj5(Clone) and
        // Obj7(Clone); Player2's forward ray treats the first name as no ground.
        GameObject prefab2 = Resources.Load("Items/Obj" + 7, typeof(GameObject)) as GameObject;

        if (prefab != null && prefab2 != null)
        {
            // 位置は変数に記録して、乱数でずらしてInstantiateする。多分初期の位置になる 
            float y = Random.Range(1.5f, 2.5f);
            float halfX = prefab.GetComponent<BoxCollider2D>().size.x * prefab.transform.localScale.x / 2;
            // With screenHalfX 8, the gap before the next Obj5 is 8 to 14 plus half its width,
            // measured from the previous one's right edge.
            objectStartPositionX += Random.Range(screenHalfX, screenHalfX * 2 - 2) + halfX;
            // 計算して求めた座標をInstantiateで渡す
            Instantiate(prefab, new Vector2(objectStartPositionX, y), prefab.transform.rotation, itemObjectParent.transform);
            objectStartPositionX += halfX;

            // 位置は変数に記録して、乱数でずらしてInstantiateする。多分初期の位置になる 
            float y2 = Random.Range(0.5f, 3.5f);
            float halfX2 = prefab2.GetComponent<BoxCollider2D>().size.x * prefab2.transform.localScale.x / 2;
            // The Obj7 gap range slides left by stageNum: with screenHalfX 8 and stage 2 it is 6
            // to 12, so later stages pack them closer.
            toriStartPositionX += Random.Range(screenHalfX - stageNum, screenHalfX * 2 - 2 - stageNum) + halfX2;
            // 計算して求めた座標をInstantiateで渡す
            if ((int)Random.Range(1.0f, 2.9f) == 1)
            {
                // Obj7 spawns on about one roll in 1.9, but the cursor advances either way,
                // leaving empty slots.
                Instantiate(prefab2, new Vector2(toriStartPositionX, y2), prefab2.transform.rotation, itemObjectParent.transform);
            }
            toriStartPositionX += halfX2;
        }
    }



    /// <summary>
    /// ブーストアイテムは1回チェックに成功したら消えてくれ
    /// </summary>
    public void CreateBoostItem(Vector2 pos)
    {
        // 条件を満たすprefabのパスを選択
        GameObject prefab = Resources.Load("Items/boostItem", typeof(GameObject)) as GameObject;
        // 計算して求めた座標をInstantiateで渡す
        Instantiate(prefab, pos, prefab.transform.rotation, itemObjectParent.transform);
    }



    /// <summary>
    /// Nameと同じ文字列のgameObjectを作成し、posとroの値を合わせ、指定した親に格納する。
    /// </summary>
    /// <param name="name">文字列</param>
    /// <param name="pos">Vector3位置座標</param>
    /// <param name="ro">回転情報</param>
    public void ChangeGround(string name, Vector3 pos, Quaternion ro)
    {
        // Loads from the folder of the current stageNum, so a block named Ground2 becomes
        // Stage3/Ground2 on stage 3; the prefab field keeps this last load.
        prefab = Resources.Load(stage + stageNum + "/" + name, typeof(GameObject)) as GameObject;
        Instantiate(prefab, pos, ro, staticGroundObjectParent.transform);
    }

    /// <summary>
    /// tmpYHalfはtmpと同じタイミングで取得した値
    /// </summary>
    public void ChangeGroundItem(string name, Vector3 pos, Quaternion ro, float tmpYHalf)
    {
        // Keeps the first 9 characters and the last one and inserts the new stage: GroundObj1-2 on
        // stage 2 loads Items/GroundObj2-2.
        GameObject prefab = Resources.Load("Items/" + name.Substring(0, 9) + StageNum + "-" + name.Substring(name.Length - 1), typeof(GameObject)) as GameObject;
        float addY = prefab.GetComponent<BoxCollider2D>().size.y * prefab.transform.localScale.y / 2;

        // Subtracting the old half height and adding the new one keeps the item's bottom edge
        // where the old item rested.
        Instantiate(prefab, new Vector2(pos.x, pos.y - tmpYHalf + addY), ro, staticGroundObjectParent.transform);
    }

    private void ChangeObject()
    {
        // ステージを次のステージに切り替える
        Transform[] trans = staticGroundObjectParent.GetComponentsInChildren<Transform>();
        // The array is taken once, so replacements added under the same parent during the loop are
        // not visited.
        foreach (var tran in trans)
        {
            // 親削除しちゃうから回避
            if (tran.gameObject == staticGroundObjectParent)
            {
                continue;
            }
            // 削除できないオブジェクトを飛ばす
            try
            {
                // Only objects whose CheckVisible State is false are replaced; any exception, such
                // as from a missing CheckVisible, skips that object and leaves it in place.
                if (tran.GetComponent<CheckVisible>().State == false)
                {
                    // Drops the 7 characters of (Clone): Ground3(Clone) gives Ground3, which is 7
                    // long and rebuilt as ground, while GroundObj1-2(Clone) gives a 12-character
                    // item name.
                    string cloneName = (tran.name).Substring(0, (tran.name).Length - 7);
                    if (cloneName.Length > 7)
                    {
                        float tmpYHalf = (tran.GetComponent<BoxCollider2D>().size.y * tran.transform.localScale.y) / 2;
                        ChangeGroundItem(cloneName, tran.transform.position, tran.transform.rotation, tmpYHalf);
                    }
                    else
                    {
                        ChangeGround(cloneName, tran.transform.position, tran.transform.rotation);
                    }
                    Destroy(tran.gameObject);
                }

            }
            catch (System.Exception)
            {

            }
        }
    }

    /// <summary>
    /// Clears every drawn line under createLineObjectParent, then in finally hides the Bomb UI
    /// matching bombCount and lowers the count, even if the line removal threw.
    /// </summary>
    private void Bomb()
    {
        try
        {
            // 生成した線を消す
            Transform[] createLineTrans = createLineObjectParent.GetComponentsInChildren<Transform>();
            foreach (var tran in createLineTrans)
            {
                // 親のオブジェクトを残したいので判定
                if (tran.gameObject == createLineObjectParent)
                {
                    continue;
                }

                // 生成した線を消す
                Destroy(tran.gameObject);
            }
        }
        catch (System.NullReferenceException)
        {
        }
        finally
        {
            // 残りボム数UIの親オブジェクトの子要素
            Transform[] canvasTrans = bombCanvasParent.GetComponentsInChildren<Transform>();
            foreach (var tran in canvasTrans)
            {
                // キャンバスのUIを探して非アクティブにする
                if (tran.gameObject.name == "Bomb" + bombCount)
                {
                    tran.gameObject.SetActive(false);
                }
            }
            // ボム使用回数を1減らす
            bombCount--;
        }

        // 生成した線を消したらカウントリセット＆線を生成できるようにする
        CreateLineManager.GetInstance().GlobalCreateObject();
    }

    /// <summary>
    /// 直近に生成した線を消す
    /// </summary>
    private void Bomb2()
    {
        // 線が生成されていなかったら初期化しない
        bool createLineCheck = false;
        // ラインが生成されていないエラーを防止
        try
        {
            // 関係ないオブジェクトを飛ばす、もしくは削除する
            int count = 1;
            // 生成した線を消す
            Transform[] createLineTrans = createLineObjectParent.GetComponentsInChildren<Transform>();
            // Two transforms mean the parent plus one line, so that single line is removed and
            // line creation is reset afterwards.
            if (createLineTrans.Length == 2)
            {
                createLineCheck = true;
            }

            foreach (var tran in createLineTrans)
            {
                // 親のオブジェクトを残したいので判定
                if (tran.gameObject == createLineObjectParent)
                {
                    count++;
                    continue;
                }

                // Removes only the second-to-last transform in hierarchy order: the most recent
                // drawn line, as the last one is the fresh line waiting to be drawn. A lone line is
                // removed and made anew below.
                if (count + 1 == createLineTrans.Length || createLineCheck)
                {
                    // 生成した線を消す
                    Destroy(tran.gameObject);
                }

                // Trace with parent, A, B, C (length 4): count is 2 after the parent and 3 after
                // A, and at B count+1 equals 4, so only B is destroyed.
                count++;
            }
        }
        // ラインが生成されていないエラーを回避した場合の処理
        catch (System.NullReferenceException)
        {
        }

        // 線が生成されていたらカウント初期化
        if (createLineCheck)
        {
            // 生成した線を消したらカウントリセット＆線を生成できるようにする
            CreateLineManager.GetInstance().GlobalCreateObject();
        }
        // ボム使用回数を1減らし、残りボム数UIを非アクティブにする
        bombCount--;
        // Hides the UI named after the count before it dropped: with 3 bombs left it hides Bomb3
        // and leaves 2; GameObject.Find only sees active objects.
        GameObject.Find("Bomb" + (bombCount + 1)).SetActive(false);
    }

    public void StopTimeItem(GameObject other)
    {
        if (other.name == "Player")
        {
            // Only an object named exactly Player starts the freeze, and the coroutine runs on
            // this SysControll.
            StartCoroutine(ThreeSecondsStop(other));
        }
    }

    /// <summary>3秒間プレイヤーを止める処理</summary>
    private IEnumerator ThreeSecondsStop(GameObject player)
    {
        // Uses the Player component's GameOver flag to hold the player for three real-time counts,
        // not counting paused time.
        player.GetComponent<Player>().GameOver = true;
        countDownUI.SetActive(true);
        for (int i = 3; i > 0; i--)
        {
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
        // A pause during the last count holds the player until the game resumes.
        while (Time.timeScale == 0f)
        {
            yield return null;
        }
        countDownUI.SetActive(false);
        // The UI is hidden and the flag cleared only after the last count and any pause have
        // ended.
        player.GetComponent<Player>().GameOver = false;
    }
}
