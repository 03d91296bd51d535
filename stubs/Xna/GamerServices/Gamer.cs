// Stand-in for XNA 3.1's gamer sign-in (Microsoft.Xna.Framework.GamerServices): no sign-in service here, so nobody is signed in.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>A player profile.</summary>
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedIn = new SignedInGamerCollection();

        /// <summary>The gamers signed in on this machine: always empty.</summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedIn; }
        }
    }

    /// <summary>A locally signed-in gamer.</summary>
    public class SignedInGamer : Gamer
    {
        internal SignedInGamer()
        {
        }

        /// <summary>What the gamer may do.</summary>
        public GamerPrivileges Privileges { get; private set; }
    }

    /// <summary>Privileges of a signed-in gamer.</summary>
    public class GamerPrivileges
    {
        /// <summary>Purchases are never allowed here.</summary>
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    /// <summary>The signed-in gamers, by pad.</summary>
    public class SignedInGamerCollection
    {
        internal SignedInGamerCollection()
        {
        }

        /// <summary>Number of signed-in gamers.</summary>
        public int Count
        {
            get { return 0; }
        }

        /// <summary>The gamer on that pad, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }
}
