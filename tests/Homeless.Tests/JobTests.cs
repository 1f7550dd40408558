using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Homeless.Tests
{
    /// <summary>
    /// One test a job of JOBS.md, each driving the game through the stand-in pad.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit makes a new JobTests for each test, but Instance gives the same host and game each
        /// time.
        /// </summary>
        readonly GameHost h = GameHost.Instance;

        /// <summary>
        /// Matched with StartsWith, so text the game adds after this sentence does not matter.
        /// </summary>
        const string Unlock = "A signed in gamer profile is required to unlock the full game.";

        /// <summary>
        /// Each use fetches the game's current Error on the game thread; its members are then read
        /// on this thread.
        /// </summary>
        error Error { get { return h.Get<error>("Error"); } }

        /// <summary>
        /// Presses a button with a LIVE profile signed in on pad one, and gives what the console
        /// showed meanwhile.
        /// </summary>
        string PressSignedIn(Buttons button)
        {
            // The purchase privilege and a LIVE sign-in make the game take the marketplace path;
            // the profile is placed on the game thread so the next update sees it whole.
            SignedInGamer gamer = new SignedInGamer { Gamertag = "Tester", IsSignedInToLive = true };
            gamer.Privileges.AllowPurchaseContent = true;
            TextWriter old = Console.Out;
            StringWriter text = new StringWriter();
            h.Do(() => Gamer.SignedInGamers[PlayerIndex.One] = gamer);
            Console.SetOut(text);
            try { h.Press(button); }
            finally
            {
                // Restored and signed out even when the press fails, since SignedInGamers is
                // static and would carry into later tests.
                Console.SetOut(old);
                h.Do(() => Gamer.SignedInGamers[PlayerIndex.One] = null);
            }
            return text.ToString();
        }

        [Fact]
        public void Job01_StartAndLoad()
        {
            // States is logged from the first update and only on a change, so its first three
            // entries are the start-up sequence whichever test runs first.
            Assert.True(h.Until(() => h.States.Contains("Advisory"), 3000), "no advisory screen");
            Assert.Equal(new[] { "Load", "Splash", "Advisory" }, h.Do(() => h.States.Take(3).ToArray()));
            Assert.Equal(1280, h.Do(() => h.Game.GraphicsDevice.PresentationParameters.BackBufferWidth));
            Assert.Equal(720, h.Do(() => h.Game.GraphicsDevice.PresentationParameters.BackBufferHeight));
            // Every private instance Texture2D or SpriteFont field, the video field, and each
            // element of every Texture2D[] field must be non-null after loading.
            foreach (FieldInfo field in typeof(Game1).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.Name == "image_scoreboard" || field.Name == "videoTexture") continue;
                if (field.FieldType == typeof(Texture2D) || field.FieldType == typeof(SpriteFont) || field.Name == "video")
                    Assert.True(h.Get(field.Name) != null, field.Name + " did not load");
                if (field.FieldType == typeof(Texture2D[]))
                    Assert.All(h.Get<Texture2D[]>(field.Name), image => Assert.NotNull(image));
            }
            Assert.Contains("dalsaza", h.Do(() => h.Cues.Select(c => c.Name).ToList()));
        }

        [Fact]
        public void Job02_Advisory()
        {
            Assert.True(h.Until(() => h.States.Contains("Advisory"), 3000), "no advisory screen");
            // Update numbers at which each cue was first seen active: if dalsaza appeared at
            // update 40, advisory must appear between 160 and 165.
            long dalsaza = h.Do(() => h.Cues.First(c => c.Name == "dalsaza").Update);
            long advisory = h.Do(() => h.Cues.First(c => c.Name == "advisory").Update);
            Assert.InRange(advisory - dalsaza, 119, 125);

            h.ToTitle();
            // Setting State directly puts the advisory screen back after ToTitle has cleared the
            // pad and fades.
            h.Set("State", state.Advisory);
            h.Press(Buttons.A);
            h.Idle();
            Assert.Equal(state.Title, h.State);

            h.Set("State", state.Advisory);
            // The host's Exiting handler counts and cancels each exit, so a rise in Exits shows
            // that B asked to quit while the game runs on.
            int exits = h.Exits;
            h.Press(Buttons.B);
            Assert.True(h.Exits > exits, "B did not exit");
            h.ToTitle();
        }

        [Fact]
        public void Job03_PressStart()
        {
            h.ToTitle();
            // Pulse must change within five updates while PRESS START shows.
            float pulse = h.Get<float>("Pulse");
            h.Frames(5);
            Assert.NotEqual(pulse, h.Get<float>("Pulse"));

            h.Press(Buttons.Start);
            Assert.False(h.Get<bool>("Press_Start"));
            // Primary_Pad is stored as an int; the pad at that index must be connected, which
            // holds for the virtual pad that pressed Start.
            Assert.True(h.Do(() => GamePad.GetState((PlayerIndex)h.Get<int>("Primary_Pad")).IsConnected));

            // Back on the menu returns to PRESS START without exiting; Back there exits.
            int exits = h.Exits;
            h.Press(Buttons.Back);
            Assert.True(h.Get<bool>("Press_Start"));
            Assert.Equal(exits, h.Exits);
            h.Press(Buttons.Back);
            Assert.True(h.Exits > exits, "Back on PRESS START did not exit");
        }

        [Fact]
        public void Job04_MainMenu()
        {
            h.Menu();
            // The array is fetched once and read again after the presses, so these checks rely on
            // the game changing this same array rather than replacing it.
            float[] volume = (float[])GameHost.Field(h.Get("Volume"), "_volume");
            // B toggles the music: off sets the first volume to 0, on sets it back to 1.
            h.Press(Buttons.B);
            Assert.False(h.Get<bool>("Music_Is_On"));
            Assert.Equal(0, volume[0]);
            h.Press(Buttons.B);
            Assert.True(h.Get<bool>("Music_Is_On"));
            Assert.Equal(1, volume[0]);

            h.Press(Buttons.Y);
            h.Idle();
            Assert.Equal(state.MIROVIA, h.State);

            h.Menu();
            h.Press(Buttons.Back);
            Assert.True(h.Get<bool>("Press_Start"));

            h.Menu();
            h.Press(Buttons.A);
            // The music cue is checked right after the press, before the fade into play ends.
            Assert.Equal("game", h.Get<Cue>("Music").Name);
            h.Idle();
            Assert.Equal(state.Play, h.State);
        }

        [Fact]
        public void Job05_UnlockFullGame()
        {
            h.Menu();
            // In trial with nobody signed in, X opens the unlock box instead of the marketplace.
            h.Press(Buttons.X);
            Assert.True(h.Do(() => Guide.IsVisible));
            Assert.Equal("MESSAGE FOR PLAYER 1", Error.Title);
            Assert.StartsWith(Unlock, Error.Text);
            h.Press(Buttons.A);
            Assert.False(h.Do(() => Guide.IsVisible));
            Assert.False(Error.Show);
            // The menu still answers Y after the box, reaching the catalogue.
            h.Press(Buttons.Y);
            h.Idle();
            Assert.Equal(state.MIROVIA, h.State);

            h.Menu();
            Assert.Contains("Marketplace", PressSignedIn(Buttons.X));
            Assert.False(h.Do(() => Guide.IsVisible));
            Assert.True(Guide.IsTrialMode);
        }

        [Fact]
        public void Job06_Catalogue()
        {
            h.Menu();
            h.Press(Buttons.Y);
            h.Idle();
            // covers is the game's own ZoomPanner, so its fields read later on this thread show
            // the game's current values.
            ZoomPanner covers = h.Get<ZoomPanner>("MIROVIA");
            Assert.Equal(56, h.Get<string[]>("Titles").Length);
            Assert.Equal(56, h.Get<Texture2D[]>("image_covers").Length);
            Assert.Equal(28, covers.Image);

            // Presses a D-pad button, waits up to 60 updates for the slide to end, then checks the
            // cover index.
            Action<Buttons, int> slide = (button, to) =>
            {
                h.Press(button);
                Assert.True(h.Until(() => covers.Move_Duration == 0, 60));
                Assert.Equal(to, covers.Image);
            };
            slide(Buttons.DPadRight, 29);
            slide(Buttons.DPadLeft, 28);
            // Wrapping: from 55, right gives 0, and from 0, left gives 55.
            h.Do(() => covers.Image = 55);
            slide(Buttons.DPadRight, 0);
            slide(Buttons.DPadLeft, 55);

            // A zooms and unzooms; Back or B first unzoom, then leave once the zoom has shrunk.
            h.Press(Buttons.A);
            // A starts the zoom, which has ended once Zoom_Timer reaches Zoom_Timer_Max.
            Assert.True(h.Until(() => covers.Zoom_Timer == covers.Zoom_Timer_Max, 60));
            // A second A unzooms at once, while Zoom_Timer shrinks back to 0.
            h.Press(Buttons.A);
            Assert.False(covers.Is_Zoomed);
            Assert.True(h.Until(() => covers.Zoom_Timer == 0, 60));
            h.Press(Buttons.A);
            // Back while zoomed only unzooms and stays in the catalogue; B once the zoom has
            // shrunk leaves to the title.
            h.Press(Buttons.Back);
            Assert.False(covers.Is_Zoomed);
            Assert.Equal(state.MIROVIA, h.State);
            Assert.True(h.Until(() => covers.Zoom_Timer == 0, 60));
            h.Press(Buttons.B);
            h.Idle();
            Assert.Equal(state.Title, h.State);
        }

        [Fact]
        public void Job07_PlayADay()
        {
            h.Play();
            Assert.Equal(1, h.Get<int>("Day"));
            // Play leaves day one on its intro, with the goal and time shown, until A starts the
            // day.
            Assert.True(h.Get<bool>("Start_Day"));
            Assert.Equal("Goal $5.00", h.Get<string>("Goal_Display"));
            Assert.Equal("Time 1:40", h.Get<string>("Time_Display"));
            h.Press(Buttons.A);
            Assert.False(h.Get<bool>("Start_Day"));
            Assert.True(h.Get<Cue>("VO_Main").IsPlaying);

            // The game spawns walkers itself; the first starts off-screen, outside 0 to 1280.
            Assert.True(h.Until(() => h.People.Count > 0, 120), "nobody walked in");
            person first = h.Do(() => h.People[0]);
            Assert.True(first.X < 0 || first.X > 1280);
            Assert.StartsWith("$", first.Money_Display);
            Assert.True(h.Get<int>("Time") < 6000);

            // Three standing walkers replace the spawned ones, and Person_Wait keeps new ones
            // away, so one A reaches exactly these three: $0.30 in all and one coin cue each.
            h.Do(() =>
            {
                h.People.Clear();
                foreach (int x in new[] { 600, 640, 680 }) h.People.Add(new person(1, 1, 1, 10, 10) { X = x, Speed = 0 });
            });
            h.Set("Person_Wait", 100000);
            // Only coin cues first seen after this update are counted.
            long mark = h.Updates;
            h.Press(Buttons.A);
            Assert.True(h.Until(() => !h.Get<bool>("Got_Money"), 120));
            Assert.Equal(0.9f, h.Get<float>("Energy"), 4);
            Assert.Equal("Money $0.30", h.Get<string>("Money_Display"));
            Assert.Equal("+ $0.30", h.Get<string>("Sub_Total_Display"));
            List<long> coins = h.Do(() => h.Cues.Where(c => c.Update > mark && c.Name == "coin").Select(c => c.Update).ToList());
            Assert.Equal(3, coins.Count);
            // Coins are paid ten updates apart, such as at updates 500, 510 and 520.
            Assert.Equal(10, coins[1] - coins[0]);
            Assert.Equal(10, coins[2] - coins[1]);
        }

        [Fact]
        public void Job08_EndOfADay()
        {
            h.PlayDay();
            // Five standing walkers at the centre; the Win check below shows one A brings in
            // enough to meet the goal.
            h.Do(() => { for (int a = 0; a < 5; a++) h.People.Add(new person(1, 1, 1, 100, 100) { X = 640, Speed = 0 }); });
            h.Press(Buttons.A);
            Assert.True(h.Until(() => !h.Get<bool>("Got_Money"), 120));
            // Time set to 3 ends the day within a few updates.
            h.Set("Time", 3);
            Assert.True(h.Until(() => h.Get<bool>("Win"), 30), "no success at the goal");
            Assert.False(h.Get<bool>("Lose"));
            Assert.Equal(0, h.Get<int>("Time"));
            h.Press(Buttons.A);
            h.Idle();
            Assert.Equal(2, h.Get<int>("Day"));
            // Day two's goal, kept as a float.
            Assert.Equal(1350f, h.Get<float>("Goal"));
            Assert.True(h.Get<bool>("Start_Day"));

            // Out of energy below the goal: failed, and A fades to the title.
            h.PlayDay();
            // With too little energy for a full press, one A drops it to 0 and the day is lost
            // while time remains.
            h.Set("Energy", 0.05f);
            h.Press(Buttons.A);
            Assert.Equal(0f, h.Get<float>("Energy"));
            Assert.True(h.Get<bool>("Lose"));
            Assert.True(h.Get<int>("Time") > 0);
            h.Press(Buttons.A);
            h.Idle();
            Assert.Equal(state.Title, h.State);
        }

        [Fact]
        public void Job09_TrialLimit()
        {
            h.Play();
            // Init_Level run from day one moves to day two, where the trial limit applies.
            h.Set("Day", 1);
            h.Call("Init_Level");
            Assert.Equal(2, h.Get<int>("Day"));
            // A on the day-two intro in trial opens the unlock box instead of starting the day.
            h.Press(Buttons.A);
            Assert.True(h.Do(() => Guide.IsVisible));
            Assert.StartsWith(Unlock, Error.Text);
            // Answering the box leaves the intro up, with the voice-over not started.
            h.Press(Buttons.A);
            Assert.True(h.Get<bool>("Start_Day"));
            Assert.False(h.Get<Cue>("VO_Main").IsPlaying);

            // Signed in, A opens the marketplace, but nothing is bought, so the intro stays.
            Assert.Contains("Marketplace", PressSignedIn(Buttons.A));
            Assert.True(h.Get<bool>("Start_Day"));
        }

        [Fact]
        public void Job10_Pause()
        {
            h.PlayDay();
            object player = h.Get("player");
            Func<string, object> video = name => h.Do(() => player.GetType().GetProperty(name).GetValue(player));
            // Start pauses the voice-over and music but leaves the video playing.
            h.Press(Buttons.Start);
            Assert.True(h.Get<bool>("Pause"));
            Assert.True(h.Get<Cue>("VO_Main").IsPaused);
            Assert.True(h.Get<Cue>("Music").IsPaused);
            Assert.Equal(MediaState.Playing, video("State"));
            // Pause_Counter keeps changing during the pause.
            int counter = h.Get<int>("Pause_Counter");
            h.Frames(2);
            Assert.NotEqual(counter, h.Get<int>("Pause_Counter"));
            // A in the pause toggles the video's volume between 0 and 1.
            h.Press(Buttons.A);
            Assert.Equal(0f, video("Volume"));
            h.Press(Buttons.A);
            Assert.Equal(1f, video("Volume"));

            int time = h.Get<int>("Time");
            // Start again resumes the voice-over, stops the video, and lets Time count down again.
            h.Press(Buttons.Start);
            Assert.False(h.Get<bool>("Pause"));
            Assert.False(h.Get<Cue>("VO_Main").IsPaused);
            Assert.Equal(MediaState.Stopped, video("State"));
            h.Frames(3);
            Assert.True(h.Get<int>("Time") < time);
            // B also leaves the pause.
            h.Press(Buttons.Start);
            h.Press(Buttons.B);
            Assert.False(h.Get<bool>("Pause"));
        }

        [Fact]
        public void Job11_QuitToTitle()
        {
            h.PlayDay();
            // Back in play pauses and opens the quit box with two buttons.
            h.Press(Buttons.Back);
            Assert.True(h.Do(() => Guide.IsVisible));
            Assert.Equal("WARNING", Error.Title);
            Assert.Equal("QUIT GAME?", Error.Text);
            Assert.Equal(new List<string> { "Keep Playing", "Return To Title Screen" }, Error.Buttons);
            Assert.True(h.Get<bool>("Pause"));
            // A picks the focused button, which here keeps playing and unpauses.
            h.Press(Buttons.A);
            Assert.False(h.Get<bool>("Pause"));
            Assert.Equal(state.Play, h.State);

            h.Press(Buttons.Back);
            h.Press(Buttons.DPadDown);
            h.Press(Buttons.A);
            h.Idle();
            Assert.Equal(state.Title, h.State);
        }

        [Fact]
        public void Job12_EndOfTheStory()
        {
            h.PlayDay();
            // Stopping the voice-over at once makes Man_Fade start rising within three updates.
            h.Do(() => h.Get<Cue>("VO_Main").Stop(AudioStopOptions.Immediate));
            h.Frames(3);
            Assert.True(h.Get<float>("Man_Fade") > 0);
            // A before Man_Fade nears its maximum does not leave play.
            h.Press(Buttons.A);
            Assert.Equal(state.Play, h.State);
            // One below Man_Fade_Max, A leads to the title.
            h.Set("Man_Fade", h.Get<float>("Man_Fade_Max") - 1);
            h.Press(Buttons.A);
            h.Idle();
            Assert.Equal(state.Title, h.State);
        }

        [Fact]
        public void Job13_PadLost()
        {
            h.PlayDay();
            // Unplugging the virtual pad makes the game open the disconnect box within 120
            // updates.
            h.Do(() => h.Pad.Detach());
            try
            {
                Assert.True(h.Until(() => Guide.IsVisible, 120));
                Assert.Equal("GAMEPAD 1 DISCONNECTED", Error.Title);
            }
            finally { h.Do(() => h.Pad.Attach()); }
            h.Frames(3);
            // A on the reattached pad closes the box and play goes on.
            h.Press(Buttons.A);
            Assert.False(h.Do(() => Guide.IsVisible));
            Assert.Equal(state.Play, h.State);
        }
    }
}
