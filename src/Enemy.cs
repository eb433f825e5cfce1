/*
 * Moves an enemy left by a fixed 0.03 units every physics step from where it started, writing the
 * tracked position back to the transform each step.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    private Vector2 enemyPosition;
    private float enemyMoveArea = 5;
    public int changeMoveTime = 2;
    private float changeMoveDeltaTime;
    private bool changeFlag;

    // Use this for initialization
    void Start()
    {
        // The position is read from the transform only once, so any move made to the transform
        // elsewhere is overwritten on the next FixedUpdate.
        enemyPosition = this.gameObject.transform.position;
    }
    void FixedUpdate()
    {
        MoveEnemy();
        gameObject.transform.position = enemyPosition;
    }

    /// <summary>
    /// 敵キャラの移動
    /// </summary>
    private void MoveEnemy()
    {
        // This is a fixed step per FixedUpdate, not scaled by time; with a 0.02 s fixed step it
        // comes to 1.5 units per second.
        enemyPosition += new Vector2(-0.03f, 0);
    }
    private void changeEnemyPosition()
    {
        if (!changeFlag)
        {
            changeMoveDeltaTime += Time.deltaTime;
        }
        else
        {
            changeMoveDeltaTime -= Time.deltaTime;
        }
        if (changeMoveTime < changeMoveDeltaTime)
        {
            changeMoveDeltaTime = changeMoveTime;
            changeFlag = true;
        }
        else if (changeMoveDeltaTime < 0)
        {
            changeMoveDeltaTime = 0;
            changeFlag = false;
        }
        enemyPosition.x = Mathf.Lerp(enemyPosition.x - enemyMoveArea, enemyPosition.x + enemyMoveArea, changeMoveDeltaTime / changeMoveTime);
    }
}
