/*
 * Keeps a runner moving right at maxRunningSpeed each physics step, while Update reads two short
 * raycasts to set the animator's IsGround and IsIdle flags. When the downward ray touches
 * something and no stop is under way, it marks a jump and sets PlayerStop on the shared
 * StopPlayer, whose countdown runs while that flag stays true. Moving one metre past the recorded
 * spot clears the flag again, and setting GameOver zeroes the velocity and cuts both updates
 * short.
 */
using UnityEngine;

public class Player2 : MonoBehaviour
{
    private Rigidbody2D rb;

    private Animator animCtrl;

    /// <summary>プレイヤーを止めた位置</summary>
    private Vector2 stopPos;

    /// <summary>ゲームオーバー</summary>
    private bool gameOver;

    /// <summary>ジャンプ判定</summary>
    private bool jumpFlag;

    /// <summary>ジャンプ速度</summary>
    public float jumpSpeed;

    /// <summary>最大走行速度</summary>
    public float maxRunningSpeed;

    /// <summary>ゲームオーバー状態</summary>
    public bool GameOver
    {
        set { gameOver = value; }
        get { return gameOver; }
    }

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animCtrl = GetComponent<Animator>();
        stopPos = rb.position;
    }

    void Update()
    {
        // ゲームオーバー or タイマー停止中は処理しない
        if (Time.timeScale == 0f)
        {
            return;
        }
        // ゲームオーバーの時の処理
        if (gameOver)
        {
            // Velocity is zeroed; FixedUpdate no longer applies the run speed while gameOver is set.
            rb.velocity = Vector2.zero;
            return;
        }
        // ジャンプしてから1m以上移動したら処理終了
        if (rb.position.x >= stopPos.x + 1f)
        {
            // stopPos is the Start position until a jump is marked; with stopPos.x 4.2, for
            // example, the stop clears from x 5.2 on.
            StopPlayer.GetInstance().PlayerStop = false;
            // 待機状態に遷移
            animCtrl.SetBool("IsIdle", true);
            // ジャンプ終了
            jumpFlag = false;
        }
        // ジャンプキー入力中かつ地面についている
        if (jumpFlag && animCtrl.GetBool("IsGround"))
        {
            // ジャンプ力を加算
            rb.AddForce(Vector2.up * jumpSpeed);
            // 上に少しずらす
            transform.Translate(Vector3.up * 0.01f);
        }

        // 自分から見て、1マス前の空間が地面ならば渡り状で遷移する
        RaycastHit2D hit = Physics2D.Raycast(transform.position + new Vector3(-0.3f, -0.48f), Vector2.right, 0.4f);
        // The forward ray starts 0.3 left of and 0.48 below the pivot and reaches 0.4 to the
        // right; an Obj5 clone or no hit clears IsGround, and anything else sets it.
        if (hit.transform != null)
        {
            try
            {
                if (hit.collider.name == "Obj5(Clone)")
                {
                    animCtrl.SetBool("IsGround", false);
                }
                else
                {
                    animCtrl.SetBool("IsGround", true);
                }
            }
            catch (System.Exception)
            {
                // A failure while reading the hit's name still counts as ground.
                animCtrl.SetBool("IsGround", true);
            }
        }
        else
        {
            animCtrl.SetBool("IsGround", false);
        }

        // 自分から見て、1マス下の地面がなければ落下状態に遷移する
        hit = Physics2D.Raycast(transform.position + new Vector3(0.27f, 0.37f), Vector2.down, 0.6f);
        // The downward ray starts 0.27 right of and 0.37 above the pivot and reaches 0.6 down.
        if (hit.transform != null)
        {
            animCtrl.SetBool("IsIdle", true);
            if (!StopPlayer.GetInstance().PlayerStop)
            {
                // A hit marks a new jump only while no stop is active, so stopPos is not pushed
                // forward every frame of the same stop.
                jumpFlag = true;
                // ジャンプ判定にしたときの位置を保持
                stopPos = rb.position;
                StopPlayer.GetInstance().PlayerStop = true;
            }
        }
        else
        {
            animCtrl.SetBool("IsIdle", false);
        }
    }

    /// <summary>
    /// 横移動速度を設定
    /// </summary>
    private void FixedUpdate()
    {
        if (gameOver) return;
        // Only x is overwritten, so gravity and the jump force still shape y.
        rb.velocity = new Vector2(maxRunningSpeed, rb.velocity.y);
    }
}
