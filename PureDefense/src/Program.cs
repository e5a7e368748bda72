namespace PureDefense
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the game.
        /// </summary>
        static void Main(string[] args)
        {
            using (PureDefenseGame game = new PureDefenseGame())
            {
                game.Run();
            }
        }
    }
}
