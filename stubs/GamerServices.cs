// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox LIVE sign-in, guide and
// marketplace of XNA 3.1, which MonoGame does not have. Profiles here are local and never on
// LIVE, there is no store, and the game stays in trial mode: only a test's own call to the
// internal Guide.Purchased can mark it bought.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        AtMenu,
        InOptions,
        InHelp,
        Paused,
        SinglePlayer,
        StuckOnAHardBit
    }

    /// <summary>
    /// The component that pumped LIVE's messages. Sign-in here needs no pumping.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        public static bool SimulateTrialMode { get; set; }

        /// <summary>
        /// Set only by tests. Without a store nothing else can buy the game.
        /// </summary>
        internal static bool Purchased;

        /// <summary>
        /// Set only by tests: the storage device selector then returns no device.
        /// </summary>
        internal static bool StorageSelectorCancels;

        internal static readonly StorageDevice Storage = new StorageDevice();

        /// <summary>
        /// True whatever SimulateTrialMode says, until a test marks the game bought.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return !Purchased; }
        }

        /// <summary>
        /// Signs a local profile, named after the OS user, in on the first free PlayerIndex.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (Gamer.SignedInGamers[i] == null)
                {
                    SignedInGamer.SignIn(i, Environment.UserName);
                    return;
                }
            }
        }

        /// <summary>
        /// There is no store here, so nothing can be sold and nothing changes.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// There is no on-screen keyboard: the input completes at once with the default text.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            return Complete(defaultText, callback, state);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((GuideResult)result).Value;
        }

        /// <summary>
        /// The one storage device is chosen at once.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return Complete(StorageSelectorCancels ? null : Storage, callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Value;
        }

        static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult(value, state);
            if (callback != null)
                callback(result);
            return result;
        }

        class GuideResult : IAsyncResult
        {
            public readonly object Value;

            public GuideResult(object value, object state)
            {
                Value = value;
                AsyncState = state;
            }

            public object AsyncState { get; private set; }

            static readonly ManualResetEvent completed = new ManualResetEvent(true);

            public WaitHandle AsyncWaitHandle
            {
                get { return completed; }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    /// <summary>
    /// Indexed by PlayerIndex, null where nobody is signed in; enumerates the signed-in gamers.
    /// </summary>
    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        internal readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            foreach (SignedInGamer gamer in gamers.ToArray())
            {
                if (gamer != null)
                    yield return gamer;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        SignedInGamer(PlayerIndex playerIndex, string gamertag)
        {
            PlayerIndex = playerIndex;
            Gamertag = gamertag;
            Privileges = new GamerPrivileges();
            Presence = new GamerPresence();
        }

        public PlayerIndex PlayerIndex { get; private set; }

        /// <summary>
        /// Local profiles are never on LIVE.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public GamerPrivileges Privileges { get; private set; }

        public GamerPresence Presence { get; private set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }

        internal static void SignIn(PlayerIndex playerIndex, string gamertag)
        {
            SignedInGamer gamer = new SignedInGamer(playerIndex, gamertag);
            SignedInGamers.gamers[(int)playerIndex] = gamer;
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(gamer));
        }

        /// <summary>
        /// Used by tests to sign a gamer out.
        /// </summary>
        internal static void SignOut(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = SignedInGamers.gamers[(int)playerIndex];
            if (gamer == null)
                return;
            SignedInGamers.gamers[(int)playerIndex] = null;
            if (SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(gamer));
        }
    }

    public class GamerPrivileges
    {
        /// <summary>
        /// Purchases need LIVE, which local profiles are not on.
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    /// <summary>
    /// Local profiles have no gamer picture.
    /// </summary>
    public class GamerProfile
    {
        public Texture2D GamerPicture
        {
            get { return null; }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }
}
