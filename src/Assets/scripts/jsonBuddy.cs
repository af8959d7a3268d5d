/*
 * Loads the shared card, game and player-deck data into the static jb fields when the scene
 * starts. The card table and game settings come from the bundled deckInfo and gameInfo text
 * resources. The player deck comes from the "PlayerDeckInfo" PlayerPrefs string if one exists;
 * otherwise it comes from the bundled playerDeck resource, and that text is stored under the key.
 * Other scenes read and change jb directly, and openPack writes the deck back under the same key
 * in the same JSON layout.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CardChance holds per-tier thresholds on a 0 to 100 scale, which openPack.RollCards climbs in
/// order.
/// </summary>
[System.Serializable]
public class GameInformation {
    public List<int> CurrencyPerStar = new List<int>();
    public List<int> CardChance = new List<int>();
}

[System.Serializable]
public class PlayerDeckSave {
    public List<int> playerDeckCollection = new List<int>();
    public List<int> playerDeckCurrent = new List<int>();
}

[System.Serializable]
public class CardDescriptions {
    public List<string> cardName = new List<string>();
    public List<string> cardNameSpecial = new List<string>();
    public List<string> powerName = new List<string>();
    public List<string> powerNameSpecial = new List<string>();
    public List<string> powerDescrip = new List<string>();
    public List<string> powerDescripSpecial = new List<string>();
}

/// <summary>
/// These are parallel lists, one entry per card. openPack addresses them as suit*13 + (value-2), so
/// each suit takes a block of 13 entries.
/// </summary>
[System.Serializable]
public class DeckInformation {
    public List<string> defaultDeck = new List<string>();
    public List<int> defaultDeckValue = new List<int>();
    public List<int> defaultDeckSuit = new List<int>();
    public List<bool> defaultDeckSpecial = new List<bool>();
}

[System.Serializable]
public class missionInformation {
    public List<int> starScore = new List<int>();
    public List<int> enemyDeckOwned = new List<int>();
}

/// JSON BUDDY
/// The JSON Buddy object holds all essential data shared across the application
[System.Serializable]
public static class jb {
    // PLAYER
    public static int currency;
    /// <summary>
    /// Read from the first CurrencyPerStar entry in gameInfo.
    /// </summary>
    public static int currPerStar;
    public static List<string> defaultDeck = new List<string>();
    public static List<int> defaultDeckValue = new List<int>();
    public static List<int> defaultDeckSuit = new List<int>();
    public static List<bool> defaultDeckSpecial = new List<bool>();
    // MISSION
    public static List<int> enemyDeckOwned = new List<int>();
    // DECK COLLECTION
    public static List<int> playerDeckCollection = new List<int>();
    /// <summary>
    /// After Start, these refer to the lists parsed from the save, so in-place changes such as
    /// openPack's collection increments show up here directly.
    /// </summary>
    public static List<int> playerDeckCurrent = new List<int>();
    public static List<int> cardChance = new List<int>();
}

public class jsonBuddy : MonoBehaviour {
	// Use this for initialization
	void Start () {
        TextAsset mytxtData = (TextAsset)Resources.Load("deckInfo");
        string txt = mytxtData.ToString();
        jb.defaultDeck = JsonUtility.FromJson<DeckInformation>(txt).defaultDeck;
        jb.defaultDeckValue = JsonUtility.FromJson<DeckInformation>(txt).defaultDeckValue;
        jb.defaultDeckSuit = JsonUtility.FromJson<DeckInformation>(txt).defaultDeckSuit;
        jb.defaultDeckSpecial = JsonUtility.FromJson<DeckInformation>(txt).defaultDeckSpecial;

        TextAsset my2txtData = (TextAsset)Resources.Load("gameInfo");
        string txt2 = my2txtData.ToString();
        // CurrencyPerStar must hold at least one entry, or indexing [0] throws.
        jb.currPerStar = JsonUtility.FromJson<GameInformation>(txt2).CurrencyPerStar[0];
        jb.cardChance = JsonUtility.FromJson<GameInformation>(txt2).CardChance;
        // Player Currency
        jb.currency = PlayerPrefs.GetInt("Currency");

        TextAsset my3txtData = (TextAsset)Resources.Load("playerDeck");
        string txt3 = my3txtData.ToString();
        PlayerDeckSave pds = JsonUtility.FromJson<PlayerDeckSave>(txt3);

        // GetString returns an empty string for a missing key, so empty means no deck has been
        // saved yet.
        string currDeckSave = PlayerPrefs.GetString("PlayerDeckInfo");
        if (currDeckSave != string.Empty) {
            pds = JsonUtility.FromJson<PlayerDeckSave>(currDeckSave);
            print("Loaded Payer cards from PP: " + currDeckSave);
        }
        else {
            // Seeding PlayerPrefs with the bundled deck makes every later launch take the saved
            // branch.
            PlayerPrefs.SetString("PlayerDeckInfo", txt3);
            print("Loaded Payer cards from Json: " + txt3);
        }


        jb.playerDeckCurrent = pds.playerDeckCurrent;
        jb.playerDeckCollection = pds.playerDeckCollection;

    }
	// Update is called once per frame
	void Update () {
		
	}
}
