using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Homeless.Tests
{
    /// <summary>
    /// Hosts one Game1 for the whole run on its own thread, joined as Program.Main joins it (with
    /// the pad stand-in). The tests' steps run on the game thread after an update, and every screen
    /// the game shows and every cue it plays is logged.
    /// </summary>
    internal sealed class GameHost : GameComponent
    {
        static GameHost instance;
        readonly ConcurrentQueue<Action> steps = new ConcurrentQueue<Action>();
        readonly HashSet<Cue> seen = new HashSet<Cue>();
        Buttons? held;
        long releaseAt;
        readonly Thread thread;
        public new readonly Game1 Game;
        public readonly VirtualPad Pad;
        public readonly List<string> States = new List<string>();
        public readonly List<(string Name, long Update)> Cues = new List<(string, long)>();
        public int Exits;
        public long Updates;

        GameHost(Game1 game) : base(game)
        {
            thread = Thread.CurrentThread;
            Game = game;
            Pad = new VirtualPad(game);
            game.Components.Add(Pad);
            game.Components.Add(this);
            // Exit() would end the loop: each exit is counted and cancelled so the run goes on.
            game.Exiting += (sender, args) => { Exits++; args.Cancel = true; };
        }

        public static GameHost Instance
        {
            get
            {
                lock (typeof(GameHost))
                {
                    if (instance == null)
                    {
                        ManualResetEventSlim made = new ManualResetEventSlim();
                        Thread thread = new Thread(() =>
                        {
                            instance = new GameHost(new Game1());
                            made.Set();
                            instance.Game.Run();
                        });
                        thread.IsBackground = true;
                        thread.Start();
                        made.Wait();
                    }
                    return instance;
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            Updates++;
            string state = Get("State").ToString();
            if (States.Count == 0 || States[States.Count - 1] != state) States.Add(state);
            foreach (Cue cue in (IList)typeof(AudioEngine).GetField("ActiveCues", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Get("MyAudioEngine")))
            {
                if (seen.Add(cue)) Cues.Add((cue.Name, Updates));
            }
            if (held.HasValue && Updates >= releaseAt)
            {
                Pad.Set(held.Value, false);
                held = null;
            }
            // Only the steps queued before this update run now: one that a woken test thread queues
            // meanwhile waits for the next update.
            for (int count = steps.Count; count > 0 && steps.TryDequeue(out Action step); count--) step();
        }

        /// <summary>
        /// Runs f on the game thread after the next update and gives its result.
        /// </summary>
        public T Do<T>(Func<T> f)
        {
            if (Thread.CurrentThread == thread) return f();
            T result = default;
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            steps.Enqueue(() => { try { result = f(); } catch (Exception e) { error = e; } done.Set(); });
            if (!done.Wait(TimeSpan.FromSeconds(60))) throw new TimeoutException("the game loop stopped");
            if (error != null) throw error is TargetInvocationException ? error.InnerException : error;
            return result;
        }

        public void Do(Action a) { Do(() => { a(); return 0; }); }

        public void Frames(int count)
        {
            for (int a = 0; a < count; a++) Do(() => 0);
        }

        /// <summary>
        /// Waits until the condition holds after an update, for at most limit updates.
        /// </summary>
        public bool Until(Func<bool> condition, int limit)
        {
            for (int a = 0; a < limit; a++)
            {
                if (Do(condition)) return true;
            }
            return false;
        }

        /// <summary>
        /// Presses a button of the stand-in pad for three updates, then waits three more. The game
        /// thread times the release, as this thread may come back several updates late.
        /// </summary>
        public void Press(Buttons button)
        {
            Do(() =>
            {
                Pad.Set(button, true);
                held = button;
                releaseAt = Updates + 3;
            });
            Assert.True(Until(() => held == null, 60), "the button was not released");
            Frames(3);
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        }

        public object Get(string name) { return Do(() => Field(Game, name)); }

        public T Get<T>(string name) { return (T)Get(name); }

        public void Set(string name, object value) { Do(() => Game.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game, value)); }

        public state State { get { return Get<state>("State"); } }

        public object Call(string method, params object[] args)
        {
            return Do(() => Game.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Game, args));
        }

        public List<person> People { get { return Get<List<person>>("Person"); } }

        public List<string> CuesSince(long update)
        {
            return Do(() => Cues.Where(c => c.Update > update).Select(c => c.Name).ToList());
        }

        /// <summary>
        /// Waits for the fades to end.
        /// </summary>
        public void Idle()
        {
            Assert.True(Until(() => Get<int>("Fade") == 0 && Get<int>("Fade_Target") == 0, 3000), "a fade did not end");
        }

        /// <summary>
        /// Brings the game, from wherever it is, to the PRESS START title screen.
        /// </summary>
        public void ToTitle()
        {
            Assert.True(Until(() => State != state.Load && State != state.Splash, 3000), "the game did not load");
            Do(() => { foreach (Buttons b in Enum.GetValues(typeof(Buttons))) Pad.Set(b, false); });
            Frames(3);
            if (Do(() => Guide.IsVisible)) Press(Buttons.B);
            Frames(2);
            Call("FadeTo", state.Title);
            Idle();
            Set("Press_Start", true);
            Frames(2);
        }

        /// <summary>
        /// Brings the game to the main menu.
        /// </summary>
        public void Menu()
        {
            ToTitle();
            Press(Buttons.Start);
            Assert.False(Get<bool>("Press_Start"));
        }

        /// <summary>
        /// Starts play from the menu and waits for the day's intro.
        /// </summary>
        public void Play()
        {
            Menu();
            Press(Buttons.A);
            Idle();
            Assert.Equal(state.Play, State);
        }

        /// <summary>
        /// Starts play and the first day, with no walkers coming in unless the test adds them.
        /// </summary>
        public void PlayDay()
        {
            Play();
            Press(Buttons.A);
            Assert.False(Get<bool>("Start_Day"));
            Do(() => People.Clear());
            Set("Person_Wait", 100000);
        }
    }
}
