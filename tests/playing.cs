// What every test shares: it starts from "Menu" with nothing saved, as the example does, types what a player
// types, and fails when anything logs an error on the way.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share PlayerPrefs and static state, so parallel runs are turned off for the assembly.
/// </summary>
public abstract class playing : IDisposable {
	List<string> errors = new List<string>();

	protected playing() {
		// Subscribed first, so errors raised during the reset are caught too.
		Application.logMessageReceived += Collect;
		PlayerPrefs.DeleteAll();
		// Every public static field of ApplicationModel gets a new instance of its type. Each
		// field's type must be a value type or have a public parameterless constructor, or
		// CreateInstance throws.
		foreach (var f in typeof(ApplicationModel).GetFields()) f.SetValue(null, Activator.CreateInstance(f.FieldType));
		// A fixed seed, so the rolls and deals repeat from run to run.
		UnityEngine.Random.InitState(11);
	}

	void Collect(string message, string stackTrace, LogType type) {
		// Only LogType.Error is collected. Warnings and LogType.Exception are not.
		if (type == LogType.Error) errors.Add(message);
	}

	public void Dispose() {
		Application.logMessageReceived -= Collect;
		// Failing here fails the test after its own asserts have passed.
		Assert.Empty(errors);
	}

	// The saved collection and deck that jsonBuddy reads: the same count of each card index given.
	protected static void SavedDeck(params int[] cards) {
		var deck = new PlayerDeckSave();
		// Indexes outside 0 to 51 are ignored. A repeated index counts once per repeat.
		for (int i = 0; i < 52; i++) deck.playerDeckCurrent.Add(Array.FindAll(cards, c => c == i).Length);
		// Both fields share one list, so the JSON holds the same counts for each.
		deck.playerDeckCollection = deck.playerDeckCurrent;
		PlayerPrefs.SetString("PlayerDeckInfo", JsonUtility.ToJson(deck));
	}

	protected static void Run(params string[] lines) {
		foreach (string line in lines) player.Run(line);
	}

	protected static GameObject Find(string name) => player.Find(name);
	protected static T Script<T>(string name) => player.Find(name).GetComponent<T>();
	protected static string Text(string name) => Script<Text>(name).text;
	protected static bool Shown(string name) => player.Find(name).activeInHierarchy;
}
