/*
 * Swaps an object out for a fresh copy once the stage number in SysControll differs from the one
 * it was created under, but only if no camera has rendered it yet. Update asks SysControll to
 * spawn the matching ground, or the matching item with its half-height, at the same pose, then
 * destroys this object.
 */
using UnityEngine;

public class ChangePre : MonoBehaviour {
    // ステージを切り替えるスクリプト
    bool unseen; //カメラに映っていなければTrue
    int createdStageNum; //作られた時のステージ番号
    bool isItem; //アイテムならTrue

	void Start () {
        unseen = true; //オブジェクトを作った直後はカメラに映っていない
        createdStageNum = SysControll.GetInstance().StageNum;
        // Objects whose name contains GroundObj take the item path.
        if(name.IndexOf("GroundObj") != -1)
        {
            isItem = true;
        }
        else
        {
            isItem = false;
        }
	}
	
	void Update ()
    {
        //カメラに一度も映っておらず、今のステージと前のステージが違ったら
        if(unseen && createdStageNum != SysControll.GetInstance().StageNum)
        {
            //"(Clone)"を消したGameObjectの名前を取得
            string resourceName = name.Substring(0, name.Length - 7);

            if (isItem)
            {
                // This is half the collider's world height: a collider 2 units tall at y-scale 0.5
                // gives 0.5.
                float tmpYHalf = GetComponent<BoxCollider2D>().size.y * transform.localScale.y / 2;
                SysControll.GetInstance().ChangeGroundItem(resourceName, transform.position, transform.rotation, tmpYHalf);
            }
            else
            {
                SysControll.GetInstance().ChangeGround(resourceName, transform.position, transform.rotation);
            }
            //要素を削除
            Destroy(gameObject);
        }
	}

    //オブジェクトがカメラに映る瞬間に呼ばれる
    void OnBecameVisible()
    {
        unseen = false; //カメラに映ることがあればunseenをfalseに
    }
}
