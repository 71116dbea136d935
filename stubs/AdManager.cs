// Stand-in for the interstitial ad SDK: prints each ad it is asked to show.
public class AdManager
{
    public static readonly AdManager ins = new AdManager();

    public void ShowInterstitial(string id)
    {
        System.Console.WriteLine("AdManager.ShowInterstitial: " + id);
    }
}
