// Stand-in for the Tapjoy SDK: prints each CPE notice and offer wall request.
public class TapjoyLib
{
    public static readonly TapjoyLib instance = new TapjoyLib();

    public void NotifyPid(string id)
    {
        System.Console.WriteLine("TapjoyLib.NotifyPid: " + id);
    }

    public void GetShowOffers()
    {
        System.Console.WriteLine("TapjoyLib.GetShowOffers");
    }
}
