/*
 * Shows a dimmed, empty Image while a coroutine polls Util.GetSprite every half second for path
 * plus ext, then sets the sprite at full opacity and marks isLoading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SylaRiaFramework;

public class ImageSetterAfterLoading : MonoBehaviour
{
	public string path;
	public string ext = ".png";
    public bool isCache;
    public bool isLoading;
    Image uiimage;
    void OnEnable()
    {
        // With isCache set, re-enabling after a finished load keeps the image instead of loading
        // it again.
        if (isLoading && isCache) return;
        Load();
    }
	public void Load()
	{
        uiimage = GetComponent<Image>();
		uiimage.sprite = null;
        uiimage.color = new Color(1,1,1,0.2f);
        StartCoroutine(GetImage());
    }

    IEnumerator GetImage()
    {
        while (Util.GetSprite(path + ext, Util.center, true) == null) yield return new WaitForSeconds(0.5f);
        uiimage.sprite = Util.GetSprite(path + ext, Util.center, true);
        uiimage.color = new Color(1, 1, 1, 1);
        isLoading = true;
    }
}
