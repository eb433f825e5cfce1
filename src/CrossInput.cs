using UnityEngine;

/// <summary>
/// タッチとマウスを一つの形で取得する。Unityはタッチを左ボタンのマウスに変えるので、スマホでもこれで動く
/// </summary>
public static class CrossInput
{
    /// <summary>入力の状態</summary>
    public enum Action
    {
        None,
        Began,
        Moved,
        Ended,
    }

    /// <summary>
    /// 押した瞬間はBegan、離した瞬間はEnded、押している間はMoved、それ以外はNone
    /// </summary>
    public static Action GetAction()
    {
        if (Input.GetMouseButtonDown(0))
        {
            return Action.Began;
        }
        if (Input.GetMouseButtonUp(0))
        {
            return Action.Ended;
        }
        if (Input.GetMouseButton(0))
        {
            return Action.Moved;
        }
        return Action.None;
    }

    /// <summary>
    /// 入力位置（スクリーン座標）
    /// </summary>
    public static Vector3 GetPosition()
    {
        return Input.mousePosition;
    }
}
