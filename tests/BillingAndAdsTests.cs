/*
 * Drives the game through host commands and checks how coin packs from the store, full-screen ads,
 * the banner and the offer-wall plugin change the player's coins, the save and the labels.
 * Purchases are fed in with GoogleIAB.Report, and the plugin calls the game made are read back
 * from the recorded Calls and Owned lists. Ad results come from the ad plugin's static counters.
 * Each test starts from Game.Fresh, or from Game.Reset when something must be in place before
 * Game.Start runs, such as purchases already owned or the platform.
 */
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using Prime31;
using UnityEngine;
using Xunit;
using State = Prime31.GooglePurchase.GooglePurchaseState;

public class BillingAndAdsTests
{
	[Fact]
	public void ACoinPackIsCreditedOnlyWhenTheStoreReportsItsPurchase()
	{
		Game.Fresh();
		// With no coins, unlocking track 2 opens the coin shop, and its third coin button asks the
		// store for coins_pack_3. A frame later nothing is credited, because coins come only from
		// a reported purchase.
		Game.Run("send MainMenu OnPlayButtonClick", "center NormalGrid 02_level_item", "send MainMenu OnUnlockSelectedMap", "send MainMenu OnClick_CoinshopCoin03");
		Assert.Contains("purchaseProduct coins_pack_3", GoogleIAB.Calls);
		Game.Frames(1);
		Assert.Equal(0, Game.Global.PlayerCoins);

		// The report credits the pack's 6000 coins at once and writes them and the paid flag to
		// the save. It then asks the store to consume the pack. The label groups the thousands
		// with a comma.
		GoogleIAB.Report(new GooglePurchase { productId = "coins_pack_3", orderId = "order-3" });
		Assert.Equal(6000, Game.Global.PlayerCoins);
		Assert.Equal("6,000", Game.Text("CoinShopPanel/CoinsLabel"));
		GameData saved = Game.Saved();
		Assert.Equal(6000, saved.PlayerCoins);
		Assert.True(saved.IsPlayerPayedAtOnce);
		Assert.Contains("consumeProduct coins_pack_3", GoogleIAB.Calls);
		Game.Frames(1);
		Assert.Empty(GoogleIAB.Owned);

		// A cancelled report changes nothing, while a refund of coins_pack_3 takes its 6000 back,
		// here down to 0.
		GoogleIAB.Report(new GooglePurchase { productId = "coins_pack_1", purchaseState = State.Cancelled });
		Assert.Equal(6000, Game.Global.PlayerCoins);
		GoogleIAB.Report(new GooglePurchase { productId = "coins_pack_3", purchaseState = State.Refunded });
		Assert.Equal(0, Game.Global.PlayerCoins);
		Assert.Equal("0", Game.Text("CoinShopPanel/CoinsLabel"));
	}

	[Fact]
	public void APurchaseOfAnUnknownPackCreditsNothingAndIsNotConsumed()
	{
		Game.Fresh();
		// A product id outside the six coin packs is neither credited nor consumed.
		GoogleIAB.Report(new GooglePurchase { productId = "other_game_pack" });
		Assert.Equal(0, Game.Global.PlayerCoins);
		Assert.DoesNotContain("consumeProduct other_game_pack", GoogleIAB.Calls);
	}

	[Fact]
	public void TheInventoryReplaysPurchasesUnderADayOldAndConsumesOlderOnes()
	{
		// Reset without Start, so the owned purchases are already there when the inventory is
		// queried at start. Only the hour-old pack_1 is credited, 1000 coins. The two-day-old
		// pack_2 and the cancelled pack_5 are consumed without credit.
		Game.Reset();
		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		GoogleIAB.Owned.Add(new GooglePurchase { productId = "coins_pack_1", purchaseTime = now - 3600 * 1000L });
		GoogleIAB.Owned.Add(new GooglePurchase { productId = "coins_pack_2", purchaseTime = now - 2 * 86400 * 1000L });
		GoogleIAB.Owned.Add(new GooglePurchase { productId = "coins_pack_5", purchaseTime = now, purchaseState = State.Cancelled });
		Game.Start();
		Assert.Equal(1000, Game.Global.PlayerCoins);
		Assert.Contains("consumeProduct coins_pack_1", GoogleIAB.Calls);
		Assert.Contains("consumeProduct coins_pack_2", GoogleIAB.Calls);
		Assert.Contains("consumeProduct coins_pack_5", GoogleIAB.Calls);
		Assert.Empty(GoogleIAB.Owned);
	}

	[Fact]
	public void AnInterstitialShowsOnAChangeOfStateOnceTheMinimumTimeHasPassed()
	{
		Game.Fresh();
		// Right after start no interstitial shows. After "frames 30 1" the next change of state
		// shows one, and the change straight after it does not.
		Game.Run("send MainMenu OnOptionsButtonClick");
		Assert.Equal(0, AdTapsy.interstitialsShown);
		Game.Run("frames 30 1", "send MainMenu OnBackButtonCLick");
		Assert.Equal(1, AdTapsy.interstitialsShown);
		Game.Run("send MainMenu OnCreditsButtonClick");
		Assert.Equal(1, AdTapsy.interstitialsShown);
		// Escape leaves no ad open, and 31 more frames later a rewarded video can be shown.
		Game.Run("key Escape");
		Assert.False(AdTapsy.adOpen);
		Game.Run("frames 31 1");
		Game.Global.ShowRewardedVideo();
		Assert.Equal(1, AdTapsy.rewardedVideosShown);
	}

	[Fact]
	public void NoInterstitialShowsWhileBlockedNorAfterPaying()
	{
		Game.Fresh();
		Game.Run("frames 31 1");
		// Blocking stops the interstitial on the options change. Once any pack is reported the
		// player counts as paying, so neither the next change of state nor a rewarded video shows
		// an ad.
		Game.Global.BlockIntersitial(true);
		Game.Run("send MainMenu OnOptionsButtonClick");
		Game.Global.BlockIntersitial(false);
		GoogleIAB.Report(new GooglePurchase { productId = "coins_pack_1" });
		Game.Run("send MainMenu OnBackButtonCLick");
		Game.Global.ShowRewardedVideo();
		Assert.Equal(0, AdTapsy.interstitialsShown + AdTapsy.rewardedVideosShown);
	}

	[Fact]
	public void TheBannerShowsOnItsTimerAndCanBeDisabled()
	{
		Game.Fresh();
		AdMobBanner banner = Game.Get<AdMobBanner>("AdMob");
		iADBehaviour ads = Game.Get<iADBehaviour>("iADBehaviour");
		// The banner shows from start. Disabled, it stays hidden through 100 frames; enabled
		// again, it shows after one frame.
		Assert.True(banner.IsBannerShown);
		ads.DisableBanner();
		Game.Run("frames 100 1");
		Assert.False(banner.IsBannerShown);
		ads.EnableBanner();
		Game.Frames(1);
		Assert.True(banner.IsBannerShown);
		// Hidden by hand, it comes back on its timer: still hidden after 59 frames, shown on the
		// 60th.
		banner.IsBannerShown = false;
		Game.Run("frames 59 1");
		Assert.False(banner.IsBannerShown);
		Game.Run("frames 1 1");
		Assert.True(banner.IsBannerShown);
	}

	[Fact]
	public void TapjoyIsSetUpAtStartCreditsEarnedCoinsAndShowsALoadedAd()
	{
		Game.Fresh();
		// On the default Linux platform the plugin gets the behaviour's object name as callback
		// target and logging on, but no connect request.
		Assert.Equal("TapJoyBehaviour", TapjoyPlugin.callbackHandler);
		Assert.Contains("EnableLogging True", TapjoyPlugin.Calls);
		Assert.DoesNotContain(TapjoyPlugin.Calls, c => c.StartsWith("RequestTapjoyConnect"));
		// Earned currency is added to the coins and shown on the main menu label.
		Game.Run("send TapJoyBehaviour CurrencyEarned 25");
		Assert.Equal(25, Game.Global.PlayerCoins);
		Assert.Equal("25", Game.Text("MainMenuPanel/CoinsLabel"));
		// After these two callbacks the plugin has been asked both to show the full-screen ad and
		// to get the points.
		Game.Run("send TapJoyBehaviour FullScreenAdLoaded ok", "send TapJoyBehaviour TapjoyConnectSuccess ok");
		Assert.Contains("ShowFullScreenAd", TapjoyPlugin.Calls);
		Assert.Contains("GetTapPoints", TapjoyPlugin.Calls);
	}

	[Fact]
	public void TapjoyCreditsOnlyWholeNumbersAndConnectsOnAndroid()
	{
		Game.Reset();
		// The platform is set between Reset and Start so that start-up sees Android. The connect
		// request then carries the id and key from the message file.
		Application.platform = RuntimePlatform.Android;
		Game.Start();
		Assert.Contains("RequestTapjoyConnect TAPJOY-APP-ID TAPJOY-SECRET-KEY", TapjoyPlugin.Calls);
		// An amount with trailing text, a fraction and a value beyond the range of an int are each
		// refused, leaving 0 coins.
		Game.Run("send TapJoyBehaviour CurrencyEarned 25 coins", "send TapJoyBehaviour CurrencyEarned 2.5", "send TapJoyBehaviour CurrencyEarned 99999999999");
		Assert.Equal(0, Game.Global.PlayerCoins);
	}

	[Fact]
	public void StoreKitHandlerReportsEachPurchaseResultAndRefusesASecondPendingOne()
	{
		Game.Reset();
		// The handler is built directly and enabled by hand, outside any scene. Its events are
		// collected as strings in the order they fire.
		StoreKitHandler handler = new StoreKitHandler();
		List<string> results = new List<string>();
		handler.OnInAppProductPurchase += (id, receipt, succeeded) => results.Add(id + " " + succeeded);
		handler.OnInAppProductCancelled += id => results.Add("cancelled " + id);
		handler.OnInAppProductError += id => results.Add("error " + id);
		handler.OnEnable();

		// A second purchase while one is pending is refused at once as failed, and only the first
		// reaches the store.
		handler.PurchaseProduct("pack");
		handler.PurchaseProduct("other");
		Assert.Equal("pack", IABAndroid.lastPurchase);
		Assert.Equal(new[] { "other False" }, results);
		// With no answer from the store by the next frame, the pending purchase is reported failed
		// and then as an error.
		Game.Frames(1);
		Assert.Equal(new[] { "other False", "pack False", "error pack" }, results);

		results.Clear();
		// A reported purchase succeeds. A cancelled one is reported first as failed and then as
		// cancelled, in that order.
		handler.PurchaseProduct("pack");
		IABAndroid.ReportPurchase("pack");
		handler.PurchaseProduct("pack");
		IABAndroid.ReportCancel("pack");
		Assert.Equal(new[] { "pack True", "pack False", "cancelled pack" }, results);
		handler.OnDisable();
	}
}
