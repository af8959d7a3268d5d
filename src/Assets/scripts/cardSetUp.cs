using UnityEngine;
using UnityEngine.UI;

/// One of the cards shown when a pack is opened
public class cardSetUp : MonoBehaviour {
    public Text valueText;
    public Image suitIcon;
    public Sprite[] icons;
    public Image rarityColor;
    public Image cardBack;

    // Face down
    public void Reset() {
        cardBack.gameObject.SetActive(true);
    }
    public void SetUp(int value, int suit, Color rarity) {
        valueText.text = jb.defaultDeck[value - 2];
        suitIcon.sprite = icons[suit];
        rarityColor.color = rarity;
    }
    // Face up
    public void Reveal() {
        cardBack.gameObject.SetActive(false);
    }
}
