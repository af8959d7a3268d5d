/*
 * Runs the card-pack scene. The count of owned packs lives in the "CardPacksOwned" PlayerPrefs key
 * and is mirrored in cardPacksOwned. Currency lives in jb.currency and the "Currency" key. Refresh
 * picks the buttons and tin state from the pack count. OpenPack rolls six cards, adds them to
 * jb.playerDeckCollection, saves the deck JSON that jsonBuddy prefers on the next launch, and
 * spends one pack. OpenAll reveals the six cards and switches to the Next button, and BuyPacks
 * trades 200 currency for a pack and refreshes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class openPack : MonoBehaviour {
    public GameObject cardTin;
    public GameObject noDeck;
    public GameObject tin;
    public GameObject cards;
    public GameObject buttonOpenPacks;
    public GameObject buttonRevealAll;
    public GameObject buttonBuyPacks;
    public GameObject buttonNext;
    public GameObject popUpPoor;
    public Text currencyText;
    public List<cardSetUp> newCards = new List<cardSetUp>();
    public Image fadeBlack;
    public float fadeColor;
    public float fadeTarget;
    public int opened;
    public int cardPacksOwned;
    [Space]
    public List<string> rarityNames = new List<string>();
    public List<string> suitNames = new List<string>();
    [Space]
    public List<int> cardWins = new List<int>();
    public List<Color> rarityColor = new List<Color>();

    private void Start() {
        currencyText.text = "" + jb.currency;
        cards.SetActive(false);
        cardPacksOwned = PlayerPrefs.GetInt("CardPacksOwned");
        Refresh();

        fadeBlack.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update() {
        fadeColor = Mathf.Lerp(fadeColor, fadeTarget, 10 * Time.deltaTime);
        fadeBlack.color = new Color(0f, 0f, 0f, fadeColor);
    }

    /// <summary>
    /// Expects at least six entries in newCards. The tin always gets "NextPack" and also gets
    /// "GotPack" when a pack is available.
    /// </summary>
    public void Refresh() {
        opened = 0;
        cardTin.GetComponent<Animator>().SetTrigger("NextPack");
        for (int nc = 0; nc < 6; nc++) {
            newCards[nc].Reset();
        }


        buttonRevealAll.SetActive(false);
        buttonOpenPacks.SetActive(false);
        buttonBuyPacks.SetActive(false);
        buttonNext.SetActive(false);

        if (cardPacksOwned > 0) {
            buttonOpenPacks.SetActive(true);
            cardTin.SetActive(true);
            noDeck.SetActive(false);
            cardTin.GetComponent<Animator>().SetTrigger("GotPack");
            cardTin.GetComponent<Button>().enabled = true;
        }
        else {
            buttonBuyPacks.SetActive(true);
            cardTin.SetActive(false);
            noDeck.SetActive(true);
        }
    }

    void RollCards() {


        for (int nc = 0; nc < 6; nc++) {
            newCards[nc].Reset();
        }
        float roll = 100f;
        int gotCard = 0;
        // Each card climbs the rarity tiers in order. Every tier whose fresh 0 to 100 roll lands
        // at or below its threshold sets gotCard, and the first failed roll stops the climb. With
        // thresholds [100,40,10], for example, tier 0 always passes, tier 1 passes 40% of the
        // time, and tier 2 is reached on about 4% of cards.
        for (int i = 0; i < 6; i++) {
            for (int r = 0; r < jb.cardChance.Count; r++) {
                roll = Random.Range(0, 100f);
                if (roll <= jb.cardChance[r]) {
                    gotCard = r;
                }
                else {
                    break;
                }
            }
            cardWins[gotCard]++;
            int cardValue = 0;
            // Tiers 0 to 3 each cover three consecutive values, and Random.Range(0,3) picks 0, 1
            // or 2. Tier 0 gives 2 to 4 and tier 3 gives 11 to 13. For example, tier 2 with pick 1
            // gives 2+6+1 = 9. Higher tiers always give 14.
            if (gotCard < 4) {
                int pick = Random.Range(0, 3);
                cardValue = 2 + (gotCard * 3) + (pick);
            }
            else {
                cardValue = 14;
            }
            int cardSuit = Random.Range(0, 4);
            print("Rolled " + roll + " and got a " + rarityNames[gotCard] + " of " + jb.defaultDeck[cardValue-2] + " " + suitNames[cardSuit]);
            newCards[i].SetUp(cardValue, cardSuit, rarityColor[gotCard]);

            // add cards collected to collection
            int tot = cardSuit * 13 + (cardValue - 2);
            jb.playerDeckCollection[tot]++;
            print("Confirming " + jb.defaultDeck[tot] + " " + suitNames[jb.defaultDeckSuit[tot]]);

        }
        ReserializePlayerDeck();
    }
    /// <summary>
    /// The bundled playerDeck resource serves only as a template object. Both lists are replaced
    /// with jb's before the JSON is written under "PlayerDeckInfo".
    /// </summary>
    public void ReserializePlayerDeck() {
        TextAsset my3txtData = (TextAsset)Resources.Load("playerDeck");
        string txt3 = my3txtData.ToString();
        PlayerDeckSave pds = JsonUtility.FromJson<PlayerDeckSave>(txt3);

        pds.playerDeckCurrent = jb.playerDeckCurrent;
        pds.playerDeckCollection = jb.playerDeckCollection;

        string serialize = JsonUtility.ToJson(pds);
        print(serialize);
        PlayerPrefs.SetString("PlayerDeckInfo", serialize);
    }

    public void OpenPack() {
        // Cards are rolled and saved before the pack count drops. This method does not check the
        // count itself, since Refresh shows the open button only when packs remain.
        RollCards();
        buttonRevealAll.SetActive(true);
        buttonOpenPacks.SetActive(false);
        buttonBuyPacks.SetActive(false);
        cardTin.GetComponent<Button>().enabled = false;
        cardTin.GetComponent<Animator>().SetTrigger("OpenPack");
        opened++;
        cardPacksOwned--;
        PlayerPrefs.SetInt("CardPacksOwned", cardPacksOwned);
    }

    public void OpenAll() {
        for (int itr = 0; itr < 6; itr++) {
            newCards[itr].Reveal();
        }

        Next();
    }

    public void BuyPacks() {
        // A pack costs 200. For example, 450 currency becomes 250 and packs go up by one, and both
        // values are saved right away.
        if (jb.currency >= 200) {
            jb.currency -= 200;
            cardPacksOwned++;
            PlayerPrefs.SetInt("CardPacksOwned", cardPacksOwned);
            currencyText.text = "" + jb.currency;
            PlayerPrefs.SetInt("Currency", jb.currency);
            Refresh();
        }
        else {
            PoorPopUp();
        }
    }
    public void PoorPopUp() {
        popUpPoor.SetActive(true);
    }
    public void ClosePoorPopUp() {
        popUpPoor.SetActive(false);
    }
    public void Next() {
        buttonRevealAll.SetActive(false);
        buttonOpenPacks.SetActive(false);
        buttonBuyPacks.SetActive(false);
        buttonNext.SetActive(true);
    }

    /// <summary>
    /// Grants 200 currency at no cost and saves it.
    /// </summary>
    public void AddCoins() {
        jb.currency += 200;
        currencyText.text = "" + jb.currency;
        PlayerPrefs.SetInt("Currency", jb.currency);
    }
    public void AddPacks() {
        cardPacksOwned++;
        PlayerPrefs.SetInt("CardPacksOwned", cardPacksOwned);
    }
    public void PlayBack() {
        // Starts the coroutine by its name string, so the string must match the Back method's
        // name.
        StartCoroutine("Back");
    }
    IEnumerator Back() {
        fadeTarget = 1f;
        yield return new WaitForSeconds(0.6f);
        SceneManager.LoadScene("Menu");
    }
}
