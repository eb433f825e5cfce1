/*
 * Gives an object one behaviour, chosen in the Inspector through itemType, and runs it when a 2D
 * collision or trigger is entered. Every effect acts only when the other object is named "Player".
 * A game-over item ends the run unless the player is in power mode, and a boost item raises
 * Player.speed by 0.1 and removes itself. A power item starts power mode, but only through a
 * collision, because the trigger path has no case for it. StopTimeItem is public and freezes the
 * player for three seconds through its GameOver flag.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    /// <summary>
    /// オブジェクトの種類を判別する列挙型
    /// </summary>
    public enum ItemType
    {
        GameOverItem,
        BoostItem,
        BombItem,
        PowerItem,
        None,
    }

    /// <summary>
    /// 内スペクタから種類を変更するための変数
    /// </summary>
    [SerializeField]
    private ItemType itemType = ItemType.None;

    /// <summary>
    /// 衝突されたら呼び出される関数
    /// </summary>
    /// <param name="other">判別する相手のコンポーネント</param>
    private void OnCollisionEnter2D(Collision2D other)
    {
        switch (itemType)
        {
            case ItemType.None:
                break;
            case ItemType.GameOverItem:
                GameOverItem(other.gameObject);
                break;
            case ItemType.BoostItem:
                BoostItem(other.gameObject);
                break;
            case ItemType.BombItem:
                break;
            case ItemType.PowerItem:
                PowerMode(other.gameObject);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 衝突されたら呼び出される関数
    /// </summary>
    /// <param name="other">判別する相手のコンポーネント</param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        switch (itemType)
        {
            case ItemType.None:
                break;
            case ItemType.GameOverItem:
                GameOverItem(other.gameObject);
                break;
            case ItemType.BoostItem:
                BoostItem(other.gameObject);
                break;
            case ItemType.BombItem:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ゲームオーバーアイテムの効果の実装
    /// </summary>
    /// <param name="other">判別する相手のゲームオブジェクト</param>
    private void GameOverItem(GameObject other)
    {
        // Matching is by object name, and GetComponent<Player> is reached only after the name
        // check passes.
        if (other.name == "Player" && !other.GetComponent<Player>().PowerMode)
        {
            GameOver.GetInstance().GlobalStopGame();
        }
    }
    /// <summary>
    /// ブーストアイテムの効果の実装
    /// </summary>
    /// <param name="other">判別する相手のゲームオブジェクト</param>
    private void BoostItem(GameObject other)
    {
        if (other.name == "Player")
        {
            // The speed change goes through the Player singleton, not through the collided object.
            Player.GetInstance().speed += 0.1f;
            Destroy(this.gameObject);
        }
    }

    public void StopTimeItem(GameObject other)
    {
        if (other.name == "Player")
        {
            StartCoroutine(ThreeSecondsStop(other));
        }
    }
    /// <summary>
    /// Waits three seconds of scaled time; Time.time does not advance while timeScale is 0, so
    /// paused time does not count toward the three seconds.
    /// </summary>
    private System.Collections.IEnumerator ThreeSecondsStop(GameObject player)
    {
        player.GetComponent<Player>().GameOver = true;
        float nowTime = Time.time;
        while (nowTime + 3 > Time.time)
        {
            yield return null;
        }
        player.GetComponent<Player>().GameOver = false;
    }

    /// <summary>
    /// パワーモードアイテムの効果の実装
    /// </summary>
    /// <param name="other">判別する相手のゲームオブジェクト</param>
    private void PowerMode(GameObject other)
    {
        if (other.name == "Player")
        {
            other.GetComponent<Player>().PowerMode = true;
            // The item is destroyed right after the flag is set, and Player itself times the
            // 10-second power mode.
            Destroy(this.gameObject);
        }
    }
}
