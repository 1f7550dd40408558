/*
 * Runs a timed begging game inside the XNA Game loop. Update sends input handling to one method
 * per value of State, and Draw sends rendering to a matching method. Screen changes are requested
 * through FadeTo, and FadeScreen switches State and runs that screen's Init routine at the darkest
 * point of a black fade. In the play state, pressing A spends energy and collects money from
 * passers-by standing inside a central range. Each day ends when the frame timer or the energy
 * reaches zero, and the running money is then compared against that day's goal. Audio cues, the
 * queued message box, trial-mode checks and the optional storage-backed high score table all share
 * fields on this one class, and saves are deferred through a frame countdown that blocks other
 * handling.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;
using System.IO;

namespace Homeless
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Starts at Load, so the first frames draw the LOADING screen while Load counts down
        /// before the blocking content loads.
        /// </summary>
        state State = state.Load;
        /// <summary>
        /// Gamepad state read this frame. Several handlers overwrite it while polling all four
        /// pads, so after those loops it holds whichever pad was read last.
        /// </summary>
        GamePadState Control;
        /// <summary>
        /// Copied from Control at the end of every Update. Every "pressed now, released before"
        /// test compares against it, so a held button fires only once.
        /// </summary>
        GamePadState Old_Control;
        /// <summary>
        /// The screen FadeScreen switches to once the fade-out reaches full black.
        /// </summary>
        state TargetState;
        SpriteFont Font;
        SpriteFont Font2;
        /// <summary>
        /// Score1 and Score2 are the values written into the high score table when a new entry is
        /// made. Score1 alone decides whether an entry qualifies and how the table sorts.
        /// </summary>
        int Score1;
        int Score2;
        //Storage
        bool DataLoaded;
        /// <summary>
        /// The device chosen through the storage selector. It is cleared whenever the title goes
        /// back to PRESS START, so the next Start press picks a device again.
        /// </summary>
        StorageDevice Storage_Device;
        StorageContainer Storage_Container;
        /// <summary>
        /// Pending storage selector call. LoadData polls it on later frames until IsCompleted.
        /// </summary>
        IAsyncResult Selector_Result;
        IAsyncResult Container_Result;
        /// <summary>
        /// Marks that the selector has already been opened, so LoadData does not open it again on
        /// each frame while it waits.
        /// </summary>
        bool StorageDeviceSelected;
        /// <summary>
        /// Save countdown in frames. While it is above zero, Update skips every screen handler and
        /// FadeScreen freezes. SaveData runs when the count is 1, so a value of 30 saves on the
        /// thirtieth Update, and "SAVING" is drawn for all thirty.
        /// </summary>
        int SaveGameRequested;
        /// <summary>
        /// Shape written by XmlSerializer. It must stay a public type with public fields for the
        /// serializer to read and write it.
        /// </summary>
        public class SaveGameData
        {
            /// <summary>
            /// Ten slots. Init_Game, Load_Set and Save_Set index these with the same loop counter
            /// as Highscore.Score, so that table must not hold more than ten entries.
            /// </summary>
            public score[] Scores = new score[10];
        }
        /// <summary>
        /// Holds the data last loaded from the save file, or the copy about to be written. Save_Set
        /// fills it from the live table just before serializing.
        /// </summary>
        SaveGameData savegamedata = new SaveGameData();
        /// <summary>
        /// Used both as the storage container name and, with ".sav" added, as the file name inside
        /// that container.
        /// </summary>
        string File_Name = "Game_Save";
        //Audio
        AudioCategory Volume;
        /// <summary>
        /// The XACT engine must receive Update every frame, which the end of Update does, for cues
        /// to play and for their state to change.
        /// </summary>
        AudioEngine MyAudioEngine;
        WaveBank MyWaveBank;
        SoundBank MySoundBank;
        /// <summary>
        /// Current background track. A stopped XACT cue cannot be played again, so each track
        /// change stops this cue and fetches a fresh one from the sound bank.
        /// </summary>
        Cue Music;
        //Errors
        error Error = new error();
        //Menu
        Texture2D[] image_covers = new Texture2D[56];
        /// <summary>
        /// One title per cover. MIROVIA_Draw indexes this array with the same carousel index as
        /// image_covers, so both must keep 56 entries in the same order.
        /// </summary>
        string[] Titles = new string[] { "A Killer's Dream", "Crisis Nuclear Holocaust", "Mirror", "Advanced Rock Paper Scissors", "Arrow Run", "Bed Time Nursery Rhymes", "Blow", "Cassie's Corner", "Cassie's Animal Sounds", "Cassie's Christmas Magic", "Head Shot", "Head Shot 2", "Head Shot Z", "Head Shot God", "The Drinking Game", "The Headsman", "Wacky Water Fun", "War: The Card Game Advanced", "Who Did I Date Last Night?", "Don't Be Nervous Talking To Girls", "Hotel Danger", "Boom Chick Chick", "Mind Warp", "Murder On Snake Road", "Asylum", "Hockey Fights", "Toad Man's Bizarre Quest", "Catch Me If You Can", "Johnny's Minefield", "Johnny's Skydiving Lessons", "Ranger", "Try Not To Fart", "Reef Rave", "So Many Girls So Little Time", "Game 35", "Outbreak On Uranus", "Shooting Models", "Fortune Cookies In Bed", "Office Affairs", "LOAD", "Lazy Gamer", "Why Did I Buy This?", "Help Fight Breast Cancer", "Shoot or Date", "Virtual Money Plant", "Hide and Scare", "Fatal Seduction", "The Jump Hero", "No Luca No", "The Secret To The Perfect Pickup Line", "Who's the Daddy?", "Sins of the Flesh", "Bloody Mary", "Drop Zone", "RAID", "Homeless" };
        /// <summary>
        /// Carousel state for the game-cover browser: the selected index, the slide animation
        /// counters and the zoom timer.
        /// </summary>
        ZoomPanner MIROVIA = new ZoomPanner();
        /// <summary>
        /// True while the title shows PRESS START and no controller has claimed the game yet. It is
        /// set back to true by Back, by profile loss and by load failures.
        /// </summary>
        bool Press_Start = true;
        /// <summary>
        /// Counts three Update frames before Load does its long blocking loads, so a few frames of
        /// the loading screen are drawn first.
        /// </summary>
        int Load_Wait = 3;
        /// <summary>
        /// Frames for a full fade-out. The fade back in also takes this many frames, because it
        /// steps down by one per frame.
        /// </summary>
        int Fade_Speed = 15;
        /// <summary>
        /// The last item is shown and selectable only in trial mode. The long menu's wrap logic and
        /// item count drop it in the full game.
        /// </summary>
        string[] Menu_Items = new string[] { "Play", "Highscores", "Music", "DalsaZa Games", "Unlock Full Game" };
        Color Text_Color = Color.White;
        /// <summary>
        /// Plays the pause-screen video. Play_Nav starts it on pause, and UnPause_Game stops it.
        /// </summary>
        VideoPlayer player = new VideoPlayer();
        /// <summary>
        /// Set when Back returns the title to PRESS START, so the same held Back press is not then
        /// read as Exit. It clears only once Back is released on all four pads.
        /// </summary>
        bool Back_Pressed;
        /// <summary>
        /// Starts false in trial mode. Check_Trial_Mode sets it once when trial mode ends, which
        /// resets the menu selection a single time.
        /// </summary>
        bool I_Bought_The_Game;
        /// <summary>
        /// Mirrors the volume of the Music audio category: 1 when on, 0 when off.
        /// </summary>
        bool Music_Is_On = true;
        /// <summary>
        /// Chooses the button-per-action title menu (true) or the scrolling list menu (false) in
        /// both Title_Nav and Title_Draw.
        /// </summary>
        bool Menu_Short = true;
        /// <summary>
        /// When false, profile checks, storage loading, saving overlays and the Create_Set reset on
        /// Start are all skipped, and DataLoaded is set directly.
        /// </summary>
        bool Uses_Data = false;
        //High Scores
        highscore Highscore = new highscore(false);
        //Game
        Texture2D[] image_person = new Texture2D[30];
        /// <summary>
        /// The array sizes must match the numbered content files that Load reads in sequence.
        /// </summary>
        Texture2D[] image_special = new Texture2D[5];
        Texture2D[] image_bill = new Texture2D[62];
        Texture2D[] image_transition = new Texture2D[4];
        /// <summary>
        /// Frames until Person_Flow tries to add the next passer-by. It is re-rolled after each
        /// spawn.
        /// </summary>
        int Person_Wait;
        int Person_Wait_Max;
        /// <summary>
        /// Bounds for the random spawn gap, from 20 to 60 frames.
        /// </summary>
        int Person_Wait_A = 20;
        int Person_Wait_B = 60;
        /// <summary>
        /// Passers-by currently on the street. It is rebuilt empty by each Init_Level, and people
        /// are removed once they walk more than 40 pixels past either screen edge.
        /// </summary>
        List<person> Person;
        /// <summary>
        /// Current black overlay level, from 0 to Fade_Speed. Draw turns it into alpha as Fade /
        /// Fade_Speed.
        /// </summary>
        int Fade = 0;
        /// <summary>
        /// Equal to Fade_Speed while fading out toward a new screen, and 0 otherwise. Screen
        /// handlers run only while both this and Fade are 0.
        /// </summary>
        int Fade_Target = 0;
        /// <summary>
        /// Ranges from 1 at day start down to 0. Each ask subtracts Ask_Cost and is clamped at
        /// zero, because Check_End_Round tests Energy == 0 exactly.
        /// </summary>
        float Energy;
        /// <summary>
        /// Target money for the current day, in the same units as Money, so it compares directly
        /// against the total carried across days.
        /// </summary>
        float Goal;
        float Money;
        /// <summary>
        /// Money gained by the current ask. It is -1 at day start and set to 0 when an ask reaches
        /// someone, and Play_Draw shows it only while it is above 0.
        /// </summary>
        float Sub_Total;
        /// <summary>
        /// Frame counter for the dark overlay, from 0 to Fade_In_Max. It is full at day start,
        /// drains during play, and fills again on a win or loss.
        /// </summary>
        float Fade_In;
        /// <summary>
        /// Frames left in the red flash over the range after an ask. Its alpha is 0.5 × Ask_Flash /
        /// Ask_Flash_Max.
        /// </summary>
        float Ask_Flash;
        float Fade_In_Max = 60;
        float Ask_Flash_Max = 10;
        /// <summary>
        /// Counts up to Man_Fade_Max (300 frames) once the main voice-over is no longer playing. It
        /// fades the man out, and after that A or B returns to the title.
        /// </summary>
        float Man_Fade = 0;
        float Man_Fade_Max = 300;
        int Splash_Counter = 0;
        int Menu_Selection = 0;
        int Pause_Counter = 0;
        /// <summary>
        /// Day timer in frames. Time_Max 6000 gives 100 seconds, shown as 1:40.
        /// </summary>
        int Time;
        int Time_Max = 6000;
        int Day;
        /// <summary>
        /// True while the pause screen, or a pause forced by the Guide, is active. While it is set,
        /// Play_Nav skips all gameplay.
        /// </summary>
        bool Pause;
        /// <summary>
        /// Marks a pause caused by the Guide opening. Only such a pause resumes on its own when the
        /// Guide closes.
        /// </summary>
        bool Guide_Paused;
        /// <summary>
        /// Index of the pad that pressed Start on the title. Every later screen reads only this
        /// pad.
        /// </summary>
        int Primary_Pad;
        int Secondary_Pad;
        /// <summary>
        /// Staging counter for payouts. Each person reached by an ask is given a delay 10 frames
        /// after the previous one, and Give_Delay_Max ends the sequence.
        /// </summary>
        int Give_Delay;
        int Give_Delay_Max;
        /// <summary>
        /// Normal_* and Special_* are the money ranges, and Special_Chance is the odds value,
        /// passed to each new person. Payouts are added straight to Money, so they share Goal's
        /// units.
        /// </summary>
        int Normal_Min = 1;
        int Normal_Max = 20;
        int Special_Min = 50;
        int Special_Max = 150;
        int Special_Chance = 14;
        string Time_Display;
        string Money_Display;
        string Goal_Display;
        string Sub_Total_Display;
        /// <summary>
        /// Phase fed to Math.Sin for the pulsing PRESS START scale and the menu pointer wobble. It
        /// advances 0.1 per title frame.
        /// </summary>
        float Pulse;
        /// <summary>
        /// Spin angle in degrees for the logo coin. It advances one degree per frame on the splash
        /// and carousel screens, so one turn takes 360 frames.
        /// </summary>
        float Coin;
        /// <summary>
        /// VO_Main is the day's voice-over track, and its playing state gates gameplay. VO_Ask is
        /// the short line played on each ask, during which VO_Main is paused.
        /// </summary>
        Cue VO_Main;
        Cue VO_Ask;
        /// <summary>
        /// True from an ask that reached someone until the staged payouts finish. While it is set,
        /// time, movement and spawning stop.
        /// </summary>
        bool Got_Money;
        /// <summary>
        /// Win and Lose are set by Check_End_Round and switch Play_Nav and Play_Draw to the
        /// end-of-day screen.
        /// </summary>
        bool Win;
        bool Lose;
        /// <summary>
        /// Each ask costs a tenth of full energy, so a day allows about ten asks.
        /// </summary>
        float Ask_Cost = 0.1f;
        Video video;
        /// <summary>
        /// Frames of steady motel sign before it flickers. It is rolled between 120 and 600.
        /// </summary>
        int Motel_Wait;
        int Motel_Wait_Max;
        /// <summary>
        /// Frames the motel sign flickers once Motel_Wait reaches zero. It is rolled between 30 and
        /// 60, after which both timers are re-rolled.
        /// </summary>
        int Motel_Flash;
        int Motel_Flash_Max;
        /// <summary>
        /// Cycles 0 to 9 while the ask cue plays. The energy bar is hidden on frames 5 to 9, so it
        /// blinks.
        /// </summary>
        int Ask_Delay_Flash;
        /// <summary>
        /// Cycles 0 to 59 during gameplay. The girls image is drawn only for values below 30,
        /// giving a half-on, half-off blink.
        /// </summary>
        int Girl_Flash;
        /// <summary>
        /// True from Init_Level until A is pressed. It holds the day behind the start message or,
        /// in trial mode on day 2, behind the unlock prompt.
        /// </summary>
        bool Start_Day = false;
        /// <summary>
        /// Records which voice cue Pause_Game paused, so UnPause_Game resumes only that one.
        /// </summary>
        bool Unpause_Main;
        bool Unpause_Ask;
        Texture2D image_background;
        Texture2D image_energy_bar_bottom;
        Texture2D image_energy_bar_top;
        Texture2D image_girls;
        Texture2D image_motel;
        Texture2D image_range;
        Texture2D image_man;
        Texture2D image_box;
        Texture2D image_scoreboard;
        Texture2D image_stats_back;
        Texture2D image_num_back;
        Texture2D image_title;
        Texture2D image_ask;
        Texture2D image_a;
        Texture2D image_success;
        Texture2D image_failed;
        Texture2D image_out_of_time;
        Texture2D image_out_of_energy;
        Texture2D image_mirovia_bar;
        Texture2D image_mirovia_back;
        Texture2D image_mirovia_arrow;
        Texture2D image_mirovia_controls;
        Texture2D image_control_a;
        Texture2D image_control_b;
        Texture2D image_control_x;
        Texture2D image_control_y;
        Texture2D image_control_back;
        Texture2D image_mirovia_logo;
        Texture2D image_mirovia_coin;
        Texture2D image_menu_pointer;
        Texture2D image_lose;
        /// <summary>
        /// Last frame taken from the pause video. It stays set after the player stops, so the pause
        /// screen keeps drawing the most recent frame.
        /// </summary>
        Texture2D videoTexture;
        Texture2D image_volume0;
        Texture2D image_volume1;
        Texture2D image_video_title;
        Texture2D image_upsell;
        Texture2D image_advisory;
        /// <summary>
        /// Rotating billboard state. It is recreated on every return to the title.
        /// </summary>
        banner Banner;



        /// <summary>
        /// Requests a 1280×720 back buffer, which every hard-coded screen position in this class
        /// assumes.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            // Guide, SignedInGamers, the storage selector and the marketplace calls used
            // throughout all depend on the gamer services component being registered.
            Components.Add(new GamerServicesComponent(this));
        }
        /// <summary>
        /// Loads the XACT project, banks and the three starting cues before base.Initialize, which
        /// in turn calls LoadContent.
        /// </summary>
        protected override void Initialize()
        {
            //Load audio
            MyAudioEngine = new AudioEngine(@"Content\audio.xgs");
            MyWaveBank = new WaveBank(MyAudioEngine, @"Content\Wave Bank.xwb");
            MySoundBank = new SoundBank(MyAudioEngine, @"Content\Sound Bank.xsb");
            // The Music category's volume is what the title menu sets to 0 or 1 for the music
            // toggle.
            Volume = MyAudioEngine.GetCategory("Music");
            Music = MySoundBank.GetCue("game");
            VO_Main = MySoundBank.GetCue("Homeless Game");
            VO_Ask = MySoundBank.GetCue("ask");
            base.Initialize();
        }
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            //Load Art
            Font = Content.Load<SpriteFont>("Font");
            // Only the fonts and the upsell image load here, because that is all Draw needs for
            // the Load state. Everything else waits for Load.
            Font2 = Content.Load<SpriteFont>("Font2");
            image_upsell = Content.Load<Texture2D>("upsell");
        }
        protected override void UnloadContent()
        {
        }
        /// <summary>
        /// Each frame runs in a fixed order. A queued message box is handled first. Screen logic
        /// runs only when no message, Guide overlay, pending save or fade is active. Then come the
        /// coin spin and the Guide auto-pause. Finally Old_Control is stored and the audio engine
        /// is updated.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Error_Show opens or polls the queued message box. While Error.Show stays true, no
            // screen handler runs, so input cannot act behind the box.
            if (Error.Show) Error_Show();
            if (!Error.Show && !Guide.IsVisible)
            {
               
                    // A pending save takes priority over all screen logic until the countdown
                    // finishes.
                    if (SaveGameRequested > 0)
                    {
                        if (SaveGameRequested == 1) SaveData();
                        SaveGameRequested--;
                    }
                    else
                    {
                        // Handlers run only when no fade is in progress. Button presses during a
                        // transition are therefore ignored, and a screen cannot request a second
                        // change mid-fade.
                        if (Fade == 0 && Fade_Target == 0)
                        {
                            // Any state not listed, which here is Play, falls through to Play_Nav.
                            if (State == state.Load) Load();
                            else if (State == state.Splash) Splash_Nav();
                            else if (State == state.Title) Title_Nav();
                            else if (State == state.MIROVIA) MIROVIA_Nav();
                            else if (State == state.Advisory) Advisory_Nav();
                            else if (State == state.Highscores) Highscores_Nav();
                            else Play_Nav();
                            
                            // Both checks run only on idle frames, after the screen handler has
                            // had its turn.
                            Check_Profile();
                            Check_Trial_Mode();
                        }
                    }
               
            }
            // The coin keeps turning even during fades and message boxes, because this sits
            // outside the gated block.
            if (State == state.Splash || State == state.MIROVIA)
            {
                Coin++;
                // Wraps after a full turn, so Coin stays between 0 and 359.
                if (Coin == 360) Coin = 0;
            }
            // Opening the Guide during play forces a pause and marks it as Guide-caused. A pause
            // the player chose leaves Guide_Paused false and is not undone below.
            if (Guide.IsVisible && State == state.Play && !Pause)
            {
                Guide_Paused = true;
                Pause_Game();
            }
            if (!Guide.IsVisible && State == state.Play && Pause && Guide_Paused)
            {
                UnPause_Game();
            }
            // Taken after every handler, so next frame's edge tests compare with this frame's
            // input, including any adjustment a handler made to Old_Control.
            Old_Control = Control;
            // Required every frame for XACT cue playback and state changes to advance.
            MyAudioEngine.Update();
            base.Update(gameTime);
        }
        /// <summary>
        /// Draws the current screen, then the saving and loading overlays, then the fade overlay.
        /// FadeScreen is called here, so the fade advances once per drawn frame, and the state
        /// switch and Init routines happen inside Draw.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            //Draw Art
            if (State == state.Load)
            {
                spriteBatch.Draw(image_upsell, Vector2.Zero, Color.White);
                // Text throughout is centered with an origin of half the string's width and half
                // the height of "0", so strings of different lengths share one visual center line.
                spriteBatch.DrawString(Font, "LOADING", new Vector2(640, 485), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            }
            else if (State == state.Title) Title_Draw();
            else if (State == state.Splash) Splash_Draw();
            else if (State == state.MIROVIA) MIROVIA_Draw();
            else if (State == state.Advisory) Advisory_Draw();
            else if (State == state.Highscores) Highscores_Draw();
            else Play_Draw();

            // Overlays appear only when storage is in use. One shows while a save countdown runs,
            // and one shows after Start until the save data has loaded, unless loading was given
            // up through Error.No_Load.
            if (Uses_Data)
            {
                if (SaveGameRequested > 0)
                {
                    spriteBatch.Draw(image_mirovia_bar, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_mirovia_bar.Width / 2, image_mirovia_bar.Height / 2), 1, SpriteEffects.None, 0);
                    spriteBatch.DrawString(Font, "SAVING", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("SAVING").X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                }
                if (!Press_Start && !DataLoaded && !Error.No_Load)
                {
                    spriteBatch.Draw(image_mirovia_bar, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_mirovia_bar.Width / 2, image_mirovia_bar.Height / 2), 1, SpriteEffects.None, 0);
                    spriteBatch.DrawString(Font, "LOADING", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                }
            }

            //Fade
            FadeScreen();
            // Overlay alpha is Fade / Fade_Speed. For example, at Fade 7 the black box is drawn at
            // about 0.47 opacity.
            if (Fade > 0) spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), Color.Black * MathHelper.Lerp(0, 1, (float)Fade / Fade_Speed));
            spriteBatch.End();
            base.Draw(gameTime);
        }
        /// <summary>
        /// Waits out Load_Wait, then loads all remaining content in one frame and fades to the
        /// splash screen. Any missing asset throws here, before gameplay starts.
        /// </summary>
        void Load()
        {
            // Each Update while Load_Wait is above zero only counts down, so the loading screen
            // gets drawn before the long load below.
            if (Load_Wait > 0) Load_Wait--;
            else
            {
                video = Content.Load<Video>("video");
                //Load Art
                image_advisory = Content.Load<Texture2D>("advisory");
                image_lose = Content.Load<Texture2D>("lose");
                image_out_of_energy = Content.Load<Texture2D>("out_of_energy");
                image_out_of_time = Content.Load<Texture2D>("out_of_time");
                image_failed = Content.Load<Texture2D>("failed");
                image_success = Content.Load<Texture2D>("success");
                image_a = Content.Load<Texture2D>("a");
                image_ask = Content.Load<Texture2D>("ask");
                image_num_back = Content.Load<Texture2D>("num_back");
                image_stats_back = Content.Load<Texture2D>("stats_back");
                image_background = Content.Load<Texture2D>("background");
                image_energy_bar_bottom = Content.Load<Texture2D>("energybarbottom");
                image_energy_bar_top = Content.Load<Texture2D>("energybartop");
                image_girls = Content.Load<Texture2D>("girls");
                image_motel = Content.Load<Texture2D>("motel");
                image_range = Content.Load<Texture2D>("range");
                image_man = Content.Load<Texture2D>("man");
                image_volume0 = Content.Load<Texture2D>("volume0");
                image_volume1 = Content.Load<Texture2D>("volume1");
                image_video_title = Content.Load<Texture2D>("video_title");
                image_title = Content.Load<Texture2D>("title");
                image_box = Content.Load<Texture2D>("box");

                image_control_a = Content.Load<Texture2D>("control_a");
                image_control_b = Content.Load<Texture2D>("control_b");
                image_control_x = Content.Load<Texture2D>("control_x");
                image_control_y = Content.Load<Texture2D>("control_y");
                image_control_back = Content.Load<Texture2D>("back");
                image_menu_pointer = Content.Load<Texture2D>("menu_pointer");

                image_mirovia_bar = Content.Load<Texture2D>("MIROVIA/mirovia_bar");
                image_mirovia_back = Content.Load<Texture2D>("MIROVIA/mirovia_back");
                image_mirovia_arrow = Content.Load<Texture2D>("MIROVIA/mirovia_arrow");
                image_mirovia_controls = Content.Load<Texture2D>("MIROVIA/mirovia_controls");
                image_mirovia_coin = Content.Load<Texture2D>("MIROVIA/mirovia_coin");
                image_mirovia_logo = Content.Load<Texture2D>("MIROVIA/mirovia_logo");
                // Cover assets are numbered from 0 as "cover (0)" to "cover (55)", while the
                // people, special, bill and transition assets below are numbered from 1.
                for (int a = 0; a < image_covers.Length; a++) image_covers[a] = Content.Load<Texture2D>("MIROVIA/cover (" + a + ")");
                for (int a = 0; a < image_person.Length; a++) image_person[a] = Content.Load<Texture2D>("people/" + (a + 1));
                for (int a = 0; a < image_special.Length; a++) image_special[a] = Content.Load<Texture2D>("people/special" + (a + 1));
                for (int a = 0; a < image_bill.Length; a++) image_bill[a] = Content.Load<Texture2D>("bills/" + (a + 1));
                for (int a = 0; a < image_transition.Length; a++) image_transition[a] = Content.Load<Texture2D>("bills/t" + (a + 1));
                // Init_Game has to run before any screen that reads the high score table, because
                // it allocates the score objects.
                Init_Game();
                FadeTo(state.Splash);
            }
        }
        /// <summary>
        /// Sets up state that lasts for the whole session: the trial flag, empty score objects in
        /// both the live table and the save copy, and where notifications appear.
        /// </summary>
        void Init_Game()
        {
            if (Guide.IsTrialMode) I_Bought_The_Game = false;
            //load highscores
            for (int a = 0; a < Highscore.Score.Length; a++)
            {
                // Both arrays get fresh objects, so that Load_Set and Save_Set copy field values
                // between them and never share one object.
                Highscore.Score[a] = new score();
                savegamedata.Scores[a] = new score();
            }
            Guide.NotificationPosition = NotificationPosition.BottomCenter;
        }
        /// <summary>
        /// Runs whenever the title screen is entered. It restarts the title music, replaces the
        /// voice cues with fresh ones, and resets Money and Day, so the next Play begins at day 1
        /// with no money.
        /// </summary>
        void Init_Title()
        {
            Banner = new banner();
            // Each cue is stopped and fetched again, because a stopped XACT cue cannot be
            // restarted.
            Music.Stop(AudioStopOptions.Immediate);
            Music = MySoundBank.GetCue("title");
            Music.Play();
            VO_Main.Stop(AudioStopOptions.Immediate);
            VO_Main = MySoundBank.GetCue("Homeless Game");
            VO_Ask.Stop(AudioStopOptions.Immediate);
            VO_Ask = MySoundBank.GetCue("ask");
            // Money carries over from day to day and is cleared only here. Each day's goal is
            // therefore a running total, not a per-day amount.
            Money = 0;
            Update_Money_Display();
            // Init_Level increments Day before choosing a goal, so resetting to 0 makes the first
            // played day 1.
            Day = 0;
            Man_Fade = 0;
            // Only at the PRESS START stage are the storage handles dropped, so returning to the
            // menu from a game keeps the chosen device.
            if (Press_Start)
            {
                StorageDeviceSelected = false;
                Storage_Device = null;
                Storage_Container = null;
                Container_Result = null;
            }
            Menu_Selection = 0;
            // FadeScreen has already set this state. Setting it here also covers any call that
            // does not come through a fade.
            State = state.Title;
            Pause = false;
            Guide_Paused = false;
        }
        /// <summary>
        /// Prepares one day. It is reached through FadeTo(state.Play), both from the title and from
        /// a won day, and each call advances Day by one.
        /// </summary>
        void Init_Level()
        {
            Energy = 1;
            Ask_Flash = 0;
            Day++;
            // -1 keeps the green "+ $" subtotal hidden until an ask first reaches someone.
            Sub_Total = -1f;
            // Starting the overlay at full makes the day open darkened behind the start message.
            // Gameplay then drains it.
            Fade_In = Fade_In_Max;
            Start_Day = true;
            Win = false;
            Lose = false;
            Got_Money = false;
            
            // Goal table per day. Day 1 needs 500, shown as $5.00. From day 20 on no line matches,
            // so Goal keeps the day-19 value of 30000.
            if (Day == 1) Goal = 500;
            if (Day == 2) Goal = 1350;
            if (Day == 3) Goal = 2450;
            if (Day == 4) Goal = 3600;
            if (Day == 5) Goal = 4700;
            if (Day == 6) Goal = 5950;
            if (Day == 7) Goal = 7100;
            if (Day == 8) Goal = 8350;
            if (Day == 9) Goal = 9500;
            if (Day == 10) Goal = 10750;
            if (Day == 11) Goal = 12000;
            if (Day == 12) Goal = 13800;
            if (Day == 13) Goal = 15000;
            if (Day == 14) Goal = 16500;
            if (Day == 15) Goal = 18000;
            if (Day == 16) Goal = 20000;
            if (Day == 17) Goal = 22000;
            if (Day == 18) Goal = 24000;
            if (Day == 19) Goal = 30000;
            Update_Goal_Display();
            Time = Time_Max;
            // A tick of 0 only builds the "Time 1:40" text. Check_End_Round is also called, but it
            // cannot end the day with full time and energy.
            Update_Time_Display(0);
            // A new list clears any people left from the previous day.
            Person = new List<person>();
            // The first passer-by is timed like every later one, 20 to 60 frames away.
            Person_Wait_Max = MyMath.GetRandomInteger(Person_Wait_A, Person_Wait_B);
            Person_Wait = Person_Wait_Max;
            // The motel cycle begins with a steady period, so the sign does not flicker as the day
            // opens.
            Motel_Wait_Max = MyMath.GetRandomInteger(120, 600);
            Motel_Wait = Motel_Wait_Max;
            Motel_Flash_Max = MyMath.GetRandomInteger(30, 60);
            Motel_Flash = Motel_Flash_Max;

            Pause = false;
            Guide_Paused = false;
        }
        /// <summary>
        /// Frame-counted splash: the sound plays on the first frame, and the fade to the advisory
        /// begins at frame 120.
        /// </summary>
        void Splash_Nav()
        {
            Splash_Counter++;
            // Checked for exact values, so each cue fires once even though the counter keeps
            // rising.
            if (Splash_Counter == 1)
            {
                MySoundBank.PlayCue("dalsaza");
            }
            if (Splash_Counter == 120)
            {
                    MySoundBank.PlayCue("advisory");
                    FadeTo(state.Advisory);
            }
        }
        void Splash_Draw()
        {
            spriteBatch.Draw(image_mirovia_coin, new Vector2(640, 360), null, Color.White, MathHelper.ToRadians(Coin), new Vector2(image_mirovia_coin.Width / 2, image_mirovia_coin.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_logo, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_mirovia_logo.Width / 2, image_mirovia_logo.Height / 2), 1, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Any of the four pads may dismiss the advisory. A continues to the title, and B exits the
        /// game.
        /// </summary>
        void Advisory_Nav()
        {
            // Polled in order from pad 0 to pad 3. Several pads pressing in the same frame can
            // call FadeTo more than once, and the last target set wins.
            for (int a = 0; a < 4; a++)
            {
                Control = GamePad.GetState((PlayerIndex)a);
                if (Control.Buttons.A == ButtonState.Pressed)
                {
                    MySoundBank.PlayCue("click");
                    FadeTo(state.Title);
                }
                else if (Control.Buttons.B == ButtonState.Pressed) Exit();
            }
        }
        void Advisory_Draw()
        {
            spriteBatch.Draw(image_advisory, Vector2.Zero, Color.White);
        }
        /// <summary>
        /// Has two phases. At PRESS START, any pad pressing Start claims the game. The menu phase
        /// reads only the claimed pad, and when storage is in use it waits until data has loaded,
        /// the device is connected and no save is pending.
        /// </summary>
        void Title_Nav()
        {
            if (Press_Start)
            {
                // Back_Pressed clears only when no pad is holding Back, so the Back press that
                // returned here cannot immediately trigger Exit below.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Released && GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Released && GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Released && GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Released) Back_Pressed = false;
                if (!Back_Pressed)
                {
                    for (int a = 0; a < 4; a++)
                    {
                        // Pads are checked in order, and the break means the lowest-numbered pad
                        // pressing Start becomes Primary_Pad.
                        Control = GamePad.GetState((PlayerIndex)a);
                        if (Control.Buttons.Start == ButtonState.Pressed)
                        {
                            // With storage in use, the table is blanked and loading is left to
                            // Check_Profile, which calls LoadData on later idle frames because
                            // DataLoaded is false.
                            if (Uses_Data)
                            {
                                Create_Set();
                                DataLoaded = false;
                                StorageDeviceSelected = false;
                            }
                            else DataLoaded = true;
                            Menu_Selection = 0;
                            Press_Start = false;
                            Primary_Pad = a;
                            MySoundBank.PlayCue("click");
                            break;
                        }
                        else if (Control.Buttons.Back == ButtonState.Pressed && !Back_Pressed) Exit();
                    }
                }
            }
            else if (!Uses_Data || (DataLoaded && Storage_Device != null && Storage_Device.IsConnected && SaveGameRequested == 0))
            {
                // Only the claimed pad drives the menu from here on.
                Control = GamePad.GetState((PlayerIndex)Primary_Pad);
                //Short Navigation
                if (Menu_Short)
                {
                    //A
                    if (Control.Buttons.A == ButtonState.Pressed)
                    {
                        // Acts only on the frame the button goes down, so holding A does not
                        // trigger the action again after a return to the title.
                        if (Old_Control.Buttons.A == ButtonState.Released)
                        {
                            // The game track replaces the title track before the fade, so it is
                            // already playing when Init_Level runs.
                            Music.Stop(AudioStopOptions.Immediate);
                            Music = MySoundBank.GetCue("game");
                            Music.Play();
                            FadeTo(state.Play);
                            MySoundBank.PlayCue("click");
                        }
                    }
                    //B
                    else if (Control.Buttons.B == ButtonState.Pressed)
                    {
                        if (Old_Control.Buttons.B == ButtonState.Released)
                        {
                            if (Music_Is_On)
                            {
                                Music_Is_On = false;
                                // Muting the whole Music category silences any track in it,
                                // including tracks started later, until it is turned back on.
                                Volume.SetVolume(0);
                            }
                            else
                            {
                                Music_Is_On = true;
                                Volume.SetVolume(1);
                            }
                            MySoundBank.PlayCue("click");
                        }
                    }
                    //Y
                    else if (Control.Buttons.Y == ButtonState.Pressed)
                    {
                        if (Old_Control.Buttons.Y == ButtonState.Released)
                        {
                            FadeTo(state.MIROVIA);
                            MySoundBank.PlayCue("click");
                        }
                    }
                    //X
                    else if (Control.Buttons.X == ButtonState.Pressed)
                    {
                        if (Old_Control.Buttons.X == ButtonState.Released)
                        {
                            //unlock full game
                            if (Guide.IsTrialMode)
                            {
                                // Opening the marketplace needs a profile on this pad that is
                                // signed in to LIVE and allowed to purchase. Otherwise a message
                                // box explains the requirement.
                                if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                                {
                                    MySoundBank.PlayCue("click");
                                    Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                                }
                                else
                                {
                                    // Error_Call only queues the box. Error_Show opens it on the
                                    // next Update, and the menu stays frozen until it is
                                    // dismissed.
                                    Error_Call((PlayerIndex)Primary_Pad, "MESSAGE FOR PLAYER " + (Primary_Pad + 1), "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.", new List<string> { "Ok" }, MessageBoxIcon.Alert);
                                }
                            }
                        }
                    }
                }
                //Long Navigation
                else
                {
               
                        // Down is the D-pad or any downward stick push. The inner test repeats
                        // only after both return to neutral, one step per push.
                        if (Control.DPad.Down == ButtonState.Pressed || Control.ThumbSticks.Left.Y < 0)
                        {
                            // Requires the stick to have been exactly 0 last frame, so a held
                            // stick moves the selection once, not every frame.
                            if (Old_Control.DPad.Down == ButtonState.Released && Old_Control.ThumbSticks.Left.Y == 0)
                            {
                                Menu_Selection++;
                                // Wraps past the last selectable item. In the full game, with 5
                                // items and the last hidden, Down from 3 reaches 4, which equals
                                // Length − 1, and wraps to 0. In trial mode the wrap is at 5.
                                if ((Guide.IsTrialMode && Menu_Selection == Menu_Items.Length) || (!Guide.IsTrialMode && Menu_Selection == Menu_Items.Length - 1)) Menu_Selection = 0;
                                MySoundBank.PlayCue("nav");
                            }
                        }
                        else if (Control.DPad.Up == ButtonState.Pressed || Control.ThumbSticks.Left.Y > 0)
                        {
                            if (Old_Control.DPad.Up == ButtonState.Released && Old_Control.ThumbSticks.Left.Y == 0)
                            {
                                Menu_Selection--;
                                // Up from 0 wraps to the last selectable item: index 4 in trial
                                // mode, index 3 in the full game.
                                if (Menu_Selection == -1)
                                {
                                    if (Guide.IsTrialMode) Menu_Selection = Menu_Items.Length - 1;
                                    else Menu_Selection = Menu_Items.Length - 2;
                                }
                                MySoundBank.PlayCue("nav");
                            }
                        }
                        else if (Control.Buttons.A == ButtonState.Pressed)
                        {
                            if (Old_Control.Buttons.A == ButtonState.Released)
                            {
                                // The index order matches Menu_Items: Play, Highscores, Music, the
                                // games carousel, Unlock.
                                if (Menu_Selection == 0)
                                {
                                    FadeTo(state.Play);
                                }
                                // Uses if rather than else-if, so selection 0 is tested here as
                                // well. No later branch matches it.
                                if (Menu_Selection == 1)
                                {
                                    FadeTo(state.Highscores);
                                }
                                else if (Menu_Selection == 2)
                                {
                                    if (Music_Is_On)
                                    {
                                        Music_Is_On = false;
                                        Volume.SetVolume(0);
                                    }
                                    else
                                    {
                                        Music_Is_On = true;
                                        Volume.SetVolume(1);
                                    }
                                }
                                else if (Menu_Selection == 3)
                                {
                                    FadeTo(state.MIROVIA);
                                }
                                else if (Menu_Selection == 4)
                                {
                                    // The same signed-in, LIVE and purchase-privilege gate as the
                                    // short menu's X button.
                                    if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                                    {
                                        // Resetting to 0 keeps the selection valid if buying the
                                        // game hides this last item.
                                        Menu_Selection = 0;
                                        MySoundBank.PlayCue("click");
                                        Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                                    }
                                    else
                                    {
                                        Error_Call((PlayerIndex)Primary_Pad, "MESSAGE FOR PLAYER " + (Primary_Pad + 1), "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.", new List<string> { "Ok" }, MessageBoxIcon.Alert);
                                    }
                                }
                                // Plays on every A press in the list menu, whichever item was
                                // chosen.
                                MySoundBank.PlayCue("click");
                            }
                        }
                  
                }
                //Both
                if (Control.Buttons.Back == ButtonState.Pressed)
                {
                    // Back from the menu returns to PRESS START and drops the storage handles, so
                    // the next Start can choose a different profile and device.
                    if (Old_Control.Buttons.Back == ButtonState.Released)
                    {
                        Press_Start = true;
                        StorageDeviceSelected = false;
                        Storage_Device = null;
                        Storage_Container = null;
                        Container_Result = null;
                        MySoundBank.PlayCue("click");
                        // Marks Back as still held, so the PRESS START phase does not read the
                        // same press as Exit.
                        Back_Pressed = true;
                    }
                }
            }
            // The phase grows by 0.1 radians per frame. The sine drives a scale change of ±0.05
            // and a pointer offset of ±1 pixel.
            Pulse += 0.1f;
            if (Pulse >= 360) Pulse -= 360;
        }
        /// <summary>
        /// Draws the title art, then either the pulsing prompt or the active menu, and then the
        /// Back hint.
        /// </summary>
        void Title_Draw()
        {
            spriteBatch.Draw(image_title, Vector2.Zero, Color.White);
            // Scale is 0.75 + sin(Pulse)/20, so the prompt breathes between 0.70 and 0.80.
            if (Press_Start) spriteBatch.DrawString(Font, "PRESS START", new Vector2(342, 182), Text_Color, 0, new Vector2(Font.MeasureString("PRESS START").X / 2, Font.MeasureString("0").Y / 2), 0.75f + (float)Math.Sin(Pulse) / 20, SpriteEffects.None, 0);
            else if (DataLoaded && SaveGameRequested == 0)
            {
                // The menu is hidden until data has loaded and no save is pending, matching the
                // gate on Title_Nav's menu input.
                if (Menu_Short) Draw_Main_Menu_Short();
                else Draw_Main_Menu_Long();
            }
            // The Back icon sits at x 128 with its center 648 − height/2, with its label 5 pixels
            // to the right. The same layout is repeated on the carousel screen.
            spriteBatch.Draw(image_control_back, new Vector2(128, 648 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
            // The label matches what Back does in each phase: it exits at PRESS START and returns
            // to profile selection from the menu.
            if (Press_Start) spriteBatch.DrawString(Font, "EXIT", new Vector2(128 + image_control_back.Width + 5 , (648 - image_control_back.Height / 2) + 2), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            else spriteBatch.DrawString(Font, "NEW PROFILE", new Vector2(128 + image_control_back.Width + 5 , (648 - image_control_back.Height / 2) + 2), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Runs on each entry to the carousel. It recenters the selection and sizes the thumbnail
        /// strip.
        /// </summary>
        void MIROVIA_Init()
        {
            // Starts on the middle cover: 56 / 2 = 28.
            MIROVIA.Image = image_covers.Length / 2;
            // The thumbnail strip spans 1152 pixels starting at x 64, so each of the 56 thumbs
            // gets 1152 / 56 = 20 pixels after integer division.
            MIROVIA.Width = 1152 / image_covers.Length;
            MIROVIA.Scale = MIROVIA.Width / 1280;
        }
        /// <summary>
        /// Drives the carousel. A slide runs for several frames while Move_Amount builds toward one
        /// cover spacing, and the selected index changes when the slide completes. New input is
        /// ignored mid-slide or while a zoom is animating.
        /// </summary>
        void MIROVIA_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);
            //Move
            if (MIROVIA.Move_Duration > 0)
            {
                // Move_Duration counts the slide's remaining pixels. For the index to advance, it
                // must land exactly on 0, so Duration_Max has to be a whole multiple of both
                // Speed_Dpad and Speed_LS.
                MIROVIA.Move_Duration -= Math.Abs(MIROVIA.Move_Speed);
                MIROVIA.Move_Amount += MIROVIA.Move_Speed;
                if (MIROVIA.Move_Duration == 0)
                {
                    // A negative speed slides the covers left, bringing in the next cover. A
                    // positive speed brings in the previous one. Both wrap around the 56 covers.
                    if (MIROVIA.Move_Speed < 0)
                    {
                        MIROVIA.Image++;
                        if (MIROVIA.Image > image_covers.Length - 1) MIROVIA.Image = 0;
                    }
                    else
                    {
                        MIROVIA.Image--;
                        if (MIROVIA.Image < 0) MIROVIA.Image = image_covers.Length - 1;
                    }
                    MIROVIA.Move_Amount = 0;
                }
            }
            else MIROVIA.Move_Amount = 0;
            if (Control.DPad.Left == ButtonState.Pressed)
            {
                // A new slide starts only with no zoom showing and no slide running, so a held
                // direction steps one cover per finished slide.
                if (MIROVIA.Zoom_Timer == 0 && MIROVIA.Move_Duration == 0)
                {
                    MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                    MIROVIA.Move_Speed = MIROVIA.Speed_Dpad;
                    MIROVIA.Move_Amount = 0;
                    MySoundBank.PlayCue("nav");
                }
            }
            else if (Control.DPad.Right == ButtonState.Pressed)
            {
                if (MIROVIA.Zoom_Timer == 0 && MIROVIA.Move_Duration == 0)
                {
                    MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                    // Right pushes covers left, which is why the speed is negated. The selection
                    // then advances to the next index when the slide ends.
                    MIROVIA.Move_Speed = -MIROVIA.Speed_Dpad;
                    MIROVIA.Move_Amount = 0;
                    MySoundBank.PlayCue("nav");
                }
            }
            else if (Control.ThumbSticks.Left.X != 0)
            {
                // The stick uses its own speed, Speed_LS, so stick slides can run at a different
                // pace from D-pad slides.
                if (MIROVIA.Zoom_Timer == 0 && MIROVIA.Move_Duration == 0)
                {
                    
                    if (Control.ThumbSticks.Left.X < 0)
                    {
                        MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                        MIROVIA.Move_Speed = MIROVIA.Speed_LS;
                        MIROVIA.Move_Amount = 0;
                        MySoundBank.PlayCue("nav");
                    }
                    if (Control.ThumbSticks.Left.X > 0)
                    {
                        MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                        MIROVIA.Move_Speed = -MIROVIA.Speed_LS;
                        MIROVIA.Move_Amount = 0;
                        MySoundBank.PlayCue("nav");
                    }
                }
            }
            else if (Control.Buttons.Back == ButtonState.Pressed)
            {
                if (Old_Control.Buttons.Back == ButtonState.Released)
                {
                    // Back first closes a zoom. It leaves the screen only once the zoom has fully
                    // shrunk back.
                    if (MIROVIA.Move_Duration == 0 && MIROVIA.Is_Zoomed) MIROVIA.Is_Zoomed = false;
                    else if (MIROVIA.Zoom_Timer == 0) FadeTo(state.Title);
                    MySoundBank.PlayCue("click");
                }
            }
            else if (Control.Buttons.A == ButtonState.Pressed)
            {
                // A toggles the zoom only between slides.
                if (MIROVIA.Move_Duration == 0 && Old_Control.Buttons.A == ButtonState.Released)
                {
                    if (!MIROVIA.Is_Zoomed)
                    {
                        MIROVIA.Is_Zoomed = true;
                        MIROVIA.Zoom_Timer = 0;
                    }
                    else MIROVIA.Is_Zoomed = false;
                    MySoundBank.PlayCue("click");
                }
            }
            else if (Control.Buttons.B == ButtonState.Pressed)
            {
                if (Old_Control.Buttons.B == ButtonState.Released)
                {
                    // B behaves like Back: it closes a zoom first, then leaves.
                    if (MIROVIA.Move_Duration == 0 && MIROVIA.Is_Zoomed) MIROVIA.Is_Zoomed = false;
                    else if (MIROVIA.Zoom_Timer == 0) FadeTo(state.Title);
                    MySoundBank.PlayCue("click");
                }
            }

            // Zoom_Timer eases up to Zoom_Timer_Max while zoomed and back down to 0 afterward. It
            // drives the zoom's position and scale.
            if (MIROVIA.Is_Zoomed)
            {
                if (MIROVIA.Zoom_Timer < MIROVIA.Zoom_Timer_Max) MIROVIA.Zoom_Timer++;
            }
            else if (MIROVIA.Zoom_Timer > 0) MIROVIA.Zoom_Timer--;
        }
        /// <summary>
        /// Draws the carousel row, then the selected or incoming cover on top, then the thumbnail
        /// strip with its arrow, the control hints, and finally any zoomed cover. That cover's
        /// position moves from the row at y 300 to screen center, and its scale grows from 0.3 to
        /// 1.
        /// </summary>
        void MIROVIA_Draw()
        {
            // Y is the carousel row. P_Y centers the title text in the bar drawn at y 72. T_Y is
            // the thumbnail strip.
            int Y = 300;
            int P_Y = 72 + image_mirovia_bar.Height/2;
            int T_Y = 154;
            //Background
            spriteBatch.Draw(image_mirovia_back, Vector2.Zero, Color.White);
            //Coin
            spriteBatch.Draw(image_mirovia_coin, new Vector2(640, 467), null, Color.White, MathHelper.ToRadians(Coin), new Vector2(image_mirovia_coin.Width / 2, image_mirovia_coin.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_logo, new Vector2(640, 467), null, Color.White, 0, new Vector2(image_mirovia_logo.Width / 2, image_mirovia_logo.Height / 2), 1, SpriteEffects.None, 0);
     
            //Picture Bar
            spriteBatch.Draw(image_mirovia_bar, new Vector2(640 - image_mirovia_bar.Width / 2, 72), Color.White);

            // The title follows the current index, so it switches only when a slide completes.
            spriteBatch.DrawString(Font, Titles[MIROVIA.Image], new Vector2(640, P_Y), Color.White, 0, new Vector2(Font.MeasureString(Titles[MIROVIA.Image]).X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            //Game Covers (Carousel)
            for (int a = 0; a < image_covers.Length; a++)
            {
                // Each cover sits at 640 + (a − Image) × Duration_Max + Move_Amount and shrinks
                // 0.0001 in scale per pixel from center. For example, a cover 100 pixels out is
                // drawn at 0.25 − 0.01 = 0.24.
                if (MIROVIA.Move_Duration > 0)
                {
                    // During a slide, the outgoing cover shrinks from 0.3 toward its row scale as
                    // Move_Duration runs down. The neighbor sliding in grows the opposite way.
                    if (a == MIROVIA.Image) spriteBatch.Draw(image_covers[a], new Vector2(640 + (a * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[a].Width / 2, image_covers[a].Height / 2), MathHelper.Lerp(0.25f - 0.0001f * Math.Abs(640 + (a * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount - 640), 0.3f, (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
                    else if (MIROVIA.Move_Amount < 0 && a == MIROVIA.Image + 1) spriteBatch.Draw(image_covers[a], new Vector2(640 + (a * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[a].Width / 2, image_covers[a].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs(640 + (a * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount - 640), (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
                    else if (MIROVIA.Move_Amount > 0 && a == MIROVIA.Image - 1) spriteBatch.Draw(image_covers[a], new Vector2(640 + (a * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[a].Width / 2, image_covers[a].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs(640 + (a * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount - 640), (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
                    else spriteBatch.Draw(image_covers[a], new Vector2(640 + (a * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[a].Width / 2, image_covers[a].Height / 2), 0.25f - 0.0001f * Math.Abs(640 + (a * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount - 640), SpriteEffects.None, 0);
                }
                else spriteBatch.Draw(image_covers[a], new Vector2(640 + (a * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[a].Width / 2, image_covers[a].Height / 2), 0.25f - 0.0001f * Math.Abs(640 + (a * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount - 640), SpriteEffects.None, 0);
            }
            // Redrawn after the loop so the selected cover, at 0.3, sits on top of its neighbors.
            if (MIROVIA.Move_Duration == 0) spriteBatch.Draw(image_covers[MIROVIA.Image], new Vector2(640, Y), null, Color.White, 0, new Vector2(image_covers[MIROVIA.Image].Width / 2, image_covers[MIROVIA.Image].Height / 2), 0.3f, SpriteEffects.None, 0);
            else
            {
                int Incoming;
                // Picks the neighbor sliding toward center, wrapping at both ends so it still
                // resolves at index 0 and index 55.
                if (MIROVIA.Move_Speed < 0) Incoming = MIROVIA.Image + 1;
                else Incoming = MIROVIA.Image - 1;
                if (Incoming < 0) Incoming = image_covers.Length - 1;
                if (Incoming > image_covers.Length - 1) Incoming = 0;
                // Drawn again after the loop so the incoming cover overlaps the others while it
                // grows.
                spriteBatch.Draw(image_covers[Incoming], new Vector2(640 + (Incoming * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount, Y), null, Color.White, 0, new Vector2(image_covers[Incoming].Width / 2, image_covers[Incoming].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs(640 + (Incoming * MIROVIA.Duration_Max) - (MIROVIA.Image * MIROVIA.Duration_Max) + MIROVIA.Move_Amount - 640), (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
            }
            //Game Covers (Thumbs)
            for (int a = 0; a < image_covers.Length; a++)
            {
                // Thumbs are laid out left to right every MIROVIA.Width pixels from x 64, so thumb
                // a starts at 64 + 20a.
                spriteBatch.Draw(image_covers[a], new Vector2(64 + (a * MIROVIA.Width), T_Y), null, Color.White, 0, new Vector2(0, image_covers[a].Height / 2), MIROVIA.Scale, SpriteEffects.None, 0);
            }
            //Arrow
            spriteBatch.Draw(image_mirovia_arrow, new Vector2(64 + (image_covers[0].Width / 2 * MIROVIA.Scale) + (MIROVIA.Image * MIROVIA.Width), T_Y + (image_covers[0].Height / 2 * MIROVIA.Scale)), null, Color.LightGreen, 0, new Vector2(image_mirovia_arrow.Width / 2, 0), 1, SpriteEffects.None, 0);
            //Controls
            spriteBatch.Draw(image_mirovia_controls, new Vector2(640, 648 - image_mirovia_controls.Height), null, Color.White, 0, new Vector2(image_mirovia_controls.Width / 2, 0), 1, SpriteEffects.None, 0);
            // The Back hint uses the same placement as the title screen's.
            spriteBatch.Draw(image_control_back, new Vector2(128, 648 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "BACK", new Vector2(128 + image_control_back.Width + 5 , (648 - image_control_back.Height / 2) + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            //Zoom
            if (MIROVIA.Zoom_Timer > 0) spriteBatch.Draw(image_covers[MIROVIA.Image], Vector2.Lerp(new Vector2(640, Y), new Vector2(640, 360), MIROVIA.Zoom_Timer / MIROVIA.Zoom_Timer_Max), null, Color.White, 0, new Vector2(image_covers[MIROVIA.Image].Width / 2, image_covers[MIROVIA.Image].Height / 2), MathHelper.Lerp(0.3f, 1, MIROVIA.Zoom_Timer / MIROVIA.Zoom_Timer_Max), SpriteEffects.None, 0);
        }
        /// <summary>
        /// Reads the claimed pad and runs one gameplay frame. Pause handling comes first. Then,
        /// unless paused, either the day-start prompt, the win or loss screen, the man's fade-out
        /// or live gameplay runs. Back always offers the quit prompt.
        /// </summary>
        void Play_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);
            // A disconnected pad queues a message. Update then skips handlers until it is
            // dismissed, so the message is not queued again every frame.
            if (!Control.IsConnected) Error_Call((PlayerIndex)Primary_Pad, "GAMEPAD " + (Primary_Pad+1) + " DISCONNECTED", "Your Xbox 360 Gamepad has become disconnected!", new List<string> { "Ok" }, MessageBoxIcon.Alert);
            //Pause
            if(!Pause)
            {
                // Pausing also starts the pause-screen video from the player.
                if (Control.Buttons.Start == ButtonState.Pressed && Old_Control.Buttons.Start == ButtonState.Released)
                {
                    Pause_Game();
                    MySoundBank.PlayCue("click");
                    player.Play(video);
                }
            }
            //UnPause
            else
            {
                // Start or B unpauses.
                if (Control.Buttons.Start == ButtonState.Pressed && Old_Control.Buttons.Start == ButtonState.Released || Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released)
                {
                    // The press is consumed here, so the gameplay block below, which runs this
                    // same frame once Pause is false, does not also see it as a new press.
                    Old_Control = Control;
                    UnPause_Game();
                    MySoundBank.PlayCue("click");
                }
                else if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                {
                    // A toggles the video's sound between full and muted.
                    if (player.Volume == 1) player.Volume = 0;
                    else player.Volume = 1;
                    MySoundBank.PlayCue("click");
                }
                // Cycles 0 to 30. "PAUSE" is drawn on values below 15, so it blinks.
                Pause_Counter++;
                if (Pause_Counter > 30) Pause_Counter = 0;
            }
            //Play
            if (!Pause)
            {
                //Start Day
                if (Start_Day)
                {
                    // The day waits for A. In trial mode, day 2 never starts: A opens the
                    // marketplace or the sign-in message instead.
                    if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                    {
                        if (Guide.IsTrialMode && Day == 2)
                        {
                            //Buy The Game
                            if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                            {
                                MySoundBank.PlayCue("click");
                                Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                            }
                            else
                            {
                                Error_Call((PlayerIndex)Primary_Pad, "MESSAGE FOR PLAYER " + (Primary_Pad + 1), "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.", new List<string> { "Ok" }, MessageBoxIcon.Alert);
                            }
                        }
                        else
                        {
                            Start_Day = false;
                            // Starting the voice-over is what moves the day into live gameplay,
                            // because the gameplay branch below is taken while VO_Main is playing.
                            if(!VO_Main.IsPlaying)VO_Main.Play();
                            if (VO_Main.IsPaused) VO_Main.Resume();
                        }
                        MySoundBank.PlayCue("click");
                    }
                }
                //Win
                else if (Win)
                {
                    // After a win, A fades to Play, and Init_Level then starts the next day with
                    // Money carried over.
                    if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                    {
                        FadeTo(state.Play);
                        MySoundBank.PlayCue("click");
                    }
                    // Refills the dark overlay over the end screen. Give_Fade keeps fading any
                    // payout labels still on screen.
                    if (Fade_In < Fade_In_Max) Fade_In++;
                    Give_Fade();
                }
                //Lose
                else if (Lose)
                {
                    // After a loss, A returns to the title, which resets Money and Day.
                    if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                    {
                        FadeTo(state.Title);
                        MySoundBank.PlayCue("click");
                    }
                    if (Fade_In < Fade_In_Max) Fade_In++;
                    Give_Fade();
                }
                else
                {
                    //Man
                    if (!VO_Main.IsPlaying)
                    {
                        // Runs when VO_Main is not playing, such as after the voice-over ends. The
                        // man fades out over 300 frames, and only then do A or B return to the
                        // title.
                        if (Man_Fade < Man_Fade_Max) Man_Fade++;
                        else
                        {
                            if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released || Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released) FadeTo(state.Title);
                        }
                        // People keep walking and spawning during the fade-out, but no asks are
                        // possible.
                        Person_Move();
                        Person_Flow();
                    }
                    //Gameplay
                    else
                    {
                        // An ask needs energy left, no ask line already playing, no payout in
                        // progress and a fresh A press.
                        if (Energy > 0 && !VO_Ask.IsPlaying && !Got_Money && Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                        {
                            //Hit Things
                            Energy -= Ask_Cost;
                            // Clamped to exactly 0, because Check_End_Round tests Energy == 0.
                            if (Energy <= 0) Energy = 0;
                            // Payout staging starts at frame 1, and every person hit is scheduled
                            // 10 frames after the one before.
                            Give_Delay = 1;
                            for (int a = 0; a < Person.Count; a++)
                            {
                                // A person counts as in range when their ±40-pixel body overlaps
                                // the range image centered at x 640. For example, with a 200-pixel
                                // range (540 to 740), a person at x 520 spans 480 to 560 and is
                                // hit.
                                if (!Person[a].No_Money && Person[a].X + 40 > 640 - image_range.Width / 2 && Person[a].X - 40 < 640 + image_range.Width / 2)
                                {
                                    Person[a].Gave = true;
                                    Person[a].Give_Delay = Give_Delay;
                                    // For three people hit, the delays are 1, 11 and 21, and
                                    // Give_Delay finishes at 31.
                                    Give_Delay += 10;
                                    Got_Money = true;
                                    Sub_Total = 0;
                                }
                            }
                            // Give_Delay_Max becomes the first unused slot. Give_Delay restarts at
                            // 0, so the first person pays on the next frame.
                            if (Got_Money) { Give_Delay_Max = Give_Delay; Give_Delay = 0; }
                            // An ask that reaches nobody can still end the day, for example when
                            // it used the last of the energy.
                            if (!Got_Money) Check_End_Round();
                            //Play Sound
                            VO_Main.Pause();
                            // A fresh cue each time, because a finished XACT cue cannot be played
                            // again.
                            VO_Ask = MySoundBank.GetCue("ask");
                            VO_Ask.Play();
                            Ask_Flash = Ask_Flash_Max;
                        }
                        //Backdrop
                        if (Motel_Wait > 0) Motel_Wait--;
                        else
                        {
                            // Once the steady period ends, the flicker counts down. When both
                            // timers are spent, a new steady period and flicker length are rolled.
                            if (Motel_Flash > 0) Motel_Flash--;
                            else
                            {
                                Motel_Wait_Max = MyMath.GetRandomInteger(120, 600);
                                Motel_Wait = Motel_Wait_Max;
                                Motel_Flash_Max = MyMath.GetRandomInteger(30, 60);
                                Motel_Flash = Motel_Flash_Max;
                            }
                        }
                        // Advances even during payouts, so the girls' blink keeps its 60-frame
                        // rhythm.
                        Girl_Flash++;
                        if (Girl_Flash > 59) Girl_Flash = 0;
                        //Got Money
                        if (!Got_Money)
                        {
                            // Outside a payout the street is live: the voice-over resumes after
                            // the ask line, people move and spawn, and the clock ticks down one
                            // frame.
                            if (!VO_Ask.IsPlaying && VO_Main.IsPaused) VO_Main.Resume();
                            Person_Move();
                            Person_Flow();
                            // Time runs only while no payout is pending, so staged payouts never
                            // use up the clock.
                            Update_Time_Display(1);
                        }
                        else
                        {
                            //Give
                            if (Give_Delay < Give_Delay_Max) Give_Delay++;
                            // Pays out one staged person whenever Give_Delay reaches their slot.
                            // Money, the subtotal, the displays and the coin sound all update at
                            // that moment.
                            for (int a = 0; a < Person.Count; a++)
                            {
                                // Once Give_Delay reaches Give_Delay_Max, it is bumped one past
                                // the maximum inside this loop. The next person visited, in this
                                // frame or the next, then takes the else branch that ends the
                                // payout.
                                if (Give_Delay <= Give_Delay_Max)
                                {
                                    if (Person[a].Gave && Person[a].Give_Delay == Give_Delay)
                                    {
                                        Person[a].Is_Giving = true;
                                        Person[a].Give_Fade = Person[a].Give_Fade_Max;
                                        // No_Money keeps a person who has paid from being asked
                                        // again for the rest of the day.
                                        Person[a].No_Money = true;
                                        Person[a].Gave = false;
                                        // Money and Sub_Total grow together, so the green subtotal
                                        // shows the total from this ask.
                                        Money += Person[a].Money;
                                        Update_Money_Display();
                                        Sub_Total += Person[a].Money;
                                        Update_Sub_Total_Display();
                                        MySoundBank.PlayCue("coin");
                                        
                                    }
                                    if (Give_Delay == Give_Delay_Max) Give_Delay++;
                                }
                                else
                                {
                                    // Ending the payout here checks for the end of the day, since
                                    // the ask may have used the last energy.
                                    Got_Money = false;
                                    Check_End_Round();
                                }
                            }
                        }
                        // The dark overlay from day start fades by one step per gameplay frame.
                        if (Fade_In > 0) Fade_In--;
                        Banner_Move();
                    }
                    if (VO_Ask.IsPlaying)
                    {
                        // Cycles 0 to 9 while the ask line plays, driving the energy bar blink in
                        // Play_Draw.
                        Ask_Delay_Flash++;
                        if (Ask_Delay_Flash > 9) Ask_Delay_Flash = 0;

                    }
                    // Payout labels keep fading every frame of both the man's fade-out and live
                    // play.
                    Give_Fade();
                }
                // The red range flash decays whenever not paused, including on the day-start and
                // end screens.
                if (Ask_Flash > 0) Ask_Flash--;
            }
            //Common Move
            if (Control.Buttons.Back == ButtonState.Pressed)
            {
                // Back asks for confirmation through a message box titled "WARNING". Error_Show
                // recognizes that title and returns to the title screen when the second button is
                // chosen.
                if (Old_Control.Buttons.Back == ButtonState.Released)
                {
                    Error_Call((PlayerIndex)Primary_Pad, "WARNING", "QUIT GAME?", new List<string> { "Keep Playing", "Return To Title Screen" }, MessageBoxIcon.Warning);
                    MySoundBank.PlayCue("click");
                }
            }
        }
        /// <summary>
        /// Draws the street scene back to front with the stats panel, people, dark overlay and any
        /// messages on top. When paused, it draws only the video and its controls, and nothing at
        /// all during a pause caused by the Guide.
        /// </summary>
        void Play_Draw()
        {
            if (!Pause)
            {
                // The billboard is drawn first, so it shows only where the background image above
                // it is transparent.
                Banner_Draw();
                //Background
                spriteBatch.Draw(image_background, Vector2.Zero, Color.White);
                //Motel
                if(Motel_Wait > 0 || MyMath.GetRandomInteger(0,1) == 0)spriteBatch.Draw(image_motel, Vector2.Zero, Color.White);
                //Prostitutes
                if (Girl_Flash < 30) spriteBatch.Draw(image_girls, Vector2.Zero, Color.White);
                //Range
                spriteBatch.Draw(image_box, new Rectangle(640 - image_range.Width / 2, 0, image_range.Width, 648), Color.Red * MathHelper.Lerp(0, 0.5f, Ask_Flash / Ask_Flash_Max));
                // The man's alpha is 1 − Man_Fade / 300, so he disappears over the fade-out that
                // follows the voice-over.
                spriteBatch.Draw(image_man, new Vector2(640, 648), null, Color.White * MathHelper.Lerp(1, 0, Man_Fade / Man_Fade_Max), 0, new Vector2(image_man.Width / 2, image_man.Height), 1, SpriteEffects.None, 0);
                // The range marker is centered on x 640, the same center the ask hit test in
                // Play_Nav uses.
                spriteBatch.Draw(image_range, new Vector2(640, 648), null, Color.White * 0.5f, 0, new Vector2(image_range.Width / 2, image_range.Height), 1, SpriteEffects.None, 0);
                //Stats
                spriteBatch.Draw(image_stats_back, new Vector2(115, 60), Color.White);
                spriteBatch.DrawString(Font, "ENERGY", new Vector2(128, 72), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "DAY " + Day, new Vector2(128 + image_energy_bar_bottom.Width, 72), Color.White, 0, new Vector2(Font.MeasureString("DAY " + Day).X, 0), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(image_energy_bar_bottom, new Vector2(128, 110), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                // The red fill's width is Energy × the bar width. For example, at Energy 0.7 it
                // covers 70% of the bar. It blinks off on half of each 10-frame cycle while the
                // ask line plays.
                if(!VO_Ask.IsPlaying || Ask_Delay_Flash < 5) spriteBatch.Draw(image_box, new Rectangle(128, 110, (int)MathHelper.Lerp(0, image_energy_bar_bottom.Width, Energy), image_energy_bar_bottom.Height), Color.Red);
                spriteBatch.Draw(image_energy_bar_top, new Vector2(128, 110), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, Time_Display, new Vector2(128, 145), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, Goal_Display, new Vector2(128, 175), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, Money_Display, new Vector2(128, 205), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                // The subtotal is placed 7 pixels after the end of the money text and shows only
                // after an ask has paid something.
                if (Sub_Total > 0) spriteBatch.DrawString(Font, Sub_Total_Display, new Vector2(128 + Font.MeasureString(Money_Display).X + 7, 205), Color.LightGreen, 0, Vector2.Zero, 1, SpriteEffects.None, 0);                
                //People
                Person_Draw();
                //Fade
                spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), Color.Black * MathHelper.Lerp(0, 0.75f, Fade_In / Fade_In_Max));
                //Messages
                if (Start_Day)
                {
                    // The start message is hidden on trial day 2, where the unlock prompt below
                    // takes its place.
                    if (!Guide.IsTrialMode || Day < 2)
                    {
                        // Day 1 shows the ask instructions image. Later days show the day number
                        // above the A prompt.
                        if (Day == 1) spriteBatch.Draw(image_ask, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_ask.Width / 2, image_ask.Height / 2), 1, SpriteEffects.None, 0);
                        else
                        {
                            spriteBatch.DrawString(Font2, "DAY " + Day, new Vector2(640, 275), Color.White, 0, new Vector2(Font2.MeasureString("DAY " + Day).X / 2, Font2.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                            spriteBatch.Draw(image_a, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_a.Width / 2, image_a.Height / 2), 1, SpriteEffects.None, 0);
                        }
                    }
                }
                if (Win || Lose)
                {
                    // The loss image fades in with the same Fade_In counter that darkens the
                    // scene.
                    if (Lose) spriteBatch.Draw(image_lose, Vector2.Zero, Color.White * MathHelper.Lerp(0, 1, Fade_In / Fade_In_Max));
                    if (Win) spriteBatch.Draw(image_success, new Vector2(640, 360 - (image_a.Height / 2) - 10 - image_success.Height / 2), null, Color.White, 0, new Vector2(image_success.Width / 2, image_success.Height / 2), 1, SpriteEffects.None, 0);
                    else spriteBatch.Draw(image_failed, new Vector2(640, 360 - (image_a.Height / 2) - 10 - image_success.Height / 2), null, Color.White, 0, new Vector2(image_failed.Width / 2, image_failed.Height / 2), 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(image_a, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_a.Width / 2, image_a.Height / 2), 1, SpriteEffects.None, 0);
                    // Time == 0 means the day ended on the clock. Any other ending is reported as
                    // running out of energy.
                    if (Time == 0) spriteBatch.Draw(image_out_of_time, new Vector2(640, 360 + (image_a.Height / 2) + 10 + image_out_of_time.Height / 2), null, Color.White, 0, new Vector2(image_out_of_time.Width / 2, image_out_of_time.Height / 2), 1, SpriteEffects.None, 0);
                    else spriteBatch.Draw(image_out_of_energy, new Vector2(640, 360 + (image_a.Height / 2) + 10 + image_out_of_energy.Height / 2), null, Color.White, 0, new Vector2(image_out_of_energy.Width / 2, image_out_of_energy.Height / 2), 1, SpriteEffects.None, 0);
                }
                //Trial Mode
                if (Guide.IsTrialMode && Day == 2)
                {
                    // Shown on trial day 2, where Play_Nav's A press opens the marketplace instead
                    // of starting the day.
                    spriteBatch.Draw(image_mirovia_bar, new Vector2(640, 360), null, Color.White, 0, new Vector2(image_mirovia_bar.Width / 2, image_mirovia_bar.Height / 2), 1, SpriteEffects.None, 0);
                    spriteBatch.DrawString(Font, "PRESS [A] TO UNLOCK THE WHOLE STORY", new Vector2(640, 360), Color.White, 0, new Vector2(Font.MeasureString("PRESS [A] TO UNLOCK THE WHOLE STORY").X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                    //BUY
                    spriteBatch.Draw(image_control_a, new Vector2(1152 - image_control_a.Width / 2, 360), null, Color.White, 0, new Vector2(image_control_a.Width / 2, image_control_a.Height / 2), 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(image_control_back, new Vector2(128, 360), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
                    spriteBatch.DrawString(Font, "EXIT", new Vector2(128 + image_control_back.Width + 5, 360 + 2), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
                }
            }
            else
            {
                // During a Guide-caused pause nothing is drawn here, because the Guide is covering
                // the screen.
                if (!Guide_Paused)
                {
                    // A frame is taken only while the player is running. Otherwise the last frame
                    // taken is reused.
                    if (player.State != MediaState.Stopped)
                    {
                        videoTexture = player.GetTexture();
                    }
                    // The pause layout is placed relative to the video's size, centered on the
                    // screen.
                    if (videoTexture != null) spriteBatch.Draw(videoTexture, new Vector2(640, 360), null, Color.White, 0, new Vector2( videoTexture.Width / 2, videoTexture.Height / 2), 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(image_mirovia_bar, new Vector2(640 - image_mirovia_bar.Width / 2, 360 + videoTexture.Height / 2 - image_mirovia_bar.Height / 2), Color.White);
                    if (Pause_Counter < 15) spriteBatch.DrawString(Font, "PAUSE", new Vector2(640 - Font.MeasureString("PAUSE").X / 2, 360 + videoTexture.Height / 2 - Font.MeasureString("0").Y / 2 + 2), Color.Yellow, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(image_control_b, new Vector2(1152 - image_control_b.Width, 360 + videoTexture.Height / 2 - image_control_b.Height / 2), Color.White);
                    spriteBatch.DrawString(Font, "RETURN TO GAME", new Vector2(1152 - image_control_b.Width - 5 - Font.MeasureString("RETURN TO GAME").X, 360 + videoTexture.Height / 2 - Font.MeasureString("0").Y / 2 + 2), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(image_control_back, new Vector2(128, 360 + videoTexture.Height / 2 - image_control_back.Height / 2), Color.White);
                    spriteBatch.DrawString(Font, "QUIT GAME", new Vector2(128 + image_control_back.Width + 5, 360 + videoTexture.Height / 2 - Font.MeasureString("0").Y / 2 + 2), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(image_video_title, new Vector2(640, 360 - videoTexture.Height / 2), null, Color.White, 0, new Vector2(image_video_title.Width / 2, image_video_title.Height / 2), 1, SpriteEffects.None, 0);
                    //Video Controls
                    spriteBatch.Draw(image_control_a, new Vector2(640 - videoTexture.Width / 2, 360 - videoTexture.Height / 2), null, Color.White, 0, new Vector2(image_control_a.Width / 2, image_control_a.Height / 2), 1, SpriteEffects.None, 0);
                    if (player.Volume == 0) spriteBatch.Draw(image_volume0, new Vector2(640 - videoTexture.Width / 2 + image_control_a.Width / 2 + 5, 360 - videoTexture.Height / 2), null, Color.White, 0, new Vector2(0, image_volume0.Height / 2), 1, SpriteEffects.None, 0);
                    else spriteBatch.Draw(image_volume1, new Vector2(640 - videoTexture.Width / 2 + image_control_a.Width / 2 + 5, 360 - videoTexture.Height / 2), null, Color.White, 0, new Vector2(0, image_volume1.Height / 2), 1, SpriteEffects.None, 0);
                }
            }
        }
        /// <summary>
        /// Counts down each paying person's label timer. The label is dropped once the timer
        /// reaches zero.
        /// </summary>
        void Give_Fade()
        {
            for (int a = 0; a < Person.Count; a++)
            {
                if (Person[a].Is_Giving)
                {
                    Person[a].Give_Fade--;
                    if (Person[a].Give_Fade <= 0) Person[a].Is_Giving = false;
                }
            }
        }
        /// <summary>
        /// Adds a person when the spawn timer runs out, unless 17 are already on screen, and gives
        /// them a free label row. While the cap is reached the timer stays at 0, so a person is
        /// added on the first frame a slot opens.
        /// </summary>
        void Person_Flow()
        {
            if (Person_Wait > 0) Person_Wait--;
            else
            {
                // At most 17 people exist, so at most 17 of the 20 label rows can be taken, and
                // the search below always finds a free one.
                if (Person.Count < 17)
                {
                    Person.Add(new person(Special_Chance, Normal_Min, Normal_Max, Special_Min, Special_Max));
                    bool Found;
                    // Finds the lowest row from 0 to 19 not already held by anyone in the list,
                    // including the newly added person, so overlapping people stack their money
                    // labels instead of covering each other.
                    for (int a = 0; a < 20; a++)
                    {
                        Found = false;
                        for (int b = 0; b < Person.Count; b++)
                        {
                            if (Person[b].Money_Y == a)
                            {
                                Found = true;
                                break;
                            }
                        }
                        if (!Found)
                        {
                            // Each row raises the label by 25 pixels above the person's head.
                            Person[Person.Count - 1].Money_Y = a;
                            break;
                        }
                    }
                    // The next spawn is rolled only after a successful add.
                    Person_Wait_Max = MyMath.GetRandomInteger(Person_Wait_A, Person_Wait_B);
                    Person_Wait = Person_Wait_Max;
                }
            }
        }
        /// <summary>
        /// Advances every person by their speed and removes anyone more than 40 pixels past either
        /// screen edge, the same margin the ask hit test uses.
        /// </summary>
        void Person_Move()
        {
            for (int a = 0; a < Person.Count; a++)
            {
                Person[a].X += Person[a].Speed;
                if (Person[a].X > 1280 + 40 || Person[a].X < -40)
                {
                    Person.RemoveAt(a);
                    // Stepping back after RemoveAt keeps the loop from skipping the element that
                    // moved into this index.
                    a--;
                }
            }
        }
        /// <summary>
        /// Draws each person anchored at the bottom center, on the street line at y 648, then draws
        /// their money label according to state: fading after payment, red while a payout is
        /// staged, white while still collectible, and none once paid.
        /// </summary>
        void Person_Draw()
        {
            for (int a = 0; a < Person.Count; a++)
            {
                // Special people use the special image set. Both sets are indexed by the person's
                // Image and mirrored by Flip.
                if (Person[a].Special) spriteBatch.Draw(image_special[Person[a].Image], new Vector2(Person[a].X, 648), null, Color.White, 0, new Vector2(image_special[Person[a].Image].Width / 2, image_special[Person[a].Image].Height), 1, Person[a].Flip, 0);
                else spriteBatch.Draw(image_person[Person[a].Image], new Vector2(Person[a].X, 648), null, Color.White, 0, new Vector2(image_person[Person[a].Image].Width / 2, image_person[Person[a].Image].Height), 1, Person[a].Flip, 0);
                if (Person[a].Is_Giving)
                {
                    // Alpha falls from 1 to 0 while the scale grows from 1 to 2 as Give_Fade runs
                    // down, so the paid amount swells and fades away.
                    spriteBatch.Draw(image_num_back, new Vector2(Person[a].X, 648 - image_person[Person[a].Image].Height + 25 - Person[a].Money_Y * 25 - 1), null, Color.Red * MathHelper.Lerp(0, 1, Person[a].Give_Fade / Person[a].Give_Fade_Max), 0, new Vector2(image_num_back.Width / 2, image_num_back.Height / 2), MathHelper.Lerp(2, 1, Person[a].Give_Fade / Person[a].Give_Fade_Max), Person[a].Flip, 0);
                    spriteBatch.DrawString(Font, Person[a].Money_Display, new Vector2(Person[a].X, 648 - image_person[Person[a].Image].Height + 25 - Person[a].Money_Y * 25), Color.Red * MathHelper.Lerp(0, 1, Person[a].Give_Fade / Person[a].Give_Fade_Max), 0, new Vector2(Font.MeasureString(Person[a].Money_Display).X / 2, Font.MeasureString("0").Y / 2), MathHelper.Lerp(2, 1, Person[a].Give_Fade / Person[a].Give_Fade_Max), SpriteEffects.None, 0);
                }
                else if (!Person[a].No_Money)
                {
                    // Red marks someone already reached by the current ask whose payout is still
                    // waiting for its slot.
                    if (Person[a].Gave)
                    {
                        spriteBatch.Draw(image_num_back, new Vector2(Person[a].X, 648 - image_person[Person[a].Image].Height + 25 - Person[a].Money_Y * 25 - 1), null, Color.Red, 0, new Vector2(image_num_back.Width / 2, image_num_back.Height / 2), 1, Person[a].Flip, 0);
                        spriteBatch.DrawString(Font, Person[a].Money_Display, new Vector2(Person[a].X, 648 - image_person[Person[a].Image].Height + 25 - Person[a].Money_Y * 25), Color.Red, 0, new Vector2(Font.MeasureString(Person[a].Money_Display).X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                    }
                    else
                    {
                        // The label's y is 648 − image height + 25 − Money_Y × 25. The background
                        // box sits 1 pixel above the text.
                        spriteBatch.Draw(image_num_back, new Vector2(Person[a].X, 648 - image_person[Person[a].Image].Height + 25 - Person[a].Money_Y * 25 - 1), null, Color.White, 0, new Vector2(image_num_back.Width / 2, image_num_back.Height / 2), 1, Person[a].Flip, 0);
                        spriteBatch.DrawString(Font, Person[a].Money_Display, new Vector2(Person[a].X, 648 - image_person[Person[a].Image].Height + 25 - Person[a].Money_Y * 25), Color.White, 0, new Vector2(Font.MeasureString(Person[a].Money_Display).X / 2, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Ends the day when either the clock or the energy has reached zero. Money at or above
        /// Goal is a win, and anything less is a loss.
        /// </summary>
        void Check_End_Round()
        {
            if (Time == 0 || Energy == 0)
            {
                if (Money >= Goal) Win = true;
                else Lose = true;
                // Pausing the voice-over when the day ends keeps it from resuming during the end
                // screen.
                VO_Main.Pause();
            }
        }
        /// <summary>
        /// Shows each bill for 600 frames, then one transition image for 10 frames. The next bill
        /// is chosen when the transition starts, wrapping through all 62 bills.
        /// </summary>
        void Banner_Move()
        {
            // Wait is shared by both phases and reset at each switch, so each phase counts its own
            // frames.
            if (Banner.Trans)
            {
                Banner.Wait++;
                if (Banner.Wait >= 10)
                {
                    Banner.Wait = 0;
                    Banner.Trans = false;
                    Banner.Trans_Num++;
                    // Banner.Trans_Num wraps past the last transition image, so all 4 are drawn
                    // in turn.
                    if (Banner.Trans_Num > image_transition.Length - 1) Banner.Trans_Num = 0;
                }
            }
            else
            {
                Banner.Wait++;
                // At 60 frames per second, 600 frames keeps each bill up for 10 seconds.
                if (Banner.Wait >= 600)
                {
                    Banner.Wait = 0;
                    Banner.Trans = true;
                    Banner.Num++;
                    // The bill index advances as the transition begins, so the new bill appears as
                    // soon as the transition ends.
                    if (Banner.Num > image_bill.Length - 1) Banner.Num = 0;
                }
            }
        }
        void Banner_Draw()
        {
            // Both image sets are centered on the same point, (946, 164).
            if (Banner.Trans) spriteBatch.Draw(image_transition[Banner.Trans_Num], new Vector2(946, 164), null, Color.White, 0, new Vector2(image_transition[Banner.Trans_Num].Width / 2, image_transition[Banner.Trans_Num].Height / 2), 1, SpriteEffects.None, 0);
            else spriteBatch.Draw(image_bill[Banner.Num], new Vector2(946, 164), null, Color.White, 0, new Vector2(image_bill[Banner.Num].Width / 2, image_bill[Banner.Num].Height / 2), 1, SpriteEffects.None, 0);
        }
        /// <summary>
        /// Moves the clock and rebuilds its text. Every call also checks for the end of the day, so
        /// the day ends on the frame Time reaches 0.
        /// </summary>
        void Update_Time_Display(int ticks)
        {
            // ticks is 0 when only refreshing the text, as in Init_Level, and 1 for a normal
            // gameplay tick.
            Time -= ticks;
            // Time counts frames at 60 per second, so Time / 60 is the whole seconds left. With
            // Time_Max 6000 that is 100 seconds, so minutes = 1 and seconds = 40, which shows
            // "Time 1:40".
            int minutes = Time / 60 / 60;
            // For Time 3540 this gives 59 seconds, so minutes 0 and seconds 59.
            int seconds = Time / 60 % 60;
            // Pads single-digit seconds. For example, Time 540 is 9 seconds and shows "Time 0:09".
            if (seconds < 10) Time_Display = "Time " + minutes + ":0" + seconds;
            else Time_Display = "Time " + minutes + ":" + seconds;
            Check_End_Round();
        }
        void Update_Goal_Display()
        {
            // Goal is held in cents. decimalTest is zero when the cent amount is a whole multiple
            // of ten. For 500, Goal/100 is 5, so ".00" is appended to give "$5.00". For 1350, 13.5
            // is not whole, so one "0" is appended to give "$13.50".
            float decimalTest = Goal / 10f - (int)(Goal / 10f);
            Goal_Display = "Goal $" + (Goal / 100);
            // A cent amount that is not a multiple of ten gets no suffix. For example, 1355 shows
            // as "Goal $13.55".
            if (decimalTest == 0 && Goal / 10f == (int)(Goal / 10f) && (Goal / 100f) == (int)(Goal / 100f)) Goal_Display += ".00";
            else if (decimalTest == 0) Goal_Display += "0";
        }
        /// <summary>
        /// Builds the money text the same way as the goal text. For example, 1230 shows "Money
        /// $12.30", and 1237 shows "Money $12.37".
        /// </summary>
        void Update_Money_Display()
        {
            float decimalTest = Money / 10f - (int)(Money / 10f);
            Money_Display = "Money $" + (Money / 100);
            if (decimalTest == 0 && Money / 10f == (int)(Money / 10f) && (Money / 100f) == (int)(Money / 100f)) Money_Display += ".00";
            else if (decimalTest == 0) Money_Display += "0";
            // A zero total always shows as "$0.00".
            if (Money == 0) Money_Display = "Money $0.00";
        }
        /// <summary>
        /// Builds the green "+ $" subtotal with the same cents-to-dollars suffix rule. For example,
        /// a subtotal of 20 gives "+ $0.2", and one "0" is added to make "+ $0.20".
        /// </summary>
        void Update_Sub_Total_Display()
        {
            float decimalTest = Sub_Total / 10 - (int)(Sub_Total / 10);
            Sub_Total_Display = "+ $" + (Sub_Total / 100);
            if (decimalTest == 0 && Sub_Total / 10 == (int)(Sub_Total / 10) && Sub_Total / 100 == (int)(Sub_Total / 100)) Sub_Total_Display += ".00";
            else if (decimalTest == 0) Sub_Total_Display += "0";

        }
        /// <summary>
        /// Rebuilds the cached score strings and resets each row's name scale. It runs on entering
        /// the high score screen and after a load.
        /// </summary>
        void Highscores_Init()
        {
            for (int a = 0; a < Highscore.Score.Length; a++)
            {
                Highscore.Display[a] = Highscore.Score[a].Score1.ToString();
                Highscore.Scale[a] = 0.75f;
            }
        }
        /// <summary>
        /// Back or B returns to the title, but only once no save is pending, so a save started just
        /// before cannot be left mid-countdown.
        /// </summary>
        void Highscores_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);
            // Both buttons are tested for a fresh press, so a Back held over from the previous
            // screen does not leave immediately.
            if(SaveGameRequested == 0 && ((Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released) || (Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released)))
            {
                FadeTo(state.Title);
                MySoundBank.PlayCue("click");
            }
        }
        /// <summary>
        /// Draws three columns: names right-aligned at x 540, scores centered at 640, and the
        /// second score left-aligned at 740. Rows are 42 pixels apart starting at y 255.
        /// </summary>
        void Highscores_Draw()
        {
            spriteBatch.DrawString(Font, "NAME", new Vector2(540, 213), Color.Maroon, 0, new Vector2(Font.MeasureString("NAME").X, Font.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "SCORE", new Vector2(640, 213), Color.Maroon, 0, new Vector2(Font.MeasureString("SCORE").X / 2, Font.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "CHAIN", new Vector2(740, 213), Color.Maroon, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.6f, SpriteEffects.None, 0);
            for (int a = 0; a < Highscore.Score.Length; a++)
            {
                spriteBatch.DrawString(Font, Highscore.Score[a].Name, new Vector2(540, (a * 42) + 255), Color.White, 0, new Vector2(Font.MeasureString(Highscore.Score[a].Name).X, Font.MeasureString("0").Y / 2), Highscore.Scale[a], SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, Highscore.Display[a], new Vector2(640, (a * 42) + 255), Color.White, 0, new Vector2(Font.MeasureString(Highscore.Display[a]).X / 2, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, Highscore.Score[a].Score2.ToString(), new Vector2(740, (a * 42) + 255), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            }
            if (SaveGameRequested == 0)
            {
                spriteBatch.Draw(image_control_back, new Vector2(1152 - image_control_back.Width, 648 - image_control_back.Height / 2), null, Color.White, 0, new Vector2(0, image_control_back.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "BACK", new Vector2(1152 - image_control_back.Width - 5 - Font.MeasureString("BACK").X * 0.75f, (648 - image_control_back.Height / 2) + 2), Color.White, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            }
        }
        /// <summary>
        /// Runs a high score entry over several frames. It decides whether Score1 beats the lowest
        /// entry, opens the on-screen keyboard, waits for the name, inserts and sorts, then
        /// requests a save and moves to the high score screen. When no entry is made, it returns to
        /// the title.
        /// </summary>
        void Highscores_Name_Entry()
        {
            // The decision is made only while no keyboard is pending, and once per entry, because
            // Entered latches it.
            if (Highscore.Keyboard_Result == null)
            {
                Highscore.New = false;
                // The table is kept sorted highest first, so beating the last row is enough to
                // qualify.
                if (!Highscore.Entered && Score1 > Highscore.Score[Highscore.Score.Length - 1].Score1)
                {
                    Highscore.Entered = true;
                    Highscore.New = true;
                }
            }
            // After the keyboard completes, New turns false while Entered is still set. That
            // triggers the save countdown exactly once, and the table is written 30 frames later.
            if (!Highscore.New && Highscore.Entered)
            {
                Highscore.Entered = false;
                SaveGameRequested = 30;
            }
            if (Highscore.New)
            {
                if (Highscore.Keyboard_Result == null)
                {
                    try
                    {
                        // The default name is the gamertag when a profile is signed in on this
                        // pad, otherwise "Player " plus the zero-based pad index, for example
                        // "Player 0".
                        if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null) Highscore.Keyboard_Result = Guide.BeginShowKeyboardInput((PlayerIndex)Primary_Pad, "NEW HIGHSCORE!", "Enter Name", "Player " + Primary_Pad, null, null);
                        else Highscore.Keyboard_Result = Guide.BeginShowKeyboardInput((PlayerIndex)Primary_Pad, "NEW HIGHSCORE!", "Enter Name", Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag, null, null);
                    }
                    catch { Highscore.Entered = false; }
                }
                else
                {
                    if (Highscore.Keyboard_Result.IsCompleted)
                    {
                        string name = Guide.EndShowKeyboardInput(Highscore.Keyboard_Result);
                        // A null result gets the same default name as the keyboard's prefill.
                        if (name == null)
                        {
                            if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null) name = "Player " + Primary_Pad;
                            else name = Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].Gamertag;
                        }
                        // Names are cut to their first 15 characters.
                        if (name.Length > 15) name = name.Remove(15, name.Length - 15);
                        // Score1 is checked again because the keyboard call spans frames. The new
                        // score overwrites the lowest row and the table is sorted again.
                        if (Score1 > Highscore.Score[Highscore.Score.Length - 1].Score1)
                        {
                            Highscore.Score[Highscore.Score.Length - 1].Name = name;
                            Highscore.Score[Highscore.Score.Length - 1].Score1 = Score1;
                            Highscore.Score[Highscore.Score.Length - 1].Score2 = Score2;

                            List<score> Sort = new List<score>();
                            for (int a = 0; a < Highscore.Score.Length; a++) Sort.Add(Highscore.Score[a]);
                            Sort.Sort(Highest_First);
                            for (int a = 0; a < Highscore.Score.Length; a++) Highscore.Score[a] = Sort[a];
                        }
                        // Clearing the handle lets the next call take the branch that re-evaluates
                        // New and requests the save.
                        Highscore.Keyboard_Result = null;
                    }
                }
            }
            // A pending save, set just above, means an entry was made, so the high score screen
            // follows. With no entry, the title follows.
            if (!Highscore.New || SaveGameRequested == 30)
            {
                if (SaveGameRequested == 30) FadeTo(state.Highscores);
                else FadeTo(state.Title);
            }
        }
        /// <summary>
        /// Sorts highest first by comparing the second score with the first, which reverses the
        /// default ascending order.
        /// </summary>
        static Comparison<score> Highest_First = delegate(score s1, score s2)
        {
            return s2.Score1.CompareTo(s1.Score1);
        };
        void Draw_Main_Menu_Short()
        {
            //Play
            int X1 = 128 + image_control_a.Width / 2;
            // Rows share two columns: button icons at X1 and labels 30 pixels to the right at X2,
            // spaced 40 pixels apart from y 225.
            int X2 = X1+30;
            int Y_Span = 40;
            int Y = 225;
            spriteBatch.Draw(image_control_a, new Vector2(X1, Y), null, Color.White, 0, new Vector2(image_control_a.Width / 2, image_control_a.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "Play", new Vector2(X2, Y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            //DalsaZa Games
            spriteBatch.Draw(image_control_y, new Vector2(X1, Y + Y_Span), null, Color.White, 0, new Vector2(image_control_x.Width / 2, image_control_x.Height / 2), 1, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "DalsaZa Games", new Vector2(X2, Y + Y_Span), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            //Music
            if (!Guide.IsTrialMode)
            {
                spriteBatch.Draw(image_control_b, new Vector2(X1, Y + (Y_Span * 2)), null, Color.White, 0, new Vector2(image_control_b.Width / 2, image_control_b.Height / 2), 1, SpriteEffects.None, 0);
                if (Music_Is_On) spriteBatch.DrawString(Font, "Music (on)", new Vector2(X2, Y + (Y_Span * 2)), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                else spriteBatch.DrawString(Font, "Music (off)", new Vector2(X2, Y + (Y_Span * 2)), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            }
            //Unlock
            if (Guide.IsTrialMode)
            {
                // Trial mode draws the same music row as the full game and adds an Unlock row on
                // X.
                spriteBatch.Draw(image_control_b, new Vector2(X1, Y + (Y_Span * 2)), null, Color.White, 0, new Vector2(image_control_b.Width / 2, image_control_b.Height / 2), 1, SpriteEffects.None, 0);
                if (Music_Is_On) spriteBatch.DrawString(Font, "Music (on)", new Vector2(X2, Y + (Y_Span * 2)), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                else spriteBatch.DrawString(Font, "Music (off)", new Vector2(X2, Y + (Y_Span * 2)), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(image_control_x, new Vector2(X1, Y + (Y_Span * 3)), null, Color.White, 0, new Vector2(image_control_x.Width / 2, image_control_x.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.DrawString(Font, "Unlock Full Game", new Vector2(X2, Y + (Y_Span * 3)), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
            }
        }
        /// <summary>
        /// Lists the menu items from y 360, 40 pixels apart. The Music row shows its current on/off
        /// state, and a pointer wobbles beside the selected row.
        /// </summary>
        void Draw_Main_Menu_Long()
        {
            int X = 300;
            int Y_Span = 40;
            int Y = 360;
            // The full game drops the last item, Unlock, matching the wrap range in Title_Nav.
            int Item_Count;
            if (Guide.IsTrialMode) Item_Count = Menu_Items.Length;
            else Item_Count = Menu_Items.Length - 1;
            for (int a = 0; a < Item_Count; a++)
            {
                if (Menu_Items[a] == "Music")
                {
                    if (Music_Is_On) spriteBatch.DrawString(Font, Menu_Items[a] + " (on)", new Vector2(X, (a * Y_Span) + Y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                    else spriteBatch.DrawString(Font, Menu_Items[a] + " (off)", new Vector2(X, (a * Y_Span) + Y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                }
                else spriteBatch.DrawString(Font, Menu_Items[a], new Vector2(X, (a * Y_Span) + Y), Text_Color, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                // The pointer sits 5 pixels left of the text and shifts by sin(Pulse), a wobble of
                // about ±1 pixel.
                if (a == Menu_Selection) spriteBatch.Draw(image_menu_pointer, new Vector2(X - image_menu_pointer.Width - 5 + (float)Math.Sin(Pulse), (a * Y_Span) + Y - image_menu_pointer.Height / 2), Color.White);
            }
        }
        /// <summary>
        /// Only records the request. FadeScreen, called from Draw, performs the fade and the state
        /// switch.
        /// </summary>
        void FadeTo(state next_state)
        {
            TargetState = next_state;
            // A second call before the switch only replaces TargetState, because the fade runs to
            // the same maximum.
            Fade_Target = Fade_Speed;
        }
        /// <summary>
        /// Fades out one step per drawn frame to Fade_Speed. It then switches State, runs that
        /// state's Init routine and fades back in to 0. For example, with Fade_Speed 15 the switch
        /// lands on the 15th frame and full brightness returns 15 frames later.
        /// </summary>
        void FadeScreen()
        {
            // Frozen during a save countdown, so a screen change requested just before a save
            // waits until the save is done.
            if (SaveGameRequested == 0)
            {
                if (Fade < Fade_Target)
                {
                    Fade++;
                    // The new screen's setup runs while the screen is fully black, hiding any jump
                    // in the drawn content.
                    if (Fade >= Fade_Target)
                    {
                        Fade = Fade_Target;
                        State = TargetState;
                        // Each screen with setup has its own Init routine here. Play runs
                        // Init_Level, which advances the day.
                        if (State == state.MIROVIA) MIROVIA_Init();
                        if (State == state.Title) Init_Title();
                        if (State == state.Play) Init_Level();
                        if (State == state.Highscores) Highscores_Init();
                        // Setting the target back to 0 starts the fade-in on the next frame
                        // through the branch below.
                        Fade_Target = 0;
                    }
                }
                else if (Fade >= Fade_Target)
                {
                    // Also runs when Fade and Fade_Target are both 0. The clamp keeps Fade at 0 in
                    // that case.
                    Fade--;
                    if (Fade <= Fade_Target) Fade = Fade_Target;
                }
            }
        }
        /// <summary>
        /// Pauses the music and whichever voice cue is active. If VO_Main is already paused, the
        /// ask line must be the one speaking, so that is the cue paused and marked for resume.
        /// </summary>
        void Pause_Game()
        {
            if (Music.IsPlaying) Music.Pause();
            if (!VO_Main.IsPaused)
            {
                VO_Main.Pause();
                Unpause_Main = true;
                Unpause_Ask = false;
            }
            else
            {
                // VO_Main was paused by the ask, so the resume flags keep it paused and resume
                // only the ask line afterward.
                VO_Ask.Pause();
                Unpause_Main = false;
                Unpause_Ask = true;
            }
                
            Pause = true;
        }
        /// <summary>
        /// Resumes the music and only the voice cue that Pause_Game marked. It also clears both
        /// pause flags and stops the pause video.
        /// </summary>
        void UnPause_Game()
        {
            if (Music.IsPaused) Music.Resume();
            if (Unpause_Main) VO_Main.Resume();
            if (Unpause_Ask) VO_Ask.Resume();
            Pause = false;
            Guide_Paused = false;
            player.Stop();
        }
        /// <summary>
        /// Queues a message box. Error_Show opens it on a later Update, once the Guide is free, and
        /// routes the result by Title.
        /// </summary>
        void Error_Call(PlayerIndex player, string title, string text, List<string> buttons, MessageBoxIcon alert)
        {
            Error.Player = player;
            Error.Show = true;
            Error.Requested = true;
            Error.Title = title;
            Error.Text = text;
            Error.Buttons = buttons;
            Error.Alert = alert;
        }
        /// <summary>
        /// Opens the queued box when the Guide is not visible, then polls it until done. Routing
        /// depends on the title: "WARNING" handles the quit prompt, the two storage titles reset
        /// loading, and any other box is simply closed.
        /// </summary>
        void Error_Show()
        {
            if (Error.Show)
            {
                // If opening the box throws, Requested stays true, so opening is tried again on
                // the next Update.
                if (!Guide.IsVisible && Error.Requested)
                {
                    try
                    {
                        Error.Result = Guide.BeginShowMessageBox(Error.Player, Error.Title, Error.Text, Error.Buttons, 0, Error.Alert, null, null);
                        Error.Requested = false;
                    }catch { }
                }
                if (!Error.Requested)
                {
                    if (Error.Result.IsCompleted)
                    {
                        // Routing depends on these exact title strings, so changing a title passed
                        // to Error_Call changes what its result does.
                        if (Error.Title == "WARNING")
                        {
                            int? selectChosen = Guide.EndShowMessageBox(Error.Result);
                            if (selectChosen.HasValue)
                            {
                                // Button index 1 is "Return To Title Screen". It stops the pause
                                // video and fades back to the title.
                                if (selectChosen.Value == 1)
                                {
                                    player.Stop();
                                    FadeTo(state.Title);
                                }
                            }
                        }
                        else if(Error.Title == "Select Storage Device" || Error.Title == "Memory Unit Removed")
                        {
                            // After these storage messages, loading starts over from the device
                            // selector. "Memory Unit Removed" also sets No_Load, which suppresses
                            // the LOADING overlay.
                            if (Error.Title == "Memory Unit Removed") Error.No_Load = true;
                            DataLoaded = false;
                            StorageDeviceSelected = false;
                        }
                        else Guide.EndShowMessageBox(Error.Result);
                        Error.Show = false;
                    }
                }
            }
        }
        //Storage
        void SaveData()
        {
            // Writes the table on the game thread. It opens the container and blocks until it is
            // ready, deletes any old save file, creates a new one and serializes the live scores
            // into it. The using declarations dispose the stream and container when the method
            // returns, and any exception shows "Save Failed".
            try
            {
                // BeginOpenContainer is followed immediately by a wait on its handle, so this call
                // blocks the frame until the container is open.
                IAsyncResult asyncResult = Storage_Device.BeginOpenContainer(File_Name, null, null);
                asyncResult.AsyncWaitHandle.WaitOne();
                using StorageContainer container = Storage_Device.EndOpenContainer(asyncResult);
                asyncResult.AsyncWaitHandle.Close();
                string path = File_Name + ".sav";
                // Deleting first means CreateFile always starts an empty file, so no bytes from a
                // longer old save remain.
                if (container.FileExists(path)) container.DeleteFile(path);
                using Stream stream = container.CreateFile(path);
                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                // Copies the live table into the serializable object just before it is written.
                Save_Set();
                serializer.Serialize(stream, savegamedata);
            }
            catch { Error_Call((PlayerIndex)Primary_Pad, "Save Failed", "Your scores could not be saved to the Storage Device", new List<string> { "Ok" }, MessageBoxIcon.Warning); }
        }
        /// <summary>
        /// Runs a multi-frame load, called repeatedly by Check_Profile. The first call opens the
        /// device selector, and later calls wait until it finishes. The container is then opened
        /// with a blocking wait, and the save is either created or read. Any failure shows a
        /// message chosen by how far the load got, and returns to PRESS START.
        /// </summary>
        void LoadData()
        {
            try
            {
                // The selector is opened once, and later calls fall through to poll its result.
                if (!StorageDeviceSelected)
                {
                    Selector_Result = StorageDevice.BeginShowSelector((PlayerIndex)Primary_Pad, null, null);
                    StorageDeviceSelected = true;
                }
                else if(Selector_Result.IsCompleted)
                {
                    // The device is taken from the selector only once, so a retry reuses the
                    // device already chosen.
                    if (Storage_Device == null) Storage_Device = StorageDevice.EndShowSelector(Selector_Result);
                    Container_Result = Storage_Device.BeginOpenContainer(File_Name, null, null);
                    // Wait for the WaitHandle to become signaled.
                    Container_Result.AsyncWaitHandle.WaitOne();
                    Storage_Container = Storage_Device.EndOpenContainer(Container_Result);
                    // Close the wait handle.
                    Container_Result.AsyncWaitHandle.Close();
                    //load
                    string path = File_Name + ".sav";
                    // With no save yet, an empty file is created, the table is blanked and a save
                    // is requested for 30 frames later, which fills the file with the blank table.
                    if (!Storage_Container.FileExists(path))
                    {
                        //create file
                        Storage_Container.CreateFile(path).Close();
                        Create_Set();
                        SaveGameRequested = 30;
                        // The container is disposed as soon as the load finishes. Saving opens its
                        // own container later.
                        Storage_Container.Dispose();
                        DataLoaded = true;
                    }
                    else
                    {
                        using Stream stream = Storage_Container.OpenFile(path, FileMode.Open);
                        XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                        // Replaces the whole save object with what was read. Load_Set then copies
                        // its entries into the live table.
                        savegamedata = (SaveGameData)serializer.Deserialize(stream);
                        Load_Set();
                        stream.Close();
                        Storage_Container.Dispose();
                        DataLoaded = true;
                    }
                }
            }
            catch
            {
                // The failure is classified by progress. A null Container_Result means no
                // container open was started. A null Storage_Container means the open never
                // completed. Otherwise reading or deserializing failed.
                if (Storage_Container != null) Storage_Container.Dispose();
                if (Container_Result == null) Error_Call((PlayerIndex)Primary_Pad, "Load Cancelled", "A Storage Device is required to play this game", new List<string> { "Ok" }, MessageBoxIcon.Warning);
                else if (Storage_Container == null) Error_Call((PlayerIndex)Primary_Pad, "Load Interrupted", "The Storage Device was removed while loading", new List<string> { "Ok" }, MessageBoxIcon.Warning);
                else Error_Call((PlayerIndex)Primary_Pad, "Save Corrupt", "Your SAVE file may have become corrupted.  Return to the Dashboard and delete " + File_Name + " from your Storage Device", new List<string> { "Ok" }, MessageBoxIcon.Warning);
                // Any load failure drops back to PRESS START, so the player must press Start and
                // choose storage again.
                Press_Start = true;
                FadeTo(state.Title);
            }
        }
        /// <summary>
        /// Blanks the live table to placeholder names and zero scores. The score objects themselves
        /// are kept.
        /// </summary>
        void Create_Set()
        {
            for (int a = 0; a < Highscore.Score.Length; a++)
            {
                Highscore.Score[a].Name = "........";
                Highscore.Score[a].Score1 = 0;
                Highscore.Score[a].Score2 = 0;
            }
        }
        /// <summary>
        /// Copies the loaded entries into the live table by index, then rebuilds the cached score
        /// strings.
        /// </summary>
        void Load_Set()
        {
            for (int a = 0; a < Highscore.Score.Length; a++)
            {
                Highscore.Score[a].Name = savegamedata.Scores[a].Name;
                Highscore.Score[a].Score1 = savegamedata.Scores[a].Score1;
                Highscore.Score[a].Score2 = savegamedata.Scores[a].Score2;
            }
            Highscores_Init();
        }
        /// <summary>
        /// Copies the live table into the save object, field by field, so both arrays keep their
        /// own score objects.
        /// </summary>
        void Save_Set()
        {
            for (int a = 0; a < Highscore.Score.Length; a++)
            {
                savegamedata.Scores[a].Name = Highscore.Score[a].Name;
                savegamedata.Scores[a].Score1 = Highscore.Score[a].Score1;
                savegamedata.Scores[a].Score2 = Highscore.Score[a].Score2;
            }
        }
        /// <summary>
        /// Runs on each idle frame once a pad has claimed the game and storage is in use. It drops
        /// back to PRESS START if the pad has no profile, a guest profile or a disconnected device.
        /// Otherwise, while data is not loaded, it advances LoadData by one step.
        /// </summary>
        void Check_Profile()
        {
            if (Uses_Data && !Press_Start && State != state.Load)
            {
                // A missing profile opens the sign-in screen, and a guest profile gets a message
                // instead. Both return to PRESS START.
                if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] == null || Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsGuest)
                {
                    Press_Start = true;
                    FadeTo(state.Title);
                    if (Gamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null && Gamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsGuest) Error_Call((PlayerIndex)Primary_Pad, "Guest Profile", "This game cannot be played using a GUEST profile.", new List<string> { "Ok" }, MessageBoxIcon.Warning);
                    else Guide.ShowSignIn(1, false);
                }
                else if (!DataLoaded) LoadData();
                else if (!Storage_Device.IsConnected)
                {
                    // Losing the storage device returns to PRESS START, where Init_Title drops the
                    // stale device handle.
                    Press_Start = true;
                    FadeTo(state.Title);
                }
            }
        }
        /// <summary>
        /// Detects the switch from trial to full game, which happens once.
        /// </summary>
        void Check_Trial_Mode()
        {

            if (!Guide.IsTrialMode && I_Bought_The_Game == false)
            {
                // The full game hides the last menu item, so a selection left on it would point
                // past the visible list. Resetting to 0 keeps it in range.
                Menu_Selection = 0;
                I_Bought_The_Game = true;
            }
        }
    }
}
