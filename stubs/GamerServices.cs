/*
 * Stand-in for XNA's GamerServices (Xbox LIVE sign-in and marketplace), which MonoGame lacks and
 * nothing here can provide. It answers as a machine with nobody signed in on an unpaid copy:
 * the trial is always on, nobody may buy, and the marketplace and sign-in guide show nothing.
 */
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static bool isTrialMode = true;

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    public static class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    /// <summary>
    /// Nobody is signed in, so every index holds null.
    /// </summary>
    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public class SignedInGamer
    {
        public GamerPrivileges Privileges { get; private set; }
        public GameDefaults GameDefaults { get; private set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; private set; }
    }

    public class GameDefaults
    {
        public bool InvertYAxis { get; private set; }
    }
}
