/*
 * Shows the boost time left, read as seconds from App.boostTimer, on the Text component beside it,
 * and rewrites the text only when the whole-second value changes; zero clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using SylaRiaFramework;

public class BoostTimer : MonoBehaviour
{
    int boosttimer = 0;
    Text uText;
	// Use this for initialization
	void Start()
    {
        uText = transform.GetComponent<Text>();
        uText.text = string.Empty;
    }
	
	// Update is called once per frame
	void Update()
    {
            if(boosttimer != (int)App.boostTimer)
            {
                boosttimer = (int)App.boostTimer;
                // Truncated seconds are split into minutes and seconds, e.g. 125 gives 2 and 5,
                // shown as 02:05.
                int min = boosttimer / 60;
                int sec = boosttimer % 60;
                if(min == 0 && sec == 0)
                {
                    uText.text = string.Empty;
                }
                else
                {
                    uText.text = string.Format("ブースト残り時間 {0:D2}:{1:D2}", min, sec);
                }
            }
		}
}
