// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox sign-in and billing services that
// MonoGame does not have. Nobody signs in, nothing is sold: the game stays a trial (unpaid).
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>Registered by the game; there is no service behind it.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        /// <summary>Unpaid. Only a test's own call may change it.</summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>No system overlay is ever shown.</summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>The marketplace sells nothing here.</summary>
        public static void ShowMarketplace(PlayerIndex player) { }

        /// <summary>Signs nobody in.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly) { }

        /// <summary>There is one device, chosen at once: the callback runs before this returns.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new SelectorResult(state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        private class SelectorResult : IAsyncResult
        {
            public SelectorResult(object state) { AsyncState = state; }
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class Gamer
    {
        public string Gamertag { get; set; }

        /// <summary>Nobody is signed in.</summary>
        public static IEnumerable<SignedInGamer> SignedInGamers { get { return new List<SignedInGamer>(); } }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; set; }
    }
}
