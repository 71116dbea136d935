// Stand-in for the Noah offer wall SDK: prints each opening and remembers it.
public class AD_NoahManager
{
    public static readonly AD_NoahManager instance = new AD_NoahManager();
    bool isOpened;

    public void OpenWall()
    {
        isOpened = true;
        System.Console.WriteLine("AD_NoahManager.OpenWall");
    }

    public bool IsOpenWallCheck()
    {
        return isOpened;
    }
}
