// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, marketplace and
// the console guide), which MonoGame does not have. It is not Xbox LIVE: nobody is ever signed in,
// the guide is never visible, the game is an unpaid trial and the marketplace cannot sell.
// Only the members the game calls are here.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        public static bool IsVisible { get { return false; } }

        // As in XNA, a simulation switch: the game never sets it, only a test's own call does.
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new InvalidOperationException("No gamer is signed in to buy from the marketplace.");
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        // This machine has one storage device: it is picked at once and the callback runs before returning.
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new Completed(state, new StorageDevice());
            callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((Completed)result).Value;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return null;
        }

        class Completed : IAsyncResult
        {
            public readonly object Value;
            public Completed(object state, object value) { AsyncState = state; Value = value; }
            public object AsyncState { get; private set; }
            public System.Threading.WaitHandle AsyncWaitHandle { get { return new System.Threading.ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public enum GamerPresenceMode { SurvivalMode, CoOpLevel }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }

    public class SignedInGamer
    {
        public string Gamertag { get; set; }
        public GamerPresence Presence { get; } = new GamerPresence();
    }

    // Nobody is signed in: the collection stays empty and no player index has a gamer.
    public class SignedInGamerCollection : List<SignedInGamer>
    {
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    public static class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }
}
