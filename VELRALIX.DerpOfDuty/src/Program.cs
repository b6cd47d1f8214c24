/*
 * Entry point that builds the game from the command-line arguments, runs it, then disposes it.
 */
namespace VELRALIX.DerpOfDuty
{
    using VELRALIX.DerpOfDuty;

    internal static class Program
    {
        private static void Main(string[] sArgArray)
        {
            using (DerpOfDuty pCGame = new DerpOfDuty(sArgArray))
            {
                pCGame.Run();
            }
        }
    }
}
