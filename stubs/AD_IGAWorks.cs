// Stand-in for the IGAWorks CPA reward SDK: prints each notice.
public class AD_IGAWorks
{
    public static readonly AD_IGAWorks instance = new AD_IGAWorks();

    public void FirstTimeExperience(string name)
    {
        System.Console.WriteLine("AD_IGAWorks.FirstTimeExperience: " + name);
    }
}
