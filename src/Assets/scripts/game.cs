/*
 * Runs one match of a lane-based card battle on a grid of slots, where the enemy deploys into row
 * 0 and the player into row 4. Start builds the slot grid and both shuffled decks, then Deal fills
 * the two hands. Each EndTurn refills the player's hand, readies every board card and chains the
 * coroutines Attack, EnemyMove (skipped in the tutorial) and EnemyTurn, which hands control back
 * by setting playerTurn. Board state lives in the boardPosition components held by SlotArray, and
 * RefreshLanes recomputes the lane totals after changes. Winning scores the match and writes
 * score, stars, currency, XP and level to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class game : MonoBehaviour {

	[Header("Json Links")]
	public string deckInfoJsonName;
	public string cardDescJsonName;

	[Header("Board")]
	public GameObject[] Rows;

	/// <summary>
	/// Per-column sums of slotValue for each side, rebuilt by RefreshLanes; PlayCardTrench compares
	/// the two arrays to pick a lane.
	/// </summary>
	public int[] ColEnemy;//Total
	public int[] ColPlayer;

	public Text[] ColTextEnemy;
	public Text[] ColTextPlayer;

	public GameObject[] SlotsEnemy;
	public GameObject[] SlotsFront;
	public GameObject[] SlotsMid;
	public GameObject[] SlotsBack;
	public GameObject[] SlotsPlayer;

	/// <summary>
	/// Indexed [column, row]: row 0 holds SlotsEnemy, rows 1 to 3 the front, mid and back slots,
	/// and row 4 SlotsPlayer. Enemy cards advance toward higher rows and player cards toward lower
	/// ones, as EnemyMove and showRange step.
	/// </summary>
	public GameObject[,] SlotArray;

	public Transform canvas;

	[Header("Deck Information")]
	public int deckLimit;
	/// <summary>
	/// Card indices 0 to 51 in draw order; SetCards always takes index 0 and removes it, so the
	/// list shrinks by one for each card dealt.
	/// </summary>
	public List<int> playerDeckRoll = new List<int>();
	public List<int> enemyDeckRoll = new List<int>();

	/// <summary>
	/// Player cards that EnemyMove checks after each enemy step for reaction attacks.
	/// </summary>
	public List<GameObject> overwatchPlayer = new List<GameObject>();
	public List<GameObject> overwatchEnemy = new List<GameObject>();

	public List<GameObject> playerHand = new List<GameObject>();
	/// <summary>
	/// One flag per hand slot, true where the slot can be refilled; SetCards and SetEnemyCards read
	/// indices 0 to 2, so each list needs at least three entries.
	/// </summary>
	public List<bool> playerHandEmpty = new List<bool>();

	public List<GameObject> enemyHand = new List<GameObject>();
	/// <summary>
	/// Enemy cards dealt but not yet played; EnemyTurn walks this list and removes each card it
	/// places.
	/// </summary>
	public List<GameObject> enemyCards = new List<GameObject>();
	public List<bool> enemyHandEmpty = new List<bool>();

	public List<int> tutorialPlayerDeck = new List<int>();
	public List<int> tutorialEnemyDeck = new List<int>();

	[Header("Gameplay")]
	public int highScore;
	public int xp;
	public int xpPre;
	/// <summary>
	/// Fractions of lvlReq from 0 to 1; Update eases xpBarX toward xpBarTgt and scales xpBar by it.
	/// </summary>
	public float xpBarTgt;
	public float xpBarX;
	public RectTransform xpBar;
	public RectTransform xpBarPre;
	public int level;
	public int lvlReq;
	bool levelUp;
	public int turnNumber;
	public Text textTotal;
	public Text textNHS;
	public Text levelText;
	public Text scoreText;
	public Text turnText;

	public bool playerTurn;
	public bool dragging;
	public int cardNumber;
	public GameObject activeSlot;
	public bool canDrop;

	public GameObject deck;
	public GameObject card;
	public GameObject attackArt;
	public Vector3 attackArtTarget;

	public Text textLevel;
	public Text textLevelNext;
	public GameObject newCardPack;
	
	//Drag
	public int dragSuit;

	//Deck for this round.
	public int playerDeckCount;
	public int enemyDeckCount;
	public int enemyCardCount;

	//Win
	public int winPoints;
	int trenchPoints;
	int defeatPoints;
	/// <summary>
	/// Scratch references for the acting card and its target, shared by Attack, EnemyMove and
	/// OverwatchCheck; each coroutine reassigns them before use.
	/// </summary>
	cardBehaviour cBhv;
	cardBehaviour eCBhv;


	//Slot Info
	public bool slotEmpty;
	public bool slotEnemy;
	public bool slotPlayer;
	public bool slotPlayerCard;
	public bool slotEnemyCard;
	public bool slotInRange;
	public bool slotCanAttack;
	public bool slotCanHeal;
	public bool slotCanBomb;
	public int slotValue;

	missionInformation missionInfo;

	public int boardWidth;
	public int boardLength;

	[Header("Score")]
	public int total;

	/// <summary>
	/// Displayed score, counted up step by step by CalcScore while total holds the final figure;
	/// Update formats it to six digits and lights campaign stars from it.
	/// </summary>
	public float uiTotal;

	[Header("Difficulty")]
	public bool setDiff;
	public int difficulty;
	public int[] diffValue;
	public string[] diffName;
	public int[] diffMulti;

	[Header("Tutorial")]
	public bool tutorial;
	public GameObject tutPop;

	public GameObject[] tutorialPops;

	[Header("Campaign")]
	public bool campaign;
	public int missionNo;
	public string missionString;

	CardDescriptions cardDesc;

	//Pop ups
	float popUpScale;
	float popUpTarget;
	[Header("UI Pop Ups")]
	public GameObject stopWatch;

	float fadeTarget;

	public float fadeColor;

	[Header("Images n Sprites")]
	public Image popUpColor;
	public Image fadeBlack;
	public Sprite[] deckOptions;
	public Sprite deckEnemy;

	public Image deckStack;
	public Sprite starSprite;
	public Sprite starEmptySprite;

	[Header("Pop Up Description")]
	public GameObject popUp;
	public Transform popUpCard;
	public GameObject popUpCardTemp;
	public Text PUDTitle;
	public Text PUDValueText;
	public Text PUDValueNumber;
	public Text PUDRangeText;
	public Text PUDRangeNumber;
	public Text PUDSpeedText;
	public Text PUDSpeedNumber;
	public Text PUDPowerName;
	public Text PUDPowerDescrip;

	//Score Strings
	List<string> cardName = new List<string>();
	List<string> cardNameSpecial = new List<string>();
	List<string> powerName = new List<string>();
	List<string> powerNameSpecial = new List<string>();
	List<string> powerDescrip = new List<string>();
	List<string> powerDescripSpecial = new List<string>();
	public List<string> subText = new List<string>();
	public List<string> defSubText = new List<string>();

	[Header("Score Screen")]
	public GameObject victory;
	public Text vicSub;
	public GameObject defeat;
	public Text defSub;
	public GameObject scoreScreen;
	public int currentScore;
	public int scoreDamage;
	public int scoreKills;
	public int scoreHealed;
	public int scoreSpeed;
	public Text textDamage;
	public Text textDamageScore;
	public Text textKills;
	public Text textKillsScore;
	public Text textHealed;
	public Text textHealedScore;
	public Text textSpeedScore;
	public Image[] stars;

	[Header("Misc")]
	public GameObject blastAnim;
	public Animation endButton;

	public Text debugText;

	public Text playerDeckText;
	public Text enemyDeckText;

	public Text currencyText;

	public int deckArt;

	//Placeholder for overwatch and card slot locations.
	public int n;

	/// <summary>
	/// Neighbour offsets; the medic loops in Attack and showRange read the first four entries, so
	/// the array needs at least four.
	/// </summary>
	public Vector2[] cdnl;
	
	// Use this for initialization
	void Start () {
		currencyText.text = "" + jb.currency;

		// Resources.Load reads the TextAsset by name from a Resources folder; JsonUtility fills
		// CardDescriptions, whose lists PopUpDescription later indexes by suit.
		TextAsset json = Resources.Load(cardDescJsonName) as TextAsset;
		string mapJson = json.ToString();

		cardDesc = JsonUtility.FromJson<CardDescriptions>(mapJson);
        cardName = cardDesc.cardName;
        cardNameSpecial = cardDesc.cardNameSpecial;
        powerName = cardDesc.powerName;
        powerNameSpecial = cardDesc.powerNameSpecial;
        powerDescrip = cardDesc.powerDescrip;
        powerDescripSpecial = cardDesc.powerDescripSpecial;

		// PlayerPrefs.GetInt returns 0 for keys never saved, so a first run starts with zero high
		// score, XP and level.
		highScore = PlayerPrefs.GetInt("High Score");
		xp = PlayerPrefs.GetInt("XP");

		level = PlayerPrefs.GetInt("Level");
		levelText.text = "" + level;

		//Define coordinates for card interaction
		SlotArray = new GameObject[boardWidth,5];
		// Each slot array must hold at least boardWidth entries, and the fixed second dimension of
		// five means boardLength above five would overrun the coordinate loop below.
		for (int i = 0; i < boardWidth; i++){
			SlotArray[i,0] = SlotsEnemy[i];
			SlotArray[i,1] = SlotsFront[i];
			SlotArray[i,2] = SlotsMid[i];
			SlotArray[i,3] = SlotsBack[i];
			SlotArray[i,4] = SlotsPlayer[i];
		}

		// Each boardPosition stores its own (column, row), which EnemyMove and OverwatchCheck read
		// back through coord to match watchers with movers.
		for (int i = 0; i < boardLength; i++){
			for (int j = 0; j < boardWidth; j++){
				SlotArray[j,i].GetComponent<boardPosition>().coord = new Vector2(j,i);
			}
		}


		// The int overload of Random.Range excludes its upper bound, so any index of deckOptions
		// can be chosen and none past the end.
		deckArt = UnityEngine.Random.Range(0, deckOptions.Length);


		deckStack.sprite = deckOptions[deckArt];


		//Difficulty Settings
		//Default diff 1 = Solid
		if (campaign || tutorial)//Campaign sets difficulty Via campaign mission info.
			setDiff = ApplicationModel.setDiff;
		else if (!ApplicationModel.setDiff)
			ApplicationModel.gameDiff = 1;

		// campaign and tutorial still hold their inspector values at the branch above; they are
		// overwritten from ApplicationModel only further down. difficulty becomes a point budget
		// taken from diffValue at the chosen index.
		if (setDiff){
			difficulty = diffValue[ApplicationModel.gameDiff];
		
			// A fresh count table of 52 entries is built; the four seeded counts, one at the start
			// of each block of 13, are the pool from which cards are moved into playable
			// positions.
			missionInfo = new missionInformation();

			missionInfo.enemyDeckOwned = new List<int>();

			for (int i = 0; i < 52; i++){
				missionInfo.enemyDeckOwned.Add(0);
			}
			//Spare AI cards used for difficulty scaling
			missionInfo.enemyDeckOwned[0] = 7;
			missionInfo.enemyDeckOwned[13] = 6;
			missionInfo.enemyDeckOwned[26] = 6;
			missionInfo.enemyDeckOwned[39] = 7;
			//Create a random selection of cards for the AI up to the total difficulty rating
			while (difficulty > 0){
				int tempScale = 15; //maxiumum card value
				if (difficulty <= 15) //minimum card point requirement is 2
					tempScale = difficulty + 1;
				int tempCard = UnityEngine.Random.Range(2, tempScale); //Card value
				int tempSuit = UnityEngine.Random.Range(0, 4); //Card suit
				int tempPos = (tempSuit * 13) + (tempCard - 2); //AI deck location
				int tempRef = tempSuit * 13; //Spare card position in AI owned deck list - based on suit
				int i = 0;
				// Walks forward from the block's first index to the first nonzero count, usually
				// the seeded pool but possibly a card already placed, which is then moved to
				// tempPos instead.
				while (missionInfo.enemyDeckOwned[tempRef + i] == 0){ //Iterate location until an card is found
					i += 1;
				}
				if (missionInfo.enemyDeckOwned[tempRef + i] > 0){ //verify AI has a spare card and move it to the deck as required
					missionInfo.enemyDeckOwned[tempRef + i] --;
					missionInfo.enemyDeckOwned[tempPos] ++;

					difficulty -= tempCard; //remove deduction from difficulty remaining
				}
			}

			Debug.Log("Diff Left " + difficulty);
		}

		// Campaign missions replace the table with the mission's own JSON, discarding any deck
		// built above, and switch the high score to the per-mission key.
		campaign = ApplicationModel.campaign;
		if (campaign){
			missionNo = ApplicationModel.campaignMission;
			missionString = "mission" + missionNo;
			highScore = PlayerPrefs.GetInt(missionString + "Score");

			TextAsset json2 = Resources.Load("mission" + missionNo) as TextAsset;
    	    string mapJson2 = json2.ToString();  

        	missionInfo = JsonUtility.FromJson<missionInformation>(mapJson2);
		}
		tutorial = ApplicationModel.tutorial;

		//Create the deck to be used for this round using the players available deck

		if (!tutorial){
			//First make a deck for the player, aka, a card for every one owned.
			for (int i = 0; i < 52; i++){
					// Each index is added once per owned copy, so a count of 2 at index 7 adds 7
					// twice; the counts themselves stay in jb.playerDeckCurrent and are
					// decremented by SetCards as cards are dealt.
					for (int j = 0; j < jb.playerDeckCurrent[i]; j++){
						playerDeckRoll.Add(i);
					}
			}
			for (int i = 0; i < 52; i++){
					for (int j = 0; j < missionInfo.enemyDeckOwned[i]; j++){
						enemyDeckRoll.Add(i);
					}
			}

			//Now shuffle
			for (int i = 0; i < playerDeckRoll.Count; i ++){
				// Fisher–Yates shuffle: each position swaps with a random position from itself to
				// the end, the int Random.Range excluding Count.
				int tempSwap;
				tempSwap = playerDeckRoll[i];
				
				int tempEnd = UnityEngine.Random.Range(i,playerDeckRoll.Count);
				playerDeckRoll[i] = playerDeckRoll[tempEnd];
				playerDeckRoll[tempEnd] = tempSwap;
			}
			for (int i = 0; i < enemyDeckRoll.Count; i ++){
				int tempSwap;
				tempSwap = enemyDeckRoll[i];
				
				int tempEnd = UnityEngine.Random.Range(i,enemyDeckRoll.Count);
				enemyDeckRoll[i] = enemyDeckRoll[tempEnd];
				enemyDeckRoll[tempEnd] = tempSwap;
			}
		}

		// The tutorial replaces both decks with the inspector lists in their given order,
		// unshuffled, and rebuilds the matching count tables, overwriting jb.playerDeckCurrent
		// with counts for the tutorial deck alone.
		if (tutorial){
			missionInfo.enemyDeckOwned = new List<int>();


			for (int i = 0; i < 52; i++){
				missionInfo.enemyDeckOwned.Add(0);
			}

			enemyDeckRoll = new List<int>(); //Bug where deck rolls aren't cleared and cards remain even after reset

			for (int i = 0; i < tutorialEnemyDeck.Count; i ++){
				enemyDeckRoll.Add(tutorialEnemyDeck[i]);
				missionInfo.enemyDeckOwned[tutorialEnemyDeck[i]] ++;
			}

			jb.playerDeckCurrent = new List<int>();
			for (int i = 0; i < 52; i++){
				jb.playerDeckCurrent.Add(0);
			}

			playerDeckRoll = new List<int>();

			for (int i = 0; i < tutorialPlayerDeck.Count; i ++){

				playerDeckRoll.Add(tutorialPlayerDeck[i]);

				jb.playerDeckCurrent[tutorialPlayerDeck[i]] ++;
			}
		}

		// These two sums are only written to the log; nothing below reads them.
		int tempDiffEnemy = 0;
		for (int i = 0; i < missionInfo.enemyDeckOwned.Count; i++){
			tempDiffEnemy += jb.defaultDeckValue[missionInfo.enemyDeckOwned[i]];
		}
		Debug.Log("Enemy Deck Value = " + tempDiffEnemy);
		
		
		int tempDiffPlayer = 0;
		for (int i = 0; i < jb.playerDeckCurrent.Count; i ++){
			tempDiffPlayer += jb.defaultDeckValue[jb.playerDeckCurrent[i]];
		}
		Debug.Log("Player Deck Value = " + tempDiffPlayer);

		//Initial deck count
		playerDeckCount = playerDeckRoll.Count;
		enemyDeckCount = enemyDeckRoll.Count;
		// enemyCardCount keeps the starting deck size, while enemyDeckCount counts down as
		// SetEnemyCards deals.
		enemyCardCount = enemyDeckRoll.Count;
		playerDeckText.text = "" + playerDeckCount;
		enemyDeckText.text = "" + enemyDeckCount;

		fadeBlack.gameObject.SetActive(true);
		// The black overlay covers the board while Deal waits half a second before the first hands
		// appear.
		StartCoroutine(Deal());
		
	}

	/// <summary>
	/// Deals both opening hands after the fade, then gives the first move to the player; the
	/// tutorial shows its pop-up from the first turn.
	/// </summary>
	IEnumerator Deal(){
		yield return new WaitForSeconds(0.5f);
		fadeBlack.gameObject.SetActive(false);
		SetCards();
		SetEnemyCards();	

		playerTurn = true;
		stopWatch.SetActive(false);

		if (tutorial){
			tutPop.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update () {
		// The fade animates only while fadeColor is above zero; Lerp at rate 10 per second closes
		// most of the gap to fadeTarget within a few frames.
		if (fadeColor > 0){
			fadeColor = Mathf.Lerp(fadeColor, fadeTarget, 10 * Time.deltaTime);	
			fadeBlack.color = new Color(0f,0f,0f, fadeColor);
		}

		if(Input.GetKeyDown(KeyCode.Escape)){
			StartCoroutine(LoadMenu());
        }

		attackArt.transform.position = Vector3.MoveTowards(attackArt.transform.position, attackArtTarget, 10 * Time.deltaTime);
		
		textTotal.text = "" + uiTotal.ToString("000000");
		// Compared against uiTotal, the counted-up figure, so the banner appears partway through
		// the CalcScore animation once the running count passes the stored high score.
		if (uiTotal > highScore){
			textNHS.text = "NEW HIGH SCORE";
			highScore = total;
		}
		
		if (campaign){
			// Stars light as the running count crosses each of the three thresholds in
			// missionInfo.starScore, which therefore needs at least three entries.
			for (int i = 0; i < 3 ; i++){
				if (uiTotal >= missionInfo.starScore[i]){
					stars[i].sprite = starSprite;
				}
			}
		}

		// At 0.5 per second a full bar takes two seconds. On reaching exactly 1, which XPBar
		// targets after a level-up, the bar resets and XPBar runs again so carried-over XP
		// animates from zero for the next level.
		xpBarX = Mathf.MoveTowards(xpBarX, xpBarTgt, 0.5f * Time.deltaTime);
		Vector3 tgtScale = new Vector3(xpBarX, 1, 1);
		if (xpBarX == 1){
			levelUp = false;
			xpBarX = 0;
			XPBar();
		}
		xpBar.localScale = tgtScale;

		// Opening and closing scale the panel vertically at 10 per second, so a full change takes
		// a tenth of a second, matching the wait in PopUpClose; the backdrop alpha jumps straight
		// to 0.58 times the target.
		popUpScale = Mathf.MoveTowards(popUpScale, popUpTarget, 10 * Time.deltaTime);
		popUpColor.color = new Color(0,0,0,popUpTarget *0.58f);
		popUp.GetComponent<RectTransform>().localScale = new Vector3(1,popUpScale,1);
	}

	/// <summary>
	/// Sets the fade target so the overlay darkens, then switches to the Menu scene after 0.6
	/// seconds; Escape, Exit and Lose all route through here.
	/// </summary>
	IEnumerator LoadMenu(){
		fadeBlack.gameObject.SetActive(true);
		fadeTarget = 1;

		yield return new WaitForSeconds(0.6f);

		SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// Fills each empty slot of the three-card hand from the front of playerDeckRoll while cards
	/// remain. If the count for the drawn index is already zero, the loop walks to the next index
	/// with a nonzero count, wrapping from 51 to 0, so a roll of 51 with no copies left lands on
	/// the first owned index from 0 upward; it relies on some count being nonzero whenever
	/// playerDeckCount is above zero.
	/// </summary>
	public void SetCards(){
		Debug.Log("Dealing Player Cards");
		DebugPop("Dealing Player Cards");
		//Create how many cards are left in the players hand.
		for (int i = 0; i < 3; i ++){
			if (playerDeckCount > 0 && playerHandEmpty[i]){
				GameObject temp = Instantiate(card, deck.transform.position, Quaternion.identity);
				temp.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
				int tempCard = playerDeckRoll[0];
				while (jb.playerDeckCurrent[tempCard] == 0){
					tempCard ++;
					if (tempCard > 51){
						tempCard = 0;
					}
				}
				// Value, label, special flag and suit all come from the jb.defaultDeck tables at
				// the resolved index rather than the rolled one, so the card matches the count
				// that is decremented below.
				cardBehaviour tempCB = temp.GetComponent<cardBehaviour>();
				tempCB.value = jb.defaultDeckValue[tempCard];
				tempCB.valueText.text = jb.defaultDeck[tempCard];
				// Parenting with worldPositionStays false places the card at its hand slot, while
				// its art is put back at the deck's position.
				temp.GetComponent<RectTransform>().SetParent(playerHand[i].transform, false);
				tempCB.cardArt.transform.position = deck.transform.position;
				
				tempCB.hand = playerHand[i].transform;
				tempCB.handPosition = i;
				tempCB.player = true;
				tempCB.special = jb.defaultDeckSpecial[tempCard];
				tempCB.suit = jb.defaultDeckSuit[tempCard];

				temp.SetActive(true);

				jb.playerDeckCurrent[tempCard] --;

				playerHandEmpty[i] = false;

				playerDeckCount --;
				playerDeckText.text = "" + playerDeckCount;

				playerDeckRoll.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Mirrors SetCards for the enemy, drawing against missionInfo.enemyDeckOwned, and also records
	/// each new card in enemyCards, the list EnemyTurn plays from.
	/// </summary>
	public void SetEnemyCards(){
		Debug.Log("Dealing Enemy Cards");
		DebugPop("Dealing Enemy Cards");
		for (int i = 0; i < 3; i ++){
			if (enemyDeckCount > 0 && enemyHandEmpty[i]){
				GameObject temp = Instantiate(card, deck.transform.position, Quaternion.identity);
				temp.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
				int tempCard2 = enemyDeckRoll[0];
				while (missionInfo.enemyDeckOwned[tempCard2] == 0){
					tempCard2 ++;
					if (tempCard2 > 51){
						tempCard2 = 0;
					}
				}
				cardBehaviour tempCB = temp.GetComponent<cardBehaviour>();
				tempCB.value = jb.defaultDeckValue[tempCard2];
				tempCB.valueText.text = jb.defaultDeck[tempCard2];
				temp.GetComponent<RectTransform>().SetParent(enemyHand[i].transform, false);
				tempCB.cardArt.transform.position = deck.transform.position;
				
				tempCB.hand = enemyHand[i].transform;
				tempCB.handPosition = i;
				tempCB.enemy = true;
				tempCB.special = jb.defaultDeckSpecial[tempCard2];
				tempCB.suit = jb.defaultDeckSuit[tempCard2];

				temp.SetActive(true);

				missionInfo.enemyDeckOwned[tempCard2] --;

				enemyHandEmpty[i] = false;

				enemyDeckCount --;
				enemyDeckText.text = "" + enemyDeckCount;

				enemyCards.Add(temp);

				enemyDeckRoll.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Zeroes, then rebuilds each column's totals from the slotValue of every slot holding that
	/// side's card and updates the lane labels; PlayCardTrench sees current numbers only after this
	/// has run.
	/// </summary>
	public void RefreshLanes(){
		for (int i = 0; i < boardWidth; i++){
			ColEnemy[i] = 0;
			ColPlayer[i] = 0;
		}
		for (int i = 0; i < boardWidth; i++){
			for (int j = 0; j < boardLength; j++){
				if (SlotArray[i,j].transform.GetComponent<boardPosition>().enemyCard){
					ColEnemy[i] += SlotArray[i,j].transform.GetComponent<boardPosition>().slotValue;
				}
				if (SlotArray[i,j].transform.GetComponent<boardPosition>().playerCard){
					ColPlayer[i] += SlotArray[i,j].transform.GetComponent<boardPosition>().slotValue;
				}
			}
			ColTextEnemy[i].text = "" + ColEnemy[i];
			ColTextPlayer[i].text = "" + ColPlayer[i];
		}
	}

	//End turn button
	public void EndTurn(){
		// Order matters: the player's hand is refilled and every board card readied before Attack
		// starts, and Attack hands on to EnemyMove and then EnemyTurn, which ends by returning
		// control to the player.
		Debug.Log("End Turn");
		DebugPop("End Turn");
		endButton.Play("turnWait");
		playerTurn = false;
		stopWatch.SetActive(true);
		SetCards();
		ResetReady();
		StartCoroutine(Attack());
	}

	/// <summary>
	/// Advances each ready enemy card toward the player row. Rows are visited from 3 down to 0, so
	/// cards nearer the player move first and free slots for the cards behind them.
	/// </summary>
	IEnumerator EnemyMove(){
		Debug.Log("Enemy Move");
		DebugPop("Enemy Move");

		for (int j = 3; j >= 0; j--){
			for (int i = 0; i < boardWidth; i++){
				if (SlotArray[i,j].transform.GetComponent<boardPosition>().enemyCard){
					DebugPop("Enemy Move Card " + i + "," + j);

					GameObject card = SlotArray[i,j].transform.GetComponent<boardPosition>().slottedCard;
					if (card.GetComponent<cardBehaviour>().ready){
						card.GetComponent<cardBehaviour>().Unready();

						int speed = card.GetComponent<cardBehaviour>().speed;

						bool canMove = false;
						int newY = 0;

						// Scans from the card's own row up to speed rows ahead, stops at the first
						// player card, and keeps the farthest empty slot seen. Example: a card on
						// row 1 with speed 2 and rows 2 and 3 empty ends on row 3; a player card
						// on row 3 stops it at row 2. Enemy cards in between do not end the scan,
						// so a card can pass them.
						for (int k = j; k <= j + speed; k++){
							if (k >= 0 && k < boardLength){
								if (SlotArray[i, k].GetComponent<boardPosition>().playerCard){//Player card behind occupied space
									break;
								}

								if (SlotArray[i,k].GetComponent<boardPosition>().empty){
									canMove = true;
									newY = k;
								}
							}
						}

						// The old slot's flags and value are cleared before the card is sent to
						// row newY.
						if (canMove && SlotArray[i,newY].GetComponent<boardPosition>().empty){
							SlotArray[i,j].GetComponent<boardPosition>().empty = true;
							SlotArray[i,j].GetComponent<boardPosition>().playerCard = false;
							SlotArray[i,j].GetComponent<boardPosition>().enemyCard = false;
							SlotArray[i,j].GetComponent<boardPosition>().slotValue = 0;

							//Called here instead of in coroutine to resolve null card ref
							card.GetComponent<cardBehaviour>().CallNewSlot(SlotArray[i,newY], 0f, false, string.Empty);

							yield return new WaitForSeconds(0.2f);
							// A ready player overwatch card in the same column fires when
							// watcher.y - l == newY for some l from 0 to range, so a watcher on
							// row 4 with range 2 covers rows 2 to 4. playerTurn stays false and
							// the stopwatch shows until the reaction ends.
							foreach (GameObject watcher in overwatchPlayer){
								cBhv = watcher.GetComponent<cardBehaviour>();

								if (cBhv.ready){
									for (int l = 0; l < cBhv.range+1; l++){
										if (watcher.transform.parent.GetComponent<boardPosition>().coord.x == i && 
											watcher.transform.parent.GetComponent<boardPosition>().coord.y - l == newY){
											
											playerTurn = false;
											stopWatch.SetActive(true);

											card.GetComponent<cardBehaviour>().tgtColTgt = new Color(1,1,1,1);

											yield return new WaitForSeconds(0.25f);
											cBhv.SpeechPop("ENEMY SIGHTED!");
											cBhv.GetComponent<RectTransform>().localScale = new Vector3(1.16f,1.16f,1.16f);
											yield return new WaitForSeconds(0.5f);

											card.GetComponent<cardBehaviour>().tgtColTgt = new Color(1,1,1,0);

											cBhv.CallAttack(card.GetComponent<cardBehaviour>());
											cBhv.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
											yield return new WaitForSeconds(0.75f);
															
											playerTurn = true;
											stopWatch.SetActive(false);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		yield return new WaitForSeconds(0.25f);
		StartCoroutine(EnemyTurn());
	}

	/// <summary>
	/// Calls Ready on the card in every occupied slot, on either side, then refreshes the lane
	/// totals.
	/// </summary>
	public void ResetReady(){
		for (int i = 0; i < boardLength; i++){
			for (int j = 0; j < boardWidth; j++){
				if (!SlotArray[j,i].transform.GetComponent<boardPosition>().empty){
					cardBehaviour cardBhv = SlotArray[j,i].transform.GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();
					cardBhv.Ready();
				}
			}
		}
		RefreshLanes();
	}

	/// <summary>
	/// Plays the enemy hand one card per pass, cycling the index through enemyCards and wrapping at
	/// its end; it stops when the list empties, after ten passes, or one pass after the list falls
	/// to one card or fewer.
	/// </summary>
	IEnumerator EnemyTurn(){
		Debug.Log("Enemy Turn");
		DebugPop("Enemy Turn");
		bool done = false;
		int safe = 0;

		n = 0;

		while (enemyCards.Count > 0){

			safe ++;
			if (safe > 10){ //catch in case no card is available.
				break;
			}

			if (n >= enemyCards.Count){ //Resets n and loops around
				n = 0;
			}
			
			bool played = false;

			// Ordinary cards: suit 2 reinforces a damaged enemy unit, and any other suit goes to
			// the enemy row through PlayCardTrench.
			if (!enemyCards[n].GetComponent<cardBehaviour>().special){
				//1.1 AI move to heal any damaged units - this is safe if left.
				if (!played && enemyCards[n].GetComponent<cardBehaviour>().suit == 2){
					DebugPop("Enemy Heal Card");
					// Finds the enemy card with the lowest slotValue below 10, scanning rows top
					// to bottom, with ties keeping the first found. Its value rises by the played
					// card's value and is capped at 10, so 7 plus 5 gives 10.
					int lowestHealth = 10;
					int lhCoordX = 0;
					int lhCoordY = 0;

					for (int j = 0; j < boardLength; j++){
						for (int i = 0; i < boardWidth; i++){
							if (SlotArray[i,j].GetComponent<boardPosition>().enemyCard && SlotArray[i,j].GetComponent<boardPosition>().slotValue < lowestHealth){
								lowestHealth = SlotArray[i,j].GetComponent<boardPosition>().slotValue;
								lhCoordX = i;
								lhCoordY = j;
							}
						}
					}

					if (lowestHealth < 10){//Limit max AI health here.
						cardBehaviour otherCard = SlotArray[lhCoordX,lhCoordY].GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();
						enemyCards[n].transform.SetParent(otherCard.gameObject.transform, false);
						enemyCards[n].GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

						float distance = Vector3.Distance(otherCard.gameObject.transform.position, enemyCards[n].transform.position);
						otherCard.value += enemyCards[n].GetComponent<cardBehaviour>().value;
						if (otherCard.value > 10){
							//clip value
							otherCard.value = 10;
						}
						otherCard.gameObject.transform.parent.GetComponent<boardPosition>().slotValue = otherCard.value;
						yield return new WaitForSeconds(12*distance);

						// Destroy with delay 0 takes effect at the end of the frame, so the card's
						// component can still be read below to free its hand slot.
						Destroy(enemyCards[n],0);

						otherCard.SpeechPop("REINFORCEMENTS!");
						otherCard.Refresh();
						enemyHandEmpty[enemyCards[n].GetComponent<cardBehaviour>().handPosition] = true;
						played = true;
						enemyCards.RemoveAt(n);
					} else {
						// With no damaged unit the card counts as played but stays in enemyCards
						// for a later pass.
						played = true;
					}
				}

				if (!played && enemyCards[n].GetComponent<cardBehaviour>().suit != 2){
					DebugPop("Enemy Play Suit - " + enemyCards[n].GetComponent<cardBehaviour>().suit);
					PlayCardTrench(n);
					played = true;
				}
			} else {

				//1.2 Play a special element onto a unit - No real preference.
				if (!played && enemyCards[n].GetComponent<cardBehaviour>().suit == 1){
					DebugPop("Enemy Play Special - " +  enemyCards[n].GetComponent<cardBehaviour>().suit + "-" + enemyCards[n].GetComponent<cardBehaviour>().value);
					
					// Despite their names, these lists collect slots holding player cards, and one
					// of them is chosen at random as the target.
					List<int> emptySlotsX = new List<int>();
					List<int> emptySlotsY = new List<int>();
					for (int j = 0; j < boardLength; j ++){
						for(int i = 0; i < boardWidth; i++){
							if (SlotArray[i,j].GetComponent<boardPosition>().playerCard){
								emptySlotsX.Add(i);
								emptySlotsY.Add(j);
							}
						}
					}

					if (emptySlotsX.Count > 0){

						int tempDice = UnityEngine.Random.Range(0,emptySlotsX.Count);
						
						int tempY = emptySlotsY[tempDice];
						int tempCoord = emptySlotsX[tempDice];

						activeSlot = SlotArray[tempCoord,tempY];

						cardBehaviour otherCard = activeSlot.GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();

						activeSlot.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);

						enemyCards[n].transform.SetParent(otherCard.transform, false);
						enemyCards[n].GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

						float distance = Vector3.Distance(otherCard.gameObject.transform.position, enemyCards[n].transform.position);
						yield return new WaitForSeconds(12*distance);

						// The played card is shrunk to nothing and then attacks the chosen player
						// card through CallAttack; its hand slot is freed and it leaves
						// enemyCards.
						enemyCards[n].GetComponent<RectTransform>().localScale = new Vector3(0,0,0);

						enemyCards[n].GetComponent<cardBehaviour>().CallAttack(otherCard);
						
						enemyHandEmpty[enemyCards[n].GetComponent<cardBehaviour>().handPosition] = true;
						enemyCards.RemoveAt(n);
						played = true;
					} else {
						played = true;
					}
				} 

				if (!played && enemyCards[n].GetComponent<cardBehaviour>().suit != 1){
					DebugPop("Enemy Play Special - " +  enemyCards[n].GetComponent<cardBehaviour>().suit + "-" + enemyCards[n].GetComponent<cardBehaviour>().value);
					PlayCardTrench(n);
					played = true;
				}
			}

			// The index advances even after a RemoveAt, so the card that slid into the freed
			// position waits until the index wraps: from [A, B, C], placing A leaves [B, C] with
			// the index at 1, so C is tried next.
			n ++;

			// done is tested before it is set, so the loop runs one more pass after enemyCards
			// drops to one card or fewer: with three cards placed in turn, the pass that leaves
			// one sets done and the next pass plays the last.
			if (done){
				break;
			}

			if (enemyCards.Count <= 1){
				done = true;
			}

			if (played){
				yield return new WaitForSeconds(0.125f);
			}
		}

		// After the AI plays, lane totals are rebuilt and the enemy hand refilled before the next
		// turn begins.
		RefreshLanes();
		SetEnemyCards();

		yield return new WaitForSeconds(0.125f);
		turnNumber ++;
		turnText.text = "TURN " + turnNumber;
		ResetReady();

		// Player overwatch cards are re-armed for the enemy's next move and show the second power
		// icon.
		for (int i = 0; i < boardLength; i ++){
			for (int j = 0; j < boardWidth; j++){
				if (SlotArray[j,i].transform.GetComponent<boardPosition>().playerCard){
					cardBehaviour card = SlotArray[j,i].transform.GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();
					if (card.overwatch){
						card.overwatchReady = true;
						card.powerIcon.sprite = card.iconsPower[1];
					}
				}
			}
		}
		
		playerTurn = true;

		stopWatch.SetActive(false);
		endButton.Play("turnTurn");

		// Each tutorial turn hides the previous pop-up and shows the one for the new turn number;
		// as turnNumber reaches 5 this reads tutorialPops[5] before the tutorial switches off, so
		// the array needs that many entries.
		if (tutorial){
			tutPop.SetActive(true);
			tutorialPops[turnNumber - 1].SetActive(false);
			tutorialPops[turnNumber].SetActive(true);
		}

		if (turnNumber == 5){
			tutorial = false;
		}
	}

	/// <summary>
	/// Chooses the enemy-row column where the player's lane total most exceeds the enemy's. The
	/// scan starts at a random column and wraps after 4, so among equal scores the first one met
	/// wins. Example: a lane with ColPlayer 6 and ColEnemy 2 scores 4 and beats a lane at 0. When
	/// no enemy-row slot is empty, the card stays in hand and in enemyCards.
	/// </summary>
	void PlayCardTrench(int n){
		int tempBestScore = -40;
		int coordBest = 0;
		int dice2 = UnityEngine.Random.Range(0,5);
		bool possible = false;

		for (int i = 0; i < boardWidth; i ++){
			if (SlotsEnemy[dice2].GetComponent<boardPosition>().empty){
				possible = true;
				int temp = ColPlayer[dice2] - ColEnemy[dice2];
				
				if (temp > tempBestScore){
					tempBestScore = temp;
					coordBest = dice2;
				}
			}
			if (dice2 == 4){
				dice2 = 0;
			} else {
				dice2 ++;
			}
		}

		if (possible){
			activeSlot = SlotsEnemy[coordBest];
			enemyCards[n].GetComponent<cardBehaviour>().CallNewSlot(activeSlot, 0f, false, string.Empty);

			enemyHandEmpty[enemyCards[n].GetComponent<cardBehaviour>().handPosition] = true;

			// Overwatch cards join overwatchEnemy so that OverwatchCheck can react to player
			// moves.
			if (enemyCards[n].GetComponent<cardBehaviour>().overwatch == true){
				overwatchEnemy.Add(enemyCards[n]);
			}

			enemyCards.RemoveAt(n);
		}
	}
	
	/// <summary>
	/// Places the card on an empty slot in rows 0 to 2, each equally likely, clears its special
	/// flag and frees its hand slot.
	/// </summary>
	void PlayCardNoMansLand(int n){
		List<int> emptySlotsX = new List<int>();
		List<int> emptySlotsY = new List<int>();
		for (int j = 0; j < 3; j ++){
			for(int i = 0; i < boardWidth; i++){
				if (SlotArray[i,j].GetComponent<boardPosition>().empty){
					emptySlotsX.Add(i);
					emptySlotsY.Add(j);
				}
			}
		}

		int dice = UnityEngine.Random.Range(0,emptySlotsX.Count);
		
		int tempY = emptySlotsY[dice];
		int tempCoord = emptySlotsX[dice];

		activeSlot = SlotArray[tempCoord,tempY];
		
		enemyCards[n].GetComponent<cardBehaviour>().CallNewSlot(activeSlot, 0f, false, string.Empty);
		enemyCards[n].GetComponent<cardBehaviour>().SpeechPop("CURAHEE!");
		enemyCards[n].GetComponent<cardBehaviour>().special = false;
		enemyHandEmpty[enemyCards[n].GetComponent<cardBehaviour>().handPosition] = true;
		enemyCards.RemoveAt(n);
	}

	/// <summary>
	/// Each ready enemy card, visited row by row from the enemy side, either fights or heals.
	/// Non-medics hit the nearest player card up to range rows ahead in the same column. Medics
	/// check the four cdnl neighbours and heal an enemy card below 10, with the last qualifying
	/// neighbour in cdnl order winning. Lane totals refresh after each row.
	/// </summary>
	IEnumerator Attack(){//Fight and heal
		Debug.Log("Enemy Attack");
		DebugPop("Enemy Attack");
		for (int j = 0; j < boardLength; j++){
			for(int i = 0; i < boardWidth; i++){
				bool fight = false;
				bool heal = false;
				int range = 1;

				if (SlotArray[i,j].GetComponent<boardPosition>().enemyCard){
					DebugPop("Enemy Attacking " + i + "," + j);

					if (SlotArray[i,j].GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>() == null){
						Debug.Log(activeSlot + " has no card but enemy is trying to attack with it");
						DebugPop("Game - 707");
					}
					cBhv = SlotArray[i,j].GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();

					if (cBhv.ready){
						range = cBhv.range;
						if (!cBhv.medic){
							for (int k = 1; k <= range; k ++){
								if (j+k < boardLength && !fight && !heal && SlotArray[i,j+k].GetComponent<boardPosition>().playerCard){
									eCBhv = SlotArray[i,j+k].GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();
									
									fight = true;
								}
							}
						} else {
							for (int k = 0; k < 4; k ++){
								int tempI = i + (int)cdnl[k].x;
								int tempJ = j + (int)cdnl[k].y;

								if (tempI >= 0 && tempI < boardWidth && tempJ >= 0 && tempJ < boardLength){
									boardPosition tempHealBP = SlotArray[tempI, tempJ].GetComponent<boardPosition>();

									if (tempHealBP.enemyCard && tempHealBP.slotValue < 10){
										eCBhv = SlotArray[tempI,tempJ].GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();

										heal = true;
									}
								}
							}
						}
					}

					if (fight){
						float rolli = UnityEngine.Random.Range(0.1f,100);

						cBhv.CallAttack(eCBhv);

							yield return new WaitForSeconds(0.9f);
					}
					
					if (heal){
						float rolli = UnityEngine.Random.Range(0.1f,100);

						cBhv.CallHeal(eCBhv);
							yield return new WaitForSeconds(0.75f);
					}
				}	
			}
			RefreshLanes();
		}

		// The tutorial skips enemy movement and goes straight to playing cards.
		if (!tutorial){
			StartCoroutine(EnemyMove());
		} else {
			StartCoroutine(EnemyTurn());
		}
	}

	/// <summary>
	/// Marks where a player card at (xcoord, ycoord) may move or act, setting the colTgt, inRange,
	/// canAttack and canHeal flags that hideRange later clears. Sideways moves reach speed columns
	/// each way and forward moves speed rows toward row 0, both stopping at the first enemy card
	/// and marking only empty slots. Example: from (2,4) with speed 1, columns 1 and 3 of row 4 and
	/// row 3 of column 2 light up if empty.
	/// </summary>
	public void showRange(int speed, int range, int xcoord, int ycoord, bool assault, bool medic){
	//Horizontal lanes - highlight speed
		for (int i = xcoord; i <= xcoord + speed; i++){
			if (i >= 0 && i < boardWidth){
				if (SlotArray[i,ycoord].GetComponent<boardPosition>().enemyCard){
					break;
				}

				if (SlotArray[i,ycoord].GetComponent<boardPosition>().empty){
					SlotArray[i,ycoord].GetComponent<boardPosition>().colTgt = new Color(1,1,1,1);
					SlotArray[i,ycoord].GetComponent<boardPosition>().inRange = true;
				}
			}
		}
		
		for (int i = xcoord; i >= xcoord-speed; i--){
			if (i >= 0 && i < boardWidth){
				if (SlotArray[i,ycoord].GetComponent<boardPosition>().enemyCard){
					break;
				}

				if (SlotArray[i,ycoord].GetComponent<boardPosition>().empty){
					SlotArray[i,ycoord].GetComponent<boardPosition>().colTgt = new Color(1,1,1,1);
					SlotArray[i,ycoord].GetComponent<boardPosition>().inRange = true;
				}
			}
		}

	//Step forward and highlight with no speed.
		for (int i = ycoord-1; i >= ycoord-speed; i--){
			if (i >= 0 && i < boardLength){
				if (SlotArray[xcoord,i].GetComponent<boardPosition>().enemyCard){
					break;
				}

				if (SlotArray[xcoord,i].GetComponent<boardPosition>().empty){
					SlotArray[xcoord,i].GetComponent<boardPosition>().colTgt = new Color(1,1,1,1);
					SlotArray[xcoord,i].GetComponent<boardPosition>().inRange = true;
				}
			}
		}
	
	//Highlight range of attack in same lane.
		for (int i = ycoord-1; i >= ycoord-range; i--){
			// Attack range runs up to range rows toward the enemy, so range 2 from row 4 covers
			// rows 3 and 2. Without assault every enemy card in that stretch becomes a target,
			// with assault only the nearest.
			if (i >= 0 && i < boardLength){
				if (SlotArray[xcoord,i].GetComponent<boardPosition>().enemyCard){
					SlotArray[xcoord,i].GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>().tgtColTgt = new Color(1,1,1,1);
					SlotArray[xcoord,i].GetComponent<boardPosition>().canAttack = true;

					if (assault)
						break;
				}
			}
		}

	//Medic healing choice
		if (medic){
			for (int k = 0; k < 4; k ++){ //0 to 3
				// Only neighbours holding a player card below 10 are offered for healing, the same
				// cap the AI heal uses.
				int tempI = xcoord + (int)cdnl[k].x;
				int tempJ = ycoord + (int)cdnl[k].y;

				if (tempI >= 0 && tempI < boardWidth && tempJ >= 0 && tempJ < boardLength){
					boardPosition tempHealBP = SlotArray[tempI, tempJ].GetComponent<boardPosition>();

					if (tempHealBP.playerCard && tempHealBP.slotValue < 10){
						tempHealBP.slottedCard.GetComponent<cardBehaviour>().tgtColHeal = new Color(1,1,1,1);
						tempHealBP.canHeal = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Highlights only the empty slots in row 4, the player's own row.
	/// </summary>
	public void showSlots(){
		for (int i = 0; i < boardWidth; i++){
			if (SlotArray[i,4].GetComponent<boardPosition>().empty){
				SlotArray[i,4].GetComponent<boardPosition>().colTgt = new Color(1,1,1,1);
			}
		}
	}

	/// <summary>
	/// Highlights empty slots in every row except the enemy row 0.
	/// </summary>
	public void showSpecialEmpty(){
		for (int i = 1; i < boardLength; i++){
			for (int j = 0; j < boardWidth; j++){
				if (SlotArray[j,i].GetComponent<boardPosition>().empty){
					SlotArray[j,i].GetComponent<boardPosition>().colTgt = new Color(1,1,1,1);
				}
			}
		}
	}

	/// <summary>
	/// Marks player cards below 10 in rows 1 onward as heal targets.
	/// </summary>
	public void showHealSlots(){
		for (int i = 1; i < boardLength; i++){
			for (int j = 0; j < boardWidth; j++){
				boardPosition tempBP = SlotArray[j,i].GetComponent<boardPosition>();

				if (tempBP.playerCard && tempBP.slotValue < 10){
					tempBP.slottedCard.GetComponent<cardBehaviour>().tgtColHeal = new Color(1,1,1,1);
					tempBP.canHeal = true;
				}
			}
		}
	}

	/// <summary>
	/// Marks every enemy card on the board, in any row, as a bomb target through canBomb.
	/// </summary>
	public void showBombSlots(){
		for (int i = 0; i < boardLength; i++){
			for (int j = 0; j < boardWidth; j++){
				boardPosition tempBP = SlotArray[j,i].GetComponent<boardPosition>();

				if (tempBP.enemyCard){
					tempBP.slottedCard.GetComponent<cardBehaviour>().tgtColTgt = new Color(1,1,1,1);

					
					tempBP.canBomb = true;
				}
			}
		}
	}

	/// <summary>
	/// Clears the highlight and the inRange, canAttack and canHeal flags on every slot, and the
	/// target and heal tints on every slotted card.
	/// </summary>
	public void hideRange(){
		for (int i = 0; i < boardLength; i++){
			for (int j = 0; j < boardWidth; j++){
				SlotArray[j,i].GetComponent<boardPosition>().colTgt = new Color(1,1,1,0);
				SlotArray[j,i].GetComponent<boardPosition>().inRange = false;
				SlotArray[j,i].GetComponent<boardPosition>().canAttack = false;
				SlotArray[j,i].GetComponent<boardPosition>().canHeal = false;

				if (!SlotArray[j,i].GetComponent<boardPosition>().empty){
					SlotArray[j,i].GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>().tgtColTgt = new Color(1,1,1,0);										
					SlotArray[j,i].GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>().tgtColHeal = new Color(1,1,1,0);
				}
			}
		}
	}

	public void CallOverwatchCheck(int x, int y, GameObject mover){
		StartCoroutine(OverwatchCheck(x, y, mover));
	}

	/// <summary>
	/// Each ready enemy overwatch card in column x fires at the mover when coord.y + i == y for
	/// some i from 0 to range, so a watcher on row 0 with range 2 covers rows 0 to 2. Several
	/// watchers can fire in turn, each taking 1.5 seconds of pauses.
	/// </summary>
	IEnumerator OverwatchCheck(int x, int y, GameObject mover){
		foreach (GameObject watcher in overwatchEnemy){
			cBhv = watcher.GetComponent<cardBehaviour>();

			if (cBhv.ready){
				DebugPop ("Overwatch - " + watcher.transform.parent.GetComponent<boardPosition>().coord.x +"-"+ watcher.transform.parent.GetComponent<boardPosition>().coord.y);

				for (int i = 0; i < cBhv.range+1; i++){
					if (watcher.transform.parent.GetComponent<boardPosition>().coord.x == x && 
						watcher.transform.parent.GetComponent<boardPosition>().coord.y + i == y){

						mover.GetComponent<cardBehaviour>().tgtColTgt = new Color(1,1,1,1);


						yield return new WaitForSeconds(0.25f);
						cBhv.SpeechPop("ENEMY SIGHTED!");
						cBhv.GetComponent<RectTransform>().localScale = new Vector3(1.16f,1.16f,1.16f);
						yield return new WaitForSeconds(0.5f);

						cBhv.CallAttack(mover.GetComponent<cardBehaviour>());
						cBhv.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
						yield return new WaitForSeconds(0.75f);
					}
				}
			}
		}
	}

	public void callWin(){
		StartCoroutine(Win());
	}

	/// <summary>
	/// Records whether the menu should reopen in campaign mode, picks a random victory line and
	/// starts scoring.
	/// </summary>
	IEnumerator Win(){
		DebugPop("Win");
		ApplicationModel.campaignMenu = campaign;
		yield return new WaitForSeconds(0f);
		int roll = UnityEngine.Random.Range(0, subText.Count);
		vicSub.text = subText[roll];

		StartCoroutine(CalcScore());
	}

	/// <summary>
	/// Three player trench entries win the match; the test is at least three, so each entry from
	/// the third on starts Win.
	/// </summary>
	public void EnterTrench(){
		winPoints ++;
		trenchPoints ++;

		if (winPoints >= 3)
			StartCoroutine(Win());
	}

	/// <summary>
	/// Three enemy trench entries lose the match; Lose shows the defeat screen for 10 seconds
	/// before returning to the menu.
	/// </summary>
	public void EnemyEnterTrench(){
		defeatPoints ++;
		trenchPoints ++;

		if (defeatPoints >= 3)
			StartCoroutine(Lose());
	}

	IEnumerator Lose(){
		DebugPop("Lose");
		defeat.SetActive(true);
		int roll = UnityEngine.Random.Range(0, defSubText.Count);
		defSub.text = defSubText[roll];

		yield return new WaitForSeconds(10f);
		StartCoroutine(LoadMenu());
	}

	public void Exit(){
		DebugPop("Exit");
		StartCoroutine(LoadMenu());
	}

	/// <summary>
	/// Adds to the running score and shows it; CalcScore feeds the speed bonus through here.
	/// </summary>
	public void UpdateScore(int addScore){
		currentScore += addScore;
		scoreText.text = "SCORE " + currentScore;
	}

	public void DebugPop(string word){
		debugText.text = "" + word;
	}

	/// <summary>
	/// Scores a win: the speed bonus is 20 minus the turn count, floored at zero, and total weights
	/// damage by 100, kills by 1000, heals by 50 and speed by 1000. Example: 12 damage, 3 kills and
	/// 4 heals on turn 8 give 1200 + 3000 + 200 + 12000 = 16400.
	/// </summary>
	IEnumerator CalcScore(){
		if (turnNumber < 20){
			scoreSpeed = 20 - turnNumber;
		} else {
			scoreSpeed = 0;
		}
		
		total = scoreDamage * 100 + scoreKills * 1000 + scoreHealed * 50 + scoreSpeed * 1000;


		if (!campaign){
			if (total > highScore){
				PlayerPrefs.SetInt("High Score", total);
			}
		} else {
			if (total > highScore){
				PlayerPrefs.SetInt(missionString + "Score", total);
			}
			// tempStars ends as the highest threshold met. The stored star count is only ever
			// raised or kept, but currency is paid for every star earned this win, including stars
			// earned before.
			int tempStars = 0;

			for (int i = 0; i < 3; i ++){
				if (total >= missionInfo.starScore[i]){
					int tempCheck = PlayerPrefs.GetInt(missionString + "Stars");
					
					tempStars = i+1;

					if (i+1 >= tempCheck){
						PlayerPrefs.SetInt(missionString + "Stars", tempStars);
					}
				}
			}
			jb.currency += (tempStars * jb.currPerStar);
			PlayerPrefs.SetInt("Currency", jb.currency);
			currencyText.text = "" + jb.currency;

			int tempStarGrab = PlayerPrefs.GetInt(missionString + "Stars");
			Debug.Log("" + missionString + "Stars = " + tempStarGrab);
		}

		// XP needed for the next level is 30000 times level plus 3000 times (level - 1): 30000 at
		// level 1 and 63000 at level 2.
		lvlReq = (30000 * (level)) + (3000 * (level-1));

		// xpPre keeps the old total so XPBar can animate from it to the new one.
		xpPre = xp;
		xp += total;
		PlayerPrefs.SetInt("XP", xp);
		
		scoreScreen.SetActive(true);

		textNHS.text = "";
		XPBar();

		// Counts each category up for the score screen, adding to uiTotal so that the total, the
		// high-score banner and the stars in Update follow along.
		for (int i = 1; i <= scoreDamage; i ++){
			textDamage.text = "" + i;
			textDamageScore.text = "" + (i * 100);
			uiTotal += 100;
			yield return new WaitForSeconds(0.0025f);
		}

		yield return new WaitForSeconds(0.1f);
		for (int i = 1; i <= scoreKills; i ++){
			textKills.text = "" + i;
			textKillsScore.text = "" + (i * 1000);
			uiTotal += 1000;
			yield return new WaitForSeconds(0.025f);
		}

		yield return new WaitForSeconds(0.1f);
		for (int i = 1; i <= scoreHealed; i ++){
			textHealed.text = "" + i;
			textHealedScore.text = "" + (i * 100);
			uiTotal += 100;
			yield return new WaitForSeconds(0.025f);
		}

		yield return new WaitForSeconds(0.1f);
		
		for (int i = 1; i <= scoreSpeed; i ++){
			textSpeedScore.text = "" + (i * 1000);
			uiTotal += 1000;
			UpdateScore(1000);
			yield return new WaitForSeconds(0.025f);
		}
	}

	/// <summary>
	/// Sets both bars to the starting fraction xpPre/lvlReq and the animation target to xp/lvlReq.
	/// On reaching lvlReq the target becomes a full bar, the level rises, a card pack is credited
	/// and the surplus carries over. Example: level 1, xpPre 25000 and total 16400 give xp 41400,
	/// so level 2 with 11400 left; after the full bar, Update calls this again, animating from 0 to
	/// 11400/30000, since lvlReq is not recomputed here.
	/// </summary>
	void XPBar(){
		textLevel.text = "" + level;
		textLevelNext.text = "" + (level+1);

		float level1 = (float)xpPre / (float)lvlReq;
		Vector3 tgtScalePre = new Vector3(level1, 1, 1);
		xpBarPre.localScale = tgtScalePre;
		xpBar.localScale = tgtScalePre;
		xpBarX = ((float)xpPre / (float)lvlReq);
		xpBarTgt = ((float)xp / (float)lvlReq);


		if (xp >= lvlReq){
			xpBarTgt = 1;
			levelUp = true;
			level ++;

			int temp = PlayerPrefs.GetInt("CardPacksOwned");
			temp ++;
			newCardPack.SetActive(true);

			PlayerPrefs.SetInt("CardPacksOwned", temp);

			xp -= lvlReq;
			xpPre = 0;
		}

		levelText.text = "" + level;
		PlayerPrefs.SetInt("Level", level);
		PlayerPrefs.SetInt("XP", xp);
	}

	/// <summary>
	/// Shows an enlarged copy of the card art with its stats. Names and power text come from the
	/// normal or special description lists by suit, so each list needs an entry for every suit
	/// shown. The clone is kept in popUpCardTemp for PopUpClose to destroy.
	/// </summary>
	public void PopUpDescription(int suit, bool special, int range, int speed, int value, GameObject cardArt){
		
		GameObject temp = popUpCardTemp = Instantiate(cardArt, popUpCard.position, Quaternion.identity);

		temp.transform.SetParent(popUpCard, false);
		temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

		popUpScale = 0;
		popUpTarget = 1;
		popUp.GetComponent<RectTransform>().localScale = new Vector3(1,0,1);
		popUp.SetActive(true);

		PUDValueNumber.text = "" + value;
		PUDRangeNumber.text = "" + range;
		PUDSpeedNumber.text = "" + speed;
		
		if (!special){
			PUDTitle.text = cardName[suit];			
			PUDPowerName.text = powerName[suit];
			PUDPowerDescrip.text = powerDescrip[suit];
		} else {
			PUDTitle.text = cardNameSpecial[suit];
			PUDPowerName.text = powerNameSpecial[suit];
			PUDPowerDescrip.text = powerDescripSpecial[suit];
		}
	}

	public void CallPopUpClose(){
		StartCoroutine(PopUpClose());
	}

	/// <summary>
	/// Starts the collapse and waits out its tenth of a second before hiding the panel and
	/// destroying the cloned art.
	/// </summary>
	IEnumerator PopUpClose(){
		popUpTarget = 0;
		
		yield return new WaitForSeconds(0.1f);
		popUp.SetActive(false);
		Destroy(popUpCardTemp, 0);
	}

	public void TutorialPopClose(){
		tutPop.SetActive(false);
	}
}
