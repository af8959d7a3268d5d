/*
 * Checks the main menu scene: what player.Start shows on a first run and on a run with PlayerPrefs
 * already set, and what the menu's buttons open, close, save and load. Buttons are pressed by
 * method name, so any active script with that method answers. The menu script is read from the
 * Canvas object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class menuTests : playing {
	static mainMenu menu => Script<mainMenu>("Canvas");

	[Fact]
	public void Start_fills_jb_from_the_data_files_and_shows_the_player() {
		player.Start();
		Assert.Equal(52, jb.defaultDeck.Count);
		// Index 9 is J, since index 0 is a 2.
		Assert.Equal("J", jb.defaultDeck[9]);
		Assert.Equal(14, jb.defaultDeckValue[51]);
		Assert.Equal(3, jb.defaultDeckSuit[39]);
		Assert.True(jb.defaultDeckSpecial[12]);
		Assert.Equal(100, jb.cardChance[0]);
		Assert.Equal(50, jb.currPerStar);
		Assert.Equal(40, jb.playerDeckCurrent.Sum());
		Assert.Equal("0", Text("currencyText"));
		Assert.Equal("1", Text("levelText"));
		Assert.Equal("v0" + Application.version, Text("version"));
		// 30 fps follows from player.frameTime of 1/30 second.
		Assert.Equal("30 fps", Text("fps"));
		Assert.True(Shown("ftuePop"));
		Assert.False(Shown("cardPacksNew"));
		Assert.All(menu.campButts[0].stars, s => Assert.NotEqual(menu.starSprite, s.sprite));
	}

	[Fact]
	public void A_second_run_shows_what_was_saved() {
		PlayerPrefs.SetInt("First Time", 1);
		PlayerPrefs.SetInt("Currency", 350);
		PlayerPrefs.SetInt("High Score", 12000);
		PlayerPrefs.SetInt("Level", 3);
		PlayerPrefs.SetInt("mission1Stars", 2);
		PlayerPrefs.SetInt("CardPacksOwned", 1);
		// The saved collection here sums to 3, and Start reads it back into
		// jb.playerDeckCollection.
		SavedDeck(3, 3, 40);
		player.Start();
		Assert.Equal(3, jb.playerDeckCollection.Sum());
		Assert.Equal("350", Text("currencyText"));
		Assert.Equal("12000", Text("scoreText"));
		Assert.Equal("3", Text("levelText"));
		Assert.False(Shown("ftuePop"));
		Assert.True(Shown("cardPacksNew"));
		Image[] stars = menu.campButts[0].stars;
		Assert.Equal(new[] { true, true, false }, stars.Take(3).Select(s => s.sprite == menu.starSprite));
	}

	[Fact]
	public void Rules_and_first_time_pop_ups_open_and_close() {
		player.Start();
		Run("OpenRules");
		Assert.True(Shown("rules"));
		Assert.False(Shown("ftuePop"));
		Run("CloseRules", "OpenFTUE");
		Assert.False(Shown("rules"));
		Assert.True(Shown("ftuePop"));
		Assert.False(Shown("title"));
		Run("CloseFTUE");
		Assert.False(Shown("ftuePop"));
		Assert.True(Shown("title"));
	}

	[Fact]
	public void Campaign_menu_opens_closes_and_its_list_does_not_move_when_dragged() {
		player.Start();
		// The drag passes 100 as the pointer's y delta, yet the missions stay at y 0, so this list
		// does not apply the drag.
		Run("OpenCampaign", "campaignList OnDrag 100");
		Assert.True(Shown("campaignPop"));
		Assert.False(Shown("menu"));
		Assert.Equal(0f, Script<RectTransform>("missions").anchoredPosition.y);
		Run("CloseCampaign");
		Assert.False(Shown("campaignPop"));
		Assert.True(Shown("menu"));
	}

	[Fact]
	public void DeletePlayerData_starts_again_as_a_first_run() {
		PlayerPrefs.SetInt("First Time", 1);
		PlayerPrefs.SetInt("Currency", 350);
		player.Start();
		// Besides clearing the save, the first-run pop-up shows again.
		Run("DeletePlayerData");
		Assert.Equal("0", Text("currencyText"));
		Assert.True(Shown("ftuePop"));
		Assert.Equal(0, PlayerPrefs.GetInt("Currency"));
	}

	[Fact]
	public void Exit_quits() {
		bool quit = false;
		System.Action quitting = () => quit = true;
		Application.quitting += quitting;
		player.Start();
		Run("Exit");
		Application.quitting -= quitting;
		Assert.True(quit);
	}

	[Fact]
	public void PlayDeckBuilder_fades_and_loads_the_deck_builder() {
		player.Start();
		// Press skips a command's wait, so the fade can be seen midway: past half at 0.3 seconds,
		// and by 0.8 seconds the scene load has emptied Engine.objects.
		player.Press("PlayDeckBuilder", 0);
		player.Frames(0.3f);
		Assert.True(menu.fadeColor > 0.5f);
		player.Frames(0.5f);
		Assert.Empty(Engine.objects);
	}
}
