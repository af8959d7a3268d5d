using UnityEngine;
using UnityEngine.UI;

public class campaignButton : MonoBehaviour {
    /// <summary>
    /// Star images are only held here; nothing in this class sets them.
    /// </summary>
    public Image[] stars;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
