using System.Linq;
using UnityEngine;
using Xunit;

public class matchTests : playing {
	static game g => Script<game>("Main Camera");
	static cardBehaviour At(string place) => player.Card(place).GetComponent<cardBehaviour>();
	static bool Empty(string slot) => Script<boardPosition>(slot).empty;

	// A card dealt as game.SetCards deals one, moved onto a slot as the game's plays move them, and ready as after a turn.
	static cardBehaviour Put(int index, string slot, bool enemy = false) {
		GameObject card = Object.Instantiate(g.card, g.deck.transform.position, Quaternion.identity);
		var c = card.GetComponent<cardBehaviour>();
		c.value = jb.defaultDeckValue[index];
		c.suit = jb.defaultDeckSuit[index];
		c.special = jb.defaultDeckSpecial[index];
		c.player = !enemy;
		c.enemy = enemy;
		card.SetActive(true);
		c.CallNewSlot(Find(slot), 0f, false, "");
		player.Frames(player.frameTime);
		c.Ready();
		if (c.overwatch) (enemy ? g.overwatchEnemy : g.overwatchPlayer).Add(card);
		return c;
	}

	// Lasers 5 (index 3) only, against mission 1's enemy deck of 2s, 3s and 4s.
	static void Campaign() {
		SavedDeck(Enumerable.Repeat(3, 10).ToArray());
		player.Start();
		Run("PlayCampaign 1");
	}

	[Fact]
	public void Play_deals_three_cards_a_side_and_shows_the_decks() {
		player.Start();
		Run("Play");
		Assert.All(new[] { "hand0", "hand1", "hand2", "enemyHand0", "enemyHand1", "enemyHand2" }, h => player.Card(h));
		Assert.Equal("37", Text("playerDeckText"));
		Assert.Equal("23", Text("enemyDeckText"));
		Assert.True(g.playerTurn);
	}

	static int EnemyDeckValue(string button, int n) {
		UnityEngine.Random.InitState(5);
		player.Start();
		player.Press(button, n);
		player.Frames(0.8f);
		return g.enemyDeckRoll.Sum(c => jb.defaultDeckValue[c]);
	}

	[Fact]
	public void The_chosen_difficulty_draws_the_enemy_deck() {
		player.Start();
		Run("openDiff");
		Assert.True(Shown("diffPop"));
		Run("closeDiff");
		Assert.False(Shown("diffPop"));
		int solid = EnemyDeckValue("Play", 0);
		Assert.True(EnemyDeckValue("PlayDiff", 0) < solid);
		Assert.True(EnemyDeckValue("PlayDiff", 2) > solid);
	}

	[Fact]
	public void PlayCampaign_deals_the_missions_enemy_deck() {
		Campaign();
		Assert.Equal("9", Text("enemyDeckText"));
		Assert.All(new[] { "enemyHand0", "enemyHand1", "enemyHand2" }, h => Assert.InRange(At(h).value, 2, 4));
	}

	[Fact]
	public void PlayTutorial_deals_its_decks_and_steps_its_pop_ups_with_no_enemy_moves() {
		player.Start();
		Run("PlayTutorial");
		Assert.Equal("9", Text("playerDeckText"));
		Assert.Equal("3", Text("enemyDeckText"));
		Assert.True(Shown("tutorialPop0"));
		Run("EndTurn", "EndTurn");
		Assert.False(Shown("tutorialPop1"));
		Assert.True(Shown("tutorialPop2"));
		for (int y = 1; y < 5; y++) Assert.All(Enumerable.Range(0, 5), x => Assert.False(Script<boardPosition>(x + "," + y).enemyCard));
		Assert.Contains(Enumerable.Range(0, 5), x => Script<boardPosition>(x + ",0").enemyCard);
	}

	[Fact]
	public void PlayDaily_loads_a_game() {
		player.Start();
		Run("PlayDaily");
		Assert.NotNull(player.Card("hand0"));
	}

	[Fact]
	public void A_card_from_hand_goes_onto_an_empty_home_slot_and_counts_in_its_lane() {
		Campaign();
		Run("hand1 Hover");
		Assert.Equal(1.16f, Find("hand1").transform.localScale.x);
		Run("hand1 UnHover", "drag hand0 2,4");
		Assert.Equal(1f, Find("hand1").transform.localScale.x);
		Assert.True(At("2,4").player);
		Assert.True(g.playerHandEmpty[0]);
		Assert.Equal("5", Text("ColTextPlayer2"));
		Run("drag hand1 2,3");
		Assert.True(Empty("2,3"));
		Assert.NotNull(player.Card("hand1"));
	}
}
