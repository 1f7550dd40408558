// Stand-in for Xbox LIVE's gamer services (Microsoft.Xna.Framework.GamerServices), which MonoGame
// does not have. Nobody can sign in and nothing can be bought, so the game stays in trial. A
// message box is written to the console and answered with the player's pad: D-pad up/down moves
// between its buttons, A chooses, B cancels.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum NotificationPosition { BottomCenter }

    public enum MessageBoxIcon { Alert, Warning }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            Guide.Update();
            base.Update(gameTime);
        }
    }

    /// <summary>
    /// The IAsyncResult of the Guide's and the storage's calls; Value is what their End call gives.
    /// </summary>
    public class GuideResult : IAsyncResult
    {
        readonly ManualResetEvent done = new ManualResetEvent(false);
        readonly AsyncCallback callback;

        public GuideResult(AsyncCallback callback, object state)
        {
            this.callback = callback;
            AsyncState = state;
        }

        public object Value { get; private set; }
        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return done; } }
        public bool CompletedSynchronously { get { return false; } }
        public bool IsCompleted { get; private set; }

        public GuideResult Complete(object value)
        {
            Value = value;
            IsCompleted = true;
            done.Set();
            if (callback != null) callback(this);
            return this;
        }
    }

    public static class Guide
    {
        /// <summary>
        /// Nothing can be bought here, so this stays true unless a test sets it.
        /// </summary>
        public static bool SimulateTrialMode = true;

        static GuideResult box;
        static PlayerIndex boxPlayer;
        static int focus, buttonCount;
        static int? answer;
        static Buttons closing;
        static GamePadState old;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }
        public static bool IsVisible { get { return box != null; } }
        public static NotificationPosition NotificationPosition { get; set; }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace for " + player + ": nothing can be bought here; the game stays in trial.");
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Console.WriteLine("Sign-in: no profile can be signed in here.");
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            box = new GuideResult(callback, state);
            boxPlayer = player;
            focus = focusButton;
            buttonCount = 0;
            closing = 0;
            old = GamePad.GetState(player);
            Console.WriteLine("[" + icon + "] " + title + ": " + text);
            foreach (string button in buttons) Console.WriteLine("  " + ++buttonCount + ". " + button);
            return box;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((GuideResult)result).Value;
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            return new GuideResult(callback, state).Complete(defaultText);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((GuideResult)result).Value;
        }

        /// <summary>
        /// Answers an open message box with its player's pad. The box closes once the button that
        /// answered it is released, so the game does not read the same press.
        /// </summary>
        internal static void Update()
        {
            if (box == null) return;
            GamePadState pad = GamePad.GetState(boxPlayer);
            if (closing == 0)
            {
                if (Fresh(pad, Buttons.DPadDown) && focus < buttonCount - 1) focus++;
                else if (Fresh(pad, Buttons.DPadUp) && focus > 0) focus--;
                else if (Fresh(pad, Buttons.A)) { answer = focus; closing = Buttons.A; }
                else if (Fresh(pad, Buttons.B)) { answer = null; closing = Buttons.B; }
            }
            else if (pad.IsButtonUp(closing))
            {
                GuideResult result = box;
                box = null;
                Console.WriteLine(answer.HasValue ? "  chosen: " + (answer + 1) : "  cancelled");
                result.Complete(answer);
            }
            old = pad;
        }

        static bool Fresh(GamePadState pad, Buttons button)
        {
            return pad.IsButtonDown(button) && old.IsButtonUp(button);
        }
    }

    public class Gamer
    {
        /// <summary>
        /// Nobody is signed in on any pad; only a test's own call signs a profile in.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();

        public string Gamertag;
    }

    public class SignedInGamer : Gamer
    {
        public bool IsGuest;
        public bool IsSignedInToLive;
        public GamerPrivileges Privileges = new GamerPrivileges();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent;
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
            set { gamers[(int)index] = value; }
        }
    }
}
