/*
 * Runs the game's top-level loop: it builds the screen, storage, gamer-services, highscore, awards
 * and bloom components, then in every Update polls a set of static request flags and carries out
 * the storage work they ask for. Other code sets a flag such as ScoreSaveRequested or
 * AwardsLoadRequested. Update then waits until a storage device is open and connected, opens the
 * "DoubleVision" container, reads or writes the XML highscore or awards file, and clears the flag
 * once that work is done. Update also checks each player's stats against the award thresholds,
 * unlocks awards for the first player and requests an awards save. On request it scans the
 * Content/Levels folder for numbered level files. Most shared state lives in public static fields
 * that screens and components read and write.
 */
#region Using Statements
using System;
using System.Threading;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
#endregion

namespace DoubleVision
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public class DoubleVision : Microsoft.Xna.Framework.Game
	{
        /// <summary>
        /// Owns the stack of screens; Update pushes the startup, splash, menu, highscore and awards
        /// screens onto it, each time for controllingPlayer[0].
        /// </summary>
        ScreenManager screenManager;
        
        /// <summary>
        /// Created in the constructor, where the 1280 by 720 back buffer is requested; Initialize
        /// reads the graphics device viewport through it.
        /// </summary>
        GraphicsDeviceManager graphics;

        /// <summary>
        /// Title-safe area of the viewport, captured once in Initialize before the components
        /// initialize.
        /// </summary>
        public static Rectangle safeBounds;
        
        /// <summary>
        /// Whole viewport as a rectangle from the origin, also captured in Initialize.
        /// </summary>
        public static Rectangle fullScreen;

        /// <summary>
        /// Storage device manager shared by every save and load path in this class; Update reads
        /// its Device on each frame where a request is pending.
        /// </summary>
        public static StorageDeviceManager deviceManager;

        public static bool PlayerLocked = false;

        public static bool DoNotSave = false;

        /// <summary>
        /// True while a storage device is expected to be usable. It is set before the first device
        /// prompt and cleared by the cancel and disconnect handlers, after which Update drops
        /// pending highscore and awards requests instead of waiting.
        /// </summary>
        public static bool storageOpen = false;

        /// <summary>
        /// Update waits for this and saveNoteDone to both be true before it shows the main menu.
        /// </summary>
        public static bool splashDone = false;

        public static bool saveNoteDone = false;

        /// <summary>
        /// Set once the menu screens have been added, so the menu setup in Update runs a single
        /// time.
        /// </summary>
        public static bool mainMenuShown = false;

        /// <summary>
        /// Keeps Update from adding the startup screen more than once while it waits for the
        /// startup screens to finish.
        /// </summary>
        public static bool saveNoteShown = false;

        /// <summary>
        /// Keeps Update from adding the splash screen more than once; set in the same frame the
        /// splash screen is added.
        /// </summary>
        public static bool splashShown = false;
		
		/// <summary>
		/// Fonts are loaded in LoadContent and are null until then, so nothing may draw with them
		/// before content has loaded.
		/// </summary>
		public static SpriteFont Font_Controller;
		
		public static SpriteFont Font_Large;

		public static SpriteFont Font_Small;

		public static SpriteFont Font_Menu;

        public static SpriteFont Font_Hud_Small;

        public static SpriteFont Font_Highscore;

        //------------------ catagories of levels
        public enum Catagory_type
        {
            /// <summary>
            /// Category values as stored in level files. The level scan in Update counts Beginner,
            /// Intermediate and Advanced from the b-prefixed files, while every w-prefixed file
            /// counts as PuzzleJunk whatever category it stores.
            /// </summary>
            Beginner = 0,
            Intermediate = 1,
            Advanced = 2,
            PuzzleJunk = 3
        }

        /// <summary>
        /// Level counts per category, incremented by the level scan in Update.
        /// </summary>
        public static int NumberOfBeginnerLevels = 0;
        public static int NumberOfIntermediateLevels = 0;
        public static int NumberOfAdvancedLevels = 0;
        public static int NumberOfPuzzleJunkLevels = 0;
        //-------------------------------------------------------

        public static Song BackgroundMusic;

        /// <summary>
        /// Built during type initialization from the XACT global settings, wave bank and sound bank
        /// files; Update calls Sounds.Update every frame.
        /// </summary>
        public static SoundLIB Sounds = new SoundLIB("Content\\Audio\\MyGameAudio.xgs", "Content\\Audio\\Wave Bank.xwb", "Content\\Audio\\Sound Bank.xsb");

        /// <summary>
        /// Set once Update has resumed the media player, so the resume happens once after
        /// MusicReady turns true.
        /// </summary>
        public static bool MusicPlaying = false;

        /// <summary>
        /// Update resumes the media player only after this turns true.
        /// </summary>
        public static bool MusicReady = false;

        public static bool MusicON = true;

        public static float MusicVolume = 0.3f;

		public static bool SoundON = true;

        public static bool ResetGame = true;

        public static bool GamePaused = true;

        public static bool GameWon = false;

        public static bool GameLost = false;

        public static int currentLevelNumber = 0;

        public static bool useLastPlayerScore = false;

        public static int cursorSensitivity = 5;

        // highscore data
        [Serializable]
        public struct HighScoreData
        {
            /// <summary>
            /// Parallel arrays: PlayerName[i] and Score[i] form row i, and rows are kept in
            /// descending score order, which the insertion in SaveHighScore depends on.
            /// </summary>
            public string[] PlayerName;
            public int[] Score;
            /// <summary>
            /// Number of rows; the constructor makes it equal to both array lengths, and
            /// SaveHighScore loops up to it.
            /// </summary>
            public int Count;

            /// <summary>
            /// Allocates count empty rows. The default struct value instead has null arrays and
            /// Count 0, so it holds no rows until it is replaced.
            /// </summary>
            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                Count = count;
            }
        }

        // game mode
        public enum game_mode
        {
            /// <summary>
            /// Chooses the highscore file in Update. Arcade and PuzzleJunk each have their own
            /// file; Freeplay has no branch, so the file from the last Arcade or PuzzleJunk request
            /// stays selected.
            /// </summary>
            Arcade = 0,
            Freeplay = 1,
            PuzzleJunk = 2
        }
        
        public static game_mode currentGameMode = game_mode.Arcade;

        // bloomcomponent
        public static BloomComponent bloom;
        /// <summary>
        /// Index into BloomSettings.PresetSettings; Update applies that preset whenever this
        /// differs from previousBloomSettingsIndex.
        /// </summary>
        public static int bloomSettingsIndex = 5;
        /// <summary>
        /// Starts at -1, which never equals a valid index, so the first Update always applies the
        /// preset in bloomSettingsIndex.
        /// </summary>
        public static int previousBloomSettingsIndex = -1;

        // highscore screen locals / savegame data
        public static string HighScoresFilename = "Arcade.highscore";

        /// <summary>
        /// Asks Update to overwrite the highscore file with the default table and load it;
        /// InitHighScoreTable clears it, or Update drops it when storage closes.
        /// </summary>
        public static bool ScoreInitRequested = false;

        /// <summary>
        /// Asks Update to merge every player's score into the table and then show the results
        /// screen; SaveHighScore clears it.
        /// </summary>
        public static bool ScoreSaveRequested = false;

        /// <summary>
        /// Asks Update to read the table and show it. LoadHighScores clears it, including when
        /// LoadHighScores runs as part of a save or top-score request.
        /// </summary>
        public static bool ScoreLoadRequested = false;

        /// <summary>
        /// Last table read from storage; handed to the highscore screen.
        /// </summary>
        public HighScoreData _highScoreData;

        /// <summary>
        /// Update answers this by loading the table and storing its largest score in TopScore.
        /// </summary>
        public static bool GetTopScoreRequested = false;

        /// <summary>
        /// Largest score in the table. It stays 0 when every entry is 0 or below, because the
        /// search starts from 0.
        /// </summary>
        public static int TopScore = 0;

        /// <summary>
        /// Chooses between the first controlling player's own highscores and the network list when
        /// Rebuild fills _Data.
        /// </summary>
        public static bool _ShowingOwn;

        public static string _Instructions;

        /// <summary>
        /// Ten display rows written by Rebuild; rows past the number of returned scores stay null.
        /// </summary>
        public static string[] _Data;

        /// <summary>
        /// Created in the constructor under the name "DoubleVision"; its HighscoresChanged event
        /// triggers Rebuild.
        /// </summary>
        public static HighscoreComponent onlineHighscores;

        // player data
        public static string[] playerName = new string[] { "Player1", "Player2", "Player3", "Player4" };

        /// <summary>
        /// Gamer picture for each slot. It is set from the profile on sign-in, and it is null when
        /// no picture could be read or the gamer signed out.
        /// </summary>
        public static Texture2D[] playerPic = new Texture2D[4];

        /// <summary>
        /// Maps player slot to controller. The sign-in handlers search it to find the slot that a
        /// gamer's PlayerIndex belongs to, and slot 0's controller is passed to every screen this
        /// class adds.
        /// </summary>
        public static PlayerIndex[] controllingPlayer = new PlayerIndex[] 
        {
            PlayerIndex.One,    
            PlayerIndex.Two,   
            PlayerIndex.Three,  
            PlayerIndex.Four   
        };

        /// <summary>
        /// State object passed to Guide.BeginShowKeyboardInput.
        /// </summary>
        private object stateObj;

        /// <summary>
        /// Slot whose name the keyboard callback overwrites. RequestText stores it because GetText
        /// receives only the async result; it is -1 until the first request.
        /// </summary>
        private int pIDX = -1;

        // awards screen locals / savegame data
        public struct AwardEntry
        {
            /// <summary>
            /// One award as written to the awards file; value is the point figure InitSomeAwards
            /// assigns.
            /// </summary>
            public string name;
            public string texture;
            public string descriptionLine1;
            public string descriptionLine2;
            public string descriptionLine3;
            public int value;
            public bool unLocked;
        }

        /// <summary>
        /// Everything kept per owner in the awards file: the lifetime stats copied to and from the
        /// first player, and the twelve award entries. SetPlayerAwards maps each entry back onto a
        /// player flag by its position in entries, not by its name.
        /// </summary>
        [Serializable]
        public struct AwardSet
        {
            /// <summary>
            /// Value of playerName[0] when the set was built; SetPlayerAwards applies the set only
            /// to the player whose current name equals it.
            /// </summary>
            public string owner;
            public List<AwardEntry> entries;
            public int Arcade_Win_Count;
            public int Freeplay_Win_Count;
            public int PuzzleJunk_Win_Count;
            public int Seconds_Played;
            public bool Completed_ArcadeWithoutHints;
            public bool Completed_Arcade;
            public bool Completed_Freeplay;
            public bool Completed_FreeplayWithoutHints;
            public bool Completed_PuzzleJunk;
        }

        /// <summary>
        /// Rewritten by SetSaveName before each awards load or save, so each gamertag gets its own
        /// file.
        /// </summary>
        public static string AwardsFilename = "awards.lst";

        /// <summary>
        /// Asks Update to write a fresh, all-locked awards file and load it; InitAwards clears it.
        /// </summary>
        public static bool AwardsInitRequested = false;

        /// <summary>
        /// Asks Update to copy the first player's stats and unlock flags into a new set, write it
        /// and read it back; Update clears it after the write.
        /// </summary>
        public static bool AwardsSaveRequested = false;

        /// <summary>
        /// Asks Update to read the awards file for the current first player; LoadAwards clears it.
        /// </summary>
        public static bool AwardsLoadRequested = false;

        /// <summary>
        /// When true, the next completed awards load also opens the awards screen and then clears
        /// this flag.
        /// </summary>
        public static bool ShowAwardsScreen = false;

        /// <summary>
        /// Asks Update to copy the loaded awards onto the matching player once the load has
        /// finished and at least one player exists.
        /// </summary>
        public static bool UpdatePlayerAwards = false;

        /// <summary>
        /// Award display component, filled by ResetAwards. UnlockAchievement indexes its Awards
        /// list in the order ResetAwards adds them, which differs from the order of
        /// AwardSet.entries.
        /// </summary>
        public static AwardsComponent awards;

        /// <summary>
        /// In-memory copy of the awards file. It is replaced on every load and rebuilt by
        /// InitSomeAwards before each save.
        /// </summary>
        private AwardSet _Awards = new AwardSet();

        // level loading locals
        [Serializable]
        public struct level_data
        {
            /// <summary>
            /// imageSet stays null when a level file cannot be read, and the level scan in Update
            /// uses that as its end marker. XmlSerializer matches these public field names to the
            /// element names in the level files.
            /// </summary>
            public string imageSet;
            public List<Rectangle> Coords;
            public Catagory_type Catagory;
            public int playCount;
        }

        public static level_data currentLevel;

        /// <summary>
        /// Every level found by the scan, b-files first and then w-files; the list is created on
        /// the first level found and stays null if none loads.
        /// </summary>
        public static List<level_data> allLevels;

        /// <summary>
        /// File-name part of the level path, overwritten by the scan for each numbered file it
        /// tries.
        /// </summary>
        public static string LevelFilename = "Test.level";

        /// <summary>
        /// Folder under Content that LoadLevel combines with LevelFilename, giving paths such as
        /// Content/Levels/b1.level.
        /// </summary>
        public static string LevelPath = "Levels/";

        public static bool LevelLoadRequested = false;

        // controller rumbles
        public static bool rumbleON = true;

        public static bool disconnectDetected = false;

        // cache for left and right motor rumble amounts, decreases over time
        public static float[] Controller_LeftAmt = new float[4];

        public static float[] Controller_RightAmt = new float[4];

        // counter for how long to leave the rumble going
        public static float[] Controller_Counter = new float[4];

        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public DoubleVision()
		{
            Guide.SimulateTrialMode = false;

			// Content.Load paths in LoadContent are resolved relative to this folder.
			Content.RootDirectory = "Content";
			
			graphics = new GraphicsDeviceManager(this);
            // Requested size of 1280 by 720; Initialize reads the resulting viewport for
            // safeBounds and fullScreen.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            
            // Create the screen manager component.
            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            // Add the gamer services component.
            Components.Add(new GamerServicesComponent(this));

            // Set before the device prompt, so Update treats storage as available while the player
            // chooses; the cancel and disconnect handlers clear it.
            storageOpen = true;

            // device manager
            deviceManager = new StorageDeviceManager(this);

            Components.Add(deviceManager);
            
            // Both handlers suppress further prompts and mark storage closed, which makes Update
            // drop pending score and awards requests.
            deviceManager.DeviceSelectorCanceled += new EventHandler<StorageDeviceEventArgs>(DeviceSelectorCanceled);
            
            deviceManager.DeviceDisconnected += new EventHandler<StorageDeviceEventArgs>(DeviceDisconnected);
            
            // Starts device selection right away. Update's storage branches still check
            // Device.IsConnected each frame, so requests wait until a device is connected.
            deviceManager.PromptForDevice();

            onlineHighscores = new HighscoreComponent(this, null, "DoubleVision");

            if (onlineHighscores == null)
            {
                throw new InvalidOperationException("You must have initialized the highscore component to use HighscoreScreen.");
            }

            // handler to rebuild the high score screen
            onlineHighscores.HighscoresChanged += new HighscoresChanged(hsc_HighscoresChanged);

            // add bloom component
            bloom = new BloomComponent(this);
            Components.Add(bloom);

            // initialize highscore/ achievement data
            ResetAwards();
		}

        /// <summary>
        /// Predicate that matches only components that are a HighscoreComponent, because the
        /// as-cast yields null for every other type.
        /// </summary>
        protected static bool FilterHighscore(IGameComponent gc)
        {
            return (gc as HighscoreComponent) != null;
        }

        /// <summary>
        /// Runs when the highscore component reports a change and rebuilds the display rows.
        /// </summary>
        private void hsc_HighscoresChanged(HighscoreComponent sender, Highscore highestScore)
        {
            Rebuild();
        }

        /// <summary>
        /// Replaces _Data with a fresh ten-row array and fills the first count rows, where count is
        /// the number GetHighscores reports for the chosen list. For example, three returned scores
        /// fill rows 0 to 2 as "gamer: score at when message" and leave rows 3 to 9 null.
        /// </summary>
        private void Rebuild()
        {
            _Data = new string[10];
            _Instructions = _ShowingOwn ? "Your highscores" : "Network highscores";
            Highscore[] hs = new Highscore[10];
            int count;
            if (_ShowingOwn)
            {
                // Own list: scores for the controller in slot 0 of controllingPlayer.
                count = onlineHighscores.GetHighscores(hs, controllingPlayer[0]);
            }
            else
            {
                count = onlineHighscores.GetHighscores(hs);
            }
            for (int i = 0; i != count; ++i)
            {
                _Data[i] = string.Format("{0}: {1} at {2} {3}", hs[i].Gamer, hs[i].Score, hs[i].When, hs[i].Message);
            }
        }

        /// <summary>
        /// Tells the manager to show no prompt, then marks storage closed, so queued requests are
        /// dropped instead of waiting for a device.
        /// </summary>
        void DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            // show none of the device selection prompt screens
            e.EventResponse = StorageDeviceSelectorEventResponse.None;

            storageOpen = false;
        }

        /// <summary>
        /// A cancelled selection is handled like a disconnect: no prompt, and storage is marked
        /// closed.
        /// </summary>
        void DeviceSelectorCanceled(object sender, StorageDeviceEventArgs e)
        {
            // show none of the device selection prompt screens
            e.EventResponse = StorageDeviceSelectorEventResponse.None;
            storageOpen = false;
        }

        /// <summary>
        /// Registers twelve awards with a new AwardsComponent. This order fixes the index that
        /// UnlockAchievement uses, from 0 Time Challenge through 11 Pocket Change, and the
        /// achievement checks in Update pass those indices.
        /// </summary>
        private void ResetAwards()
        {
            Components.Add(awards = new AwardsComponent(this));
            awards.Awards.Add(new Award() { Name = "Time Challenge", TextureAssetName = "Awards\\award-timechallenge" });
            awards.Awards.Add(new Award() { Name = "Puzzle Junker", TextureAssetName = "Awards\\award-puzzlejunker" });
            awards.Awards.Add(new Award() { Name = "Double Vision", TextureAssetName = "Awards\\award-doublevision" });
            awards.Awards.Add(new Award() { Name = "Freeplay Junkie", TextureAssetName = "Awards\\award-freeplayjunkie" });
            awards.Awards.Add(new Award() { Name = "Head 2 Head", TextureAssetName = "Awards\\award-head2head" });
            awards.Awards.Add(new Award() { Name = "Seeker", TextureAssetName = "Awards\\award-seeker" });
            awards.Awards.Add(new Award() { Name = "Grand Master", TextureAssetName = "Awards\\award-grandmaster" });
            awards.Awards.Add(new Award() { Name = "Determination", TextureAssetName = "Awards\\award-determination" });
            awards.Awards.Add(new Award() { Name = "Money Bags", TextureAssetName = "Awards\\award-moneybags" });
            awards.Awards.Add(new Award() { Name = "Gamer", TextureAssetName = "Awards\\award-gamer" });
            awards.Awards.Add(new Award() { Name = "Juggler", TextureAssetName = "Awards\\award-juggler" });
            awards.Awards.Add(new Award() { Name = "Pocket Change", TextureAssetName = "Awards\\award-pocketchange" });
        }

        /// <summary>
        /// Fills the gamer's slot with gamertag and picture and flags the matching player as signed
        /// in. It also queues an awards load and a player update when the first controller has a
        /// signed-in gamer.
        /// </summary>
        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            GamerProfile profile = null;
            // Profile read failures of any kind are swallowed, which leaves the picture null.
            try
            {
                profile = e.Gamer.GetProfile();
            }
            catch (System.Exception) 
            { 
                // some strange error related to guide visibility
            }
            // Defaults to slot 0, so a gamer whose PlayerIndex is not found in controllingPlayer
            // overwrites slot 0. With the default mapping, PlayerIndex.Three is found at i = 2.
            int idx = 0;
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                if (controllingPlayer[i] == e.Gamer.PlayerIndex)
                {
                    idx = i;
                    break;
                }
            }
            playerName[idx] = e.Gamer.Gamertag;
            if (profile != null)
            {
                playerPic[idx] = profile.GamerPicture;
            }
            else
            {
                playerPic[idx] = null;
            }
            // The player list can hold fewer than four players, so only a player that exists at
            // this slot is flagged.
            if (GameplayScreen.players.Count > idx)
            {
                GameplayScreen.players[idx].SignedIN = true;
            }

            // Checks the first controller, not the gamer who just signed in, so any sign-in while
            // that controller has a gamer queues the awards load again.
            if (CanPlayerSave(controllingPlayer[0]))
            {
                AwardsLoadRequested = true;
                UpdatePlayerAwards = true;
            }
        }

        /// <summary>
        /// Resets the slot to a default name and clears its picture and signed-in flag; the slot is
        /// found the same way as on sign-in.
        /// </summary>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            int idx = 0;
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                if (controllingPlayer[i] == e.Gamer.PlayerIndex)
                {
                    idx = i;
                    break;
                }
            }
            // The default name uses a space and the one-based slot, so slot 1 becomes "Player 2".
            playerName[idx] = string.Format("Player {0}", idx + 1);
            playerPic[idx] = null;
            if (GameplayScreen.players.Count > idx)
            {
                GameplayScreen.players[idx].SignedIN = false;
            }
        }

        /// <summary>
        /// Sets the same presence mode for every signed-in gamer.
        /// </summary>
        public static void SetPresence(GamerPresenceMode mode)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = mode;
            }
        }

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize()
		{
            // The viewport is read before base.Initialize, so the bounds are ready before any
            // component initializes.
            Viewport viewport = graphics.GraphicsDevice.Viewport;
            safeBounds = viewport.TitleSafeArea;
            fullScreen = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);

			base.Initialize();
		}

		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent()
		{
            base.LoadContent();

			// Assets are resolved under Content.RootDirectory.
			Font_Controller = Content.Load<SpriteFont>("Fonts/ControllerText");
			Font_Large = Content.Load<SpriteFont>("Fonts/gamefont_large");
			Font_Small = Content.Load<SpriteFont>("Fonts/gamefont_small");
			Font_Menu = Content.Load<SpriteFont>("Fonts/menufont");
            Font_Hud_Small = Content.Load<SpriteFont>("Fonts/FontHudSmall");
            Font_Highscore = Content.Load<SpriteFont>("Fonts/highscorefont");
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
		{
            // Applies the chosen bloom preset only when the index changes, and makes the effect
            // visible.
            if (bloomSettingsIndex != previousBloomSettingsIndex)
            {
                bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
                bloom.Visible = true;
                previousBloomSettingsIndex = bloomSettingsIndex;
            }

            // delay to draw the splash A B drive screen -- draw on the main thread
            if (splashDone && saveNoteDone)
            {
                // Menu setup runs a single time, after both startup screens have finished.
                if (!mainMenuShown)
                {
                    // Blocks the game thread for half a second before the menu appears.
                    Thread.Sleep(500);
                    // The sign-in and sign-out handlers are attached only here, when the menu is
                    // about to show.
                    SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
                    SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);

                    mainMenuShown = true;

                    // add a screen to load the main menu background so it goes away immediately!
                    screenManager.AddScreen(new BackgroundScreen("MenuGraphics/background"), controllingPlayer[0]);

                    // add a screen to open the menu system
                    screenManager.AddScreen(new MainMenuScreen(), controllingPlayer[0]);
                }
            }
            else if (GraphicsDevice != null)
            {
                // Until both startup screens report done, each one is added once the graphics
                // device exists, and its Shown flag prevents a second copy.
                if (!saveNoteShown)
                {
                    saveNoteShown = true;
                    screenManager.AddScreen(new StartupScreen(), controllingPlayer[0]);
                }

                if (!splashShown)
                {
                    splashShown = true;
                    screenManager.AddScreen(new SplashScreen(3.0f, "MenuGraphics/SplashScreen"), controllingPlayer[0]);
                }
            }

            // figure out file to load / save
            if ((ScoreInitRequested || ScoreLoadRequested || ScoreSaveRequested || GetTopScoreRequested))
            {
                // Picks the file before any score branch runs this frame, so every branch uses the
                // same mode's table.
                if (currentGameMode == game_mode.Arcade)
                {
                    HighScoresFilename = "Arcade.highscore";
                }
                else if (currentGameMode == game_mode.PuzzleJunk)
                {
                    HighScoresFilename = "PuzzleJunk.highscore";
                }
            }

            // wait for the user to choose a device before init
            if (ScoreInitRequested && storageOpen)
            {
                // A request whose device is not connected keeps its flag and is tried again next
                // frame.
                if (deviceManager.Device.IsConnected)
                {
                    StorageContainer container = deviceManager.Device.OpenContainer("DoubleVision");
                    // Writes the default table, then reads it back into _highScoreData.
                    InitHighScoreTable(deviceManager.Device, container);
                    _highScoreData = LoadHighScores(deviceManager.Device, container);
                    // The container is disposed right after use; each branch opens its own.
                    container.Dispose();
                }
            }
            else if (!storageOpen && ScoreInitRequested)
            {
                // Storage is closed, so the request is dropped rather than left waiting.
                ScoreInitRequested = false;
            }

            // wait for the user to choose a device, don't save if we are loading 
            if (ScoreSaveRequested && !ScoreInitRequested && storageOpen)
            {
                if (deviceManager.Device.IsConnected)
                {
                    StorageContainer container = deviceManager.Device.OpenContainer("DoubleVision");

                    // playerIdx starts at -1 and is incremented first, so during each pass it
                    // equals the player's position in the list.
                    int playerIdx = -1;
                    List<int> saveList = new List<int>();
                    List<string> saveNameList = new List<string>();

                    foreach (Player p in GameplayScreen.players)
                    {
                        playerIdx++;

                        saveList.Add(p.Score);
                        saveNameList.Add(playerName[playerIdx]);

                        // Each score is merged separately, reading and writing the file each time,
                        // so several players can enter the table. _highScoreData ends up holding
                        // the table after the last merge.
                        SaveHighScore(playerName[playerIdx], p.Score, deviceManager.Device, container);

                        // re-load score table
                        _highScoreData = LoadHighScores(deviceManager.Device, container);

                    }

                    container.Dispose();

                    // The results screen receives the final table plus each player's score and
                    // name, in player order.
                    screenManager.AddScreen(new HiScoreMenuScreen(_highScoreData, false, saveList, saveNameList), controllingPlayer[0]);
                }
            }
            else if (!storageOpen && ScoreSaveRequested)
            {
                ScoreSaveRequested = false;
            }

            // wait for the user to choose a device, don't save if we are loading 
            if (ScoreLoadRequested && !ScoreInitRequested && storageOpen)
            {
                if (deviceManager.Device.IsConnected)
                {
                    StorageContainer container = deviceManager.Device.OpenContainer("DoubleVision");

                    // re-load score table
                    _highScoreData = LoadHighScores(deviceManager.Device, container);
                    container.Dispose();

                    // Shows the table without the per-player score and name lists that a save
                    // passes.
                    screenManager.AddScreen(new HiScoreMenuScreen(_highScoreData, true, null, null), controllingPlayer[0]);
                }
            }
            else if (!storageOpen && ScoreLoadRequested)
            {
                ScoreLoadRequested = false;
            }

            // wait for the user to choose a device, don't save if we are loading/ initializing
            if (GetTopScoreRequested && !ScoreInitRequested && storageOpen)
            {
                if (deviceManager.Device.IsConnected)
                {
                    StorageContainer container = deviceManager.Device.OpenContainer("DoubleVision");

                    // re-load score table
                    _highScoreData = LoadHighScores(deviceManager.Device, container);
                    container.Dispose();

                    // The largest score wins; on a freshly initialized table this gives 45.
                    int max = 0;
                    foreach (int score in _highScoreData.Score)
                    {
                        if (score > max)
                        {
                            max = score;
                        }
                    }

                    TopScore = max;
                    // Cleared only after a successful read; a disconnected device leaves it set
                    // for the next frame.
                    GetTopScoreRequested = false;
                }
            }
            else if (!storageOpen && GetTopScoreRequested)
            {
                GetTopScoreRequested = false;
            }

            // wait for the user to choose a device before init
            if (AwardsInitRequested && storageOpen)
            {
                if (deviceManager.Device.IsConnected)
                {
                    StorageContainer container = deviceManager.Device.OpenContainer("DoubleVision");

                    // initialize
                    InitAwards(deviceManager.Device, container);

                    // load them into memory
                    _Awards = LoadAwards(deviceManager.Device, container);

                    container.Dispose();

                    // this will force the game to update the player's gamertag 
                    // incase he was signed in already
                    UpdatePlayerAwards = true;
                }
            }
            else if (!storageOpen && AwardsInitRequested)
            {
                AwardsInitRequested = false;
            }

            // wait for the user to choose a device, don't save if we are loading 
            if (AwardsSaveRequested && !AwardsInitRequested && storageOpen)
            {
                // Rebuilds _Awards from the first player's current stats and unlock flags before
                // writing it, so GameplayScreen.players must hold at least one player here.
                if (deviceManager.Device.IsConnected)
                {
                    StorageContainer container = deviceManager.Device.OpenContainer("DoubleVision");

                    // init the awards list -- just in case
                    InitSomeAwards(true);

                    // save the awards data
                    SaveAwards(_Awards, deviceManager.Device, container);

                    // load the awards data
                    _Awards = LoadAwards(deviceManager.Device, container);

                    container.Dispose();

                    // Cleared here, because neither SaveAwards nor LoadAwards clears this flag.
                    AwardsSaveRequested = false;
                }
            }
            else if (!storageOpen && AwardsSaveRequested)
            {
                AwardsSaveRequested = false;
            }

            // wait for the user to choose a device, don't save if we are loading/ initializing
            if (AwardsLoadRequested && !AwardsInitRequested && storageOpen)
            {
                if (deviceManager.Device.IsConnected)
                {
                    StorageContainer container = deviceManager.Device.OpenContainer("DoubleVision");

                    // load the awards data
                    _Awards = LoadAwards(deviceManager.Device, container);

                    container.Dispose();

                    // The awards screen opens only for a load requested together with
                    // ShowAwardsScreen, and it shows the freshly loaded set.
                    if (ShowAwardsScreen)
                    {
                        ShowAwardsScreen = false;
                        screenManager.AddScreen(new AwardsScreen(_Awards), controllingPlayer[0]);
                    }
                }
            }
            else if (!storageOpen && AwardsLoadRequested)
            {
                AwardsLoadRequested = false;
            }

            // Waits for the awards load to finish and for a player to exist, because
            // SetPlayerAwards writes into the player list.
            if (UpdatePlayerAwards && !AwardsLoadRequested && GameplayScreen.players.Count > 0)
            {
                SetPlayerAwards();
                UpdatePlayerAwards = false;
            }

            // idx mirrors each player's position. Only position 0 unlocks awards and so triggers
            // saves, but every player's own achievement flags are still set.
            int idx = -1;
            if (GameplayScreen.players.Count > 0)
            {
                foreach (Player p in GameplayScreen.players)
                {
                    idx++;

                    // ---------------------------------------------------
                    // update player stats with achievements
                    // Pocket Change
                    if (!p.Achievement_PocketChange && p.Score > 15000)
                    {
                        p.Achievement_PocketChange = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(11);
                        }
                    }

                    // Money Bags
                    if (!p.Achievement_MoneyBags && p.Score > 100000)
                    {
                        p.Achievement_MoneyBags = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(8);
                        }
                    }

                    // Grand Master
                    if (!p.Achievement_GrandMaster && p.Completed_Arcade && p.Completed_Freeplay && p.Completed_PuzzleJunk)
                    {
                        p.Achievement_GrandMaster = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(6);
                        }
                    }

                    // TimeChallenge
                    if (!p.Achievement_TimeChallenge && p.Seconds_Played / 60 >= 30)
                    {
                        p.Achievement_TimeChallenge = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(0);
                        }
                    }

                    // PuzzleJunker
                    if (!p.Achievement_PuzzleJunker && p.PuzzleJunk_Win_Count >= 50)
                    {
                        p.Achievement_PuzzleJunker = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(1);
                        }
                    }

                    // DoubleVision
                    if (!p.Achievement_DoubleVision && p.Arcade_Win_Count >= 50)
                    {
                        p.Achievement_DoubleVision = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(2);
                        }
                    }

                    // FreeplayJunkie
                    if (!p.Achievement_FreeplayJunkie && p.Freeplay_Win_Count >= 50)
                    {
                        p.Achievement_FreeplayJunkie = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(3);
                        }
                    }

                    // Juggler
                    if (!p.Achievement_Juggler && p.Arcade_Win_Count > 0 && p.Freeplay_Win_Count > 0 && p.PuzzleJunk_Win_Count > 0)
                    {
                        p.Achievement_Juggler = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(10);
                        }
                    }

                    // Gamer
                    if (!p.Achievement_Gamer && p.Completed_Arcade)
                    {
                        p.Achievement_Gamer = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(9);
                        }
                    }

                    // Head2Head
                    if (!p.Achievement_Head2Head && GameplayScreen.DefeatedP2)
                    {
                        p.Achievement_Head2Head = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(4);
                        }
                    }

                    // Seeker
                    if (!p.Achievement_Seeker && p.Completed_ArcadeWithoutHints)
                    {
                        p.Achievement_Seeker = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(5);
                        }
                    }

                    // Determination
                    if (!p.Achievement_Determination && p.Completed_FreeplayWithoutHints)
                    {
                        p.Achievement_Determination = true;
                        if (idx == 0)
                        {
                            UnlockAchievement(7);
                        }
                    }
                }
            }
            //--------------------------------------------------------------
            
            // load and count the levels
            if (LevelLoadRequested)
            {
                // Scans b1.level, b2.level and so on until one fails to load, then scans w1.level,
                // w2.level and so on the same way. The first gap in the numbering ends each
                // series, so files b1, b2 and b4 yield two levels.
                int beginnerCount = 0;
                int puzzleJunkCount = 0;
                bool done = false;
                while (!done)
                {
                    LevelFilename = string.Format("b{0}.level", beginnerCount + 1);
                    level_data level = LoadLevel();
                    if (level.imageSet != null)
                    {
                        // count levels until all catagories fail
                        switch (level.Catagory)
                        {
                            case Catagory_type.Beginner:
                                NumberOfBeginnerLevels++;
                                break;
                            case Catagory_type.Intermediate:
                                NumberOfIntermediateLevels++;
                                break;
                            case Catagory_type.Advanced:
                                NumberOfAdvancedLevels++;
                                break;
                        }

                        if (allLevels == null)
                        {
                            allLevels = new List<level_data>();
                        }

                        allLevels.Add(level);

                        beginnerCount++;
                    }
                    else
                    {
                        done = true;
                    }
                }

                done = false;
                while (!done)
                {
                    // Each w-file counts as PuzzleJunk whatever category it stores.
                    LevelFilename = string.Format("w{0}.level", puzzleJunkCount + 1);
                    level_data level = LoadLevel();
                    if (level.imageSet != null)
                    {
                        NumberOfPuzzleJunkLevels++;

                        if (allLevels == null)
                        {
                            allLevels = new List<level_data>();
                        }

                        allLevels.Add(level);
                        
                        puzzleJunkCount++;
                    }
                    else
                    {
                        done = true;
                    }
                }
            }
            else if (!storageOpen && LevelLoadRequested)
            {
                LevelLoadRequested = false;
            }

            // Lets the sound library do its per-frame work.
            Sounds.Update();

            // Resumes the media player once; MusicPlaying keeps the call from repeating every
            // frame.
            if (MusicReady && !MusicPlaying)
            {
                MediaPlayer.Resume();
                MusicPlaying = true;
            }

			// Components, including the screen manager, update after the request handling above.
			base.Update(gameTime);
		}

		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);
		}

        /// <summary>
        /// Writes a fresh ten-row table of "N/A" entries scored 45 down to 0 in steps of 5,
        /// overwriting any existing file. This keeps the descending order that SaveHighScore relies
        /// on. It then clears ScoreInitRequested.
        /// </summary>
        private void InitHighScoreTable(StorageDevice device, StorageContainer container)
        {
            HighScoreData data = new HighScoreData(10);

            data.PlayerName[0] = "N/A";
            data.Score[0] = 45;

            data.PlayerName[1] = "N/A";
            data.Score[1] = 40;

            data.PlayerName[2] = "N/A";
            data.Score[2] = 35;

            data.PlayerName[3] = "N/A";
            data.Score[3] = 30;

            data.PlayerName[4] = "N/A";
            data.Score[4] = 25;

            data.PlayerName[5] = "N/A";
            data.Score[5] = 20;

            data.PlayerName[6] = "N/A";
            data.Score[6] = 15;

            data.PlayerName[7] = "N/A";
            data.Score[7] = 10;

            data.PlayerName[8] = "N/A";
            data.Score[8] = 5;

            data.PlayerName[9] = "N/A";
            data.Score[9] = 0;

            SaveHighScores(data, device, container);
            ScoreInitRequested = false;
        }

        /// <summary>
        /// Reads the current mode's table as XML from the container folder, first writing the
        /// default table if the file is missing or empty. It clears ScoreLoadRequested as a side
        /// effect, so every caller ends a pending load request.
        /// </summary>
        private HighScoreData LoadHighScores(StorageDevice device, StorageContainer container)
        {
            // create a fresh highscore table if missing
            if (!FileExists(container, HighScoresFilename, true))
            {
                InitHighScoreTable(device, container);
            }

            HighScoreData data = new HighScoreData();

            // Open a storage container.
            string filename = Path.Combine(container.Path, HighScoresFilename);
            
            // Open the file.
            FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);

            // XmlSerializer maps the struct's public fields, so renaming a field changes the file
            // format, and older files then load without that value.
            XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));

            // Deserialize the save game data.
            data = (HighScoreData)serializer.Deserialize(stream);

            // Close the file.
            stream.Close();

            ScoreLoadRequested = false;

            return data;
        }

        /// <summary>
        /// Serializes the table to XML; FileMode.Create replaces any existing file of that name.
        /// </summary>
        private void SaveHighScores(HighScoreData data, StorageDevice device, StorageContainer container)
        {
            // Open a storage container.
            string filename = Path.Combine(container.Path, HighScoresFilename);

            // Open the file.
            FileStream stream = File.Open(filename, FileMode.Create);

            XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));

            // Save the file.
            serializer.Serialize(stream, data);

            stream.Close();
        }

        /// <summary>
        /// Inserts a score into the sorted table and writes it back only if it beats some row. The
        /// first row with a lower score becomes the slot, later rows shift down one, and the last
        /// row drops off. On the default table, 37 beats 35 at row 2, rows 2 to 8 move to 3 to 9,
        /// the 0 row is lost, and 37 sits at row 2. A score equal to a row goes below that row.
        /// </summary>
        private void SaveHighScore(string name, int score, StorageDevice device, StorageContainer container)
        {
            // create a fresh highscore table if missing
            if (!FileExists(container, HighScoresFilename, true))
            {
                InitHighScoreTable(device, container);
            }

            // first, load in the current score table
            HighScoreData scoreData = LoadHighScores(device, container);

            // check if our score is greater than any of the high scores.
            int playerPosition = -1;

            for (int i = 0; i < scoreData.Count; i++)
            {
                if (score > scoreData.Score[i])
                {
                    playerPosition = i;
                    break;
                }
            }

            if (playerPosition > -1)
            {
                // insert new score in slot and push
                // everything down after that point.
                for (int i = scoreData.Count - 1; i > playerPosition; --i)
                {
                    scoreData.PlayerName[i] = scoreData.PlayerName[i - 1];
                    scoreData.Score[i] = scoreData.Score[i - 1];
                }

                // Store the new high score and player name.
                scoreData.PlayerName[playerPosition] = name;
                scoreData.Score[playerPosition] = score;

                // save the data back to the profile
                SaveHighScores(scoreData, device, container);
            }

            // Cleared whether or not the score entered the table.
            ScoreSaveRequested = false;
        }

        /// <summary>
        /// Replaces _Awards with a zeroed, all-locked set owned by the first player's name and
        /// writes it to the current awards file.
        /// </summary>
        private void InitAwards(StorageDevice device, StorageContainer container)
        {
            // init our awards
            _Awards = new AwardSet();
            InitSomeAwards(false);

            // save the initial values
            SaveAwards(_Awards, device, container);

            AwardsInitRequested = false;
        }

        /// <summary>
        /// Picks the file for the current first player's name, creates it with a fresh locked set
        /// if it is missing or empty, then returns its deserialized contents. Creating the file
        /// also replaces _Awards, and the load clears AwardsLoadRequested.
        /// </summary>
        private AwardSet LoadAwards(StorageDevice device, StorageContainer container)
        {
            SetSaveName();

            // create a fresh awards if missing
            if (!FileExists(container, AwardsFilename, true))
            {
                InitAwards(device, container);
            }

            AwardSet data = new AwardSet();

            // Open a storage container.
            string filename = Path.Combine(container.Path, AwardsFilename);

            // Open the file.
            FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);

            XmlSerializer serializer = new XmlSerializer(typeof(AwardSet));

            // Deserialize the save game data.
            data = (AwardSet)serializer.Deserialize(stream);

            // Close the file.
            stream.Close();

            AwardsLoadRequested = false;

            return data;
        }

        /// <summary>
        /// Writes the set as XML to the current first player's awards file, replacing any earlier
        /// contents.
        /// </summary>
        private void SaveAwards(AwardSet data, StorageDevice device, StorageContainer container)
        {
            SetSaveName();

            // Open a storage container.
            string filename = Path.Combine(container.Path, AwardsFilename);

            // Open the file.
            FileStream stream = File.Open(filename, FileMode.Create);

            XmlSerializer serializer = new XmlSerializer(typeof(AwardSet));

            // Save the file.
            serializer.Serialize(stream, data);

            // Close the file.
            stream.Close();
        }

        /// <summary>
        /// The default name "Player1" maps to awards.lst, and any other name gets its own file. For
        /// example, a gamertag Gamer42 uses awards_Gamer42.lst. The name goes into the file name
        /// unchanged.
        /// </summary>
        private void SetSaveName()
        {
            if (playerName[0] == "Player1")
            {
                AwardsFilename = "awards.lst";
            }
            else
            {
                AwardsFilename = string.Format("awards_{0}.lst", playerName[0]);
            }
        }

        /// <summary>
        /// Rebuilds _Awards in the fixed entry order that SetPlayerAwards reads back: 0 Time
        /// Challenge, 1 Freeplay junkie, 2 PuzzleJunker, 3 DoubleVision, 4 Seeker, 5 Juggler, 6
        /// Grand Master, 7 Gamer, 8 Head 2 Head, 9 Determination, 10 Money Bags, 11 Pocket Change.
        /// With setToPlayer false every stat is zero and every entry is locked. With true, stats
        /// and unlock flags come from GameplayScreen.players[0], which must exist. The point values
        /// add up to 200.
        /// </summary>
        private void InitSomeAwards(bool setToPlayer)
        {
            _Awards.owner = playerName[0];
            if (!setToPlayer)
            {
                _Awards.Arcade_Win_Count = 0;
                _Awards.Freeplay_Win_Count = 0;
                _Awards.PuzzleJunk_Win_Count = 0;
                _Awards.Completed_Arcade = false;
                _Awards.Completed_ArcadeWithoutHints = false;
                _Awards.Completed_Freeplay = false;
                _Awards.Completed_FreeplayWithoutHints = false;
                _Awards.Completed_PuzzleJunk = false;
                _Awards.Seconds_Played = 0;
            }
            else
            {
                _Awards.Arcade_Win_Count = GameplayScreen.players[0].Arcade_Win_Count;
                _Awards.Freeplay_Win_Count = GameplayScreen.players[0].Freeplay_Win_Count;
                _Awards.PuzzleJunk_Win_Count = GameplayScreen.players[0].PuzzleJunk_Win_Count;
                _Awards.Completed_Arcade = GameplayScreen.players[0].Completed_Arcade;
                _Awards.Completed_ArcadeWithoutHints = GameplayScreen.players[0].Completed_ArcadeWithoutHints;
                _Awards.Completed_Freeplay = GameplayScreen.players[0].Completed_Freeplay;
                _Awards.Completed_FreeplayWithoutHints = GameplayScreen.players[0].Completed_FreeplayWithoutHints;
                _Awards.Completed_PuzzleJunk = GameplayScreen.players[0].Completed_PuzzleJunk;
                _Awards.Seconds_Played = GameplayScreen.players[0].Seconds_Played;
            }
            
            // Create the awards list.
            _Awards.entries = new List<AwardEntry>();

            //---------------------------------------- AWARDS LIST ---------------------------------------

            AwardEntry entry = new AwardEntry();
            
            // Time Challenge
            entry.name = "Time Challenge";
            entry.texture = "Awards/award-timechallenge";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_TimeChallenge;
            }
            // value is the award's point figure; Grand Master carries the most, at 50.
            entry.value = 15;
            entry.descriptionLine1 = "Log 30 minutes  ";
            entry.descriptionLine2 = "of gameplay.    ";
            entry.descriptionLine3 = "                ";

            _Awards.entries.Add(entry);

            // Each award starts from a fresh default entry, so no field carries over from the
            // previous one.
            entry = new AwardEntry();
            
            // FreeplayJunkie
            entry.name = "Freeplay junkie";
            entry.texture = "Awards/award-freeplayjunkie";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_FreeplayJunkie;
            }
            entry.value = 15;
            entry.descriptionLine1 = "Complete 50 puzzles ";
            entry.descriptionLine2 = "in freeplay.    ";
            entry.descriptionLine3 = "                ";

            _Awards.entries.Add(entry);

            entry = new AwardEntry();

            // PuzzleJunker
            entry.name = "PuzzleJunker";
            entry.texture = "Awards/award-puzzlejunker";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_PuzzleJunker;
            }
            entry.value = 15;
            entry.descriptionLine1 = "Complete 50 puzzles ";
            entry.descriptionLine2 = "in PuzzleJunk.  ";
            entry.descriptionLine3 = "                ";

            _Awards.entries.Add(entry);

            entry = new AwardEntry();

            // DoubleVision
            entry.name = "DoubleVision";
            entry.texture = "Awards/award-doublevision";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_DoubleVision;
            }
            entry.value = 15;
            entry.descriptionLine1 = "Complete 50 puzzles ";
            entry.descriptionLine2 = "in arcade.      ";
            entry.descriptionLine3 = "                ";

            _Awards.entries.Add(entry);

            entry = new AwardEntry();

            // Seeker
            entry.name = "Seeker";
            entry.texture = "Awards/award-seeker";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Seeker;
            }
            entry.value = 15;
            entry.descriptionLine1 = "Complete arcade mode";
            entry.descriptionLine2 = "without using hints.";
            entry.descriptionLine3 = "\n                 ";

            _Awards.entries.Add(entry);

            entry = new AwardEntry();

            // Juggler
            entry.name = "Juggler";
            entry.texture = "Awards/award-juggler";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Juggler;
            }
            entry.value = 5;
            entry.descriptionLine1 = "Complete 1 puzzle in";
            entry.descriptionLine2 = "each game mode.     ";
            entry.descriptionLine3 = "                    ";

            _Awards.entries.Add(entry);

            entry = new AwardEntry();

            // GrandMaster
            entry.name = "Grand Master";
            entry.texture = "Awards/award-grandmaster";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_GrandMaster;
            }
            entry.value = 50;
            entry.descriptionLine1 = "Complete arcade, freeplay";
            entry.descriptionLine2 = "and PuzzleJunk modes.    ";
            entry.descriptionLine3 = "                         ";

            _Awards.entries.Add(entry);

            entry = new AwardEntry();

            // Gamer
            entry.name = "Gamer";
            entry.texture = "Awards/award-gamer";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Gamer;
            }
            entry.value = 20;
            entry.descriptionLine1 = "Complete arcade mode.";
            entry.descriptionLine2 = "                     ";
            entry.descriptionLine3 = "                     ";

            _Awards.entries.Add(entry);

            entry = new AwardEntry();

            // Head2Head
            entry.name = "Head 2 Head";
            entry.texture = "Awards/award-head2head";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Head2Head;
            }
            entry.value = 5;
            entry.descriptionLine1 = "Defeat an opponent in";
            entry.descriptionLine2 = "freeplay mode.       ";
            entry.descriptionLine3 = "\n                   ";

            _Awards.entries.Add(entry);

            entry = new AwardEntry();

            // Determination
            entry.name = "Determination";
            entry.texture = "Awards/award-determination";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_Determination;
            }
            entry.value = 25;
            entry.descriptionLine1 = "Complete freeplay mode ";
            entry.descriptionLine2 = "without using hints.   ";
            entry.descriptionLine3 = "\n                     ";

            _Awards.entries.Add(entry);

            entry = new AwardEntry();

            // MoneyBags
            entry.name = "Money Bags";
            entry.texture = "Awards/award-moneybags";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_MoneyBags;
            }
            entry.value = 10;
            entry.descriptionLine1 = "Get 100000 points to";
            entry.descriptionLine2 = "unlock this award.  ";
            entry.descriptionLine3 = "\n                  ";

            _Awards.entries.Add(entry);

            entry = new AwardEntry();

            // PocketChange
            entry.name = "Pocket Change";
            entry.texture = "Awards/award-pocketchange";
            if (!setToPlayer)
            {
                entry.unLocked = false;
            }
            else
            {
                entry.unLocked = GameplayScreen.players[0].Achievement_PocketChange;
            }
            entry.value = 10;
            entry.descriptionLine1 = "Get 15000 points to";
            entry.descriptionLine2 = "unlock this award. ";
            entry.descriptionLine3 = "                   ";

            _Awards.entries.Add(entry);

            //------------------------------------------------------------------------------------------
        }

        /// <summary>
        /// Copies the loaded set onto the first player whose current name equals the set's owner;
        /// if no name matches, no player changes. Unlock flags are read by entry position, so the
        /// set must hold all twelve entries in the order InitSomeAwards writes them.
        /// </summary>
        private void SetPlayerAwards()
        {
            int idx = -1;
            foreach (Player p in GameplayScreen.players)
            {
                idx++;
                // find the index of the owner of the save data
                if (_Awards.owner == playerName[idx])
                {
                    p.Arcade_Win_Count = _Awards.Arcade_Win_Count;
                    p.Freeplay_Win_Count = _Awards.Freeplay_Win_Count;
                    p.PuzzleJunk_Win_Count = _Awards.PuzzleJunk_Win_Count;
                    p.Seconds_Played = _Awards.Seconds_Played;
                    p.Completed_Arcade = _Awards.Completed_Arcade;
                    p.Completed_ArcadeWithoutHints = _Awards.Completed_ArcadeWithoutHints;
                    p.Completed_Freeplay = _Awards.Completed_Freeplay;
                    p.Completed_FreeplayWithoutHints = _Awards.Completed_FreeplayWithoutHints;
                    p.Completed_PuzzleJunk = _Awards.Completed_PuzzleJunk;
                    // Entry positions follow InitSomeAwards, not the ResetAwards order that
                    // UnlockAchievement uses. For example, entry 1 is Freeplay junkie here, while
                    // index 1 there is Puzzle Junker.
                    p.Achievement_TimeChallenge = _Awards.entries[0].unLocked;
                    p.Achievement_FreeplayJunkie = _Awards.entries[1].unLocked;
                    p.Achievement_PuzzleJunker = _Awards.entries[2].unLocked;
                    p.Achievement_DoubleVision = _Awards.entries[3].unLocked;
                    p.Achievement_Seeker = _Awards.entries[4].unLocked;
                    p.Achievement_Juggler = _Awards.entries[5].unLocked;
                    p.Achievement_GrandMaster = _Awards.entries[6].unLocked;
                    p.Achievement_Gamer = _Awards.entries[7].unLocked;
                    p.Achievement_Head2Head = _Awards.entries[8].unLocked;
                    p.Achievement_Determination = _Awards.entries[9].unLocked;
                    p.Achievement_MoneyBags = _Awards.entries[10].unLocked;
                    p.Achievement_PocketChange = _Awards.entries[11].unLocked;
                   
                    break;
                }
            }
        }

        /// <summary>
        /// Reads Content/Levels/ plus LevelFilename as XML. Any failure, such as a missing file,
        /// returns an empty level_data whose imageSet is null, which the scan in Update treats as
        /// the end of a series. A successful read clears LevelLoadRequested.
        /// </summary>
        private level_data LoadLevel()
        {
            level_data data = new level_data();
            string filename = "Content/" + LevelPath + LevelFilename;

            try
            {
                FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);

                XmlSerializer serializer = new XmlSerializer(typeof(level_data));

                // Deserialize the save game data.
                data = (level_data)serializer.Deserialize(stream);

                // Close the file.
                stream.Close();

                LevelLoadRequested = false;

                return data;
            }
            catch
            {
                return new level_data();
            }
        }

        /// <summary>
        /// Reports whether the file can be opened for reading and holds at least one byte. A
        /// zero-length file or any open failure counts as missing, which makes the callers rebuild
        /// the file. useRelative puts the name inside the container folder.
        /// </summary>
        private bool FileExists(StorageContainer container, string filename, bool useRelative)
        {
            bool retVal = false;
            string filepath;
            if (useRelative)
            {
                filepath = Path.Combine(container.Path, filename);
            }
            else
            {
                filepath = filename;
            }

            try
            {
                FileStream stream = File.Open(filepath, FileMode.Open, FileAccess.Read);
                long length = stream.Length;
                stream.Close();

                // a file with zero length is usually safe to treat as not existing
                if (length == 0)
                {
                    retVal = false;
                }
                else
                {
                    retVal = true;
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Returns false when no gamer is signed in on that controller or the gamer is not on Live;
        /// otherwise the account's purchase privilege decides.
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];

            if (gamer == null)
            {
                return false;
            }

            // Player is not logged in
            if (!gamer.IsSignedInToLive)
            {
                return false;
            }

            // Check the player's privileges. 
            // Some accounts, such as children or guests, cannot purchase games.
            // In that case, replace the purchase screen with the Guide storefront.
            return gamer.Privileges.AllowPurchaseContent;
        }

        /// <summary>
        /// True whenever a gamer is signed in on that controller; Live status is not checked.
        /// </summary>
        public static bool CanPlayerSave(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];

            if (gamer == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set false when a name request starts and true once the keyboard callback has stored the
        /// typed text.
        /// </summary>
        public static bool gotText = false;

        /// <summary>
        /// Opens the on-screen keyboard on the first controller, whatever slot is asked for,
        /// prefilled with that slot's current name. The result arrives later in GetText through the
        /// Guide's callback.
        /// </summary>
        private void RequestText(int playerIDX)
        {
            gotText = false;

            // save the player who is asking
            pIDX = playerIDX;
            string title = "You got a highscore!";
            string description = "Please enter your name:";
            string text = playerName[playerIDX];

            stateObj = "GetText for Input Players";

            // get text from the keyboard
            Guide.BeginShowKeyboardInput(controllingPlayer[0], title, description, text, GetText, stateObj);
        }

        /// <summary>
        /// Finishes the keyboard request, stores the typed text in the slot saved by RequestText,
        /// then sets gotText.
        /// </summary>
        private void GetText(IAsyncResult result)
        {
            string typed = Guide.EndShowKeyboardInput(result);
            playerName[pIDX] = typed;
            gotText = true;
        }

        /// <summary>
        /// Unlocks the award at that position in the list ResetAwards built and ignores indices at
        /// or past its end. It asks for an awards save only when the first controller has a
        /// signed-in gamer.
        /// </summary>
        public static void UnlockAchievement(int idx)
        {
            if (idx < awards.Awards.Count)
            {
                awards.UnlockAward(awards.Awards[idx]);

                if (CanPlayerSave(controllingPlayer[0]))
                {
                    AwardsSaveRequested = true;
                }
            }
        }
	}
}
