/*
 * A playing card that lives in the hand or on the board. OnEnable derives its speed, range,
 * powers, icons and tints from suit and special. Update animates the art, shadow, icons and speech
 * bubble, and it also detects long presses. Click, Drag and Unclick drive play. Click highlights
 * slots or ranges through the game component on the main camera, and Drag reparents the card under
 * the canvas to follow the pointer. Unclick reads the slot flags that boardPosition copied into
 * that component and then places, moves, attacks, heals, bombards or returns the card. The Attack,
 * Heal and NewSlot coroutines change slot occupancy, values and the turn flag, and Attacked
 * removes a card whose value reaches zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class cardBehaviour : MonoBehaviour
{
    //Consts
    public int value;
    /// <summary>
    /// Starting values only; OnEnable sets both for each suit from 0 to 3.
    /// </summary>
    public int range = 1;
    public int speed = 1;
    /// <summary>
    /// Index into gmc.playerHandEmpty: set true when the card leaves the hand for the board or is
    /// spent, and false again by returnToHand.
    /// </summary>
    public int handPosition;
    public bool special;
    /// <summary>
    /// Stays true until NewSlot finishes placing the card; Click and Unclick branch on it to
    /// separate playing from the hand from acting on the board.
    /// </summary>
    public bool inHand = true;

    //Basic text
    public Text valueText;
    public Text rightText;
    public Text leftText;

    /// <summary>
    /// Overwritten in OnEnable with gmc.canvas.
    /// </summary>
    public Transform canvas;
    /// <summary>
    /// The visible art, which trails the card's own transform in Update; the root moves at once and
    /// the art catches up.
    /// </summary>
    public Transform cardArt;

    //Used to showcase whos card it is
    public bool player;
    public bool enemy;

    /// <summary>
    /// Click shows a board card's range only while this is true; Ready sets it, and Unready clears
    /// it after placement, moves, attacks and heals.
    /// </summary>
    public bool ready;

    //Powers
    public bool assault;
    public bool overwatch;
    public bool medic;
    public bool heal;
    public bool bombardment;
    
    //Transient
    public bool overwatchReady;
    /// <summary>
    /// Set by Click only on the player's turn; without it, Drag does nothing and Unclick skips all
    /// play logic for this press.
    /// </summary>
    bool canDrag;

    //Suit of card
    //0 -Lasers
    //1 -Plasma
    //2 -Ion
    //3 -Rail Gun

    public int suit;

    //Target icon to show
    public Image targetIcon;
    /// <summary>
    /// targetIcon fades toward this colour in Update; Attack sets the target's value to transparent
    /// white.
    /// </summary>
    public Color tgtColTgt;

    //Heal icon to show
    public Image healIcon;
    public Color tgtColHeal;

    /// <summary>
    /// The slot to snap back to. Click captures the parent before Drag moves the card under the
    /// canvas, and NewSlot replaces it with the new slot.
    /// </summary>
    public Transform myParent;

    //Shadow.
    Shadow shadow;
    /// <summary>
    /// Drag sets (64, -64) for a lifted look and placement sets (12, -12); Update eases the shadow
    /// offset toward it.
    /// </summary>
    public Vector2 shadowTgt;
    public Transform hand;

    //Position of thi scard
    public RectTransform pos;

    //Speech Bubbles
    public RectTransform speechPop;
    public Text speechText;
    /// <summary>
    /// Shake units removed per second. A bubble stays up for shakeAmount / reduction seconds, e.g.
    /// 10 / 20 = 0.5 s.
    /// </summary>
    public float reduction;
    /// <summary>
    /// Current shake radius; SpeechPop sets it to shakeAmount and Update decays it.
    /// </summary>
    float amount;
    public float shakeAmount;

    //Game script
    game gmc;
    //Position
    Vector3 ogPos;
    //Card back image
    public Sprite[] back;
    //Suit icon image
    public Sprite[] icons;
    //Suit icons specail
    public Sprite[] iconsSpecial;
    //Power Icon image
    public Sprite[] iconsPower;
    public Image icon;
    public Image rightIcon;
    public Image leftIcon;
    public Image powerIcon;
    public Image cardBack;
    //Colors
    public Color redColor;
    public Color blackColor;
    public Color unreadyColor;
    /// <summary>
    /// Text and icon tint chosen in OnEnable from colour and owner; Ready restores it and Unready
    /// darkens it.
    /// </summary>
    Color startColor;
    public Color enemyColor;
    Color defaultColor = new Color(1, 1, 1, 1);
    //Description Holder
    public List<string> attackBarks = new List<string>();
    //Special Description Holder
    public List<string> attackSpecialBarks = new List<string>();
    //Description Holder
    public List<string> defendBarks = new List<string>();

    //This bool is used to check if the card is red or not
    bool red;

    /// <summary>
    /// Runs every time the object is enabled, rebuilding stats and visuals from suit, special and
    /// owner.
    /// </summary>
    void OnEnable()
    {
        //Basic Setup
        gmc = Camera.main.GetComponent<game>();
        pos = GetComponent<RectTransform>();
        // ogPos is the art's last position, which Update eases from.
        ogPos = cardArt.transform.position;
        //For outside cards.
        if (enemy)
        {
            // Enemy art snaps to the card root so it appears where spawned instead of sliding in;
            // ogPos is re-read right after.
            cardArt.transform.position = transform.position;
        }
        ogPos = cardArt.transform.position;
        // The back sprite comes from gmc.deckOptions[gmc.deckArt]; enemy cards use gmc.deckEnemy
        // instead.
        cardBack.GetComponent<Image>().sprite = gmc.deckOptions[gmc.deckArt];
        if (enemy)
        {
            cardBack.GetComponent<Image>().sprite = gmc.deckEnemy;
        }

        //Special stuff
        if (special)
        {
            // A special card with value 11, 12, 13 or 14 becomes 4, 6, 8 or 10, so a special 12
            // plays as 6; other values are left as they are.
            if (value == 11)
            {
                value = 4;
            }
            if (value == 12)
            {
                value = 6;
            }
            if (value == 13)
            {
                value = 8;
            }
            if (value == 14)
            {
                value = 10;
            }
        }

        // The art must carry a Shadow component; Update animates its offset.
        shadow = cardArt.GetComponent<Shadow>();
        canvas = gmc.canvas;
        // icons and iconsSpecial are indexed by suit, so each needs an entry for every suit in
        // use.
        icon.sprite = icons[suit];
        if(special)
        {
            icon.sprite = iconsSpecial[suit];
        }

        // Suits 1 and 2 count as red, which picks the face sprite and tint below.
        if(suit == 1 || suit == 2)
        {
            red = true;
        }

        // Enemy cards use back[3] or back[2] and tint all three texts with enemyColor. Player
        // cards use back[1] or back[0].
        if (enemy)
        {
            if(red)
            {
                cardArt.GetComponent<Image>().sprite = back[3];
                startColor = redColor;
            }
            else
            {
                cardArt.GetComponent<Image>().sprite = back[2];
                startColor = blackColor;
            }

            valueText.color = enemyColor;
            rightText.color = enemyColor;
            leftText.color = enemyColor;
        }
        else if (red)
        {
            cardArt.GetComponent<Image>().sprite = back[1];
            valueText.color = redColor;
            rightText.color = redColor;
            leftText.color = redColor;
            rightIcon.color = redColor;
            leftIcon.color = redColor;
            powerIcon.color = redColor;
            startColor = redColor;
        }
        else
        {
            cardArt.GetComponent<Image>().sprite = back[0];
            // Black player cards tint only the icons here; the texts keep their existing colour
            // until Ready or Unready applies startColor.
            startColor = blackColor;
            rightIcon.color = blackColor;
            leftIcon.color = blackColor;
            powerIcon.color = blackColor;
        }

        //Lasers 4
        if (suit == 0)
        {
            // Suit 0 always has assault; special raises its range from 1 to 2.
            speed = 2;
            range = 1;
            assault = true;
            if (special)
            {
                speed = 2;
                range = 2;
            }
        }

        //Plasma 3
        if (suit == 1)
        {
            speed = 1;
            range = 3;
            if (special)
            {
                // Special plasma hides the speed field, cannot move or reach, and shows its value
                // on the left. Attack later deals that value as damage.
                rightIcon.gameObject.SetActive(false);
                rightText.gameObject.SetActive(false);
                speed = 0;
                range = 0;
                leftText.text = "" + value;
                leftIcon.sprite = iconsPower[4];
                bombardment = true;
            }
        }
        //Ion 5
        if (suit == 2)
        {
            // Both ion kinds show value on the left with iconsPower[3]. Special ion is a medic
            // that moves at speed 1; plain ion cannot move and is spent when played as a heal.
            leftIcon.sprite = iconsPower[3];
            if (special)
            {
                speed = 1;
                range = 0;
                medic = true;
            }
            else
            {
                rightIcon.gameObject.SetActive(false);
                rightText.gameObject.SetActive(false);
                speed = 0;
                range = 0;
                heal = true;
            }
            leftText.text = "" + value;
        }
        //Rail 2
        if (suit == 3)
        {
            speed = 1;
            range = 2;
            if (special)
            {
                // Special rail gains overwatch on top of speed 1 and range 2.
                overwatch = true;
            }
        }
        // These generic lines overwrite the left text set in the suit blocks, so the two checks
        // after them put value back on the left for ion and special plasma.
        leftText.text = "" + range;
        rightText.text = "" + speed;
        if (suit == 2)
        {
            leftText.text = "" + value;
        }
        if (suit == 1 && special)
        {
            leftText.text = "" + value;
        }



        //Pwer icon stuff
        powerIcon.gameObject.SetActive(false);
        // The power icon is hidden first and shown only for assault (suit 0) or overwatch (special
        // suit 3).
        if (assault)
        {
            powerIcon.gameObject.SetActive(true);
            powerIcon.sprite = iconsPower[0];
        }
        if (overwatch)
        {
            powerIcon.gameObject.SetActive(true);
            powerIcon.sprite = iconsPower[1];
            overwatchReady = true;
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Player art eases by Lerp (factor 10 * deltaTime, about a sixth of the gap per frame at
        // 60 fps). Enemy art moves at most 15 units per second with MoveTowards.
        if(player)
        cardArt.transform.position = Vector3.Lerp(ogPos, transform.position, 10 * Time.deltaTime);
        else
        cardArt.transform.position = Vector3.MoveTowards(ogPos, transform.position, 15 * Time.deltaTime);
        // Writing the result back makes each frame start from where the art now is; without it,
        // the lerp would restart from a stale point.
        ogPos = cardArt.transform.position;
        // The shadow and both icons use the same per-frame easing toward their targets.
        shadow.effectDistance = Vector2.Lerp(shadow.effectDistance, shadowTgt, 10 * Time.deltaTime);

        targetIcon.color = Color.Lerp(targetIcon.color, tgtColTgt, 5 * Time.deltaTime);
        healIcon.color = Color.Lerp(healIcon.color, tgtColHeal, 5 * Time.deltaTime);

        //Speech Bubble
        float x = Random.Range(-amount, amount);
        // The bubble sits 32 units above its anchor and jitters by up to amount on each axis.
        float y = 32 + Random.Range(-amount, amount);

        //Shake speech    
        if (amount > 0)
            amount -= (Time.deltaTime * reduction);
        else
        {
            // When the shake runs out, amount is clamped to zero and the bubble hides, which ends
            // every SpeechPop.
            amount = 0;
            speechPop.gameObject.SetActive(false);
        }

        // The position is applied every frame, so the jitter shrinks as amount decays.
        speechPop.anchoredPosition = new Vector2(x, y);

        //Detecting mobile drag
        if (hold)
            holdTimer += Time.deltaTime;
        else
            holdTimer = 0;

        // A press held 0.8 s or more without dragging opens the description popup. Clearing hold
        // resets the timer, so the popup opens once per press.
        if (holdTimer >= 0.8f)
        {
            if (!gmc.dragging)
            {
                gmc.PopUpDescription(suit, special, range, speed, value, cardArt.gameObject);
                hold = false;
            }
        }
    }

    //Click is mouse down over
    public void Click()
    {
        // Off the player's turn, a press only clears canDrag, which blocks Drag and the play logic
        // in Unclick.
        if (gmc.playerTurn)
        {
            hold = true;
            if (player)
            {
                // Remember the hand or board parent before Drag moves the card under the canvas,
                // so returnToSlot can put it back.
                myParent = transform.parent.gameObject.transform;
                if (inHand)
                {
                    // Lift the hand card 64 units to show it is picked up; returnToHand resets
                    // anchoredPosition to zero.
                    pos.anchoredPosition += new Vector2(0, 64);
                    // Plain ion highlights heal targets, special plasma highlights bomb targets,
                    // and every other card highlights placement slots.
                    if (!special)
                    {
                        if (suit != 2)
                            gmc.showSlots();
                        if (suit == 2)
                            gmc.showHealSlots();
                    }
                    else
                    {
                        if (suit == 1)
                            gmc.showBombSlots();
                        if (suit != 1)
                            gmc.showSlots();
                    }
                }
                // A ready board card shows move and attack range from its slot's grid coordinates;
                // special plasma is skipped because it has no reach.
                if (ready && !inHand)
                {
                    if (!special)
                    {
                        // The parent must carry a boardPosition; coord is truncated to integer
                        // grid indices.
                        Vector2 myCoord = transform.parent.GetComponent<boardPosition>().coord;
                        int x = (int)myCoord.x;
                        int y = (int)myCoord.y;
                        gmc.showRange(speed, range, x, y, assault, medic);
                    }
                    else
                    {
                        if (suit != 1)
                        {
                            Vector2 myCoord = transform.parent.GetComponent<boardPosition>().coord;
                            int x = (int)myCoord.x;
                            int y = (int)myCoord.y;
                            gmc.showRange(speed, range, x, y, assault, medic);
                        }
                    }
                }
            }
            // Set for any card on the player's turn; Drag and Unclick also check player.
            canDrag = true;
        }
        else
        {
            canDrag = false;
        }
    }
    //Click is mouse up
    public void Unclick()
    {
        // Every release closes the popup and stops the hold timer, even off the player's turn.
        gmc.CallPopUpClose();
        hold = false;
        if (gmc.playerTurn)
        {
            if (player && canDrag)
            {
                //Playing a card from hand
                if (inHand)
                {
                    //If I am dragging
                    if (gmc.dragging)
                    {
                        // For plain non-ion cards, the heal test fails and returnToHand runs
                        // first, setting inHand and the hand flag. The placement block below then
                        // reparents the card and marks the hand slot empty again.
                        if(!special)
                        {
                            if (suit == 2 && gmc.slotCanHeal)
                            {
                                if (gmc.slotPlayerCard)
                                {
                                    // Reinforcing needs a friendly target below 10. The bonus is
                                    // added and then capped at 10, so a 7 reinforced by 5 ends at
                                    // 10. The ion card is then destroyed and its hand slot freed.
                                    if (gmc.activeSlot.GetComponent<boardPosition>().slotValue < 10)
                                    {
                                        //Setup
                                        cardBehaviour target = gmc.activeSlot.GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();
                                        target.value += value;
                                        gmc.activeSlot.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                        target.SpeechPop("REINFORCEMENTS!");
                                        // Each reinforcement scores 100 and counts one heal.
                                        gmc.UpdateScore(100);
                                        gmc.scoreHealed++;
                                        if (target.value > 10)
                                        {
                                            target.value = 10;
                                        }

                                        target.Refresh();
                                        gmc.playerHandEmpty[handPosition] = true;
                                        Destroy(gameObject, 0f);
                                    }
                                    else
                                    {
                                        returnToHand();
                                    }
                                }
                                else
                                {
                                    returnToHand();
                                }
                            }
                            else
                            {
                                returnToHand();
                            }

                            //For basic cards (non-medic ion) dropping into free slot
                            if (suit != 2)
                            {
                                if (gmc.slotEmpty && gmc.slotPlayer)
                                {
                                    pos.SetParent(gmc.activeSlot.transform, false);
                                    // NewSlot with zero wait writes the slot's occupancy, owner
                                    // and value, and it clears inHand. It skips clearing an old
                                    // slot because inHand is still true when it starts.
                                    StartCoroutine(NewSlot(gmc.activeSlot, 0f, false, ""));
                                    // Drag turned raycasts off; turning them back on lets the card
                                    // be clicked again.
                                    GetComponent<CanvasGroup>().blocksRaycasts = true;
                                    gmc.playerHandEmpty[handPosition] = true;
                                }
                                else
                                {
                                    returnToHand();
                                }
                            }
                        }
                        else
                        {
                            // Special plasma is spent on a bomb. It shrinks to zero scale, and
                            // Attack destroys it after dealing its value to the target.
                            if (suit == 1)
                            {
                                //Special attack
                                if (gmc.slotCanBomb)
                                {
                                    cardBehaviour target = gmc.activeSlot.GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();
                                    gmc.activeSlot.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                    gmc.playerHandEmpty[handPosition] = true;
                                    pos.localScale = new Vector3(0, 0, 0);
                                    StartCoroutine(Attack(target));
                                }
                                else
                                {
                                    returnToHand();
                                }
                            }

                            // Other special cards are placed like plain ones but centred
                            // explicitly.
                            if (suit != 1)
                            {
                                //For basic cards (non-medic ion) dropping into free slot
                                if (gmc.slotEmpty && gmc.slotPlayer)
                                {
                                    pos.SetParent(gmc.activeSlot.transform, false);
                                    pos.anchoredPosition = new Vector2(0, 0);
                                    StartCoroutine(NewSlot(gmc.activeSlot, 0f, false, ""));
                                    GetComponent<CanvasGroup>().blocksRaycasts = true;
                                    gmc.playerHandEmpty[handPosition] = true;
                                    if (overwatch)
                                    {
                                        // Overwatch cards placed from the hand join
                                        // gmc.overwatchPlayer; Attacked removes them when they
                                        // die.
                                        gmc.overwatchPlayer.Add(gameObject);
                                    }

                                }
                                else
                                {
                                    returnToHand();
                                }
                            }
                        }

                        // Lanes are refreshed after any drag from the hand, whether or not the
                        // card stayed on the board.
                        gmc.RefreshLanes();
                    }
                    else
                    {
                        // Releasing without a drag returns the card to its hand slot and undoes
                        // the lift from Click.
                        returnToHand();
                    }
                }
                else//Playing a card from board
                {
                    if(!gmc.dragging)
                    {
                        // A plain click on a board card releases its slot's hover highlight.
                        transform.parent.GetComponent<boardPosition>().Unclick();
                    }
                    // Stays true unless a move, attack or heal succeeds; otherwise the card snaps
                    // back to its slot below.
                    bool resetPosition = true;
                    //Moving
                    if (gmc.dragging && gmc.slotEmpty && gmc.slotInRange)                       
                    {
                        // A move needs an empty slot inside the range shown by Click. The old slot
                        // is cleared before NewSlot takes the new one.
                        myParent.GetComponent<boardPosition>().empty = true;
                        myParent.GetComponent<boardPosition>().playerCard = false;
                        StartCoroutine(NewSlot(gmc.activeSlot, 0f, false, ""));
                        GetComponent<CanvasGroup>().blocksRaycasts = true;
                        // A moved card stays dimmed and unusable until Ready is called.
                        Unready();
                        resetPosition = false;
                    }
                    //Attacking
                    if (gmc.dragging && gmc.slotCanAttack)                                      
                    {
                        // Attacking blocks input: playerTurn is false and the stopwatch shows
                        // until Attack restores them. The card goes back to its own slot at once,
                        // and Attack moves it only if an assault wins.
                        print("Attack!");
                        cardBehaviour target = gmc.activeSlot.GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();
                        gmc.activeSlot.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                        gmc.playerTurn = false;
                        gmc.stopWatch.SetActive(true);
                        StartCoroutine(Attack(target));
                        GetComponent<CanvasGroup>().blocksRaycasts = true;
                        Unready();
                        returnToSlot();
                        resetPosition = false;
                    }
                    //Healing
                    if (gmc.dragging && gmc.slotCanHeal)                                      
                    {
                        print("Heal!");
                        if(gmc.activeSlot.GetComponent<boardPosition>() == null)
                        {
                            Debug.LogError(gmc.activeSlot + " is missing a boardPosition (somehow?)");
                            gmc.DebugPop("Card 457");
                        }
                        if (gmc.activeSlot.GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>() == null)
                        {
                            Debug.LogError("x - " + gmc.activeSlot.GetComponent<boardPosition>().coord.x + "y - " + gmc.activeSlot.GetComponent<boardPosition>().coord.y + " has no card but you are trying to heal it");
                            gmc.DebugPop("Card 460 - " + gmc.activeSlot.GetComponent<boardPosition>().coord.x + "," + gmc.activeSlot.GetComponent<boardPosition>().coord.y);
                        }
                        cardBehaviour target = gmc.activeSlot.GetComponent<boardPosition>().slottedCard.GetComponent<cardBehaviour>();
                        gmc.activeSlot.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                        // A board heal proceeds only for a target below 10; otherwise
                        // resetPosition stays true and the card snaps back.
                        if (target.value < 10)
                        {
                            gmc.playerTurn = false;
                            gmc.stopWatch.SetActive(true);
                            StartCoroutine(Heal(target));
                            gmc.UpdateScore(100);
                            gmc.scoreHealed++;
                            GetComponent<CanvasGroup>().blocksRaycasts = true;
                            Unready();
                            returnToSlot();
                            resetPosition = false;
                        }
                    }

                    if (resetPosition)
                    {
                        // Restores the home slot from hover scale before snapping the card back.
                        transform.parent.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                        returnToSlot();
                    }
                }

                // Drops the shadow back to its resting offset after any player release.
                shadowTgt = new Vector2(12, -12);
            }
           
        }
        // The range highlights and the dragging flag are cleared on every release.
        gmc.hideRange();
        gmc.dragging = false;
        // Shrinks the occupied slot under the pointer back from the hover scale.
        if(gmc.slotEnemyCard || gmc.slotPlayerCard)
        gmc.activeSlot.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Puts a board card back at the centre of myParent and clears that slot's hover scale.
    /// </summary>
    public void returnToSlot()
    {
        pos.SetParent(myParent, false);
        myParent.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        pos.anchoredPosition = new Vector2(0, 0);
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void returnToHand()
    {
        // Marks the hand position occupied again and restores inHand, so the card can be replayed.
        gmc.playerHandEmpty[handPosition] = false;
        pos.SetParent(hand, false);
        pos.anchoredPosition = new Vector2(0, 0);
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        inHand = true;
    }

    public void CallAttack(cardBehaviour eCBhv)
    {
        // Public entry point that lets other code start this card's attack coroutine.
        StartCoroutine(Attack(eCBhv));
    }
    
    /// <summary>
    /// Barks, then the blast animation on the target, then damage after 0.75 s in total. Example: a
    /// 6 assault laser hitting a 5 reduces it to 0, and since 5 &lt;= 6, the laser advances into
    /// that slot shouting ASSAULT!.
    /// </summary>
    IEnumerator Attack(cardBehaviour eCBhv)
    {
        if (!special)
        {
            SpeechPop(attackBarks[suit]);
        }
        else
        {
            SpeechPop(attackSpecialBarks[suit]);
        }
        yield return new WaitForSeconds(0.25f);
        // The defender's bark is chosen by the attacker's suit.
        eCBhv.SpeechPop(eCBhv.defendBarks[suit]);
        gmc.blastAnim.GetComponent<Animation>().Play("blastAnim");
        gmc.blastAnim.transform.position = eCBhv.gameObject.transform.position;
        yield return new WaitForSeconds(0.5f);
        // Only a player attack hands control back here; enemy attacks leave playerTurn alone.
        if (player)
        {
            gmc.playerTurn = true;
            gmc.stopWatch.SetActive(false);
        }
        int preEnemyValue = eCBhv.value;
        eCBhv.tgtColTgt = new Color(1, 1, 1, 0);
        eCBhv.Attacked(value);
        // Assault advances only when the target's value before the hit was at most this card's
        // value, i.e. the hit emptied it. The attacker's own slot is cleared first.
        if(preEnemyValue <= value && assault)
        {
            myParent.GetComponent<boardPosition>().empty = true;
            myParent.GetComponent<boardPosition>().playerCard = false;
            myParent.GetComponent<boardPosition>().enemyCard = false;
            StartCoroutine(NewSlot(eCBhv.gameObject.transform.parent.gameObject, 0f, true, "ASSAULT!"));
        }
        Unready();
        // Special plasma is spent after firing.
        if (suit == 1 && special)
        {
            Destroy(gameObject, 0f);
        }
    }

    public void CallHeal(cardBehaviour eCBhv)
    {
        // Public entry point for the heal coroutine.
        StartCoroutine(Heal(eCBhv));
    }

    IEnumerator Heal(cardBehaviour eCBhv)
    {
        SpeechPop("WOUNDED?");
        eCBhv.SpeechPop(eCBhv.defendBarks[suit]);
        yield return new WaitForSeconds(0.25f);
        eCBhv.SpeechPop("CHEERS!");
        // Adds this card's value capped at 10, so a medic 4 on a 7 gives 10 and a medic 2 on a 7
        // gives 9.
        if (eCBhv.value + value > 10)
        {
            eCBhv.value = 10;
        }
        else
        {
            eCBhv.value += value;
        }
        eCBhv.Refresh();
        // As with Attack, only a player heal restores the turn and hides the stopwatch.
        if (player)
        {
            gmc.playerTurn = true;
            gmc.stopWatch.SetActive(false);
        }
        Unready();
    }

    public void Drag()
    {
        gmc.CallPopUpClose();
        // Each drag event reparents the card under the canvas and moves it to the pointer.
        if (gmc.playerTurn && canDrag && player)
        {
            gmc.dragging = true;
            // Records the dragged card's suit in the game component.
            gmc.dragSuit = suit;                
            // With raycasts off, the slots under the card receive the pointer, so their Hover or
            // CanDrop can set the active slot.
            GetComponent<CanvasGroup>().blocksRaycasts = false;
            GetComponent<RectTransform>().SetParent(gmc.canvas, false);
            // The pointer is scaled by 1080 and 1920, and ScreenToViewportPoint then divides by
            // the screen size (for a camera covering the screen). This gives a point in a 1080 by
            // 1920 space, and subtracting half of each centres it. Example: the screen centre maps
            // to (540, 960), then to (0, 0).
            Vector2 mousePos = new Vector2(Input.mousePosition.x * 1080 , Input.mousePosition.y * 1920);

		    pos.anchoredPosition = Camera.main.ScreenToViewportPoint(mousePos);
            pos.anchoredPosition -= new Vector2(540, 960);


            shadowTgt = new Vector2(64, -64);
        }
    }

    public void CallNewSlot(GameObject slot, float wait, bool speech, string words)
    {
        // Public entry point for NewSlot.
        StartCoroutine(NewSlot(slot, wait, speech, words));
    }

    IEnumerator NewSlot(GameObject slot, float wait, bool speech, string words)
    {
        // A board card frees its old slot first; a card still in the hand has no slot to free.
        if (!inHand)
        {
            myParent.GetComponent<boardPosition>().empty = true;
            myParent.GetComponent<boardPosition>().playerCard = false;
        }
        yield return new WaitForSeconds(wait);
        if (speech)
        {
            SpeechPop(words);
        }
        Unready();
        boardPosition bPos = slot.GetComponent<boardPosition>();
        // When a player card enters an enemy-side slot, or an enemy card enters a player-side
        // slot, the game's trench handler runs and cardFlip plays. The card also loses assault and
        // its owner flag, so afterwards neither player nor enemy is true.
        if (bPos.enemy && player)
        {
            gmc.EnterTrench();
            GetComponent<Animation>().Play("cardFlip");

            assault = false;
            player = false;
        }
        if (bPos.player && enemy)
        {
            gmc.EnemyEnterTrench();
            GetComponent<Animation>().Play("cardFlip");
            assault = false;
            enemy = false;
        }
        // Slot ownership copies the card's side after any trench change above.
        bPos.playerCard = player;
        bPos.enemyCard = enemy;
        if (enemy)
        {
            // For enemy cards, the art's world position is saved before reparenting and restored
            // after, so the art slides in rather than jumping with the new parent.
            ogPos = cardArt.transform.position;
        }
        pos.SetParent(slot.transform, false);
        pos.anchoredPosition = new Vector2(0, 0);

        bPos.slottedCard = gameObject;
        bPos.empty = false;
        // The slot mirrors the card's value; Attacked and Refresh keep it in step.
        bPos.slotValue = value;

        if (enemy)
        {
            cardArt.transform.position = ogPos;
        }



        // myParent now points at the new slot so returnToSlot and later moves use it.
        myParent = slot.transform;
        shadowTgt = new Vector2(12, -12);
        Refresh();
        gmc.RefreshLanes();

        // Overwatch is checked only for moves of a player card already on the board; during the
        // first placement from the hand, inHand is still true, so it is skipped.
        if (player && !inHand)
        {
            gmc.CallOverwatchCheck((int)bPos.coord.x, (int)bPos.coord.y, gameObject);
        }
        inHand = false;
    }

    public void Attacked(int damage)
    {
        if (enemy)
        {
            // Score counts only the damage actually removed from an enemy, so a 7 hit on a 4
            // scores 400, not 700.
            int actualDamage = damage;
            if (damage > value)
            {
                actualDamage = value;
            }

            gmc.UpdateScore(actualDamage * 100);
            gmc.scoreDamage += actualDamage;
        }

        // Value is clamped at zero, and the parent slot's value is updated to match.
        value -= damage;
        if (value < 0)
        {
            value = 0;
        }
        boardPosition bPos = transform.parent.GetComponent<boardPosition>();
        bPos.slotValue = value;
        // At zero the slot is emptied and its ownership cleared before the card is destroyed.
        if (value <= 0)
        {
            bPos.slottedCard = null;
            bPos.empty = true;
            bPos.playerCard = false;
            bPos.enemyCard = false;
            if (enemy)
            {
                // An enemy death scores 1000 and counts a kill. Once enemyCardCount drops below 1,
                // the game's win handler is called.
                gmc.UpdateScore(1000);
                gmc.scoreKills++;
                gmc.enemyDeckText.text = "" + gmc.enemyDeckCount;
                gmc.enemyCardCount--;
                print("Enemt Card Count = " + gmc.enemyCardCount);
                if(gmc.enemyCardCount < 1)
                {
                    gmc.callWin();
                }
            }
            // Overwatch cards leave the matching side's overwatch list when they die.
            if (player && overwatch)
            {
                gmc.overwatchPlayer.Remove(gameObject);
            }
            if (enemy && overwatch)
            {
                gmc.overwatchEnemy.Remove(gameObject);
            }
            Destroy(gameObject, 0f);
        }
        // Destroy with zero delay still takes effect later in the frame, so Refresh can read the
        // parent slot here.
        Refresh();
    }

    //Used when value changes
    public void Refresh()
    {
        // Rewrites the texts from speed, value and range and syncs the slot's value.
        print("Refreshing " + gameObject.name);
        rightText.text = "" + speed;
        valueText.text = "" + value;
        leftText.text = "" + range;
        // Heal, medic and special plasma show value on the left, matching OnEnable.
        if (heal || medic || (suit == 1 && special))
        {
            leftText.text = "" + value;
        }
        transform.parent.GetComponent<boardPosition>().slotValue = value;
    }

    public void SpeechPop(string words)
    {
        // Restarts the shake at full strength; Update decays it and hides the bubble when it
        // reaches zero.
        speechText.text = words;
        speechPop.gameObject.SetActive(true);
        amount = shakeAmount;
    }

    //Ready to be used
    public void Ready()
    {
        // Full colour: art and icon in opaque white, and texts and icons back to startColor.
        ready = true;
        cardArt.GetComponent<Image>().color = defaultColor;
        icon.color = defaultColor;

        valueText.color = startColor;
        rightText.color = startColor;
        leftText.color = startColor;
        rightIcon.color = startColor;
        leftIcon.color = startColor;
        powerIcon.color = startColor;
    }
    //Dimmed not to be used
    public void Unready()
    {
        ready = false;
        cardArt.GetComponent<Image>().color = unreadyColor;
        icon.color = unreadyColor;

        // Multiplication is per channel including alpha, so a red (1,0,0,1) times (0.5,0.5,0.5,1)
        // gives (0.5,0,0,1).
        valueText.color = startColor * unreadyColor;
        rightText.color = startColor * unreadyColor;
        leftText.color = startColor * unreadyColor;
        rightIcon.color = startColor * unreadyColor;
        leftIcon.color = startColor * unreadyColor;
        powerIcon.color = startColor * unreadyColor;
    }
    //Used for handling phone touching holds
    public float holdTimer;
    /// <summary>
    /// Set by Click and cleared by Unclick or when the popup opens.
    /// </summary>
    bool hold;
}
