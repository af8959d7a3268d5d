// The scenes, built in code as Unity's editor would hold them: the objects, their scripts and the values set in
// the inspector. Sprites are blank placeholders; fields that the scripts only show or toggle get blank objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class scenes {
	public static void Register() {
		// Scene names are the keys here; loading any other name makes Engine.Frame throw when it
		// looks up the builder.
		var builders = new Dictionary<string, Action> { { "Menu", Menu }, { "Game", Game }, { "OpenPack", OpenPack }, { "DeckBuilder", () => { } } };
		// Each builder is wrapped: the name is printed in brackets, the scene is built, and
		// Look(false) records its texts and active states without printing, so the next Look(true)
		// prints only what changed after the build.
		foreach (var scene in builders) Engine.sceneBuilders[scene.Key] = () => { Console.WriteLine("[" + scene.Key + "]"); scene.Value(); player.Look(false); };
	}

	/// <summary>
	/// A new GameObject starts active, so only active false changes anything here; with
	/// worldPositionStays false the object keeps a zero local position under its parent.
	/// </summary>
	static GameObject Make(string name, Transform parent, bool active = true) {
		var o = new GameObject(name);
		o.transform.SetParent(parent, false);
		o.SetActive(active);
		return o;
	}

	/// <summary>
	/// AddComponent runs OnEnable at once when the object is active, before the caller sets any
	/// field.
	/// </summary>
	static T Make<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

	// Hidden pop-ups, set by field name.
	static void Hidden(Component script, params string[] fields) {
		// Each name must be a public field; its pop-up becomes an inactive child named after the
		// field, and setting it before Blanks keeps Blanks from adding an active one.
		foreach (string f in fields) script.GetType().GetField(f).SetValue(script, Make(f, script.transform, false));
	}

	// Every public field still unset that holds an object, a script, a sprite or an array of them gets blank ones.
	static T Blanks<T>(T script, int count = 5) where T : Component {
		// Only public instance fields are visited; value-type fields and anything already set,
		// such as lists the script creates, are left alone.
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			if (f.GetValue(script) == null) f.SetValue(script, Blank(f.FieldType, f.Name, script.transform, count));
		}
		return script;
	}

	static object Blank(Type type, string name, Transform parent, int count) {
		// A one-dimensional array gets count blanks named name0, name1 and so on: with count 5 a
		// Sprite[] icons field gets icons0 to icons4. Arrays of value types keep their default
		// elements.
		if (type.IsArray && type.GetArrayRank() == 1) {
			Type item = type.GetElementType();
			Array items = Array.CreateInstance(item, count);
			for (int i = 0; i < count && !item.IsValueType; i++) items.SetValue(Blank(item, name + i, parent, count), i);
			return items;
		}
		if (type == typeof(Sprite)) return new Sprite { name = name };
		// Other types, such as strings, and multi-dimensional arrays give null, so the field stays
		// unset.
		if (type.IsArray || !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) return null;
		GameObject o = Make(name, parent);
		if (type == typeof(GameObject)) return o;
		// Every GameObject already has a RectTransform, so a Transform field gets that one instead
		// of a new component.
		return typeof(Transform).IsAssignableFrom(type) ? o.transform : o.AddComponent(type);
	}

	static void Menu() {
		new GameObject("jsonBuddy").AddComponent<jsonBuddy>();
		Transform canvas = new GameObject("Canvas").transform;
		var menu = canvas.gameObject.AddComponent<mainMenu>();
		Hidden(menu, "rules", "ftuePop", "ftueMenu", "campaignPop", "diffPop", "cardPacksNew");
		// The mission buttons sit under the list's content, so a drag on campaignList moves all
		// three.
		var list = Make<ScrollRectUndraggable>("campaignList", menu.campaignPop.transform);
		list.content = (RectTransform)Make("missions", list.transform).transform;
		menu.campButts = new campaignButton[3];
		// Each button's arrays get 3 blanks, not 5.
		for (int m = 0; m < 3; m++) menu.campButts[m] = Blanks(Make<campaignButton>("mission" + (m + 1), list.content), 3);
		// Runs last, so the pop-ups and campButts set above are kept.
		Blanks(menu);
		Blanks(canvas.gameObject.AddComponent<buildMaster>());
		Make<Text>("fps", canvas).gameObject.AddComponent<fpsCount>();
	}

	static void Game() {
		var camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		// The game script sits on the camera's object, so Camera.main finds that same object.
		var g = camera.AddComponent<game>();
		Transform canvas = new GameObject("Canvas").transform;
		g.canvas = canvas;
		g.cardDescJsonName = "cardDesc";
		g.boardWidth = g.boardLength = 5;
		var rows = new GameObject[5][];
		for (int y = 0; y < 5; y++) {
			rows[y] = new GameObject[5];
			for (int x = 0; x < 5; x++) {
				// Slots are named x,y: row 0 is the enemy's, row 4 the player's, so 2,4 is the
				// middle player slot, as a drag command names it.
				var slot = Make<boardPosition>(x + "," + y, canvas);
				slot.gameObject.AddComponent<Image>();
				slot.enemy = y == 0;
				slot.player = y == 4;
				rows[y][x] = slot.gameObject;
			}
		}
		g.SlotsEnemy = rows[0];
		g.SlotsFront = rows[1];
		g.SlotsMid = rows[2];
		g.SlotsBack = rows[3];
		g.SlotsPlayer = rows[4];
		for (int i = 0; i < 3; i++) {
			// The Empty lists run parallel to the hands: index i is true while hand i holds
			// nothing.
			g.playerHand.Add(Make<handPosition>("hand" + i, canvas).gameObject);
			g.playerHandEmpty.Add(true);
			g.enemyHand.Add(Make("enemyHand" + i, canvas));
			g.enemyHandEmpty.Add(true);
		}
		g.card = Card(canvas);
		g.cdnl = new[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) };
		g.setDiff = true;
		g.diffValue = new[] { 30, 60, 100 };
		g.diffName = new[] { "Easy", "Solid", "Hard" };
		g.diffMulti = new[] { 1, 2, 3 };
		g.subText.AddRange(new[] { "The trench is ours!", "They never stood a chance." });
		g.defSubText.AddRange(new[] { "Fall back!", "The line is broken." });
		Hidden(g, "tutPop", "popUp", "scoreScreen", "defeat", "newCardPack");
		g.tutorialPops = new GameObject[6];
		for (int i = 0; i < 6; i++) g.tutorialPops[i] = Make("tutorialPop" + i, g.tutPop.transform, i == 0);
		// Tutorial decks: indices into deckInfo (suit * 13 + value - 2)
		g.tutorialPlayerDeck.AddRange(new[] { 3, 18, 28, 8, 21, 50, 5, 30, 44, 12, 2, 41 });
		// By the formula above, 40 is 3 * 13 + 3 - 2, so suit 3, value 3.
		g.tutorialEnemyDeck.AddRange(new[] { 0, 14, 1, 40, 15, 2 });
		// Made before Blanks(g), so stars keeps 3 images instead of 5.
		g.stars = (Image[])Blank(typeof(Image[]), "star", canvas, 3);
		g.blastAnim = Make<Animation>("blastAnim", canvas).gameObject;
		Blanks(g);
	}

	// The card that game deals, inactive, with every part that cardBehaviour uses.
	static GameObject Card(Transform canvas) {
		GameObject card = Make("card", canvas, false);
		card.AddComponent<CanvasGroup>();
		card.AddComponent<Animation>();
		var c = card.AddComponent<cardBehaviour>();
		c.cardArt = Make<Image>("cardArt", card.transform).transform;
		c.cardArt.gameObject.AddComponent<Shadow>();
		c.redColor = new Color(0.8f, 0.1f, 0.1f);
		c.blackColor = new Color(0.1f, 0.1f, 0.1f);
		c.unreadyColor = new Color(0.6f, 0.6f, 0.6f);
		c.enemyColor = new Color(0.9f, 0.9f, 0.9f);
		c.reduction = 20;
		c.shakeAmount = 10;
		c.attackBarks.AddRange(new[] { "FIRE!", "BURN!", "ZAP!", "TAKE AIM!" });
		c.attackSpecialBarks.AddRange(new[] { "CHARGE!", "INCOMING!", "PATCH UP!", "IN MY SIGHTS!" });
		c.defendBarks.AddRange(new[] { "ARGH!", "TOO HOT!", "SHOCKING!", "MAN DOWN!" });
		Blanks(c);
		return card;
	}

	static void OpenPack() {
		Transform canvas = new GameObject("Canvas").transform;
		var pack = canvas.gameObject.AddComponent<openPack>();
		pack.cardTin = Make<Animator>("cardTin", canvas).gameObject;
		pack.cardTin.AddComponent<Button>();
		Hidden(pack, "popUpPoor");
		// Each card shown on opening gets the default blanks, 5 icon sprites among them.
		for (int i = 0; i < 6; i++) pack.newCards.Add(Blanks(Make<cardSetUp>("newCard" + i, canvas)));
		pack.rarityNames.AddRange(new[] { "Common", "Uncommon", "Rare", "Epic", "Legendary" });
		pack.suitNames.AddRange(new[] { "Lasers", "Plasma", "Ion", "Rail Gun" });
		// Five zero win counts, one for each entry of rarityNames and rarityColor.
		pack.cardWins.AddRange(new int[5]);
		pack.rarityColor.AddRange(new[] { new Color(0.7f, 0.7f, 0.7f), new Color(0.2f, 0.8f, 0.2f), new Color(0.2f, 0.4f, 1), new Color(0.6f, 0.2f, 0.9f), new Color(1, 0.7f, 0.1f) });
		Blanks(pack);
	}
}
