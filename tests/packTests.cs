/*
 * Checks the card pack scene reached through PlayCardPacks: buying packs with coins, opening them
 * into the saved collection, and the value range of each rolled card. State is set in PlayerPrefs
 * before player.Start. The openPack script is read from the Canvas object.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class packTests : playing {
	static openPack pack => Script<openPack>("Canvas");

	[Fact]
	public void PlayCardPacks_shows_the_buy_button_without_packs_and_the_tin_with_them() {
		PlayerPrefs.SetInt("Currency", 120);
		player.Start();
		Run("PlayCardPacks");
		Assert.Equal("120", Text("currencyText"));
		Assert.True(Shown("buttonBuyPacks"));
		Assert.False(Shown("cardTin"));
		Run("AddPacks", "PlayBack", "PlayCardPacks");
		Assert.True(Shown("cardTin"));
		Assert.True(Shown("buttonOpenPacks"));
		Assert.False(Shown("buttonBuyPacks"));
	}

	[Fact]
	public void BuyPacks_takes_200_coins_for_a_pack_and_else_says_poor() {
		PlayerPrefs.SetInt("Currency", 250);
		player.Start();
		Run("PlayCardPacks", "BuyPacks");
		// 250 minus 200 leaves 50; the second buy lacks 200, so the poor pop-up shows and the pack
		// count stays at 1.
		Assert.Equal("50", Text("currencyText"));
		Assert.Equal(50, PlayerPrefs.GetInt("Currency"));
		Assert.Equal(1, PlayerPrefs.GetInt("CardPacksOwned"));
		Assert.True(Shown("cardTin"));
		Run("BuyPacks");
		Assert.True(Shown("popUpPoor"));
		Assert.Equal(1, PlayerPrefs.GetInt("CardPacksOwned"));
		Run("ClosePoorPopUp");
		Assert.False(Shown("popUpPoor"));
	}

	[Fact]
	public void OpenPack_adds_six_cards_to_the_saved_collection() {
		PlayerPrefs.SetInt("CardPacksOwned", 2);
		player.Start();
		Run("PlayCardPacks", "OpenPack");
		// The 40 starting cards plus six from the pack make 46.
		Assert.Equal(46, jb.playerDeckCollection.Sum());
		Assert.Equal(1, PlayerPrefs.GetInt("CardPacksOwned"));
		Assert.All(pack.newCards, c => Assert.True(c.cardBack.gameObject.activeSelf));
		Assert.All(pack.newCards, c => Assert.Contains(c.valueText.text, jb.defaultDeck));
		Run("OpenAll");
		Assert.All(pack.newCards, c => Assert.False(c.cardBack.gameObject.activeSelf));
		Assert.True(Shown("buttonNext"));
		Run("PlayBack");
		Assert.NotNull(Script<mainMenu>("Canvas"));
		// Still 46 after leaving the scene, so opening the pack saved the collection.
		Assert.Equal(46, jb.playerDeckCollection.Sum());
	}

	[Fact]
	public void AddCoins_and_AddPacks_are_saved() {
		player.Start();
		Run("PlayCardPacks", "AddCoins", "AddPacks");
		Assert.Equal("200", Text("currencyText"));
		Assert.Equal(200, PlayerPrefs.GetInt("Currency"));
		Assert.Equal(1, PlayerPrefs.GetInt("CardPacksOwned"));
	}

	// Tiers 0..3 give 2-4, 5-7, 8-10 and J-K, tier 4 an ace, each shown in its rarity's colour.
	[Fact]
	public void Each_rolled_card_has_the_value_of_its_rarity_tier() {
		PlayerPrefs.SetInt("CardPacksOwned", 20);
		player.Start();
		Run("PlayCardPacks");
		for (int p = 0; p < 20; p++) {
			Run("OpenPack");
			foreach (cardSetUp c in pack.newCards) {
				int tier = pack.rarityColor.IndexOf(c.rarityColor.color);
				int value = jb.defaultDeck.IndexOf(c.valueText.text) + 2;
				// Outside tier 4, the value is rounded down to its tier's first value. A 6 gives 6
				// − (4 % 3) = 5, which is 2 + 1 × 3 for tier 1.
				Assert.Equal(tier == 4 ? 14 : 2 + tier * 3, tier == 4 ? value : value - (value - 2) % 3);
			}
		}
		// 20 packs of six cards make 120, each counted once in cardWins.
		Assert.Equal(120, pack.cardWins.Sum());
		Assert.True(pack.cardWins[2] > 0);
	}
}
