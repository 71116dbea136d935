/*
 * Fills a Text or TextMesh on the same object with the string App.GetLang returns for the key,
 * passed through App.Rep. With a positive updateSec it refreshes the text on that interval.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SylaRiaFramework;

public class LangText : MonoBehaviour {

    [SerializeField]
    string GetLangKey = string.Empty;
    Text uitext;
    TextMesh tm;
    [SerializeField]
    float updateSec = default(float);

    void Start()
    {
        Init();
        // A zero or negative interval makes the text a one-time set; only this component is
        // removed, not the object.
        if (updateSec <= 0) { Destroy(this); return; }
        StartCoroutine(UpdateSec());
    }

    void Init()
    {
        if (uitext == null) {
            uitext = GetComponent<Text>();
            if (uitext != null)
            {
                uitext.text = App.Rep(App.GetLang(GetLangKey));
            }
        }
        if (tm == null)
        {
            tm = GetComponent<TextMesh>();
            if (tm != null)
            {
                tm.text = App.Rep(App.GetLang(GetLangKey));
            }
        }
    }

    IEnumerator UpdateSec()
    {
        while (true)
        {
            // When both components exist, only the Text is refreshed.
            if (uitext != null)
            {
                uitext.text = App.Rep(App.GetLang(GetLangKey));
            }
            else if (tm != null)
            {
                tm.text = App.Rep(App.GetLang(GetLangKey));
            }
            yield return new WaitForSeconds(updateSec);
        }
    }
}
