/*
 * Start-screen and level-select scenarios. They cover the purchase buttons and offline handling,
 * buttons that open screens and popups, the promotion banner, tile states from saved progress or
 * the all-levels purchase, track image sizing and the special-level prize popup. Ownership is
 * forced with SetOwnedForTest, and the offline state with LOOPER_OFFLINE, set only around the one
 * press that needs it.
 */
using System;
using System.Linq;
using Core.XP;
using Evrario.Market;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartScreenTests : GameTest
{
	[Fact]
	public void PurchaseButtonsStayUntilOwnedAndNeedTheNetwork()
	{
		Press("StartScreen", "OnRemoveAdsPressed");
		Press("StartScreen", "OnAllLevelsPressed");
		Assert.Contains("app store: no_ads not paid", Output);
		Assert.Contains("app store: all_levels not paid", Output);
		// Unpaid purchases leave both buttons visible.
		Assert.True(Shows("NoAds") && Shows("AllLevels"));
		Environment.SetEnvironmentVariable("LOOPER_OFFLINE", "1");
		Press("StartScreen", "OnRemoveAdsPressed");
		Environment.SetEnvironmentVariable("LOOPER_OFFLINE", null);
		// Offline, the remove-ads press shows the no-connection popup.
		Assert.True(Shows("PopUpNoConnection"));
		// Splitting on the marker gives one extra part per occurrence, so after skipping the first
		// part one must remain: no_ads_pressed appears exactly once across the two presses.
		Assert.Single(Output.Split("no_ads_pressed").Skip(1));
		Press("StartScreen", "OnSettingsPressed");
		// Ownership is set while settings is open; once the popup closes, NoAds is gone.
		ProductManager.Instance.SetOwnedForTest("no_ads");
		Press("PopUpSettings", "Close", 0);
		Assert.False(Shows("NoAds"));
	}

	[Fact]
	public void StartButtonsOpenTheirScreensAndPopups()
	{
		Press("StartScreen", "OnRateUsPressed");
		Assert.True(Shows("RateUsPopup"));
		Press("StartScreen", "OnCustomisePressed");
		Press("CustomisationScreen", "OnBackPressed");
		Press("StartScreen", "OnPlayPressed");
		Assert.Equal("LevelSelectScreen", Screen);
		// Coming back from customisation and then opening play leaves a single screen on the
		// stack.
		Assert.Equal(1, ScreenManager.Instance.GetScreenStackCount());
	}

	[Fact]
	public void TheFeaturePromotionHidesTheTitleAndRingsFollowTheCanvas()
	{
		Assert.Equal("Try our other game", Text("CrossPromotion"));
		Assert.False(Shows("Title"));
		// Every particle system in the canvas must have a shape radius of 200.
		Assert.All(m_canvas.GetComponentsInChildren<ParticleSystem>(), p => Assert.Equal(200, p.shape.radius));
	}

	[Fact]
	public void TilesShowTheSavedStatesAndOnlyPlayableOnesOpen()
	{
		LevelManager.Instance.CompletedLevel(0);
		Press("StartScreen", "OnPlayPressed");
		// With level 0 done, level 1 is unlocked, the special tile at index 2 is locked, and every
		// later tile stays locked.
		Assert.Equal(new[] { "Complete", "Unlocked", "SpecialLocked", "Locked", "Locked", "Locked", "Locked" }, Enumerable.Range(0, 7).Select(i => Text("Level" + i)));
		// The special tile's Number label reads 1 even though its tile index is 2.
		Assert.Equal("1", Find("Level2").GetComponentsInChildren<Text>().Last(t => t.gameObject.name == "Number").text);
		// Pressing a locked tile keeps the level-select screen.
		Press("Level3", "OnPressed");
		Assert.Equal("LevelSelectScreen", Screen);
		Press("Level1", "OnPressed");
		Assert.Equal("Level 2", Text("LevelNumber"));
	}

	[Fact]
	public void AllLevelsBoughtShowsEveryTileNotCompletedUnlocked()
	{
		ProductManager.Instance.SetOwnedForTest("all_levels");
		LevelManager.Instance.CompletedLevel(0);
		Press("StartScreen", "OnPlayPressed");
		// With all levels owned, the tiles that are not completed show as unlocked, and the
		// special tile as SpecialUnlocked.
		Assert.Equal(new[] { "Complete", "Unlocked", "SpecialUnlocked", "Unlocked" }, Enumerable.Range(0, 4).Select(i => Text("Level" + i)));
	}

	[Fact]
	public void ABundledTrackImageIsScaledToFitItsBox()
	{
		Press("StartScreen", "OnPlayPressed");
		RawImage image = Find("Level0").GetComponentsInChildren<RawImage>()[0];
		// The 200-pixel-wide texture ends up in a 100 by 50 box, so it is drawn at half size;
		// Level1 has no texture at all.
		Assert.Equal(200, image.texture.width);
		Vector2 size = ((RectTransform)image.transform).sizeDelta;
		Assert.Equal(new[] { 100f, 50f }, new[] { size.x, size.y });
		Assert.Null(Find("Level1").GetComponentsInChildren<RawImage>()[0].texture);
	}

	[Fact]
	public void TheSpecialTileOffersItsPrizeAndUnlocksOnce()
	{
		LooperSaveManager.SetSpecialLevelAvailableLocked(2);
		Press("StartScreen", "OnPlayPressed");
		Assert.Equal("SpecialLockedAvailable", Text("Level2"));
		Assert.Equal("Win a rare prize", Text("Prize"));
		// Pressing the tile twice still leaves a single popup.
		Press("Level2", "OnPressed");
		Press("Level2", "OnPressed");
		Assert.Single(m_canvas.GetComponentsInChildren<UI.Popups.SpecialLevelPopUp>());
		Assert.Equal("World 1 special level", Text("PopUpSpecialLevel"));
		// Closing the popup with 0 opens the level shown as Level 3 and saves the special level as
		// unlocked.
		Press("PopUpSpecialLevel", "Close", 0);
		Assert.Equal("Level 3", Text("LevelNumber"));
		Assert.Equal(BucketProgress.LevelState.UNLOCKED, LooperSaveManager.GetSpecialLevelState(2));

		// After two draws with rarities 2 and 3, the prize label on level select changes from the
		// rare text to the plain one.
		XPManager.Instance.GetItemBasedOnRarity(new[] { 2, 3 });
		XPManager.Instance.GetItemBasedOnRarity(new[] { 2, 3 });
		Press("GameScreen", "Pause_OnHomePressed");
		Assert.Equal("Win a prize", Text("Prize"));
		// Two more draws with null, followed by the level-select unlock of the special level,
		// remove the Prize label entirely.
		XPManager.Instance.GetItemBasedOnRarity(null);
		XPManager.Instance.GetItemBasedOnRarity(null);
		ScreenManager.Instance.GetCurrentScreen().GetComponent<LevelSelectScreenLooper>().SpecialLevelUnlock(2);
		Assert.False(Shows("Prize"));
	}
}
