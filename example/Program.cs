/// <summary>
/// Starts the game on the engine stand-in and reads commands from stdin until they end.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        System.Console.WriteLine(Host.Screen());
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            System.Console.WriteLine("> " + line);
            System.Console.WriteLine(Host.Run(line));
        }
    }
}
