/*
 * Sets the free popup's title from localized text. At Start it also shows one of two direct
 * children, depending on AD_NoahManager.instance.IsOpenWallCheck(): Root_Wall_2 when the check
 * returns true, Root_Wall_1 otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SylaRiaFramework;

/// <summary>
/// フリーView.
/// </summary>
public class FreeView : MonoBehaviour
{
    private Text uiText_Title;

    private void Start()
    {
        uiText_Title = transform.FindDeep("Text_Title").GetComponent<Text>();
        uiText_Title.text = App.GetLang("free_popup_detail");

        if (AD_NoahManager.instance.IsOpenWallCheck())
        {
            // Only direct children are scanned, not deeper descendants; children with other names
            // keep their active state.
            foreach (Transform t in transform)
            {
                if (t.gameObject.name == "Root_Wall_1")
                {
                    t.gameObject.SetActive(false);
                }
                if (t.gameObject.name == "Root_Wall_2")
                {
                    t.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            foreach (Transform t in transform)
            {
                if (t.gameObject.name == "Root_Wall_1")
                {
                    t.gameObject.SetActive(true);
                }
                if (t.gameObject.name == "Root_Wall_2")
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
    }

    private void Update()
    {

    }
}
