using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class buildMaster : MonoBehaviour
{
    public Text version;
    public string buildID;

	// Use this for initialization
	void Start ()
    {
        // "v0" is prefixed as-is, e.g. version 1.2 shows "v01.2".
        buildID = "v0" + Application.version;
        version.text = buildID;
	}
	
	// Update is called once per frame
	void Update ()
    {

    }
}
