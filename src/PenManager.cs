/*
 * Moves this object along with the pointer in world space, so its trigger collider detects what
 * the pen touches. Entering any trigger turns off drawing through SysControll.LineCreate and marks
 * the stroke in MLine for freezing. Leaving a trigger or releasing the pointer turns drawing back
 * on. Line sets MLine when a stroke begins and clears it when the stroke freezes. The instance is
 * a scene singleton found on the first GetInstance call, and duplicates destroy themselves in
 * Awake.
 */
using UnityEngine;

public class PenManager : MonoBehaviour
{
    private static class PenManagerHolder
    {
        public static PenManager Instance;
    }

    /// <summary>
    /// 現在触れているペンの変数
    /// </summary>
    private Line mLine;

    /// <summary>
    /// 現在触れているペンの取得と設定
    /// </summary>
    public Line MLine { get => mLine; set => mLine = value; }

    /// <summary>
    /// PenManagerのインスタンスを取得
    /// *シングルトン*
    /// </summary>
    /// <returns>PenManagerのインスタンス</returns>
    public static PenManager GetInstance()
    {
        if (PenManagerHolder.Instance == null)
        {
            PenManagerHolder.Instance = FindObjectOfType(typeof(PenManager)) as PenManager;
        }

        return PenManagerHolder.Instance;
    }

    /// <summary>
    /// PenManagerが参照されている数が１つ以上の場合は、
    /// 自身を破壊する。
    /// </summary>
    void Awake()
    {
        if (this != GetInstance())
        {
            Destroy(this.gameObject);
            return;
        }
    }

    // Update is called once per frame
    void Update()
    {
        var action = CrossInput.GetAction();
        if (action == CrossInput.Action.Began)
        {
            Vector3 position;
            position = CrossInput.GetPosition();
            // Uses the same depth as Line, so the point lies on the z = 0 plane, but here without
            // Line's 10-unit x offset.
            position.z = -Camera.main.transform.position.z;
            this.transform.position = Camera.main.ScreenToWorldPoint(position);
        }
        else if (action == CrossInput.Action.Moved)
        {
            Vector3 position;
            position = CrossInput.GetPosition();
            position.z = -Camera.main.transform.position.z;
            this.transform.position = Camera.main.ScreenToWorldPoint(position);
        }
        else if (action == CrossInput.Action.Ended)
        {
            // Between touches the object waits at the world origin.
            this.transform.position = Vector3.zero;
            SysControll.GetInstance().LineCreate = true;
        }
    }
    /// <summary>
    /// 触れるとペンを描くのを停止する
    /// </summary>
    /// <param name="other">触れたオブジェクト情報</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        SysControll.GetInstance().LineCreate = false;
        // OnDelete makes the stroke run ChangeObject on its next Update that is neither paused nor
        // stopped.
        if (mLine != null) mLine.OnDelete = true;
    }
    /// <summary>
    /// 触れるのをやめたらペンを描く状態に戻す
    /// </summary>
    /// <param name="other">離れたオブジェクト情報</param>
    private void OnTriggerExit2D(Collider2D other)
    {
        SysControll.GetInstance().LineCreate = true;
    }
}
