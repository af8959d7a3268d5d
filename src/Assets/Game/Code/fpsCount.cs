using UnityEngine;
using UnityEngine.UI;

public class fpsCount : MonoBehaviour
{
    float deltaTime = 0.0f;
    float fps;
    Text tm;

    // Use this for initialization
    void Start ()
    {
        tm = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update ()
    {
        deltaTime += Time.deltaTime;
        // Running average: (old + frame time) / 2 settles at the frame time, e.g. 16.7 ms shows 60
        // fps.
        deltaTime /= 2.0f; 
        fps = 1.0f / deltaTime;
        tm.text = ((int)fps) + " fps";
    }
}
