/*
 * Singleton that spawns copies of a line prefab under a parent: one in Start, another on each
 * frame CrossInput reports Ended, and one on every GlobalCreateObject call. GetInstance finds the
 * scene instance lazily, and Awake removes any duplicate.
 */
using UnityEngine;

/// <summary>
/// Unity adds an ObjectPool to the GameObject whenever this component is added.
/// </summary>
[RequireComponent(typeof(ObjectPool))]
public class CreateLineManager : MonoBehaviour {
    public GameObject createLineObj;
    public GameObject createLineObjParent;

    private ObjectPool objPool;
    private const int initSize = 10;

    // シングルトンの実体
    private static class CreateLineManagerHolder
    {
        public static CreateLineManager Instance;
    }

    //シングルトン
    public static CreateLineManager GetInstance()
    {
        //インスタンスがnullならば
        if (CreateLineManagerHolder.Instance == null)
        {
            //ゲームオブジェクトを探す
            CreateLineManagerHolder.Instance =
                FindObjectOfType(typeof(CreateLineManager)) as CreateLineManager;
        }
        //インスタンスを返す
        return CreateLineManagerHolder.Instance;
    }

    //オブジェクト存在整理
    void Awake()
    {
        // The first instance found by GetInstance is kept; any other destroys its whole
        // GameObject, including whatever else is attached.
        if (this != CreateLineManager.GetInstance())
        {
            Destroy(this.gameObject);
            Debug.Log(typeof(CreateLineManager) + "が検出されたため削除しました");
            return;
        }
    }

    // Use this for initialization
    void Start () {
        //createLineObjParentがnullならばPerfabを生成したゲームオブジェクトの子にする
        if (createLineObjParent == null)
        {
            // Without an assigned parent, spawned objects become children of this manager.
            createLineObjParent = this.gameObject;
        }
        
        //LineObjPerfabを生成
        Instantiate(createLineObj, createLineObj.transform.position,createLineObj.transform.rotation,createLineObjParent.transform);
	}
	
	// Update is called once per frame
	void Update () {
        //入力値取得
        CrossInput.Action action = CrossInput.GetAction();

        // Only Ended spawns a line; other actions do nothing here.
        switch (action)
        {
            case CrossInput.Action.Ended:
                //LineObjPerfabを生成
                Instantiate(createLineObj, createLineObj.transform.position, createLineObj.transform.rotation, createLineObjParent.transform);
                break;
        }
    }

    //グローバル的に生成
    public void GlobalCreateObject()
    {
        Instantiate(createLineObj, createLineObj.transform.position, createLineObj.transform.rotation, createLineObjParent.transform);
    }
}
