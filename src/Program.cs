/*
 * Entry point: creates the game, runs its loop until it exits, and the using block then disposes
 * it.
 */
namespace DarkSkies
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (DarkSkiesGame sg = new DarkSkiesGame())
            {
                sg.Run();
            }
        }
    }
}
