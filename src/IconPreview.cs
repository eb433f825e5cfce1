/*
 * Once, on wake, adds one child per sprite in icons, named icon0, icon1 and so on, each with a
 * RectTransform and an Image showing that sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイコンを小さく表示させるためのクラス
/// </summary>
public class IconPreview : MonoBehaviour
{
    // ----------

    public Sprite[] icons;
    /// <summary>生成オブジェクト用キャッシュ</summary>
    GameObject icon;

    // ----------

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // With an empty array nothing is made; the icon field keeps only the last child created.
        for (int i = 0; i < icons.Length; i++)
        {
            // 名前付け
            icon = new GameObject("icon" + i);

            // 親指定
            icon.transform.SetParent(this.gameObject.transform);

            // 必要なもの追加
            icon.AddComponent<RectTransform>();
            icon.AddComponent<Image>();

            // アイコン指定
            icon.GetComponent<Image>().sprite = icons[i];
        }
    }

    void Update()
    {

    }
}
