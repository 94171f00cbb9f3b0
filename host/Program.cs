using System;

/// <summary>
/// The start: boots the game at the main menu and runs typed commands from standard input, one a line,
/// until the game quits or the input ends.
/// </summary>
public static class Program
{
    public static int Main(string[] p_args)
    {
        GameHost.Boot();
        string line;
        while (!GameHost.HasQuit && (line = Console.ReadLine()) != null)
        {
            string reply = GameHost.Execute(line);
            if (!string.IsNullOrEmpty(reply))
            {
                Console.WriteLine(reply);
            }
        }
        return 0;
    }
}
