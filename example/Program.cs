using System;

namespace DorreMex.Example
{
    /// <summary>
    /// Starts the game and plays the commands read from standard input, one a line, until quit or the end of input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            GameScene scene = GameScene.Build();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!scene.Execute(line, Console.Out))
                {
                    break;
                }
            }
        }
    }
}
