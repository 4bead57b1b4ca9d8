// Stand-in for the studio's app helper (ads, in-app billing, analytics, sign-in and ranking services).
// None of those services runs here: calls are printed, ads count as watched, the store answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class TORREREN_AppHelper
{
    public enum PurchaseResult { Purchased, Failed, NotInitialized }

    private static TORREREN_AppHelper instance;
    public static TORREREN_AppHelper Instance { get { if (instance == null) instance = new TORREREN_AppHelper(); return instance; } }

    public bool isVideoAdsAble = true;
    public bool isViewInterAdsAble = true;
    public bool isLoadedMoreGame = true;
    public bool isLoginGPGS_AGC = false;

    private Action<PurchaseResult, Product> purchaseCallback;

    private static void Print(string text) { Engine.Log("[helper] " + text); }

    public void FB_LogEvent(string name) { Print("FB " + name); }
    public void FB_LogEvent(string name, string param, int value) { Print("FB " + name + " " + param + "=" + value); }
    public void FB_LogEvent(string name, string param, float value) { Print("FB " + name + " " + param + "=" + value); }
    public void FB_LogEvent(string name, string param, string value) { Print("FB " + name + " " + param + "=" + value); }
    public void FA_LogEvent(string name) { Print("FA " + name); }
    public void FA_LogEvent(string name, string param, int value) { Print("FA " + name + " " + param + "=" + value); }
    public void FA_LogEvent(string name, string param, float value) { Print("FA " + name + " " + param + "=" + value); }
    public void FA_LogEvent(string name, string param, string value) { Print("FA " + name + " " + param + "=" + value); }

    // 스토어: 결제된 상품 없음 (미완료 구매도 없음)
    public void IAP_Init(Dictionary<string, bool> products, Action<PurchaseResult, Product> callback)
    {
        Print("store init, " + products.Count + " products");
        purchaseCallback = callback;
    }

    public void IAP_FinishPurchase(string id) { Print("store finish " + id); }

    public void IAP_RestorePurchase(Action<PurchaseResult, Product> callback)
    {
        Print("store restore: nothing paid");
        callback(PurchaseResult.Failed, null);
    }

    // Only a test calls this: it hands a paid product to the callback given at IAP_Init.
    public void DeliverPaidProductForTest(Product product)
    {
        purchaseCallback(PurchaseResult.Purchased, product);
    }

    public void ShowRewardedAds(Action<bool> callback)
    {
        Print("rewarded ad shown");
        callback(true);
    }

    public void ShowInterAds() { Print("interstitial ad shown"); }
    public void SetVisibleBannerAds(bool visible) { Print("banner " + (visible ? "shown" : "hidden")); }
    public void ShowPopup_MoreGame() { Print("more-game popup"); }

    public void GPGS_AGC_UnlockAchievement(string id, float percent) { Print("achievement " + id + " " + percent); }
    public void GPGS_AGC_SendLeaderboardScore(int score, string id) { Print("leaderboard " + id + " " + score); }

    public void Rank_BestUpdate(int score, Action<bool, string> callback)
    {
        Print("ranking best " + score);
        callback(true, score.ToString());
    }
}
