/*
 * Makes a UI Text fade its alpha up and down between about 0 and 1 at blinkSpeed per second,
 * starting fully transparent, and only while the Text is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkText : MonoBehaviour
{
    Text text;
    bool increase;
    float blinkSpeed = 1.0f;

    // Use this for initialization
    void Start ()
    {
        text = GetComponent<Text>();
        increase = true;
        Color c = text.color;
        c.a = 0.0f;
        text.color = c;
    }

    // Update is called once per frame
    void Update ()
    {
        if (text.enabled == true)
        {
            Color c = text.color;
            // The direction flips only on the frame after alpha passes a bound, so alpha can
            // overshoot slightly past 0 or 1. At speed 1 a full cycle takes about two seconds.
            if (increase && c.a >= 1.0f)
            {
                increase = false;
            }
            else if (!increase && c.a <= 0.0f)
            {
                increase = true;
            }

            if (increase)
            {
                c.a += blinkSpeed * Time.deltaTime;
            }
            else
            {
                c.a -= blinkSpeed * Time.deltaTime;
            }
            text.color = c;
        }
    }
}
