/*
 * Shows a Unity Ads advertisement only when Advertisement.IsReady reports one, with
 * HandleShowResult as the result callback; otherwise ShowAds does nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using System;

public static class UnityAdsCustom
{
    static Action<ShowResult> action = null;

    /// <summary>
    /// シンプルな広告配信コード
    /// </summary>
    public static void ShowAds()
    {
        // SHOWボタンを押すかOnStart/OnEndを受け取ったタイミングで取る
        if (Advertisement.IsReady())
        {
            // 成否で遷移するケースと成功時のみ実行するケースがあるのでクロージャに更新
            var options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };
            Advertisement.Show(options);
        }
    }

    private static void HandleShowResult(ShowResult result)
    {
        // Each result, whether finished, skipped or failed, just breaks, so the outcome is
        // received and no action follows.
        switch (result)
        {
            case ShowResult.Finished: break;
            case ShowResult.Skipped: break;
            case ShowResult.Failed: break;
        }
    }
}
