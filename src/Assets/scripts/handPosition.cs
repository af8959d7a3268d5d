using UnityEngine;

public class handPosition : MonoBehaviour {
    private RectTransform rt;

	// Use this for initialization
	void Start () {
        rt = GetComponent<RectTransform>();
        UnHover();
	}
    /// <summary>
    /// Grows the hand by 16% on x and y while leaving z at 1; UnHover restores it.
    /// </summary>
    public void Hover() {
        rt.localScale = new Vector3(1.16f, 1.16f, 1);
    }
    public void UnHover() {
        rt.localScale = Vector3.one;
    }
	// Update is called once per frame
	void Update () {
		
	}
}
