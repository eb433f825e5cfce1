using UnityEngine;

/// <summary>
/// Moves the character right by its own speed with hand-made gravity, jumps when blocked in front
/// and runs timed power mode.
/// </summary>
public class Player : MonoBehaviour
{
    private static class PlayerHolder
    {
        public static Player Instance;
    }

    /// <summary>
    /// 右方向への移動速度
    /// </summary>
    public float speed = 2;
    /// <summary>
    /// 落下速度
    /// </summary>
    private float downSpeed;

    private Rigidbody2D rb;
    private Animator animCtrl;
    private Vector2 stopPos;
    private bool gameOver;
    private bool jumpFlag;
    private bool powerMode;
    private bool startPowerMode;
    private float timePowerMode = 10;
    /// <summary>
    /// contactTouchの情報
    /// </summary>
    [SerializeField]
    ContactFilter2D contactGroundTouch;
    /// <summary>
    /// contactFrontTouchの情報
    /// </summary>
    [SerializeField]
    ContactFilter2D contactFrontTouch;
    /// <summary>
    /// パーティクルシステム
    /// </summary>
    ParticleSystem particle;
    /// <summary>
    /// パーティクルが回っているか
    /// </summary>
    bool onParticle;

    public bool GameOver { get => gameOver; set => gameOver = value; }
    public bool PowerMode { get => powerMode; set => powerMode = value; }

    /// <summary>
    /// Playerのインスタンスを取得
    /// *シングルトン*
    /// </summary>
    /// <returns>Playerのインスタンス</returns>
    public static Player GetInstance()
    {
        if (PlayerHolder.Instance == null)
        {
            PlayerHolder.Instance = FindObjectOfType(typeof(Player)) as Player;
        }

        return PlayerHolder.Instance;
    }
    /// <summary>
    /// Playerが参照されている数が１つ以上の場合は、
    /// 自身を破壊する。
    /// </summary>
    private void Awake()
    {
        if (this != GetInstance())
        {
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// 初期化メソッド
    /// </summary>
    void Start()
    {
        // Rigidbody2Dコンポーネント取得
        rb = GetComponent<Rigidbody2D>();
        // アニメターを取得
        animCtrl = GetComponent<Animator>();
        downSpeed = 0f;

        stopPos = rb.position;

        particle = GetComponent<ParticleSystem>();
        particle.Stop();
    }

    /// <summary>
    /// 更新メソッド
    /// </summary>
    void Update()
    {
        if (Time.timeScale == 0) return;

        if (powerMode)
        {
            // Power mode clears the stop flag every frame, so it cannot hold the player back.
            StopPlayer.GetInstance().PlayerStop = false;
            if (!onParticle)
            {
                particle.Play();
                onParticle = true;
            }
            if (!startPowerMode)
            {
                startPowerMode = true;
                // Turns the 10-second duration into an end time, e.g. started at 42 s it ends at
                // 52 s.
                timePowerMode += Time.time;
            }
            else if (timePowerMode <= Time.time)
            {
                powerMode = false;
                startPowerMode = false;
                // Resets to a duration so the next power item again lasts 10 seconds.
                timePowerMode = 10;
                particle.Stop();
                onParticle = false;
            }
        }
        if (gameOver)
        {
            // Keeps the body still while GameOver is set; power mode is still timed down above.
            rb.velocity = Vector2.zero;
            return;
        }

        // Having moved one unit past the blocked point ends the jump state.
        if (rb.position.x >= stopPos.x + 1)
        {
            StopPlayer.GetInstance().PlayerStop = false;
            animCtrl.SetBool("IsIdle", true); // "IsIdle" = true
            jumpFlag = false;
        }

        // 地上にいるか判定
        bool isGrounded = rb.IsTouching(contactGroundTouch);
        if (isGrounded)
        { // 地上にいるとき
            downSpeed = 0;
            animCtrl.SetBool("IsGround", true); // "IsGround" = true
        }
        else
        { // 空中にいるとき
            animCtrl.SetBool("IsGround", false); // "IsGround" = false
            // Gravity of 0.3 a frame at 60 frames a second, scaled by the frame's length.
            downSpeed += -0.3f * 60 * Time.deltaTime;
        }

        if (jumpFlag && animCtrl.GetBool("IsGround"))
        {
            // Starts a jump only from the ground, after the ground check so that it is not reset
            // to 0 while still touching.
            downSpeed = 7f;
        }

        // 前にいるか判定
        bool isFront = rb.IsTouching(contactFrontTouch);
        if (isFront)
        {
            animCtrl.SetBool("IsIdle", true); // "IsIdle" = true
            // Starts one jump per block; the StopPlayer flag keeps stopPos from moving every
            // frame.
            if (!StopPlayer.GetInstance().PlayerStop)
            {
                jumpFlag = true;
                stopPos = rb.position;
                StopPlayer.GetInstance().PlayerStop = true;
            }
        }
        else
        {
            animCtrl.SetBool("IsIdle", false); // "IsIdle" = false
        }

        // 歩きなら右に移動させる移動速度取得とポジションに足し算
        Vector2 position = rb.position;
        // Moves with MovePosition from Update, so movement steps at the frame rate, not the
        // physics step.
        position += new Vector2(speed, downSpeed) * Time.deltaTime;
        rb.MovePosition(position);

        // ダウンスピードをアニメに設定
        animCtrl.SetFloat("DownSpeed", downSpeed);
    }
}
