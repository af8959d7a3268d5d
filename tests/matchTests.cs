/*
 * Drives whole matches through player's commands and direct script calls, then checks the board,
 * scores and saved PlayerPrefs. Each test starts with player.Start, enters a match through a menu
 * method (Play, PlayCampaign, PlayTutorial, PlayDaily), and often builds the position with Put
 * instead of playing it out. Cards are found through the hand or slot object that parents them.
 * player.Card throws ArgumentException when a place holds no card, and several tests use that
 * throw to prove a hand was emptied. Indexes follow jb's deck lists, where index 0 is a 2 and each
 * next index is one higher within a suit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class matchTests : playing {
	/// <summary>
	/// The game script sits on the object named "Main Camera"; it is looked up on every use because
	/// a scene load clears every object.
	/// </summary>
	static game g => Script<game>("Main Camera");
	/// <summary>
	/// No null result: player.Card throws if the place holds no card.
	/// </summary>
	static cardBehaviour At(string place) => player.Card(place).GetComponent<cardBehaviour>();
	static bool Empty(string slot) => Script<boardPosition>(slot).empty;

	// A card dealt as game.SetCards deals one, moved onto a slot as the game's plays move them, and ready as after a turn.
	static cardBehaviour Put(int index, string slot, bool enemy = false) {
		// Spawned at the deck; index picks value, suit and special from the same position in jb's
		// three default deck lists.
		GameObject card = Object.Instantiate(g.card, g.deck.transform.position, Quaternion.identity);
		var c = card.GetComponent<cardBehaviour>();
		c.value = jb.defaultDeckValue[index];
		c.suit = jb.defaultDeckSuit[index];
		c.special = jb.defaultDeckSpecial[index];
		c.player = !enemy;
		c.enemy = enemy;
		// Engine only starts and updates scripts whose object is active in the hierarchy, so the
		// copy is switched on here.
		card.SetActive(true);
		c.CallNewSlot(Find(slot), 0f, false, "");
		// One frame lets Start run on the new card's scripts before Ready is called.
		player.Frames(player.frameTime);
		c.Ready();
		// Overwatch cards are added to their own side's list; the Overwatch test depends on these
		// entries.
		if (c.overwatch) (enemy ? g.overwatchEnemy : g.overwatchPlayer).Add(card);
		return c;
	}

	// Lasers 5 (index 3) only, against mission 1's enemy deck of 2s, 3s and 4s.
	static void Campaign() {
		SavedDeck(Enumerable.Repeat(3, 10).ToArray());
		player.Start();
		// As a command, the trailing number becomes the int argument passed to PlayCampaign.
		Run("PlayCampaign 1");
	}

	[Fact]
	public void Play_deals_three_cards_a_side_and_shows_the_decks() {
		player.Start();
		Run("Play");
		// Assert.All hands each place to player.Card, which throws on an empty hand, so all six
		// hands must hold a card.
		Assert.All(new[] { "hand0", "hand1", "hand2", "enemyHand0", "enemyHand1", "enemyHand2" }, h => player.Card(h));
		// The 40 cards of a first run's deck, less the three dealt, leave 37.
		Assert.Equal("37", Text("playerDeckText"));
		Assert.Equal("23", Text("enemyDeckText"));
		Assert.True(g.playerTurn);
	}

	static int EnemyDeckValue(string button, int n) {
		// The same seed before every start makes the rolls repeatable, so the totals differ only
		// by the button and its difficulty.
		UnityEngine.Random.InitState(5);
		player.Start();
		// Press skips the three-second wait of a typed command; 0.8 seconds of frames pass before
		// the roll is read.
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
		// PlayDiff with 1 rolls the same deck as Play, 0 a weaker one and 2 a stronger one.
		Assert.Equal(solid, EnemyDeckValue("PlayDiff", 1));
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
		// No enemy card on rows 1 to 4 shows the enemy made no move; its cards stay on row 0.
		for (int y = 1; y < 5; y++) Assert.All(Enumerable.Range(0, 5), x => Assert.False(Script<boardPosition>(x + "," + y).enemyCard));
		Assert.Contains(Enumerable.Range(0, 5), x => Script<boardPosition>(x + ",0").enemyCard);
	}

	[Fact]
	public void PlayDaily_loads_a_game() {
		player.Start();
		Run("PlayDaily");
		// player.Card throws if hand0 is empty, so reaching the assert already means a card was
		// dealt.
		Assert.NotNull(player.Card("hand0"));
	}

	[Fact]
	public void A_card_from_hand_goes_onto_an_empty_home_slot_and_counts_in_its_lane() {
		Campaign();
		Run("hand1 Hover");
		// Hover scales the hand card to 1.16, and UnHover puts it back to 1.
		Assert.Equal(1.16f, Find("hand1").transform.localScale.x);
		Run("hand1 UnHover", "drag hand0 2,4");
		Assert.Equal(1f, Find("hand1").transform.localScale.x);
		Assert.True(At("2,4").player);
		// Playing from hand0 marks entry 0 of playerHandEmpty.
		Assert.True(g.playerHandEmpty[0]);
		// Lane 2's player total is the Lasers 5 now at 2,4.
		Assert.Equal("5", Text("ColTextPlayer2"));
		// Row 3 is not a home slot, so the drop is refused: 2,3 stays empty and the card stays in
		// hand1.
		Run("drag hand1 2,3");
		Assert.True(Empty("2,3"));
		Assert.NotNull(player.Card("hand1"));
	}

	[Fact]
	public void A_ready_card_moves_within_its_speed_and_attacks_within_its_range() {
		Campaign();
		// Index 42's speed reaches one row but not two, so the move to 4,2 is refused and 4,3 is
		// accepted.
		cardBehaviour rail = Put(42, "4,4");
		Run("drag 4,4 4,2");
		Assert.Same(rail, At("4,4"));
		Run("drag 4,4 4,3");
		Assert.Same(rail, At("4,3"));
		// Moving spends the card's readiness for the turn.
		Assert.False(rail.ready);
		cardBehaviour lasers = Put(5, "2,3");
		// Index 40 is an enemy 3, so the whole 3 counts as damage and the attack kills it.
		Put(40, "2,2", true);
		Run("drag 2,3 2,2");
		// After the kill the attacker takes the emptied slot and its old slot empties.
		Assert.Same(lasers, At("2,2"));
		Assert.True(Empty("2,3"));
		Assert.Equal(3, g.scoreDamage);
		Assert.Equal(1, g.scoreKills);
		Assert.Equal("SCORE 1300", Text("scoreText"));
	}

	[Fact]
	public void Ion_cards_reinforce_from_hand_and_heal_from_the_board_up_to_10() {
		SavedDeck(Enumerable.Repeat(33, 10).ToArray());
		player.Start();
		Run("PlayCampaign 1");
		cardBehaviour hurt = Put(5, "2,3");
		// Attacked lowers the Lasers 7 first, so the Ion card from hand has room to heal it; the
		// result stops at 10.
		hurt.Attacked(5);
		Run("drag hand0 2,3");
		Assert.Equal(10, hurt.value);
		// The Ion card is spent: hand0 now throws as empty.
		Assert.Throws<System.ArgumentException>(() => player.Card("hand0"));
		Assert.Equal(1, g.scoreHealed);
		cardBehaviour medic = Put(36, "1,3");
		hurt = Put(5, "1,2");
		hurt.Attacked(4);
		Run("drag 1,3 1,2");
		Assert.Equal(9, hurt.value);
		// Healing from the board spends the healer's readiness.
		Assert.False(medic.ready);
	}

	[Fact]
	public void A_Plasma_special_bombards_any_enemy_card_from_hand() {
		SavedDeck(Enumerable.Repeat(22, 10).ToArray());
		player.Start();
		Run("PlayCampaign 1");
		cardBehaviour target = Put(46, "2,1", true);
		// The Plasma card is dropped from hand straight onto the enemy card at 2,1, far from any
		// home slot, and lowers it to 5.
		Run("drag hand0 2,1");
		Assert.Equal(5, target.value);
		Assert.Throws<System.ArgumentException>(() => player.Card("hand0"));
	}

	[Fact]
	public void Overwatch_fires_at_a_card_that_moves_into_its_lane_within_range() {
		Campaign();
		Put(50, "2,3");
		Put(2, "2,0", true);
		// On the enemy turn the card from 2,0 advances, and the overwatch card at 2,3 destroys it,
		// so 2,2 stays empty and one kill is scored.
		Run("EndTurn");
		Assert.True(Empty("2,2"));
		Assert.Equal(1, g.scoreKills);
		Put(50, "4,0", true);
		cardBehaviour mover = Put(8, "4,3");
		// The move still lands, and the enemy overwatch at 4,0 lowers the mover, index 8 (a 10),
		// to 2.
		Run("drag 4,3 4,2");
		Assert.Same(mover, At("4,2"));
		Assert.Equal(2, mover.value);
	}

	// Its card is dealt from hand onto the home row, the enemy plays its hand into its trench.
	[Fact]
	public void EndTurn_lets_the_enemy_attack_heal_move_and_play_then_readies_the_player() {
		Campaign();
		Run("drag hand0 2,4");
		cardBehaviour played = At("2,4");
		// Enemy setup: index 41 at 2,2 attacks the played card, index 0 advances from 0,0 to 0,2,
		// and index 36 at 4,1 heals the 6 at 3,1 up to 10.
		Put(41, "2,2", true);
		cardBehaviour mover = Put(0, "0,0", true);
		Put(36, "4,1", true);
		cardBehaviour hurt = Put(43, "3,1", true);
		Run("EndTurn");
		Assert.Equal(1, played.value);
		Assert.Equal(10, hurt.value);
		Assert.Same(mover, At("0,2"));
		// Below mission 1's 9 shows the enemy drew from its deck after playing its hand.
		Assert.True(g.enemyDeckCount < 9);
		Assert.Equal("TURN 1", Text("turnText"));
		Assert.True(played.ready);
		Assert.True(g.playerTurn);
		Assert.NotNull(player.Card("hand0"));
	}

	// A Lasers 7 put on the row before the trench in each lane given, then moved in.
	static void EnterTheEnemyTrench(params int[] lanes) {
		foreach (int x in lanes) {
			Put(5, x + ",1");
			// Each entry is its own drag, so the wait after each command lets the move finish
			// before the next card is put.
			Run("drag " + x + ",1 " + x + ",0");
		}
	}

	[Fact]
	public void Three_entries_into_the_enemy_trench_win_and_the_score_is_saved() {
		// 29000 XP plus the win's 20000 is 49000; reaching level 2 leaves 19000, so level 1 needed
		// 30000.
		PlayerPrefs.SetInt("XP", 29000);
		player.Start();
		Run("Play");
		EnterTheEnemyTrench(0, 1);
		// Two entries do not end the match; the third does.
		Assert.False(Shown("scoreScreen"));
		EnterTheEnemyTrench(3);
		Assert.True(Shown("scoreScreen"));
		Assert.Contains(Text("vicSub"), g.subText);
		// The total is shown as six zero-padded digits.
		Assert.Equal("020000", Text("textTotal"));
		Assert.Equal("NEW HIGH SCORE", Text("textNHS"));
		Assert.Equal(20000, PlayerPrefs.GetInt("High Score"));
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));
		Assert.Equal(19000, PlayerPrefs.GetInt("XP"));
		// The level-up also grants one card pack.
		Assert.Equal(1, PlayerPrefs.GetInt("CardPacksOwned"));
		Assert.True(Shown("newCardPack"));
		Run("Exit");
		Assert.True(Shown("menu"));
		// Exit from a Play match returns to the main menu, not the campaign list.
		Assert.False(Shown("campaignPop"));
	}

	// Level 2 needs 30000 * 2 + 3000 XP.
	[Fact]
	public void The_XP_for_a_level_grows_with_the_level() {
		PlayerPrefs.SetInt("Level", 2);
		PlayerPrefs.SetInt("XP", 42500);
		player.Start();
		Run("Play");
		EnterTheEnemyTrench(0, 1, 3);
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));
		// 42500 plus 20000 is 62500, under the 63000 that level 2 needs, so the level stays and no
		// pack is granted.
		Assert.Equal(62500, PlayerPrefs.GetInt("XP"));
		Assert.Equal(0, PlayerPrefs.GetInt("CardPacksOwned"));
	}

	// 11 turns leave 9 speed points; with a kill of a 3 the score is 10300: two of mission 1's stars.
	[Fact]
	public void Destroying_the_last_enemy_card_wins_the_mission_with_the_stars_its_score_reaches() {
		Campaign();
		// Setting these fields directly leaves one enemy card on turn 11, so this kill ends the
		// mission.
		g.turnNumber = 11;
		g.enemyCardCount = 1;
		Put(5, "2,3");
		Put(40, "2,2", true);
		// player.Drag is called directly so the score can be checked frame by frame while it
		// counts up, instead of after a command's wait.
		player.Drag(player.Card("2,3"), Find("2,2"));
		while (g.uiTotal < 5000) player.Frames(player.frameTime);
		player.Frames(player.frameTime);
		Assert.Same(g.starSprite, g.stars[0].sprite);
		Assert.NotSame(g.starSprite, g.stars[1].sprite);
		// An empty command only lets time pass, so the count finishes and the second star lights.
		Run("");
		Assert.Equal(new[] { true, true, false }, g.stars.Select(s => s.sprite == g.starSprite));
		Assert.Equal(10300, PlayerPrefs.GetInt("mission1Score"));
		Assert.Equal(2, PlayerPrefs.GetInt("mission1Stars"));
		// Two stars at jb.currPerStar's 50 each make 100 coins.
		Assert.Equal(100, PlayerPrefs.GetInt("Currency"));
		Run("Exit");
		mainMenu menu = Script<mainMenu>("Canvas");
		Assert.True(Shown("campaignPop"));
		// The first mission button in the menu reads the same two stars back from the save.
		Assert.Equal(new[] { true, true, false }, menu.campButts[0].stars.Take(3).Select(s => s.sprite == menu.starSprite));
	}

	[Fact]
	public void Three_enemy_entries_into_the_home_trench_lose() {
		Campaign();
		// Three enemy 4s on row 3 of lanes 0, 1 and 3 advance into the home trench on the enemy
		// turn.
		foreach (string x in new[] { "0", "1", "3" }) Put(2, x + ",3", true);
		Run("EndTurn");
		Assert.True(Shown("defeat"));
		Assert.Contains(Text("defSub"), g.defSubText);
		// Ten seconds later the defeat screen has loaded the menu scene again.
		player.Frames(10);
		Assert.NotNull(Script<mainMenu>("Canvas"));
	}

	[Fact]
	public void Holding_a_card_describes_it_until_let_go() {
		Campaign();
		// hold clicks, waits one second and lets go; the description texts stay filled after
		// release while the pop-up is hidden and popUpCard is emptied.
		Run("hold hand0");
		Assert.Equal("Laser Trooper", Text("PUDTitle"));
		Assert.Equal("5", Text("PUDValueNumber"));
		Assert.Equal("1", Text("PUDRangeNumber"));
		Assert.Equal("2", Text("PUDSpeedNumber"));
		Assert.Equal("Assault", Text("PUDPowerName"));
		Assert.StartsWith("When this card destroys", Text("PUDPowerDescrip"));
		Assert.False(Shown("popUp"));
		Assert.Empty(g.popUpCard);
	}

	[Fact]
	public void Escape_or_Exit_leaves_the_match() {
		Campaign();
		// esc is a key press that reads as down in the next frame.
		Run("esc");
		Assert.NotNull(Script<mainMenu>("Canvas"));
		Run("Play", "Exit");
		Assert.NotNull(Script<mainMenu>("Canvas"));
	}

	// Speed spreads along the row and forward up to an enemy card; range reaches every enemy card ahead, an assault card's only the first.
	[Fact]
	public void The_range_shown_stops_where_enemy_cards_block_it() {
		Campaign();
		Put(42, "2,4");
		Put(2, "2,3", true);
		Put(2, "2,2", true);
		// Click is sent without a command so the highlights are read before any time passes.
		player.Send(player.Card("2,4"), "Click");
		// Index 42 can step sideways to lanes 1 and 3 but not forward into 2,3, where an enemy
		// card sits.
		Assert.Equal(new[] { false, true, false, true, false }, Enumerable.Range(0, 5).Select(x => Script<boardPosition>(x + ",4").inRange));
		Assert.False(Script<boardPosition>("2,3").inRange);
		// It can attack both enemy cards ahead in its lane.
		Assert.True(Script<boardPosition>("2,3").canAttack && Script<boardPosition>("2,2").canAttack);
		player.Send(player.Card("2,4"), "Unclick");
		Put(9, "0,3");
		Put(2, "0,1", true);
		// Index 9 is an assault card: with 0,2 empty it can move there and attack the card at 0,1.
		player.Send(player.Card("0,3"), "Click");
		Assert.True(Script<boardPosition>("0,2").inRange);
		Assert.True(Script<boardPosition>("0,1").canAttack);
		Put(2, "0,2", true);
		player.Send(player.Card("0,3"), "Unclick");
		// Clicking again after 0,2 is filled recomputes the highlights: now only the nearer card
		// can be attacked.
		player.Send(player.Card("0,3"), "Click");
		Assert.True(Script<boardPosition>("0,2").canAttack);
		Assert.False(Script<boardPosition>("0,1").canAttack);
		// Put returns the card, so its leftText can be read as soon as it lands.
		Assert.Equal("3", Put(16, "4,4").leftText.text);
	}
}
