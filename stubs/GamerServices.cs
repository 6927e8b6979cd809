// Stand-in for XNA 3.1's Xbox sign-in, Guide and marketplace services, which cannot be had here.
// Nobody is ever signed in, the Guide is never shown, the marketplace opens nothing and the game
// runs as a trial (unpaid); only a test may change IsTrialMode.

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static bool isTrialMode = true;

        public static bool IsTrialMode { get { return isTrialMode; } set { isTrialMode = value; } }

        public static bool IsVisible { get { return false; } }

        public static void ShowMarketplace(PlayerIndex player) { }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    public class SignedInGamer
    {
        public bool IsSignedInToLive { get { return false; } }

        public GamerPrivileges Privileges { get { return new GamerPrivileges(); } }
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    public static class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get { return new SignedInGamerCollection(); } }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }
}
