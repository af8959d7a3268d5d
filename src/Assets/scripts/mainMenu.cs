/*
 * Runs the main menu. Start reads saved progress from PlayerPrefs and fills the menu text and
 * campaign stars: the first-run flag, high score, XP, level, per-mission stars and owned packs. It
 * also logs the card count and value of each mission's enemy deck and of the bundled player deck,
 * using jb.defaultDeckValue, so jsonBuddy must have filled jb beforehand. If
 * ApplicationModel.campaignMenu is set, the campaign panel reopens and animates the stars of the
 * last mission, and then every mode flag is cleared. Each scene-changing button sets its
 * ApplicationModel flags and starts a coroutine. The coroutine raises fadeTarget to 1, Update
 * eases the black overlay toward it, and the coroutine loads the next scene after 0.6 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class mainMenu : MonoBehaviour {
    public int firstTime;
    public GameObject title;
    public GameObject rules;
    public GameObject ftueMenu;
    public GameObject ftuePop;
    public GameObject menu;
    public GameObject campaignPop;
    public int highScore;
    public int xp;
    public int level;
    public Text currencyText;
    public Text scoreText;
    public Text levelText;
    public string buildID;
    public Image fadeBlack;
    public float fadeColor;
    public float fadeTarget;
    public GameObject diffPop;
    public campaignButton[] campButts;
    public Sprite starSprite;
    public Sprite starEmptySprite;
    public GameObject cardPacksNew;

    // Use this for initialization
    void Start() {
        

        // The key reads 0 on the very first launch. It is set to 1 at once, so the FTUE panel
        // shows only on that first run (or after DeletePlayerData).
        firstTime = PlayerPrefs.GetInt("First Time");
        PlayerPrefs.SetInt("First Time", 1);

        currencyText.text = "" + jb.currency;

        if (firstTime == 0) {
            OpenFTUE();
            ftueMenu.SetActive(true);
            menu.SetActive(false);
        }

        highScore = PlayerPrefs.GetInt("High Score");
        xp = PlayerPrefs.GetInt("XP");
        level = PlayerPrefs.GetInt("Level");
        // A stored level of 0 means no level was ever saved. It is raised to 1 and written back.
        if (level == 0) {
            level++;
        }
        PlayerPrefs.SetInt("Level", level);
        scoreText.text = "" + highScore;
        levelText.text = "" + level;

        fadeBlack.gameObject.SetActive(true);

        TextAsset mytxtData = (TextAsset)Resources.Load("deckInfo");
        string txt = mytxtData.ToString();
        int prevTotVal = 0;
        for (int d = 0; d < campButts.Length; d++) {
            string regtitle = "mission" + (d + 1);
            // Keys take the form "mission1Stars", and buttons are 0-based while missions are
            // 1-based. Each button's stars array must have at least as many entries as the stored
            // count.
            int missionStars = PlayerPrefs.GetInt("" + regtitle + "Stars");
            if (missionStars > 0) { 
                for (int s = 0; s < missionStars; s++) {
                    campButts[d].stars[s].sprite = starSprite;
                }
                
            }
            TextAsset my2txtData = (TextAsset)Resources.Load(regtitle);
            string txt2 = my2txtData.ToString();
            missionInformation mi = JsonUtility.FromJson<missionInformation>(txt2);
            List<int> enemyOwned = mi.enemyDeckOwned;

            int totalValue = 0;
            int cardCount = 0;
            // Each index c pairs the enemy's owned count with the default deck value at the same
            // index. For example, owned [2,1] with values [2,3] gives value 2*2+1*3 = 7 and count
            // 3. jb.defaultDeckValue must be at least as long as enemyDeckOwned.
            for(int c = 0; c < enemyOwned.Count; c++) {
                totalValue += jb.defaultDeckValue[c] * enemyOwned[c];
                cardCount += enemyOwned[c];
            }
            Debug.Log("MISSION " + (d + 1) + " - Enemy Deck - Card Count = " + cardCount + " - Value = " + totalValue + " Increase of " + (totalValue - prevTotVal));
            // Keeps this mission's total, so the next log line shows the increase between
            // consecutive missions.
            prevTotVal = totalValue;
        }

        // This has to come before the flags are cleared below, because OpenCampaign checks
        // campaignMenu again to decide whether to play starPop.
        if (ApplicationModel.campaignMenu) {
            OpenCampaign();
        }
        // The flags are cleared so the next Game load carries only the flags that the chosen
        // button sets.
        ApplicationModel.setDiff = false;
        ApplicationModel.tutorial = false;
        ApplicationModel.campaign = false;
        ApplicationModel.campaignMenu = false;
        ApplicationModel.daily = false;

        // Player Deck Info
        TextAsset my3txtData = (TextAsset)Resources.Load("playerDeck");
        // This reads the bundled playerDeck resource, not the PlayerPrefs copy held in
        // jb.playerDeckCollection, so the log shows the bundled collection.
        string txt3 = my3txtData.ToString();
        PlayerDeckSave pds = JsonUtility.FromJson<PlayerDeckSave>(txt3);
        List<int> dCollection = pds.playerDeckCollection;
        int totalCollectionValue = 0;
        int ownedCardCount = 0;
        for (int t = 0; t < dCollection.Count; t++) {
            totalCollectionValue += jb.defaultDeckValue[t] * dCollection[t];
            ownedCardCount += dCollection[t];
        }
        Debug.Log("Player Deck - Card Count = " + ownedCardCount + " - Value = " + totalCollectionValue);

        // Card packs
        int packsOwned = PlayerPrefs.GetInt("CardPacksOwned");
        if (packsOwned > 0) {
            cardPacksNew.SetActive(true);
            
        }
        
    }

    // Update is called once per frame
    void Update() {
        // The step fraction is 10*deltaTime. At 60 fps that is about 0.17, so the overlay alpha
        // closes about a sixth of the remaining gap each frame.
        fadeColor = Mathf.Lerp(fadeColor, fadeTarget, 10 * Time.deltaTime);
        fadeBlack.color = new Color(0f, 0f, 0f, fadeColor);
    }

    public void Play() {
        StartCoroutine(LoadGame());
    }
    public void PlayDiff(int difficulty) {
        ApplicationModel.gameDiff = difficulty;        
        ApplicationModel.setDiff = true;
        StartCoroutine(LoadGame());
    }
    public void PlayTutorial() {
        // setDiff is cleared so a difficulty chosen earlier in this menu visit does not carry into
        // the tutorial.
        ApplicationModel.setDiff = false;
        ApplicationModel.tutorial = true;
        StartCoroutine(LoadGame());
    }
    public void PlayCampaign(int mission) {
        ApplicationModel.campaignMission = mission;
        ApplicationModel.campaign = true;
        StartCoroutine(LoadGame());
    }
    public void PlayDaily() {
        ApplicationModel.daily = true;
        StartCoroutine(LoadGame());
    }

    public void openDiff() {
        diffPop.SetActive(true);
    }
    public void closeDiff() {
        diffPop.SetActive(false);
    }
    IEnumerator LoadGame() {
        fadeTarget = 1f;
        // The 0.6 s wait lets the overlay darken before the scene switch.
        yield return new WaitForSeconds(0.6f);
        SceneManager.LoadScene("Game");
    }
    public void PlayDeckBuilder() {
        StartCoroutine(DeckBuilder());
    }
    IEnumerator DeckBuilder() {
        fadeTarget = 1f;
        yield return new WaitForSeconds(0.6f);
        SceneManager.LoadScene("DeckBuilder");
    }
    public void PlayCardPacks() {
        StartCoroutine(CardPacks());
    }
    IEnumerator CardPacks() {
        fadeTarget = 1f;
        yield return new WaitForSeconds(0.6f);
        SceneManager.LoadScene("OpenPack");
    }
    public void OpenRules() {
        // The FTUE popup is closed first so the two panels never show together.
        CloseFTUE();
        rules.SetActive(true);
    }
    public void CloseRules() {
        rules.SetActive(false);
    }
    public void OpenCampaign() {
        campaignPop.SetActive(true);
        menu.SetActive(false);
        title.SetActive(false);
        if(ApplicationModel.campaignMenu) {
            StartCoroutine(starPop());
        }
    }
    public void CloseCampaign() {
        campaignPop.SetActive(false);
        menu.SetActive(true);
        title.SetActive(true);
    }
    public void OpenFTUE() {
        ftuePop.SetActive(true);
        title.SetActive(false);
    }
    public void CloseFTUE() {
        ftuePop.SetActive(false);
        title.SetActive(true);
    }
    public void Exit() {
        Application.Quit();
    }
    public void DeletePlayerData() {
        // Clearing every key resets the first-run flag as well, so the reloaded menu shows the
        // FTUE again.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Plays the stars of the mission just finished, whose 1-based number is in campaignMission.
    /// All three of its stars are set to empty, then one star fills every 0.35 s up to the stored
    /// count. For example, 2 stars fill at 0.35 s and 0.7 s.
    /// </summary>
    IEnumerator starPop() {
        int starGet = PlayerPrefs.GetInt("mission" + ApplicationModel.campaignMission + "Stars");
        for (int p = 0; p < 3; p++) {
            campButts[ApplicationModel.campaignMission - 1].stars[p].sprite = starEmptySprite;
        }

        if (starGet > 0) {

            for (int s = 0; s < starGet; s++) {
                yield return new WaitForSeconds(0.35f);
                campButts[ApplicationModel.campaignMission - 1].stars[s].sprite = starSprite;
            }
        }
    }
}
