/*
 * Draws a pen stroke as a mesh while the pointer is held: a touch start seeds the stroke and each
 * move adds one quad segment. The stroke is frozen when the pointer is released, when CreateTime
 * says drawing time is over, or when PenManager flags a collision. Freezing turns the stroke into
 * a physics object: it gets a Rigidbody2D, a PolygonCollider2D traced around the strip if the
 * stroke began here, and a matching HasCollider value on its Destroy component, and then this
 * script removes itself. Drawing needs both CreateTime.TimeManager and SysControll.LineCreate to
 * be true; PenManager and Pause switch the second.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Line : MonoBehaviour
{
    /// <summary>
    /// ペンのウィディス
    /// </summary>
    private float penSize = 0.05f;
    /// <summary>
    /// ペンのテクスチャ
    /// </summary>
    public Material material;
    /// <summary>
    /// 描いた時間を表記する。使用済み
    /// </summary>
    private CreateTime createTime;
    /// <summary>
    /// ペンの頂点
    /// </summary>
    private List<Vector3> points = new List<Vector3>();
    /// <summary>
    /// ペンのメッシュオブジェクト。SetMesh専用で使用
    /// </summary>
    private Mesh mesh;
    /// <summary>
    /// ペンの位置情報
    /// </summary>
    private Vector3 position;
    /// <summary>
    /// カメラから見たペンの位置
    /// </summary>
    private Vector3 cameraPosition;
    /// <summary>
    /// ペンの頂点情報
    /// </summary>
    private List<Vector3> vertices = new List<Vector3>();
    /// <summary>
    /// テクスチャの座標情報
    /// </summary>
    private List<Vector2> uvs = new List<Vector2>();
    /// <summary>
    /// 三角形の結び方を総数分だけ保存するリスト
    /// </summary>
    private List<int> triangles = new List<int>();
    /// <summary>
    /// ペンの座標をずらす
    /// </summary>
    private float uvOffset;
    /// <summary>
    /// ペンのテクスチャの動くスピード
    /// </summary>
    private float texChangeSpeed = 0.02f;
    /// <summary>
    /// 番号管理の変数
    /// </summary>
    private int index;
    /// <summary>
    /// ペンにコライダーを入れるかのフラグ
    /// </summary>
    bool setCollider;
    /// <summary>
    /// プレイヤーがペンの上を通ったときにオブジェクトを変更する変数
    /// </summary>
    private bool onDelete;
    /// <summary>
    /// スクリプトを停止するフラグ
    /// </summary>
    private bool stopScript;
    /// <summary>
    ///　削除フラグ
    /// </summary>
    public bool OnDelete { get => onDelete; set => onDelete = value; }
    /// <summary>
    /// スクリプトを参照しないようにするフラグ
    /// </summary>
    public bool StopScript { get => stopScript; set => stopScript = value; }

    public AudioClip se;

    // Use this for initialization
    void Start()
    {
        // Needs an object named SystemObject that carries CreateTime, because Update asks it every
        // frame whether drawing is allowed.
        GameObject sys = GameObject.Find("SystemObject");
        createTime = sys.GetComponent<CreateTime>();
    }

    // Update is called once per frame
    void Update()
    {
        // While time is paused or StopScript is set, the stroke neither grows nor freezes.
        if (Time.timeScale == 0 || stopScript) return;
        if (onDelete) { ChangeObject(); return; }

        //時間を再生時間内か再生時間外かを取得
        if (createTime.TimeManager())
        {
            // クロスインプットの取得
            var action = CrossInput.GetAction();
            // タッチされたら呼ばれる
            if (action == CrossInput.Action.Began)
            {
                if (SysControll.GetInstance().LineCreate)
                {
                    // ペンの位置を取得
                    PenManager.GetInstance().MLine = this;
                    // Records that this stroke actually began, so that ChangeObject adds a
                    // collider only to strokes that were started.
                    setCollider = true;
                    position = CrossInput.GetPosition();
                    // Using minus the camera's z as the depth puts the point on the z = 0 plane: a
                    // camera at z -10 gives a depth of 10.
                    position.z = -Camera.main.transform.position.z;
                    cameraPosition = Camera.main.ScreenToWorldPoint(position);
                    //ペンがColliderをゲームプレイヤのに消し、キャラクターがプログラムに当たり判定に反応する正しい場所にするため
                    var cameraPos = cameraPosition;
                    // The mesh is built 10 units to the right of the touch point, while the field
                    // cameraPosition keeps the unshifted point.
                    cameraPos.x += 10;
                    SEManager.GetInstance().ContinuousSE(se);

                    // ペンを生成する処理
                    Init(cameraPos);
                }
            }
            // タッチされているときに呼ばれる
            else if (action == CrossInput.Action.Moved)
            {
                if (SysControll.GetInstance().LineCreate)
                {
                    // ペンの位置を取得
                    position = CrossInput.GetPosition();
                    position.z = -Camera.main.transform.position.z;
                    cameraPosition = Camera.main.ScreenToWorldPoint(position);
                    //ペンがColliderをゲームプレイヤのに消し、キャラクターがプログラムに当たり判定に反応する正しい場所にするため
                    var cameraPos = cameraPosition;
                    cameraPos.x += 10;
                    SEManager.GetInstance().ContinuousSE(se);

                    // ペンのメッシュを作る処理
                    CreateMesh(cameraPos);
                }
                else
                {
                    ChangeObject();
                }
            }
            // タッチが離されたときに呼ばれる
            else if (action == CrossInput.Action.Ended)
            {
                ChangeObject();
            }
        }
        else if (!createTime.TimeManager())
        {
            ChangeObject();
        }
    }

    /// <summary>
    /// ペンの初期化
    /// </summary>
    /// <param name="point">ペンの座標</param>
    private void Init(Vector3 point)
    {
        // Starts a new Mesh and clears every list. Both first vertices are the start point, so the
        // first segment narrows to that point.
        mesh = new Mesh();

        uvs.Clear();
        vertices.Clear();
        points.Clear();
        triangles.Clear();

        index = 0;
        uvOffset = 0;

        uvs.Add(new Vector2(uvOffset, 1f));
        uvs.Add(new Vector2(uvOffset, 0f));
        vertices.Add(point);
        vertices.Add(point);

        points.Add(point);
    }
    /// <summary>
    /// ペンのメッシュを作る
    /// </summary>
    /// <param name="point">ペンの座標</param>
    private void CreateMesh(Vector3 point)
    {
        // Each move adds two vertices penSize away on either side of the new point, perpendicular
        // to the step from the previous point. Moving from (0,0) to (1,0) gives dist (-1,0) and
        // vertices (1,0.05) and (1,-0.05). A repeated point has a zero direction, so both new
        // vertices land on the point itself.
        points.Add(point);

        Vector2 dist = (points[points.Count - 2] - points[points.Count - 1]).normalized;
        Vector2 p1 = new Vector2(dist.y, -dist.x) * penSize + (Vector2)point;
        Vector2 p2 = new Vector2(-dist.y, dist.x) * penSize + (Vector2)point;

        // Two triangles join the older vertex pair (index, index+1) to the new pair (index+2,
        // index+3); index then rises by 2, so it always names the older pair of the next segment.
        triangles.Add(index);
        triangles.Add(index + 2);
        triangles.Add(index + 1);
        triangles.Add(index + 2);
        triangles.Add(index + 3);
        triangles.Add(index + 1);

        uvs.Add(new Vector2(uvOffset, 0f));
        uvs.Add(new Vector2(uvOffset, 1f));

        vertices.Add(p1);
        vertices.Add(p2);

        // The whole mesh is rebuilt from the lists on every move. Vertices are assigned before
        // triangles because Unity rejects triangle indices past the current vertex count.
        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.triangles = triangles.ToArray();

        GetComponent<MeshFilter>().sharedMesh = mesh;
        GetComponent<MeshRenderer>().material = material;

        index += 2;
        // The texture's u coordinate moves on by 0.02 per segment, so the texture runs along the
        // stroke.
        uvOffset += 1 * texChangeSpeed;
    }
    /// <summary>
    /// プレイヤーがペンに乗ったら呼び出される関数
    /// </summary>
    public void DeleteOverMesh()
    {
        ChangeObject();
    }
    /// <summary>
    /// ペンをColliderがないオブジェクトへ変更する
    /// </summary>
    private void ChangeObject()
    {
        // MLine and the looping sound are cleared before the components change. A stroke that
        // never began gets HasCollider false, so its Destroy component removes the object on the
        // next unpaused Update.
        PenManager.GetInstance().MLine = null;
        SEManager.GetInstance().StopSE();
        try
        {
            Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
            rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            if (setCollider)
            {
                GetComponent<Destroy>().HasCollider = setCollider;
                SetCollider();
            }
            else
            {
                GetComponent<Destroy>().HasCollider = setCollider;
            }
            // Removes this Line at once, so no further Update runs on the frozen stroke.
            DestroyImmediate(GetComponent<Line>());
        }
        catch (MissingReferenceException)
        {

        }
    }
    /// <summary>
    /// 当たり判定を入れる
    /// </summary>
    void SetCollider()
    {
        // Does nothing if a PolygonCollider2D is already present.
        if (GetComponent<PolygonCollider2D>() || GetComponent<MeshFilter>() == null) return;
        PolygonCollider2D collider = gameObject.AddComponent<PolygonCollider2D>();
        var material = Resources.Load("Items/Fric") as PhysicsMaterial2D;
        collider.sharedMaterial = material;
        collider.pathCount = 1;
        List<Vector2> path = new List<Vector2>();
        // The walk takes the even-index vertices forward and then the odd-index ones backward,
        // tracing one side of the strip and returning along the other: six vertices give the path
        // 0, 2, 4, 5, 3, 1.
        bool forward = true;
        int length = 0;
        try
        {
            while (true)
            {
                if (length >= vertices.Count)
                {
                    length--;
                    path.Add(vertices[length]);
                    forward = false;
                }
                else
                {
                    if (length == 1)
                    {
                        path.Add(vertices[length]);
                        break;
                    }
                    path.Add(vertices[length]);
                }
                if (forward) length += 2;
                else length -= 2;
            }
        }
        catch (System.Exception)
        {

        }
        collider.SetPath(0, path.ToArray());
    }
}
