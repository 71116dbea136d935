// Stand-in for the SNS sharing plugin: prints each post and whether its image file exists.
using System.IO;

public class SNSManager
{
    public static readonly SNSManager instance = new SNSManager();

    public void PostToTwitter(string text, string url, string imagePath) { Post("Twitter", text, url, imagePath); }

    public void PostToFacebook(string text, string url, string imagePath) { Post("Facebook", text, url, imagePath); }

    public void PostToLINE(string text, string url, string imagePath) { Post("LINE", text, url, imagePath); }

    static void Post(string sns, string text, string url, string imagePath)
    {
        System.Console.WriteLine("SNSManager.PostTo" + sns + ": " + text + " " + url + " image " + imagePath + (File.Exists(imagePath) ? " (exists)" : " (missing)"));
    }
}
