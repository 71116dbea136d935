/*
 * While isAnimating is set, steps through command strings each frame, swapping this object's Image
 * sprite and handing over between UtilAnimation components on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SylaRiaFramework
{
    /// <summary>
    /// Plays command on this object's Image: "interval,s", "sprite,path" (from Resources) and
    /// "change,Name" (hands over to the UtilAnimation named Name). Without change it loops.
    /// </summary>
    public class UtilAnimation : MonoBehaviour
    {
        public string animName;
        public string[] command;
        public bool isAnimating;
        bool playing;
        int index;
        float interval, timer;

        void Update()
        {
            // Turning isAnimating off clears playing, so the next start begins again at command 0.
            if (!isAnimating || command == null)
            {
                playing = false;
                return;
            }
            if (!playing)
            {
                playing = true;
                index = 0;
                timer = 0;
            }
            timer -= Time.deltaTime;
            // Runs commands until a sprite sets a wait, with at most command.Length per frame. For
            // example, with "interval,0.1", "sprite,a", "sprite,b", the first frame shows a and
            // waits 0.1 s, then shows b, then wraps back to interval and a.
            for (int k = 0; k < command.Length && timer <= 0; k++)
            {
                if (index >= command.Length) index = 0;
                string[] c = command[index++].Split(',');
                if (c[0] == "interval")
                {
                    interval = float.Parse(c[1]);
                }
                else if (c[0] == "sprite")
                {
                    GetComponent<Image>().sprite = Resources.Load<Sprite>(c[1]);
                    timer = interval;
                }
                else if (c[0] == "change")
                {
                    isAnimating = playing = false;
                    foreach (UtilAnimation anim in GetComponents<UtilAnimation>())
                    {
                        if (anim.animName == c[1]) anim.isAnimating = true;
                    }
                    return;
                }
            }
        }
    }
}
