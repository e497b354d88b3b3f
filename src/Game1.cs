/*
 * Runs an Android XNA-style air-combat game in which one Game subclass holds every unit list,
 * timer and menu and drives them through the gameState state machine in Update and Draw. Menus
 * signal that they have closed by returning false from their Update, and their flags then pick the
 * next state. StartLevel resets the per-level counters and loads the chosen Level. While playing,
 * UpdateLevel runs touch input, unit updates, firing, collisions, a spawner for the level type and
 * CheckVictoryConditions on every frame. All logic works in a fixed 1024x768 design space that
 * ResolutionScale maps onto the real viewport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Android.Gms.Ads;
using Android.Views;

namespace Flight
{   
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        PrimitiveBatch primitiveBatch;
        Debugger debugger;
        /// <summary>
        /// Active enemy units. In Waves levels this field is replaced by each released wave's own
        /// list, and the enemy loop in UpdateLevel removes entries as they leave the screen or
        /// finish dying.
        /// </summary>
        List<AIUnit> enemies;
        /// <summary>
        /// Player-side units: the fighters, plus any civil plane or bomber. Every entry is cast to
        /// PathUnit wherever it is used.
        /// </summary>
        List<Unit> playerUnits;
        /// <summary>
        /// Plane that is currently being given a path by a touch drag, or null when no drag is in
        /// progress.
        /// </summary>
        PathUnit selectedUnit;
        List<Wave> waves;
        BulletManager bulletMan;
        /// <summary>
        /// lastFire collects milliseconds toward the 200 ms fire tick. newLifePoints is the
        /// multiple of newLifeInterval that the score must pass before the next extra plane is
        /// granted.
        /// </summary>
        int lastFire, newLifePoints = 1, newLifeInterval = 15000;
        /// <summary>
        /// Milliseconds between survival-style enemy spawns. Each spawn lowers it by one, down to a
        /// floor of 1000.
        /// </summary>
        int survivalAddRate = 2000;

        Texture2D pathTex,smoke,EnemyPlane;
        Texture2D PauseBtn;
        Rectangle PauseRect;
        int ScreenWidth, ScreenHeight;
        SpriteFont UIFont;
        Random r;
        /// <summary>
        /// Milliseconds left to show midMsgText in the middle of the screen. Both UpdateLevel and
        /// UpdateIntro count it down.
        /// </summary>
        int midMsgDuration;
        string midMsgText;
        Timer tmrNewWave;
        int points;
        string errorMsg = string.Empty;
        
        int DeviceWidth = 1024;
        int DeviceHeight = 576;
        /// <summary>
        /// Id of the finger that is currently drawing a path, or -1 when no finger is drawing.
        /// </summary>
        int lastTouchID = -1;

        LevelMenu levelMenu;
        MainMenu mainMenu;
        PauseMenu pauseMenu;
        ResultsMenu resultMenu;
        UpgradeDialog upgradeDialog;
        
        public GameState gameState,lastGameState;
        LevelType levelType;
        Level currLevel;
        MouseState lastMouseState;
        Vector2 lastPointAdded = Vector2.Zero;
        Timer tmrSurvivalAddEnemy;
        Timer tmrSurvivalAddFaster;
        public int killedEnemies;
        int killedPlayers;
        /// <summary>
        /// Countdowns, in milliseconds, until the next attempt to add a civil plane or an enemy
        /// bomber.
        /// </summary>
        int AddCivilRate = 25000;
        int AddEnemyBomberRate = 25000;

        Background2 background;
        WaveUI waveUI;
        HelpScreen helpScreen;

        /// <summary>
        /// Scale from the 1024x768 design space to the viewport. Its inverse turns touch positions
        /// back into design coordinates.
        /// </summary>
        Matrix ResolutionScale;
      
        Song MenuMusic;
        SoundEffect BulletSound,BattleStart,ExplosionSound;
        SoundEffectInstance soundEffectInstance;
        SoundEffect Win, Lose, WarningSound;
        ExplosionAnimation GroundExplosion;  
        Texture2D BombingLocationTex;
        /// <summary>
        /// Tint and sine phase used to make the bombing target marker pulse.
        /// </summary>
        Color BombingTexColor;
        float bombingBlink = 0;
        
        bool BombingDone = false;
        /// <summary>
        /// Milliseconds since the ground explosion finished. Victory in a Bombing level is declared
        /// once this passes 500.
        /// </summary>
        int BomberDoneTimer = 0;
        bool CivilDestroyed = false;
        /// <summary>
        /// The one civil plane on screen, or null. The same object is also held in playerUnits.
        /// </summary>
        PathUnit Civil;
        /// <summary>
        /// Set when an autopilot enemy passes below the screen. It ends an EnemyBombers level in
        /// defeat.
        /// </summary>
        bool EnemyBomberEscape = false;
        bool MuteSounds = false;

        public object _adBannerView;
        public bool adLoaded = false;

        /// <summary>
        /// True only on frames where a 200 ms fire tick elapsed. Firing, collisions, warnings and
        /// off-screen removal are checked only on those frames.
        /// </summary>
        bool fireTime = false;

        /// <summary>
        /// Countdown for timed levels, copied from the level when it starts.
        /// </summary>
        TimeSpan TimeLeft;
        /// <summary>
        /// Milliseconds until another warning beep may play. UpdateLevel counts it down and
        /// PlayWarningBeep resets it.
        /// </summary>
        int WarningDuration = 1000;
        /// <summary>
        /// shakeDist is the current camera offset. shakeAmount is the milliseconds of shake left; a
        /// crash sets it to 500.
        /// </summary>
        Vector3 shakeDist;
        float shakeAmount;

        public InterstitialAd intAdView;
        public Activity1 activity;

        
        /// <summary>
        /// Fixes the design resolution at 1024x768 whatever the device is. LoadContent derives the
        /// scale matrix from these values.
        /// </summary>
        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.IsFullScreen = true;
            ScreenWidth = 1024;
            ScreenHeight = 768;
            IsMouseVisible = true;
            r = new Random();
          }

        protected override void Initialize()
        {
            // Both timers are created before base.Initialize, which in XNA calls LoadContent.
            // StartLevel and UpdateSurvival depend on them.
            tmrNewWave = new Timer();
            tmrSurvivalAddFaster = new Timer();
            tmrSurvivalAddFaster.Milliseconds = 5000;

            base.Initialize();
        }

/// <summary>
/// Handler that reruns LoadContent, which rebuilds ResolutionScale from the current viewport. It
/// also recreates the unit lists, menus and sounds, so their state starts over.
/// </summary>
public void deviceReset(object sender, EventArgs e)
{
LoadContent();

}
        protected override void LoadContent()
        {
            try
            {
                Vector2 baseScreenSize = new Vector2(ScreenWidth, ScreenHeight);
                // Example: a 1920x1080 viewport gives scales of 1.875 and 1.40625, so the design
                // point (512,384) is drawn at (960,540).
                float scaleX = (float)GraphicsDevice.Viewport.Width / baseScreenSize.X;
                float scaleY = (float)GraphicsDevice.Viewport.Height / baseScreenSize.Y;
                Vector3 screenScalingFactor = new Vector3(scaleX, scaleY, 1);

                ResolutionScale = Matrix.CreateScale(screenScalingFactor);


                // Create a new SpriteBatch, which can be used to draw textures.
                spriteBatch = new SpriteBatch(GraphicsDevice);
                UIFont = Content.Load<SpriteFont>("UIFont4");

                // The primitive batch is sized to the design space, matching the coordinates that
                // paths are stored in.
                primitiveBatch = new PrimitiveBatch(GraphicsDevice, ScreenWidth, ScreenHeight);
                enemies = new List<AIUnit>();
                playerUnits = new List<Unit>();
                EnemyPlane = Content.Load<Texture2D>("enemy1");
                smoke = Content.Load<Texture2D>("smoke");
                Unit.Debris = Content.Load<Texture2D>("debris");               
                bulletMan = new BulletManager();
                bulletMan.bullet = Content.Load<Texture2D>("bullet");                
                pathTex = Content.Load<Texture2D>("path");
                background = new Background2(Content, Content.Load<Texture2D>("sea"), ScreenWidth, ScreenHeight);
                background.shipTexture = Content.Load<Texture2D>("boat");
                

                Rectangle parentR = new Rectangle(0, 0, ScreenWidth, ScreenHeight);
                levelMenu = new LevelMenu(parentR, Content);
                mainMenu = new MainMenu(parentR, Content);
                // Dialogs are laid out as fractions of the design screen. For 1024x768 the pause
                // panel starts at (256,192) and measures 512x422, because 0.55 of 768 is truncated
                // to 422.
                pauseMenu = new PauseMenu(new Rectangle(ScreenWidth / 2 - (int)(ScreenWidth * 0.25), ScreenHeight / 2 - (int)(ScreenHeight * 0.25), (int)(ScreenWidth * 0.5), (int)(ScreenHeight * 0.55)), Content);
                resultMenu = new ResultsMenu(new Rectangle(ScreenWidth / 2 - (int)(ScreenWidth * 0.3), ScreenHeight / 2 - (int)(ScreenHeight * 0.4), (int)(ScreenWidth * 0.6), (int)(ScreenHeight * 0.8)), Content);
                helpScreen = new HelpScreen(new Rectangle(ScreenWidth / 2 - (int)(ScreenWidth * 0.35), ScreenHeight / 2 - (int)(ScreenHeight * 0.35), (int)(ScreenWidth * 0.7), (int)(ScreenHeight * 0.7)), Content);
                upgradeDialog = new UpgradeDialog(new Rectangle(ScreenWidth / 2 - (int)(ScreenWidth * 0.30), ScreenHeight / 2 - (int)(ScreenHeight * 0.25), (int)(ScreenWidth * 0.6), (int)(ScreenHeight * 0.55)), Content);
                waves = new List<Wave>();

                PauseBtn = Content.Load<Texture2D>("Pause");
                // Pause button area in design units. UpdateLevel opens the pause menu on a press
                // within 70 units of the centre of this rectangle.
                PauseRect = new Rectangle(25, 25, 40, 45);
                waveUI = new WaveUI(Content,ScreenWidth,ScreenHeight);


                // Menu music starts at load and loops. StartLevel stops it, and going back to the
                // main menu from the pause or results screen starts it again unless sounds are
                // muted.
                MenuMusic = Content.Load<Song>("national.mp3");
                if (MenuMusic != null)
                    MediaPlayer.Play(MenuMusic);
                MediaPlayer.IsRepeating = true;
                BulletSound = Content.Load<SoundEffect>("bulletSound2");
                ExplosionSound = Content.Load<SoundEffect>("explosion5");
                BattleStart = Content.Load<SoundEffect>("BattleStart");
                Win = Content.Load<SoundEffect>("Win");
                Lose = Content.Load<SoundEffect>("Loss");
                WarningSound = Content.Load<SoundEffect>("warning");
                BombingLocationTex = Content.Load<Texture2D>("bombingLocation");
            }
            catch (Exception e)
            {
                // A load failure is caught and stored in errorMsg. Any asset after the failing one
                // is not loaded.
                errorMsg = e.StackTrace + e.Message;
            }
        }

        protected override void UnloadContent()
        {
        }

        void AddPoints()
        {
           
        }

        /// <summary>
        /// Spawns one enemy each time the speed-up timer fires, placed just outside a random screen
        /// edge. Survival, Bombing, Civil and EnemyBombers levels all use it.
        /// </summary>
        void UpdateSurvival(GameTime gameTime)
        {
            // The timer is enabled on every call so it keeps running. Each firing shortens the
            // next interval by 1 ms, so a start of 2000 reaches the 1000 floor after 1000 spawns,
            // and a start of 3000 needs 2000 spawns.
            tmrSurvivalAddFaster.Enabled = true;
            tmrSurvivalAddFaster.Update(gameTime.ElapsedGameTime.Milliseconds);
            if (tmrSurvivalAddFaster.Fired)
            {
                if (survivalAddRate > 1000)
                    survivalAddRate--;
                tmrSurvivalAddFaster.Set(survivalAddRate);

           
                Vector2 ePos = Vector2.Zero;
                // Civil levels spawn only on the bottom or top edge, which are cases 0 and 1.
                // Other levels also use the right and left edges. Every position is 50 units
                // outside the screen.
                switch (r.Next(levelType == LevelType.Civil ? 2 : 4 ))
                {
                    case 0:
                        ePos.X = r.Next(ScreenWidth);
                        ePos.Y = ScreenHeight + 50;
                        break;
                    case 1:
                        ePos.X = r.Next(ScreenWidth);
                        ePos.Y = -50;
                        break;
                    case 2: //right
                        ePos.X = ScreenWidth + 50;
                        ePos.Y = r.Next(ScreenHeight);
                        break;
                    case 3: //left
                        ePos.X = -50;
                        ePos.Y = r.Next(ScreenHeight);
                        break;
                }
                // AddEnemy can still drop this spawn if it lands too close to another unit.
                AddEnemy(ePos);
            }
        }

        /// <summary>
        /// Tries to bring in a civil plane when the countdown runs out, allowing only one at a
        /// time. The plane is removed from playerUnits once it is more than 200 units beyond either
        /// side. The next attempt comes 0 to 7999 ms later, whether or not a plane was added. This
        /// method also runs down TimeLeft.
        /// </summary>
        void UpdateCivil(GameTime gameTime)
        {
            AddCivilRate -= gameTime.ElapsedGameTime.Milliseconds;
            if (AddCivilRate < 0)
            {
                if (Civil == null)
                {
                    AddCivilPlane();
                }
                AddCivilRate = r.Next(8000);
            }

            if (Civil != null)
            {
                if (Civil.Pos.X < -200 || Civil.Pos.X > ScreenWidth + 200)
                {
                    playerUnits.Remove(Civil);
                    Civil = null;
                }
            }

            TimeLeft -= gameTime.ElapsedGameTime;
        }

        /// <summary>
        /// Adds an enemy bomber when the countdown runs out, then waits 0 to 14999 ms before the
        /// next one. Any autopilot enemy more than 100 units below the bottom edge sets
        /// EnemyBomberEscape. This method also runs down TimeLeft.
        /// </summary>
        void UpdateEnemyBombers(GameTime gameTime)
        {
            AddEnemyBomberRate -= gameTime.ElapsedGameTime.Milliseconds;
            if (AddEnemyBomberRate < 0)
            {
                AddEnemyBomber();
                AddEnemyBomberRate = r.Next(15000);
            }

            foreach(AIUnit e in enemies)
            {
                if (e.AutoPilot && e.Pos.Y > ScreenHeight + 100)
                    EnemyBomberEscape = true;
            }

            TimeLeft -= gameTime.ElapsedGameTime;
        }

        void UpdateBombing(GameTime gameTime)
        {            
            // The phase grows by 0.01 radian per millisecond, so the tint swings between 0.8 and
            // 1.0 about every 628 ms. At 16 ms frames that is 0.16 radian per frame.
            bombingBlink += gameTime.ElapsedGameTime.Milliseconds / 100f;
            float diff = (float)Math.Sin(bombingBlink) * 0.1f;
            BombingTexColor = new Color(diff + 0.9f, diff + 0.9f, diff + 0.9f);

            // The target follows the bomber horizontally, so the distance test below depends only
            // on their vertical separation.
            background.BombingLocation.X = currLevel.GetBomber().Pos.X;

            // Because the X values are equal, the explosion starts once the bomber is more than 50
            // units above the target on screen. The null test makes this happen once per level,
            // since only StartLevel clears GroundExplosion.
            if ((currLevel.GetBomber().Pos - background.BombingLocation).Length() > 50 && currLevel.GetBomber().Pos.Y < background.BombingLocation.Y && GroundExplosion == null)
            {
                if (!MuteSounds)
                    ExplosionSound.Play();
                GroundExplosion = new ExplosionAnimation(Content);
                GroundExplosion.Setup(Vector2.Zero, 70, 70);
                GroundExplosion.SetPos(background.BombingLocation);
            }

            if (GroundExplosion != null)
            {
                // When Update returns false, the explosion and the marker are moved off-screen.
                // BomberDoneTimer then counts toward the 500 ms victory check in
                // CheckVictoryConditions.
                if (!GroundExplosion.Update(gameTime))
                {
                    GroundExplosion.SetPos(new Vector2(-500, 0));
                    background.BombingLocation.Y = 20000;
                    BomberDoneTimer += gameTime.ElapsedGameTime.Milliseconds;
                }
                else
                    GroundExplosion.SetPos(background.BombingLocation);
            }




        }

        /// <summary>
        /// Releases the next wave only when every enemy of the current one is gone. A 3000 ms timer
        /// is started, and once it reports Fired, the first queued wave's list becomes enemies and
        /// is taken out of waves.
        /// </summary>
        void UpdateWaves()
        {
            if (enemies.Count < 1)
            {
                if (!tmrNewWave.Enabled)
                    tmrNewWave.Set(3000);

                if ((waves.Count > 0) && (tmrNewWave.Fired))
                {
                    enemies = waves[0].enemies;
                    // currWave starts at -1, so the first wave makes it 0 and shows no banner.
                    // Each later wave shows the approaching message for 2500 ms and clears the
                    // level's sub-info line.
                    waveUI.currWave++;
                    waves.RemoveAt(0);
                    if (waveUI.currWave > 0)
                    {
                        midMsgText = "New Wave Approaching!";
                        midMsgDuration = 2500;
                        currLevel.LevelSubInfo = string.Empty;
                    }
                    // Disabling the timer lets the next frame with an empty field start a fresh
                    // 3000 ms delay.
                    tmrNewWave.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Checks the end condition for the current level type on each frame. When the level ends,
        /// it fills resultMenu, grades the run with currLevel.CheckConditions and switches to
        /// ShowResults, which stops UpdateLevel from running again. It returns false on every path,
        /// so only these side effects matter to the caller.
        /// </summary>
        private bool CheckVictoryConditions()
        {
            LevelStatus prevLevelStatus = currLevel.levelStatus; //saves previous level state, a better new level status is saved
                                                                 //otherwise the previous level status is restored

            if (currLevel.levelType == LevelType.Bombing)
            {

                if (currLevel.GetBomber().IsDead())
                {
                    resultMenu.Victory = false;
                    resultMenu.EnemiesKilled = killedEnemies;
                    resultMenu.showWaves = false;
                    resultMenu.sMsg = "Bomber lost";
                    resultMenu.LevelCompleted = false;
                    resultMenu.LvlStat = LevelStatus.Uncompleted;
                    // The bomber is one of the player units, so its own loss is taken out of the
                    // fighter count.
                    resultMenu.FightersLost = killedPlayers - 1;
                    resultMenu.Score = points;
                    gameState = GameState.ShowResults;
                }
                else if (BomberDoneTimer > 500)
                {
                    resultMenu.Victory = true;
                    resultMenu.showWaves = false;
                    resultMenu.sMsg = string.Empty;
                    resultMenu.EnemiesKilled = killedEnemies;
                    resultMenu.FightersLost = killedPlayers;
                    currLevel.Completed = true;
                    resultMenu.Score = points;
                    // CheckConditions returns the grade and writes the next goal into
                    // resultMenu.NextCondition through ref.
                    resultMenu.LvlStat = currLevel.CheckConditions(killedEnemies, playerUnits.Count, points, ref resultMenu.NextCondition);
                    currLevel.levelStatus = resultMenu.LvlStat;
                    resultMenu.LevelCompleted = currLevel.Completed;
                    gameState = GameState.ShowResults;
                }
            }
            else if (currLevel.levelType == LevelType.Survival)
            {
                if (playerUnits.Count < 1)
                {
                    // A Survival level always ends with every plane lost. Victory depends only on
                    // reaching SurvivalGoal kills, while Completed needs a Bronze, Silver or Gold
                    // grade.
                    resultMenu.Victory = killedEnemies >= currLevel.SurvivalGoal;
                    resultMenu.showWaves = false;
                    resultMenu.EnemiesKilled = killedEnemies;
                    resultMenu.FightersLost = killedPlayers;
                    resultMenu.Score = points;
                    resultMenu.LvlStat = currLevel.CheckConditions(killedEnemies, playerUnits.Count, points, ref resultMenu.NextCondition);
                    currLevel.levelStatus = resultMenu.LvlStat;

                    if (currLevel.levelStatus == LevelStatus.Bronze || currLevel.levelStatus == LevelStatus.Silver || currLevel.levelStatus == LevelStatus.Gold)
                        currLevel.Completed = true;

                    resultMenu.LevelCompleted = currLevel.Completed;

                    gameState = GameState.ShowResults;
                }
            }
            else if (currLevel.levelType == LevelType.Waves)
            {
                // The level ends when all waves are spent and the field is clear, or when no
                // player units remain. Only the first case counts as a win.
                if (((waves.Count < 1) && (enemies.Count < 1)) || (playerUnits.Count < 1))
                {
                    resultMenu.Victory = (playerUnits.Count > 0);
                    resultMenu.showWaves = true;
                    resultMenu.EnemiesKilled = killedEnemies;
                    resultMenu.WavesTotal = waveUI.numOfWaves;
                    resultMenu.FightersLost = killedPlayers;
                    resultMenu.Score = points;
                    resultMenu.LvlStat = LevelStatus.Uncompleted;
                    if (playerUnits.Count > 0)
                    {
                        // Example with 3 waves: currWave runs -1, 0, 1, 2 as the waves are
                        // released, and a win adds one, so WavesDefeated reads 3. A loss during
                        // the third wave leaves it at 2, the number of waves cleared.
                        waveUI.currWave++;
                        currLevel.Completed = true;
                        resultMenu.LvlStat = currLevel.CheckConditions(killedEnemies, playerUnits.Count, points, ref resultMenu.NextCondition);
                        currLevel.levelStatus = resultMenu.LvlStat;
                    }
                    resultMenu.WavesDefeated = waveUI.currWave;
                    resultMenu.LevelCompleted = currLevel.Completed;
                    gameState = GameState.ShowResults;
                    
                }
            }
            else if (currLevel.levelType == LevelType.Civil)
            {
                // GetNumFightersLeft ignores the civil plane and the bomber, so the level ends as
                // soon as only those remain.
                if (GetNumFightersLeft() < 1 || CivilDestroyed || TimeLeft.TotalSeconds < 1)
                {
                    resultMenu.showWaves = false;
                    resultMenu.EnemiesKilled = killedEnemies;
                    resultMenu.FightersLost = killedPlayers;
                    resultMenu.Score = points;
                    resultMenu.Victory = false;
                    resultMenu.sMsg = string.Empty;
                    resultMenu.LvlStat = LevelStatus.Uncompleted;
                    currLevel.levelStatus = LevelStatus.Uncompleted;
                    if (CivilDestroyed)
                    {
                        resultMenu.sMsg = "Civil plane destroyed";
                        resultMenu.Victory = false;
                    }
                    else if (TimeLeft.TotalSeconds > 1)
                    {
                        // Reaching this branch with time still on the clock means the fighters ran
                        // out, which is a loss. Only a run that outlasts the clock is graded.
                        resultMenu.Victory = false;
                    }
                    else
                    {
                        resultMenu.LvlStat = currLevel.CheckConditions(killedEnemies, playerUnits.Count, points, ref resultMenu.NextCondition);
                        currLevel.levelStatus = resultMenu.LvlStat;

                        if (currLevel.levelStatus == LevelStatus.Bronze || currLevel.levelStatus == LevelStatus.Silver || currLevel.levelStatus == LevelStatus.Gold)
                            currLevel.Completed = true;

                        resultMenu.Victory = currLevel.Completed;
                    }

                    resultMenu.LevelCompleted = currLevel.Completed;

                    gameState = GameState.ShowResults;
                }
            }
            else if (currLevel.levelType == LevelType.EnemyBombers)
            {
                // The level ends on losing every plane, on a bomber escaping, or on time running
                // out. A win needs planes left and no escape.
                if (playerUnits.Count < 1 || EnemyBomberEscape || TimeLeft.TotalSeconds < 1)
                {
                    resultMenu.Victory = (playerUnits.Count > 0);
                    resultMenu.showWaves = false;
                    resultMenu.EnemiesKilled = killedEnemies;
                    resultMenu.FightersLost = killedPlayers;
                    resultMenu.Score = points;
                    resultMenu.sMsg = string.Empty;
                    if (EnemyBomberEscape)
                    {
                        resultMenu.sMsg = "Enemy Bomber got away";
                        resultMenu.Victory = false;
                    }

                    currLevel.Completed = false;
                    resultMenu.LvlStat = LevelStatus.Uncompleted;
                    if (playerUnits.Count > 0 && !EnemyBomberEscape)
                    {
                        waveUI.currWave++;
                        currLevel.Completed = true;
                        resultMenu.LvlStat = currLevel.CheckConditions(killedEnemies, playerUnits.Count, points, ref resultMenu.NextCondition);
                        currLevel.levelStatus = resultMenu.LvlStat;
                        if (currLevel.levelStatus == LevelStatus.Bronze || currLevel.levelStatus == LevelStatus.Silver || currLevel.levelStatus == LevelStatus.Gold)
                            currLevel.Completed = true;
                    }

                    resultMenu.LevelCompleted = currLevel.Completed;
                    gameState = GameState.ShowResults;

                }
            }
            // Runs once, on the frame the level ends. The comparison with prevLevelStatus treats
            // higher LevelStatus values as better, so progress is saved only when the grade
            // improves.
            if (gameState == GameState.ShowResults)
            {
                // For the level loaded from this file, the results screen is told that the level
                // is not completed, whatever the outcome was.
                if (currLevel.LevelFile == "Content/newLevel30.xml")
                {
                    resultMenu.LevelCompleted = false;
                }
                if (!MuteSounds)
                {
                    if (resultMenu.Victory)
                        Win.Play();
                    else
                        Lose.Play();
                }
                //restores
                if(currLevel.levelStatus > prevLevelStatus)
                    currLevel.SaveLevelProgress();
                else
                    currLevel.levelStatus = prevLevelStatus;

            }

            return false;
        }

        /// <summary>
        /// Counts the player units that are neither civil nor the level's bomber. The foreach casts
        /// every entry to PathUnit.
        /// </summary>
        private int GetNumFightersLeft()
        {
            int total = 0;
            foreach (PathUnit u in playerUnits)
            {
                if (!u.Civil && u != currLevel.GetBomber())
                    total++;
            }
            return total;
        }

        /// <summary>
        /// Per-frame state machine. Each menu returns false from Update when it closes, and its
        /// flags choose the next state; Playing and Intro run level logic instead. lastMouseState
        /// and lastGameState are stored after the switch, so the menus compare this frame's mouse
        /// with the previous frame's.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            MouseState mouseState = Mouse.GetState();
            TouchCollection touchColl = TouchPanel.GetState();

            switch (gameState)
            {

                case GameState.Loading:
                    break;
                case GameState.MainMenu:
                    if (!mainMenu.Update(gameTime, mouseState, lastMouseState, touchColl, ResolutionScale))
                    {

                        if (mainMenu.ShowHelp)
                        {
                            helpScreen.pageCounter = 0;
                            gameState = GameState.HelpScreenMenu;
                        }
                        else if (mainMenu.ShowUpgrade)
                            gameState = GameState.ShowUpgradeDialog;
                        else
                        {
                            // UpdateHalt is set to 500 on every transition into or out of the
                            // level menu.
                            levelMenu.UpdateHalt = 500;
                            gameState = GameState.LevelMenu;
                        }
                    }
                    // Music is paused or resumed only when the main menu's mute flag changes. The
                    // flag is then copied into MuteSounds.
                    if (!MuteSounds && mainMenu.MuteSounds)
                        MediaPlayer.Pause();
                    if (MuteSounds && !mainMenu.MuteSounds)
                        MediaPlayer.Resume();
                    MuteSounds = mainMenu.MuteSounds;
                    break;
                case GameState.LevelMenu:
                    if (!levelMenu.Update(gameTime, mouseState, lastMouseState, touchColl, ResolutionScale))
                    {
                        if (levelMenu.returnToMenu)
                        {
                            levelMenu.UpdateHalt = 500;
                            mainMenu.ResetPlanes();
                            gameState = GameState.MainMenu;
                        }else if (levelMenu.showUpgradeInfo)
                        {
                            levelMenu.UpdateHalt = 500;
                            gameState = GameState.ShowUpgradeDialog;
                        }
                        else
                        {
                            // A loaded interstitial ad is shown with a one-in-four chance, since
                            // rand.Next(4) returns 0 to 3.
                            var rand = new System.Random();
                            if (intAdView.IsLoaded && rand.Next(4) == 0)
                                    intAdView.Show();
                            levelMenu.UpdateHalt = 500;
                            // currLevel and levelMenu.SelectedLevel are set to the same level here
                            // and again when advancing. That is why a restart through
                            // SelectedLevel replays the current level.
                            currLevel = levelMenu.SelectedLevel;
                            StartLevel(levelMenu.SelectedLevel);
                        }
                    }
                    break;
                case GameState.Playing:
                    UpdateLevel(gameTime, mouseState, touchColl);
                    break;
                case GameState.Intro:
                    UpdateIntro(gameTime, mouseState, touchColl);
                    break;
                case GameState.Pause:
                    if (!pauseMenu.Update(gameTime, mouseState, lastMouseState, touchColl, ResolutionScale))
                    {
                        if (pauseMenu.ShowHelp)
                        {
                            helpScreen.pageCounter = 0;
                            gameState = GameState.HelpScreenLevel;
                        }
                       else if (pauseMenu.Restart)
                        {
                            // StartLevel sets gameState to Playing itself, so no assignment is
                            // needed here.
                            StartLevel(levelMenu.SelectedLevel);
                        }
                        else if (pauseMenu.GotoMenu)
                        {
                            if (MenuMusic != null && !mainMenu.MuteSounds)
                                MediaPlayer.Play(MenuMusic);
                            mainMenu.ResetPlanes();

                            gameState = GameState.MainMenu;

                        }
                        else
                            gameState = GameState.Playing;
                    }
                    // The pause menu's mute setting is copied back on every frame it is open.
                    // Music is not paused or resumed here.
                    MuteSounds = pauseMenu.MuteSounds;
                    break;
                case GameState.ShowResults:
                    if (!resultMenu.Update(gameTime, mouseState, lastMouseState, touchColl, ResolutionScale))
                    {
                        if (resultMenu.Restart)
                        {
                            StartLevel(levelMenu.SelectedLevel);
                        }
                        else if (resultMenu.GotoMenu)
                        {
                            if (MenuMusic != null && !mainMenu.MuteSounds)
                                MediaPlayer.Play(MenuMusic);
                            mainMenu.ResetPlanes();
                            gameState = GameState.MainMenu;
                        }
                        else
                        {
                            // GetNextLevel returns null after the last level: the current level
                            // is then kept, and the game stays on the results screen.
                            Level nextLevel = levelMenu.GetNextLevel(currLevel);
                            if (nextLevel != null)
                            {
                                currLevel = nextLevel;
                                levelMenu.SelectedLevel = currLevel;
                                StartLevel(currLevel);
                                gameState = GameState.Playing;
                            }
                        }
                    }
                    break;
                case GameState.HelpScreenLevel:
                    if (!helpScreen.Update(gameTime, mouseState, lastMouseState, touchColl, ResolutionScale))
                    {
                        gameState = GameState.Pause;
                    }
                    break;
                case GameState.HelpScreenMenu:
                    if (!helpScreen.Update(gameTime, mouseState, lastMouseState, touchColl, ResolutionScale))
                    {
                        mainMenu.ResetPlanes();
                        gameState = GameState.MainMenu;
                    }
                    break;
                case GameState.ShowUpgradeDialog:
                    if (!upgradeDialog.Update(gameTime, mouseState, lastMouseState, touchColl, ResolutionScale,activity))
                    {
                        gameState = GameState.LevelMenu;
                    }
                    break;
            }

            lastMouseState = Mouse.GetState();
            lastGameState = gameState;

           
            base.Update(gameTime);
        }

       

        /// <summary>
        /// Resets every per-level counter, timer and flag, loads the level and takes over its wave,
        /// player and ground-object lists. The parameter hides the currLevel field, so callers must
        /// set the field themselves. levelType is read from levelMenu.SelectedLevel, which callers
        /// keep equal to the level passed in.
        /// </summary>
        void StartLevel(Level currLevel)
        {
            // Stops the menu music. It restarts only when the player goes back to the main menu.
            MediaPlayer.Stop();
            if(waves != null)
                waves.Clear();
            bulletMan.Clear();
            killedEnemies = 0;
            killedPlayers = 0;
            points = 0;
            CivilDestroyed = false;
            EnemyBomberEscape = false;
            BomberDoneTimer = 0;
            GroundExplosion = null;
            survivalAddRate = 2000;
            // TimeSpan is a value type, so counting TimeLeft down leaves the level's own value
            // untouched.
            TimeLeft = currLevel.TimeLeft;
            newLifePoints = 1;
            AddCivilRate = 8000;            
            AddEnemyBomberRate = 25000;
            tmrSurvivalAddFaster.Set(5000);
            tmrNewWave.Enabled = false;
            Civil = null;
            // A negative shakeAmount keeps the camera still until the first crash sets it to 500.
            shakeAmount = -1;
            resultMenu.NextCondition = null;
            resultMenu.ResetBlink();
            
            currLevel.LoadLevel(Content,ScreenWidth,ScreenHeight);
            if(enemies != null)
                enemies.Clear();
            // waves is the level's own list, and UpdateWaves removes entries from it as each wave
            // is released.
            waves = currLevel.Waves;

            waveUI.numOfWaves = waves.Count;
            waveUI.currWave = -1;
            levelType =  levelMenu.SelectedLevel.levelType;

            // Survival and Civil levels first spawn every 2000 ms. Bombing and EnemyBombers
            // levels, which also use UpdateSurvival, start at 3000 ms.
            if (levelType == LevelType.Survival || levelType == LevelType.Civil)
                survivalAddRate = 2000;
            else
                survivalAddRate = 3000;

            gameState = GameState.Playing;

            background.Scrolling = currLevel.ScrollingMap;
            background.objects = currLevel.GroundObjects;

            midMsgText = currLevel.LevelInfo;
            midMsgDuration = 4000;
            background.BombingLocation = currLevel.BombingLocation;
            newLifeInterval = currLevel.newLifeInterval;
            //Gets player
            playerUnits.Clear();
            // The level's Players list becomes playerUnits, and each plane is turned to face its
            // starting velocity.
            playerUnits = currLevel.Players;
            for (int i = 0; i < playerUnits.Count; i++)
            {
                (playerUnits[i] as PathUnit).RotatePlane(playerUnits[i].Velocity);
            }

            if (!MuteSounds)
                BattleStart.Play();
        }

        /// <summary>
        /// Keeps the wave timer running and counts down the intro message, then switches to Playing
        /// once midMsgDuration is used up.
        /// </summary>
        void UpdateIntro(GameTime gameTime, MouseState mouseState, TouchCollection touchColl)
        {
            tmrNewWave.Update(gameTime.ElapsedGameTime.Milliseconds);
            if (midMsgDuration > 0)
                midMsgDuration -= gameTime.ElapsedGameTime.Milliseconds;
            else
                gameState = GameState.Playing;
        }

        /// <summary>
        /// Builds a half-speed bomber that starts 120 units above the top edge and flies straight
        /// down, since UnitY points down the screen. AutoPilot stops it from firing in UpdateLevel
        /// and is the flag UpdateEnemyBombers watches for an escape. X runs from 50 to
        /// ScreenWidth-51, which is 50 to 973 for a 1024 width.
        /// </summary>
        void AddEnemyBomber()
        {
            AIUnit newEnemy = new AIUnit(Content);

            newEnemy.Texture = Content.Load<Texture2D>("enemyBomber1");
            newEnemy.Smoke = Content.Load<Texture2D>("smoke");
            newEnemy.Velocity = Vector2.UnitY;
            newEnemy.Speed *= 0.5f;
            newEnemy.SquareSize = 90;
            newEnemy.Velocity *= (float)newEnemy.Speed;
            newEnemy.Pos.X = r.Next(ScreenWidth - 100) + 50;
            newEnemy.Pos.Y = -120;
            newEnemy.AutoPilot = true;
            newEnemy.RotatePlane(newEnemy.Velocity);
            // The bomber is dropped if any unit lies within 150 units. The countdown has already
            // been reset, so no retry follows right away.
            if (DistToClosestUnit(newEnemy) > 150)
                enemies.Add(newEnemy);
        }

        /// <summary>
        /// Creates a fighter at addPos and gives SetFirstPos a random point within fixed bounds as
        /// its first destination. It is added only if every other unit is more than 250 units away;
        /// otherwise the spawn is skipped and the next timer firing tries again.
        /// </summary>
        void AddEnemy(Vector2 addPos)
        {            
            Vector2 endPos = new Vector2(r.Next(1136), r.Next(640));
            AIUnit newEnemy = new AIUnit(Content);

            newEnemy.Texture = EnemyPlane;
            newEnemy.Smoke = smoke;
            newEnemy.Pos = addPos;
           
            newEnemy.SetFirstPos(endPos);

            if (DistToClosestUnit(newEnemy) > 250)
                enemies.Add(newEnemy);
        }

        /// <summary>
        /// Raises newLifePoints, so with a 15000 interval the first bonus plane comes when the
        /// score passes 15000 and the next when it passes 30000. The plane appears at bottom centre
        /// heading up, with Blink set to 4000, which skips it in friendly collision checks while it
        /// blinks.
        /// </summary>
        void AddExtraPlayer()
        {
            newLifePoints++;
            PathUnit player = new PathUnit(Content);
            player.Health = 5;
            player.Texture = Content.Load<Texture2D>("player_3");
            player.Smoke = Content.Load<Texture2D>("smoke");
            player.Velocity = Vector2.Negate(Vector2.UnitY);
            player.Velocity *= (float)player.Speed;
            player.Pos.X = ScreenWidth / 2;
            player.Pos.Y = ScreenHeight - 100;
            player.Blink = 4000;
            playerUnits.Add(player);
        }

        /// <summary>
        /// Returns the smallest distance from unit to any player or enemy. When both lists are
        /// empty it returns float.MaxValue, so a spawn on an empty field always passes the spacing
        /// tests.
        /// </summary>
        float DistToClosestUnit(Unit unit)
        {
            float closestDist = float.MaxValue;

            foreach (PathUnit p in playerUnits)
            {
                float dist = (p.Pos - unit.Pos).Length();
                if (dist < closestDist)
                    closestDist = dist;
            }

            foreach (Unit p in enemies)
            {
                float dist = (p.Pos - unit.Pos).Length();
                if (dist < closestDist)
                    closestDist = dist;
            }

            return closestDist;
        }

        /// <summary>
        /// Starts 150 units beyond the left or right edge at a random height and flies toward a
        /// point 150 units beyond the opposite edge, with Y from 100 to ScreenHeight-101. Velocity
        /// is normalised before scaling, so Speed alone sets the pace.
        /// </summary>
        void AddCivilPlane()
        {
            PathUnit player = new PathUnit(Content);
            player.Health = 5;
            player.Texture = Content.Load<Texture2D>("civil_1");
            player.Smoke = Content.Load<Texture2D>("smoke");
            player.SquareSize = 70;
            player.AutoPilot = true;
            player.StopLocation = new Vector2(-1000, -1000);
            // Civil leaves this plane out of the fighter count and makes its destruction end a
            // Civil level in defeat.
            player.Civil = true;
            Vector2 from = Vector2.Zero;
            switch (r.Next(2))
            {
                case 0:
                    from.X = -150;
                    from.Y = r.Next(ScreenHeight);
                    break;

                case 1:
                    from.X = ScreenWidth + 150;
                    from.Y = r.Next(ScreenHeight);
                    break;
            }
            player.Pos = from;
            player.Velocity = new Vector2(from.X < 0 ? ScreenWidth + 150 : -150, r.Next(ScreenHeight - 200) + 100) - from;
            player.Velocity.Normalize();
            player.Velocity *= (float)player.Speed;
            player.RotatePlane(player.Velocity);

            // If any unit lies within 150 units, the plane is discarded and Civil stays null, so
            // UpdateCivil tries again after its next countdown.
            if (DistToClosestUnit(player) > 150)
            {
                playerUnits.Add(player);
                Civil = player;
            }
        }

        /// <summary>
        /// Runs one frame of play: extra-life check, timers, touch path drawing and the pause
        /// button, the enemy and player loops, bullets, the background, the spawner for the level
        /// type, the end-of-level check, the beep cooldown and the screen shake.
        /// </summary>
        void UpdateLevel(GameTime gameTime, MouseState mouseState, TouchCollection touchColl)
        {
            // The greater-than-zero test stops a zero interval from granting a plane on every
            // frame.
            if (newLifePoints * newLifeInterval < points && newLifePoints * newLifeInterval > 0)
                AddExtraPlayer();
            tmrNewWave.Update(gameTime.ElapsedGameTime.Milliseconds);
            if (midMsgDuration > 0)
                midMsgDuration -= gameTime.ElapsedGameTime.Milliseconds;
            fireTime = false;
            // Example at 16 ms frames: lastFire reaches 208 on the 13th frame, a fire tick
            // happens, and the extra 8 ms carry into the next period.
            lastFire += gameTime.ElapsedGameTime.Milliseconds;
            if (lastFire > 200)
            {
                fireTime = true;
                lastFire -= 200;
            }
            {

                bool dragging = false;
                foreach (TouchLocation tl in touchColl)
                {
                    if (tl.State == TouchLocationState.Moved && !dragging)
                    {
                        // Touch positions arrive in viewport pixels; inverting ResolutionScale
                        // brings them into design units.
                        Vector2 ClickPos = Vector2.Transform(new Vector2(tl.Position.X, tl.Position.Y), Matrix.Invert(ResolutionScale));

                        // Grabs the nearest player unit that is not dying, if it lies within 65
                        // units. Its old path is cleared and the offset between finger and plane
                        // is recorded.
                        if (selectedUnit == null)
                        {
                            float closestDist = float.MaxValue;
                            int closestPlayer = -1;
                            for (int i = 0; i < playerUnits.Count; i++)
                            {
                                float dist = (ClickPos - playerUnits[i].Pos).Length();                                
                                if (dist < closestDist && !playerUnits[i].IsDying())
                                {
                                    closestPlayer = i;
                                    closestDist = dist;
                                }
                            }

                            if (closestDist < 65)
                            {
                                selectedUnit = playerUnits[closestPlayer] as PathUnit;
                                selectedUnit.ClearPath();
                                selectedUnit.ClickOffset = ClickPos - selectedUnit.Pos;
                                lastPointAdded = selectedUnit.Pos;
                            }
                        }
                        if (selectedUnit != null)
                        {
                            Vector2 newDist = ClickPos - selectedUnit.ClickOffset - lastPointAdded;
                            // A path point is added only after the finger, less its grab offset,
                            // has moved more than 15 units from the last point. This keeps paths
                            // from filling with tiny segments.
                            if (newDist.Length() > 15)
                            {
                                // Only the finger that started the path may extend it, and the
                                // dragging flag limits each frame to one new point.
                                if (lastTouchID == tl.Id || lastTouchID == -1)
                                {
                                    lastTouchID = tl.Id;
                                    lastPointAdded = selectedUnit.AddPointToPath(ClickPos);
                                    dragging = true;
                                }
                            }
                        }
                    }
                    // A release by any finger ends the drag.
                    if (tl.State == TouchLocationState.Released)
                    {
                        selectedUnit = null;
                        lastPointAdded = Vector2.Zero;
                        lastTouchID = -1;
                    }
                    if (tl.State == TouchLocationState.Pressed)
                    {
                        Vector2 MenuPos = Vector2.Transform(new Vector2(tl.Position.X, tl.Position.Y), Matrix.Invert(ResolutionScale));
                        // Distance is measured to the button centre, which is (45,47) for this
                        // rectangle, so presses up to 70 units away still count.
                        if ((new Vector2(PauseRect.Center.X, PauseRect.Center.Y) - MenuPos).Length() < 70)
                        {
                            pauseMenu.MuteSounds = MuteSounds;
                            if (MuteSounds)
                                pauseMenu.MuteBtn.Image = pauseMenu.UnMute;
                            else
                                pauseMenu.MuteBtn.Image = pauseMenu.Mute;
                            gameState = GameState.Pause;
                        }
                    }
                }


                // The loop is index-based because enemies are removed during it. Each removal is
                // followed by i--, so the next enemy is not skipped.
                for (int i = 0; i < enemies.Count; i++)
                {
                    AIUnit enemy = enemies[i];

                    //fire bullet on player
                    if (fireTime)
                    {
                        Vector2 ePos = enemy.Pos;
                        for (int p = 0; p < playerUnits.Count; p++)
                        {
                            if (playerUnits[p].IsDying())
                                continue;
                            Vector2 pPos = playerUnits[p].Pos;
                            Vector2 distVector = pPos - ePos;
                            if (distVector.Length() < 150)
                            {
                                // An enemy shoots at a player within 150 units only after its
                                // burst delay has gone below zero.
                                if (enemy.BurstFireDelay < 0)
                                {
                                    distVector.Normalize();
                                    double rad = (float)(Math.Acos(Vector2.Dot(distVector, enemy.GetDir())));
                                    // The player must be within 0.2 radian, about 11 degrees, of
                                    // the enemy's heading. The enemy must not be on autopilot and
                                    // must be more than 50 units inside every screen edge.
                                    if (Math.Abs(rad) < .2 && !enemy.AutoPilot && enemy.Pos.X > 50 && enemy.Pos.Y > 50 && enemy.Pos.X < ScreenWidth - 50 && enemy.Pos.Y < ScreenHeight - 50)
                                    {
                                        bulletMan.AddBullet(enemy, true, Vector2.Zero);
                                        if (!MuteSounds)
                                            BulletSound.Play();
                                        enemy.BurstFireCounter++;
                                        // After two shots the counter resets and a 1000 ms burst
                                        // delay starts.
                                        if (enemy.BurstFireCounter > 1)
                                        {
                                            enemy.BurstFireCounter = 0;
                                            enemy.BurstFireDelay = 1000;
                                        }
                                    }
                                }
                            }

                            //check player collide
                            distVector = pPos - ePos;
                            // Contact within 20 units destroys both planes and starts a 500 ms
                            // shake. Losing the civil plane this way ends a Civil level.
                            if (distVector.Length() < 20 && !enemy.IsDying() && !playerUnits[p].IsDying())
                            {
                                enemy.Die(DeathAnimation.Explode, ExplosionSound, MuteSounds, ref killedEnemies);
                                playerUnits[p].Die(DeathAnimation.Explode, ExplosionSound, MuteSounds, ref killedPlayers);
                                if ((playerUnits[p] as PathUnit).Civil)
                                    CivilDestroyed = true;
                                shakeAmount = 500;

                            }
                            else if (CheckCollisionWarning(enemy, playerUnits[p]))
                            {
                                // On a predicted collision the player starts blinking for 1000 ms
                                // unless it is already blinking, gets the warning flag, and the
                                // rate-limited beep plays.
                                if (playerUnits[p].Blink < 0)
                                    playerUnits[p].Blink = 1000;
                                (playerUnits[p] as PathUnit).WarningBlink = true;
                                PlayWarningBeep();
                            }
                        }

                        //check enemy collide
                        for (int e = 0; e < enemies.Count; e++)
                        {
                            // Two live enemies within 20 units of each other both die; no points
                            // are given for this.
                            if (enemies[e] == enemy)
                                continue;
                            if (enemies[e].IsDying())
                                continue;
                            Vector2 pPos = enemies[e].Pos;
                            Vector2 distVector = pPos - ePos;
                            if (distVector.Length() < 20 && !enemy.IsDying() && !enemies[e].IsDying())
                            {
                                enemy.Die(DeathAnimation.Explode, ExplosionSound, MuteSounds, ref killedEnemies);
                                enemies[e].Die(DeathAnimation.Explode, ExplosionSound, MuteSounds, ref killedEnemies);
                            }
                        }
                         
                        if (enemy != null)
                        {
                            // Enemies more than 500 units outside the screen are removed and score
                            // 250, unless Entering is still 1 or more.
                            if (enemy.Pos.X < -500 || enemy.Pos.Y < -500 || enemy.Pos.X > ScreenWidth + 500 || enemy.Pos.Y > ScreenHeight + 500)
                            {
                                if (enemy.Entering < 1)
                                {
                                    enemies.Remove(enemy);
                                    i--;
                                    enemy = null;
                                    points += 250;
                                }
                            }
                        }
                    }

                    if (enemy != null)
                    {
                        // Every enemy updates on every frame, fire tick or not, and receives both
                        // unit lists and the level type.
                        enemy.Update(gameTime, bulletMan, enemies,playerUnits,levelType);
                        // Health below zero starts the death once and scores 250. The enemy is
                        // removed only once IsDead is true, so its explosion plays out first.
                        if (enemy.Health < 0 && !enemy.IsDying())
                        {
                            enemy.Die(DeathAnimation.Explode, ExplosionSound, MuteSounds, ref killedEnemies);

                            points += 250;
                        }
                        else if (enemy.IsDead())
                        {
                            enemies.Remove(enemy);
                            i--;
                        }
                    }
                }

                
                    // Same pattern for the player side: on fire ticks it aims, fires, checks
                    // friendly collisions and wraps positions, then on every frame it updates each
                    // unit and removes dead ones, with p-- after each removal.
                    for (int p = 0; p < playerUnits.Count; p++)
                    {
                        PathUnit player = playerUnits[p] as PathUnit;

                        if (fireTime)
                        {
                            Vector2 pPos = player.Pos;
                            for (int e = 0; e < enemies.Count; e++)
                            {
                                if (enemies[e].IsDying())
                                    continue;
                                Vector2 ePos = enemies[e].Pos;
                                Vector2 distVector = ePos - pPos;
                                Vector2 trueDist = distVector;
                                // Beyond 70 units the aim point is led to the enemy's position
                                // plus 2000 times its velocity. The unled distance is kept for the
                                // close-range test.
                                if (distVector.Length() > 70)//leads target to fire
                                    distVector = ePos + enemies[e].Velocity * 2000 - pPos;
                                if (distVector.Length() < 200)
                                {
                                    distVector.Normalize();
                                    double rad = (float)(Math.Acos(Vector2.Dot(distVector, player.GetDir())));

                                    // A shot is fired when the aim direction is within 0.3 radian
                                    // of the heading, or within 0.5 radian when the enemy is
                                    // closer than 90 units. Autopilot units never fire.
                                    if (Math.Abs(rad) < .3 || (Math.Abs(rad) < .5 && trueDist.Length() < 90))
                                    {
                                        if (!player.AutoPilot)
                                        {
                                            bulletMan.AddBullet(player, false, distVector);
                                            if (!MuteSounds)
                                                BulletSound.Play();
                                            player.BurstFireCounter++;
                                            // After ten shots the counter resets and a 500 ms
                                            // burst delay is set.
                                            if (player.BurstFireCounter > 9)
                                            {
                                                player.BurstFireCounter = 0;
                                                player.BurstFireDelay = 500;
                                            }
                                        }
                                    }
                                }
                            }

                            //check player collide
                            for (int ep = 0; ep < playerUnits.Count; ep++)
                            {
                                // A pair with a blinking plane in it is skipped, so a unit that has
                                // just spawned or been warned cannot collide with its own side.
                                if (playerUnits[ep] == player || playerUnits[ep].IsDying() || playerUnits[ep].Blink > 0 || player.Blink > 0)
                                    continue;
                                Vector2 ePos = playerUnits[ep].Pos;
                                Vector2 distVector = ePos - pPos;
                                // A crash between two player units destroys both, costs 500
                                // points, and ends a Civil level if the civil plane is one of
                                // them. The pair comes up again from the other side, but both are
                                // dying by then and get skipped.
                                if (distVector.Length() < 20 && !player.IsDying() && !playerUnits[ep].IsDying())
                                {
                                    player.Die(DeathAnimation.Explode, ExplosionSound, MuteSounds, ref killedPlayers);
                                    playerUnits[ep].Die(DeathAnimation.Explode, ExplosionSound, MuteSounds, ref killedPlayers);
                                    points -= 500;
                                    if(player.Civil)
                                        CivilDestroyed = true;
                                    if((playerUnits[ep] as PathUnit).Civil)
                                        CivilDestroyed = true;
                                    shakeAmount = 500;
                                }
                                else if (CheckCollisionWarning(player,playerUnits[ep]))
                                {
                                    // Each unit of a predicted pair starts a 1000 ms blink unless
                                    // it is already blinking, and both get the warning flag.
                                    if (player.Blink < 0)
                                        player.Blink = 1000;
                                    if (playerUnits[ep].Blink < 0)
                                        playerUnits[ep].Blink = 1000;
                                    player.WarningBlink = true;
                                    (playerUnits[ep] as PathUnit).WarningBlink = true;
                                    PlayWarningBeep();
                                }          
                            }

                            // Manually flown planes wrap to the opposite edge once Entering has
                            // dropped below zero. Autopilot units can fly off, which lets the
                            // civil plane leave and be removed.
                            if (!player.AutoPilot && player.Entering < 0)
                            {
                                if (player.Pos.X < 0)
                                    player.Pos.X = ScreenWidth;
                                if (player.Pos.Y < 0)
                                    player.Pos.Y = ScreenHeight;
                                if (player.Pos.X > ScreenWidth)
                                    player.Pos.X = 0;
                                if (player.Pos.Y > ScreenHeight)
                                    player.Pos.Y = 0;
                            }
                        }

                        if (player != null)
                        {
                            player.Update(gameTime,bulletMan);
                            // A player unit whose health drops below zero costs 500 points when
                            // its death starts.
                            if (player.Health < 0 && !player.IsDying())
                            {
                                player.Die(DeathAnimation.Explode, ExplosionSound, MuteSounds, ref killedPlayers);
                                points -= 500;
                            

                                //end level cond
                                if (player.Civil)
                                    CivilDestroyed = true;

                                shakeAmount = 500;
                            }
                            else if (player.IsDead())
                            {
                                playerUnits.Remove(playerUnits[p]);
                                p--;
                            }
                        }
                    }
                // Bullets are resolved after all units have moved. The lists go by ref, so
                // BulletManager can replace them.
                bulletMan.Update(gameTime, ref enemies, ref playerUnits);
                background.Update(gameTime);

                // Bombing, Civil and EnemyBombers levels run the survival spawner alongside their
                // own logic. Waves levels use only the wave queue.
                switch (levelType)
                {
                    case LevelType.Waves:
                        UpdateWaves();
                        break;
                    case LevelType.Survival:
                        UpdateSurvival(gameTime);
                        break;
                    case LevelType.Bombing:
                        UpdateBombing(gameTime);
                        UpdateSurvival(gameTime);
                        break;
                    case LevelType.Civil:
                        UpdateSurvival(gameTime);
                        UpdateCivil(gameTime);
                        break;
                    case LevelType.EnemyBombers:
                        UpdateSurvival(gameTime);
                        UpdateEnemyBombers(gameTime);
                        break;
                }

                CheckVictoryConditions();

                if (WarningDuration >= 0)
                    WarningDuration -= gameTime.ElapsedGameTime.Milliseconds;

                Shake(gameTime);
            }
        }

        

        /// <summary>
        /// Keeps a decaying random camera offset. DrawLevel applies it only while shakeAmount is
        /// above zero.
        /// </summary>
        void Shake(GameTime gameTime)
        {
            if (shakeDist == Vector3.Zero)
            {
                Random rand = new Random();
                // A new random offset of up to 100 units either way on each axis, scaled by
                // shakeAmount/500, is drawn whenever the previous one has died out.
                shakeDist = new Vector3(rand.Next(200) - 100, rand.Next(200) - 100, 0) * (shakeAmount / 500);
            }
            // The decay depends on frame time. At 16 ms the factor is 0.9 × 0.08 = 0.072, so an
            // offset of (60,-40) becomes about (4.3,-2.9), and on the next frame it falls below 1
            // and resets to zero.
            shakeDist *= 0.9f * (gameTime.ElapsedGameTime.Milliseconds / 200f);
            if (shakeDist.Length() < 1)
                shakeDist = Vector3.Zero;

            if (shakeAmount > 0)
                shakeAmount -= gameTime.ElapsedGameTime.Milliseconds;
        }

        /// <summary>
        /// Projects both units 2000 velocity steps ahead and warns if the projected points are
        /// within 20 units and neither unit is dying. Example: units at (0,0) and (40,0) with
        /// velocities (0.01,0) and (-0.01,0) both project to (20,0), so they warn. Only the end
        /// points are compared.
        /// </summary>
        private bool CheckCollisionWarning(Unit unit1, Unit unit2)
        {
            Vector2 p1 = unit1.Pos + unit1.Velocity * 2000;
            Vector2 p2 = unit2.Pos + unit2.Velocity * 2000;
            Vector2 distVector = p1 - p2;
            if (distVector.Length() < 20 && !unit1.IsDying() && !unit2.IsDying())
            {
                return true;
            }
            return false;
        }
         /// <summary>
         /// Plays at most one beep every 500 ms, using WarningDuration as the cooldown that
         /// UpdateLevel counts down.
         /// </summary>
         private void PlayWarningBeep()
         {
             if (WarningDuration < 0)
             {
                 WarningDuration = 500;
                 if (!MuteSounds)
                    WarningSound.Play();
             }
         }

        /// <summary>
        /// Draws the level under the pause, results and in-level help overlays, and the main or
        /// level menu under the help and upgrade dialogs.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Green);
            graphics.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            switch (gameState)
            {

                case GameState.Loading:
                    break;
                case GameState.MainMenu:
                    mainMenu.Draw(spriteBatch, ResolutionScale);
                    break;
                case GameState.LevelMenu:
                    levelMenu.Draw(spriteBatch, ResolutionScale);
                    break;
                case GameState.Playing:
                    DrawLevel();
                    break;
                case GameState.Intro:
                    DrawLevel();
                    break;
                case GameState.Pause:
                    DrawLevel();
                    pauseMenu.Draw(spriteBatch, ResolutionScale);
                    break;
                case GameState.ShowResults:
                    DrawLevel();
                    resultMenu.Draw(spriteBatch, ResolutionScale);
                    break;
                case GameState.HelpScreenLevel:
                    DrawLevel();
                    helpScreen.Draw(spriteBatch, ResolutionScale);
                    break;
                case GameState.HelpScreenMenu:
                    mainMenu.Draw(spriteBatch, ResolutionScale);
                    helpScreen.Draw(spriteBatch, ResolutionScale);
                    break;
                case GameState.ShowUpgradeDialog:
                    levelMenu.Draw(spriteBatch, ResolutionScale);
                    upgradeDialog.Draw(spriteBatch, ResolutionScale);
                    break;
            }

            base.Draw(gameTime);
        }
        /// <summary>
        /// Draws in layers with the shaken matrix: background, bombing marker, ground explosion,
        /// paths, bullets, enemies, players, then the HUD.
        /// </summary>
        private void DrawLevel()
        {
            Matrix shakePos = ResolutionScale;
            if (shakeAmount > 0)
            {
                // The offset is added to the scale matrix's translation, so it is in viewport
                // pixels, and every layer, the HUD included, moves together.
                shakePos.Translation += shakeDist;
            }
            background.Draw(spriteBatch, shakePos);
            if (currLevel.levelType == LevelType.Bombing)
            {
                // The marker is drawn centred on BombingLocation at 0.7 scale with the pulsing
                // tint.
                spriteBatch.Begin(SpriteSortMode.BackToFront, null, null, null, null, null, shakePos);
                spriteBatch.Draw(BombingLocationTex, background.BombingLocation, null, BombingTexColor, 0, new Vector2(BombingLocationTex.Width / 2, BombingLocationTex.Height / 2), 0.7f, SpriteEffects.None, 0);
                spriteBatch.End();
            }
            if (GroundExplosion != null)
            {
                GroundExplosion.Draw(spriteBatch, false, shakePos);
                GroundExplosion.Draw(spriteBatch, true, shakePos);
                GroundExplosion.Draw2(spriteBatch, false, shakePos);
            }
            for (int p = 0; p < playerUnits.Count; p++)
            {
                // LinearWrap lets the path texture repeat along each path drawn by the primitive
                // batch.
                base.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
                (playerUnits[p] as PathUnit).DrawPath(primitiveBatch, pathTex, shakePos);
            }
            bulletMan.Draw(spriteBatch, debugger, shakePos);

            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].Draw(spriteBatch, primitiveBatch, UIFont, shakePos);
            }
            for (int p = 0; p < playerUnits.Count; p++)
            {
                (playerUnits[p] as PathUnit).Draw(spriteBatch, primitiveBatch, UIFont, shakePos);
            }

            // The score is right-aligned 30 units from the right edge by measuring its width at
            // the 1.2 draw scale.
            Vector2 menuInfoSize = UIFont.MeasureString(points.ToString()) * 1.2f;
            spriteBatch.Begin(SpriteSortMode.BackToFront, null, null, null, null, null, shakePos);
            DrawText(spriteBatch, UIFont, new Vector2(ScreenWidth - menuInfoSize.X - 30, 20), points.ToString(), 1.2f);

            if (midMsgDuration > 0)
            {
                menuInfoSize = UIFont.MeasureString(midMsgText) * 1.1f;
                DrawText(spriteBatch, UIFont, new Vector2(ScreenWidth / 2 - menuInfoSize.X / 2, ScreenHeight / 2 - 250), midMsgText, 1.1f);
                // The sub-info line is drawn 60 units below the main message only while that
                // message is showing.
                if (currLevel.LevelSubInfo != null)
                {
                    menuInfoSize = UIFont.MeasureString(currLevel.LevelSubInfo) * 0.8f;
                    DrawText(spriteBatch, UIFont, new Vector2(ScreenWidth / 2 - menuInfoSize.X / 2, ScreenHeight / 2 - 190), currLevel.LevelSubInfo, 0.8f);
                }
            }

            if (levelType == LevelType.Waves )
            {
                waveUI.Draw(spriteBatch);
            }
            else if (levelType == LevelType.Survival)
            {
                // Survival levels show the kill count centred at the top of the screen.
                menuInfoSize = UIFont.MeasureString(killedEnemies.ToString()) * 0.7f;
                DrawText(spriteBatch, UIFont, new Vector2(ScreenWidth / 2 - menuInfoSize.X / 2, 30), killedEnemies.ToString(), 0.7f);
            }
            else if (levelType == LevelType.EnemyBombers || levelType == LevelType.Civil)
            {
                // Minutes and seconds are not zero-padded, so 65 seconds shows as 1 : 5.
                string time = (TimeLeft.Minutes).ToString() +" : "  + (TimeLeft.Seconds).ToString();
                menuInfoSize = UIFont.MeasureString(time) * 0.7f;
                DrawText(spriteBatch, UIFont, new Vector2(ScreenWidth / 2 - menuInfoSize.X / 2, 30), time, 0.7f);
            }


            // The pause button is drawn last in the HUD batch.
            spriteBatch.Draw(PauseBtn, PauseRect, Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Outlines text by drawing four dark copies offset 2 units diagonally, then the white text
        /// on top at pos.
        /// </summary>
        void DrawText(SpriteBatch spriteBatch, SpriteFont font, Vector2 pos, string text, float scale)
        {
            Color textColor = new Color(.1f, .1f, .1f);
            spriteBatch.DrawString(font, text, pos + new Vector2(-2, -2), textColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
            spriteBatch.DrawString(font, text, pos + new Vector2(2, 2), textColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
            spriteBatch.DrawString(font, text, pos + new Vector2(-2, 2), textColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
            spriteBatch.DrawString(font, text, pos + new Vector2(2, -2), textColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
            spriteBatch.DrawString(font, text, pos, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }
    }
}
