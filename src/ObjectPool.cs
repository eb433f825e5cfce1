/*
 * Keeps a list of copies of one prefab under a parent, and InitPool must run first to set the
 * prefab and parent and create initSize inactive copies. GetObject activates the first inactive
 * copy, resetting its LineRecycle.OnRecycle, so reused copies need that component. When every copy
 * is active it creates another one, so the pool has no size cap.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    GameObject obj;
    GameObject newObj;
    GameObject parent;

    List<GameObject> objList = new List<GameObject>();

    public void InitPool(GameObject obj, int initSize, GameObject parent)
    {
        this.parent = parent;
        this.obj = obj;
        for (int i = 0; i < initSize; i++)
        {
            CreateObject();
        }
    }

    void CreateObject()
    {
        newObj = Instantiate(obj, parent.transform);
        // Appends the list size plus one to the clone's name, so the third copy's name ends in 3.
        newObj.name = newObj.name + (objList.Count + 1);
        newObj.SetActive(false);
        objList.Add(newObj);
    }

    public GameObject GetObject()
    {
        for (int i = 0; i < objList.Count; i++)
        {
            if (!objList[i].activeSelf)
            {
                objList[i].GetComponent<LineRecycle>().OnRecycle = false;
                objList[i].SetActive(true);
                Debug.Log(objList[i]);
                return objList[i];
            }
        }
        CreateObject();
        newObj.SetActive(true);
        Debug.Log(newObj);
        return newObj;
    }
}
