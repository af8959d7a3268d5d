/*
 * A board slot that keeps its own occupancy and attack flags. On hover it copies those flags into
 * the game component on the main camera, so the game reads one set of slot fields for whichever
 * slot is under the pointer. Hover and CanDrop also scale the slot up and record it as
 * gmc.activeSlot. Unhover and Unclick both call Default, which restores the scale and clears every
 * copied flag. Each frame, Update eases the slot image toward colTgt.
 */
using UnityEngine;
using UnityEngine.UI;

public class boardPosition : MonoBehaviour
{
    //Basic values
    public bool empty = true;
    public bool enemy;
    public bool player;
    public bool playerCard;
    public bool enemyCard;

    public GameObject slottedCard;
    public int slotValue;

    //Attack Values
    public bool inRange;
    public bool canAttack;
    public bool canHeal;
    public bool canBomb;

    public Vector2 coord;

    //Visuals
    public Image image;
    public Color colTgt;

    game gmc;
    RectTransform rt;

    // Use this for initialization
    void Start ()
    {
        image = GetComponent<Image>();
        // Needs a game component on the main camera; gmc is the shared state that every handler
        // below writes to.
        gmc = Camera.main.GetComponent<game>();
        rt = GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Lerp by 5 * deltaTime closes a fraction of the gap each frame (about a twelfth at 60
        // fps), so colour changes fade in instead of snapping.
        image.color = Color.Lerp(image.color, colTgt, 5 * Time.deltaTime);
	}

    //Mouse Over
    public void Hover()
    {
        gmc.slotEmpty = empty;
        gmc.slotEnemy = enemy;
        gmc.slotPlayer = player;
        gmc.slotPlayerCard = playerCard;
        gmc.slotEnemyCard = enemyCard;
        gmc.slotInRange = inRange;
        gmc.slotCanAttack = canAttack;
        gmc.slotValue = slotValue;
        gmc.slotCanHeal = canHeal;
        gmc.slotCanBomb = canBomb;
        gmc.activeSlot = gameObject;
        rt.localScale = new Vector3(1.16f, 1.16f, 1);
    }

    //Message for when a card is dragged onto this slot
    public void CanDrop()
    {
        
        gmc.canDrop = true;
        gmc.activeSlot = gameObject;
        rt.localScale = new Vector3(1.16f, 1.16f, 1);
    }

    public void Unclick()
    {
        Default();
    }
    //Stop Mouse Over
    public void Unhover()
    {
        Default();
    }

    void Default()
    {
        rt.localScale = new Vector3(1f, 1f, 1);
        // Resetting to false rather than to this slot's values means the game sees no slot until
        // another slot's Hover or CanDrop sets them again.
        gmc.slotEmpty = false;
        gmc.slotEnemy = false;
        gmc.slotPlayer = false;
        gmc.slotPlayerCard = false;
        gmc.slotEnemyCard = false;
        gmc.slotInRange = false;
        gmc.slotCanAttack = false;
        gmc.canDrop = false;
        gmc.slotCanHeal = false;
        gmc.slotCanBomb = false;
        gmc.activeSlot = null;
    }
}
