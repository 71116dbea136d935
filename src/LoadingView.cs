/*
 * Shows a localized download notice and, every frame, StartController's progress as a count such
 * as 3/10.
 */
using UnityEngine;
using UnityEngine.UI;
using SylaRiaFramework;

public class LoadingView : MonoBehaviour
{
    private Text Text_Mes;
    private Text Text_Progress;
    private Image[] Img_Heart;

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        Text_Mes = transform.FindDeep("Text_Mes").GetComponent<Text>();
        Text_Progress = transform.FindDeep("Text_Progress").GetComponent<Text>();

        Text_Mes.text = App.GetLang("download_annotation");
        Text_Progress.text = string.Empty;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // Reads StartController.instance each frame, so that instance must exist while this view
        // is active.
        Text_Progress.text = StartController.instance.progress + "/" + StartController.instance.progressMax;
    }
}
