/*
 * Builds and runs the level-selection screen. The constructor loads the menu art and creates
 * thirty Level objects, five per row over six rows, each with its goal, medal thresholds and saved
 * progress. Draw paints the background and return image, then has each Level draw its own icon,
 * shifted by the current vertical scroll. Update waits out a start-up delay, promotes Uncompleted
 * levels to Playable once every earlier level holds Bronze, Silver or Gold, and then reads
 * touches: drags scroll the grid, and short taps pick a level, flag a locked one, or ask to
 * return. A tap's result is reported through SelectedLevel, showUpgradeInfo or returnToMenu
 * together with a false return, and GetNextLevel walks the same list order.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;

namespace Flight
{
    /// <summary>
    /// Keeps the level list along with the touch and scroll state that must last from one Update
    /// call to the next, because one drag spans many frames.
    /// </summary>
    class LevelMenu
    {
        #region Fields

        /// <summary>
        /// Milliseconds during which input is ignored. Update counts it down and handles no touches
        /// until it reaches zero or below. It is public, so it can be set again from outside to
        /// restart the delay.
        /// </summary>
        public int UpdateHalt = 500;
        Texture2D Background, LevelBtn;
        /// <summary>
        /// Rectangle the background is stretched over, in the space that ResolutionScale maps to
        /// the screen. Its width and height also set the grid margins in the constructor.
        /// </summary>
        Rectangle Dimensions;
        /// <summary>
        /// Ordered list of all thirty levels. Index order is the grid order, the unlock order and
        /// the order GetNextLevel follows.
        /// </summary>
        List<Level> Levels;
        SpriteFont LevelFont;

        /// <summary>
        /// Set by Update to the tapped level when that level is selectable. It is not cleared
        /// anywhere in this class, so the caller should act on it only after Update returns false.
        /// </summary>
        public Level SelectedLevel;
        public bool showLevelInfo;

        /// <summary>
        /// Cleared at the start of every input frame and set true only by a tap near the return
        /// image, in the same call that returns false.
        /// </summary>
        public bool returnToMenu;
        /// <summary>
        /// Set true, with a false return, when a tapped level is Locked. Like returnToMenu, it is
        /// cleared again on the next input frame.
        /// </summary>
        public bool showUpgradeInfo;

        Button ReturnBtn;

        Texture2D ReturnImage;
        /// <summary>
        /// Draw area and hit area of the return image: position (35, 35), size 50x55. Scrolling
        /// does not move it, and its integer centre is (60, 62).
        /// </summary>
        Rectangle returnRect;

        Button LevelIconBtn;

        /// <summary>
        /// ClickStartPos holds the previous touch position in virtual coordinates. It moves on
        /// every Moved event, so each scroll step is the change since the last event, not since the
        /// press.
        /// </summary>
        Vector2 ClickPos, ClickStartPos;

        /// <summary>
        /// Vertical offset of the icon grid, kept between -290 and 0 by the drag code. Zero means
        /// no offset.
        /// </summary>
        float yScroll;

        /// <summary>
        /// Name of the most recent touch state processed, rewritten for each touch in the
        /// collection.
        /// </summary>
        string touch = string.Empty;

        MouseState lastMouseState;

        /// <summary>
        /// Sum of absolute vertical movement since the last release. It decides both whether a move
        /// scrolls the grid and whether a release counts as a tap.
        /// </summary>
        float dragDist;
        #endregion

        #region Constructor
        /// <summary>
        /// Loads the menu textures and font and builds every level in place. Adding a level means
        /// adding a block here in grid order, because list position drives the layout, the
        /// numbering and the unlocking.
        /// </summary>
        public LevelMenu(Rectangle dimensions, ContentManager Content)
        {
            Dimensions = dimensions;

            Background = Content.Load<Texture2D>("LevelMenuBack");
            LevelBtn = Content.Load<Texture2D>("Square");
            LevelFont = Content.Load<SpriteFont>("UIFont4");

            ReturnImage = Content.Load<Texture2D>("return3");
            ReturnBtn = new Button("return3", new Rectangle(15, 15, 30, 30), Content);
            LevelIconBtn = new Button(string.Empty, new Rectangle(0, 0, 150, 150), Content);

            returnRect.X = 35;
            returnRect.Y = 35;
            returnRect.Width = 50;
            returnRect.Height = 55;

            // xCount is the column and yCount the row of the next icon. The xCount++ in each
            // position expression uses the current column and then advances it, so the first icon
            // in a row gets column 0.
            int xCount = 0;
            int yCount = 0;
            int boxWidth = 100;

            // Margins are 15% of the area's size. For an 800x480 area, buffX = 120 and buffY = 72.
            int buffX = (int)(dimensions.Width * 0.15f);
            int buffY = (int)(dimensions.Height * 0.15f);

            // Icons are 100 units wide but placed boxWidth * space = 150 apart, which leaves a
            // 50-unit gap. For example, the third icon in a row starts at buffX + 2 * 150 = buffX
            // + 300.
            float space = 1.5f;
            Levels = new List<Level>();
            #region 1-5

            // One variable is reused for every level. Each block creates a new Level at the next
            // grid cell, configures it, calls ReadLevelProgress and adds it, so Levels ends up in
            // numbering order.
            Level level;

            // level 1
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY +  yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            // Levels 1 to 5 keep whatever levelStatus Level gives them. Levels 6 to 30 are set to
            // Locked before their progress is read.
            level.LevelFile = "Content/newLevel1.xml";
            // Only the first-row icons get the dialogInside texture for their button.
            level.IconBtn.inside = Content.Load<Texture2D>("dialogInside");
            // Waves levels rank medals by Points, with Bronze below Silver below Gold. Here the
            // thresholds are 1250, 1750 and 2250.
            level.levelType = LevelType.Waves;
            level.LevelInfo = "Defeat 3 waves of enemies";
            level.ScrollingMap = false;
            level.BronzeCondition.Points = 1250;
            level.SilverCondition.Points = 1750;
            level.GoldCondition.Points = 2250;
            // Int32.MaxValue is used on levels that show no reinforcement line. Levels whose
            // sub-info names a points figure set newLifeInterval to that same figure.
            level.newLifeInterval = Int32.MaxValue;
            level.ReadLevelProgress();

            Levels.Add(level);

            // level 2
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.LevelFile = "Content/newLevel2.xml";
            level.ScrollingMap = false;
            level.IconBtn.inside = Content.Load<Texture2D>("dialogInside");
            level.levelType = LevelType.Survival;
            level.LevelInfo = "Destroy at least 20 enemies";
            // Survival levels set SurvivalGoal to the same count as the Bronze EnemiesShot
            // threshold, which is also the number stated in LevelInfo.
            level.SurvivalGoal = 20;
            level.newLifeInterval = -1;
            level.BronzeCondition.EnemiesShot = 20;
            level.SilverCondition.EnemiesShot = 25;
            level.GoldCondition.EnemiesShot = 30;
            level.newLifeInterval = Int32.MaxValue;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 3
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.LevelFile = "Content/newLevel3.xml";
            level.IconBtn.inside = Content.Load<Texture2D>("dialogInside");

            // Bombing levels rank medals by players left rather than by points or kills: one for
            // Bronze, up to three for Gold here.
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 2;
            level.GoldCondition.PlayersLeft = 3;

            level.levelType = LevelType.Bombing;

            // Target point for the escort. Its Y is negative, and later escort levels use larger
            // negative values: -2260, -3750, -4716 and -6358.
            level.BombingLocation = new Vector2(512f, -1392);
            // Only the escort levels set ScrollingMap to true. Levels 1 and 2 set it to false
            // explicitly, and the others leave it unset.
            level.ScrollingMap = true;
            level.LevelInfo = "Escort the bomber to it's destination";
            level.newLifeInterval = Int32.MaxValue;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 4
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.LevelFile = "Content/newLevel4.xml";
            level.IconBtn.inside = Content.Load<Texture2D>("dialogInside");
            level.levelType = LevelType.Survival;
            level.LevelInfo = "Destroy at least 25 enemies";
            // Second info line. On survival levels it states the reinforcement interval, and its
            // number matches the newLifeInterval set just below.
            level.LevelSubInfo = "Reinforcements at 6000 points";
            level.newLifeInterval = 6000;
            level.SurvivalGoal = 25;

            level.BronzeCondition.EnemiesShot = 25;
            level.SilverCondition.EnemiesShot = 30;
            level.GoldCondition.EnemiesShot = 40;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 5
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.IconBtn.inside = Content.Load<Texture2D>("dialogInside");
            level.LevelFile = "Content/newLevel5.xml";
            level.levelType = LevelType.Waves;
            level.LevelInfo = "Defeat 4 waves of enemies";
            level.BronzeCondition.Points = 7250;
            level.SilverCondition.Points = 8250;
            level.GoldCondition.Points = 8750;
            level.newLifeInterval = Int32.MaxValue;
            level.ReadLevelProgress();
            Levels.Add(level);
            #endregion

            #region 6-10
            // Each new row increments yCount and resets xCount. Level 6 therefore sits at column 0
            // of row 1, at (buffX, buffY + 150).
            yCount++;
            xCount = 0;

            // level 6
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            // From here to level 30, every level starts Locked before ReadLevelProgress runs.
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel6.xml";

            level.levelType = LevelType.EnemyBombers;
            level.LevelInfo = "Stop all enemy bombers!";
            level.newLifeInterval = Int32.MaxValue;
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 3;
            level.GoldCondition.PlayersLeft = 5;
            // EnemyBombers and Civil levels also get a TimeLeft limit, which grows across the
            // list: 3, 4, 5, 5, 6 and 8 minutes.
            level.TimeLeft = new TimeSpan(0, 3, 0);

            level.ReadLevelProgress();
            Levels.Add(level);
            
            // level 7
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel7.xml";
            level.levelType = LevelType.Survival;
            level.LevelInfo = "Destroy at least 30 enemies";
            level.LevelSubInfo = "Reinforcements at each 7500 points";
            level.SurvivalGoal = 30;
            level.BronzeCondition.EnemiesShot = 30;
            level.SilverCondition.EnemiesShot = 35;
            level.GoldCondition.EnemiesShot = 40;
            level.newLifeInterval = 7500;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 8
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel8.xml";
            level.LevelInfo = "Defeat 3 waves of enemies";
            level.levelType = LevelType.Waves;
            level.newLifeInterval = Int32.MaxValue;
            level.BronzeCondition.Points = 9000;
            level.SilverCondition.Points = 9500;
            level.GoldCondition.Points = 10000;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 9
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel9.xml";
            level.LevelInfo = "Escort the bomber to it's destination";
            level.BombingLocation = new Vector2(512, -2260);
            level.ScrollingMap = true;
            level.levelType = LevelType.Bombing;
            level.newLifeInterval = Int32.MaxValue;
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 3;
            level.GoldCondition.PlayersLeft = 5;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 10
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel10.xml";
            level.LevelInfo = "Defeat 4 waves of enemies!";
            level.levelType = LevelType.Waves;
            level.newLifeInterval = Int32.MaxValue;
            level.BronzeCondition.Points = 10000;
            level.SilverCondition.Points = 11000;
            level.GoldCondition.Points = 12000;
            level.ReadLevelProgress();
            Levels.Add(level);
            #endregion

            #region 11 - 15
            yCount++;
            xCount = 0;

            // level 11
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel11.xml";
            level.levelType = LevelType.Survival;
            level.LevelInfo = "Destroy at least 45 enemies";
            level.LevelSubInfo = "Reinforcements at each 11000 points";
            level.newLifeInterval = 11000;
            level.SurvivalGoal = 45;
            level.BronzeCondition.EnemiesShot = 45;
            level.SilverCondition.EnemiesShot = 50;
            level.GoldCondition.EnemiesShot = 55;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 12
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel12.xml";
            level.LevelInfo = "Protect the civilian planes";
            level.levelType = LevelType.Civil;
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 3;
            level.GoldCondition.PlayersLeft = 5;
            level.TimeLeft = new TimeSpan(0, 4, 0);
            level.newLifeInterval = Int32.MaxValue;
            level.ReadLevelProgress();

            Levels.Add(level);
           
            // level 13
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel13.xml";
            level.LevelInfo = "Defeat 6 waves of enemies!";
            level.levelType = LevelType.Waves;
            level.BronzeCondition.Points = 15500;
            level.SilverCondition.Points = 16500;
            level.GoldCondition.Points = 17500;
            level.newLifeInterval = Int32.MaxValue;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 14
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel14.xml";

            level.levelType = LevelType.EnemyBombers;
            level.LevelInfo = "Stop all enemy bombers!";
            level.newLifeInterval = Int32.MaxValue;
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 3;
            level.GoldCondition.PlayersLeft = 5;
            level.TimeLeft = new TimeSpan(0, 5, 0);

            level.ReadLevelProgress();
            Levels.Add(level);

            // level 15
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel15.xml";
            level.levelType = LevelType.Survival;
            level.LevelInfo = "Destroy at least 50 enemies";
            level.LevelSubInfo = "Reinforcements at each 12000 points";
            level.newLifeInterval = 12000;
            level.SurvivalGoal = 50;
            level.BronzeCondition.EnemiesShot = 50;
            level.SilverCondition.EnemiesShot = 55;
            level.GoldCondition.EnemiesShot = 60;
            level.ReadLevelProgress();
            Levels.Add(level);
            #endregion

            #region 16 - 20
            yCount++;
            xCount = 0;

            // level 16
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.LevelFile = "Content/newLevel16.xml";
            level.LevelInfo = "Protect the civilian planes";
            // Levels 16 to 25 tint their icon buttons orange, and the last row uses DarkRed. Each
            // of these levels sets ColorTint and Tint together.
            level.IconBtn.ColorTint = Color.Orange;
            level.IconBtn.Tint = true;
            level.levelType = LevelType.Civil;
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 3;
            level.GoldCondition.PlayersLeft = 5;
            level.TimeLeft = new TimeSpan(0, 5, 0);
            level.newLifeInterval = Int32.MaxValue;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 17
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.Orange;
            level.levelType = LevelType.Bombing;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel17.xml";
            level.LevelInfo = "Escort the bomber to it's destination";
            level.BombingLocation = new Vector2(512, -3750);
            level.ScrollingMap = true;
            level.newLifeInterval = Int32.MaxValue;
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 3;
            level.GoldCondition.PlayersLeft = 5;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 18
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.Orange;
            level.levelType = LevelType.Waves;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel18.xml";
            level.LevelInfo = "Defeat 4 waves of enemies!";
            level.BronzeCondition.Points = 14750;
            level.SilverCondition.Points = 16500;
            level.GoldCondition.Points = 17250;
            level.newLifeInterval = Int32.MaxValue;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 19
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.Orange;
            level.levelType = LevelType.Survival;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel19.xml";
            level.LevelInfo = "Destroy at least 70 enemies";
            level.LevelSubInfo = "Reinforcements at each 17000 points";
            level.newLifeInterval = 17000;
            level.SurvivalGoal = 70;
            level.BronzeCondition.EnemiesShot = 70;
            level.SilverCondition.EnemiesShot = 80;
            level.GoldCondition.EnemiesShot = 90;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 20
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.Orange;
            level.levelType = LevelType.Survival;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel20.xml";
            level.LevelInfo = "Destroy at least 90 enemies";
            level.LevelSubInfo = "Reinforcements at each 17000 points";
            level.newLifeInterval = 17000;
            level.SurvivalGoal = 90;
            level.BronzeCondition.EnemiesShot = 90;
            level.SilverCondition.EnemiesShot = 100;
            level.GoldCondition.EnemiesShot = 110;
            level.ReadLevelProgress();
            Levels.Add(level);
            #endregion

            #region 21 - 25
            yCount++;
            xCount = 0;

            // level 21
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.Orange;
            level.levelType = LevelType.Waves;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel21.xml";
            level.LevelInfo = "Defeat 3 waves of enemies!";
            level.BronzeCondition.Points = 11250;
            level.SilverCondition.Points = 12750;
            level.GoldCondition.Points = 13250;
            level.newLifeInterval = Int32.MaxValue;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 22
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.Orange;

            level.levelType = LevelType.EnemyBombers;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel22.xml";
            level.LevelInfo = "Stop all enemy bombers!";
            level.newLifeInterval = Int32.MaxValue;
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 2;
            level.GoldCondition.PlayersLeft = 4;
            level.TimeLeft = new TimeSpan(0, 6, 0);

            level.ReadLevelProgress();
            Levels.Add(level);

            // level 23
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.Orange;
            level.levelType = LevelType.Survival;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel23.xml";
            level.LevelInfo = "Destroy at least 100 enemies";
            level.LevelSubInfo = "Reinforcements at each 22000 points";
            level.newLifeInterval = 22000;
            level.SurvivalGoal = 100;
            level.BronzeCondition.EnemiesShot = 100;
            level.SilverCondition.EnemiesShot = 110;
            level.GoldCondition.EnemiesShot = 130;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 24
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.Orange;
            level.levelType = LevelType.Bombing;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel24.xml";
            level.LevelInfo = "Escort the bomber to it's destination";
            level.BombingLocation = new Vector2(512, -4716);
            level.ScrollingMap = true;
            level.newLifeInterval = Int32.MaxValue;
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 3;
            level.GoldCondition.PlayersLeft = 5;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 25
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.Orange;
            level.levelType = LevelType.Waves;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel25.xml";
            level.LevelInfo = "Defeat 3 waves of enemies!";
            level.BronzeCondition.Points = 16500;
            level.SilverCondition.Points = 17500;
            level.GoldCondition.Points = 18000;
            level.newLifeInterval = Int32.MaxValue;
            level.ReadLevelProgress();
            Levels.Add(level);
            #endregion

            #region 26 - 30
            yCount++;
            xCount = 0;

            // level 26
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            // The last row, levels 26 to 30, switches the tint to DarkRed.
            level.IconBtn.ColorTint = Color.DarkRed;
            level.levelType = LevelType.Survival;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel26.xml";
            level.LevelInfo = "Destroy at least 150 enemies";
            level.LevelSubInfo = "Reinforcements at each 25000 points";
            level.newLifeInterval = 25000;
            level.SurvivalGoal = 150;
            level.BronzeCondition.EnemiesShot = 150;
            level.SilverCondition.EnemiesShot = 170;
            level.GoldCondition.EnemiesShot = 190;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 27
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.DarkRed;
            level.levelType = LevelType.Bombing;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel27.xml";
            level.LevelInfo = "Escort the bomber to it's destination";
            level.BombingLocation = new Vector2(512, -6358);
            level.ScrollingMap = true;
            level.newLifeInterval = Int32.MaxValue;
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 3;
            level.GoldCondition.PlayersLeft = 5;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 28
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.DarkRed;

            level.levelType = LevelType.EnemyBombers;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel28.xml";
            level.LevelInfo = "Stop all enemy bombers!";
            level.newLifeInterval = Int32.MaxValue;
            level.BronzeCondition.PlayersLeft = 1;
            level.SilverCondition.PlayersLeft = 2;
            level.GoldCondition.PlayersLeft = 4;
            level.TimeLeft = new TimeSpan(0, 8, 0);

            level.ReadLevelProgress();
            Levels.Add(level);

            // level 29
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.DarkRed;
            level.levelType = LevelType.Survival;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel29.xml";
            level.LevelInfo = "Destroy at least 200 enemies";
            level.LevelSubInfo = "Reinforcements at each 45000 points";
            level.newLifeInterval = 45000;
            level.SurvivalGoal = 200;
            level.BronzeCondition.EnemiesShot = 200;
            level.SilverCondition.EnemiesShot = 250;
            level.GoldCondition.EnemiesShot = 290;
            level.ReadLevelProgress();
            Levels.Add(level);

            // level 30
            level = new Level(new Rectangle((int)(buffX + xCount++ * (boxWidth * space)), (int)(buffY + yCount * (boxWidth * space)), boxWidth, boxWidth), Content);
            level.levelStatus = LevelStatus.Locked;
            level.IconBtn.ColorTint = Color.DarkRed;
            level.levelType = LevelType.Survival;
            level.IconBtn.Tint = true;
            level.LevelFile = "Content/newLevel30.xml";
            level.LevelInfo = "Destroy at least 300 enemies";
            level.LevelSubInfo = "No Reinforcements!";
            // Level 30's Int32.MaxValue goes with its "No Reinforcements!" sub-info line.
            level.newLifeInterval = Int32.MaxValue;
            level.SurvivalGoal = 300;
            level.BronzeCondition.EnemiesShot = 300;
            level.SilverCondition.EnemiesShot = 350;
            level.GoldCondition.EnemiesShot = 400;
            level.ReadLevelProgress();
            Levels.Add(level);
            #endregion

        }
#endregion

        #region Public Methods

        /// <summary>
        /// Draws the menu in two stages: first the background and return image in one batch of its
        /// own, then each level's icon through that Level's own DrawLevelIcon.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale)
        {
            // Immediate sort mode draws each sprite as it is submitted. ResolutionScale maps the
            // virtual layout onto the real screen, and Update undoes it with the inverse matrix.
            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ResolutionScale);

            spriteBatch.Draw(Background, Dimensions, Color.White);

            spriteBatch.Draw(ReturnImage, returnRect, Color.White);       

            // This batch is closed before any icon is drawn. Each DrawLevelIcon call receives the
            // batch, the scroll offset and the matrix itself.
            spriteBatch.End();

            for (int i = 0; i < Levels.Count; i++)
            {
                Level level = Levels[i];

                // i + 1 turns the zero-based index into the level's displayed number, so Levels[0]
                // is shown as level 1.
                level.DrawLevelIcon(spriteBatch, LevelFont, (i +1 ), yScroll, ResolutionScale);
            }
        }

        /// <summary>
        /// Returns true while the menu should stay open. It returns false once a tap has picked a
        /// level, hit a locked level or hit the return area, and SelectedLevel, showUpgradeInfo or
        /// returnToMenu shows which one happened.
        /// </summary>
        public bool Update(GameTime gameTime, MouseState mouseState2, MouseState lastMouseState2, TouchCollection touchColl, Matrix ResolutionScale)
        {
            // While UpdateHalt is positive, the call only counts it down and returns true. With
            // the default 500 and 16 ms frames, the 32nd call brings it to -12, so input is first
            // handled on the 33rd call.
            if (UpdateHalt > 0)
            {
                UpdateHalt = UpdateHalt - gameTime.ElapsedGameTime.Milliseconds;
                return true;
            }

            // count tallies the levels seen so far in the loop that hold Bronze, Silver or Gold.
            int count = 0;

            #region Unlocking new levels
            for (int i = 0; i < Levels.Count; i++)
            {
                Level level = Levels[i];
                if (level.levelStatus == LevelStatus.Bronze ||
                    level.levelStatus == LevelStatus.Silver ||
                    level.levelStatus == LevelStatus.Gold)
                {
                    count++;
                }

                // An Uncompleted level becomes Playable only when every earlier level holds a
                // medal, because count can equal i only if all i earlier entries were counted.
                // Example: levels 1 and 2 at Gold and level 3 Uncompleted gives count 2 at i = 2,
                // so level 3 turns Playable. A Playable or Locked level leaves count behind i and
                // blocks the levels after it, and Locked levels are never changed here.
                if (level.levelStatus == LevelStatus.Uncompleted && i == count)
                {
                    level.levelStatus = LevelStatus.Playable;
                }
            }
            #endregion
          
            // The mouse is polled directly. Its left button only decides whether the touches below
            // are read at all.
            MouseState mouseState = Mouse.GetState();
            // Both flags are cleared on every input frame, so each one is true only for the Update
            // call that set it.
            returnToMenu = false;
            showUpgradeInfo = false;

            // calculate the transformed mouse Position
            Vector2 transMousePos = Vector2.Transform(new Vector2(mouseState.X, mouseState.Y), Matrix.Invert(ResolutionScale));
   
            
            #region Mouse
            // Touches are read only while the left mouse button is released. Every touch in the
            // collection is handled in order, and a tap can end Update from inside this loop.
            if (mouseState.LeftButton == ButtonState.Released)
            {
                foreach (TouchLocation tl in touchColl)
                {
                    // A press records the starting point in virtual coordinates.
                    // Matrix.Invert(ResolutionScale) undoes the scaling that Draw applies.
                    if (tl.State == TouchLocationState.Pressed)
                    {
                        transMousePos = Vector2.Transform(new Vector2(tl.Position.X, tl.Position.Y), Matrix.Invert(ResolutionScale));
                        ClickStartPos = transMousePos;
                    }

                    if (tl.State == TouchLocationState.Moved)
                    {
                        transMousePos = Vector2.Transform(new Vector2(tl.Position.X, tl.Position.Y), Matrix.Invert(ResolutionScale));

                        // Example: three Moved events of 8 units each give dragDist 8, 16 and 24.
                        // Only the third passes 20, so it alone scrolls, by 8. After that, every
                        // move in the drag scrolls, because dragDist only grows until release.
                        dragDist += Math.Abs(transMousePos.Y - ClickStartPos.Y);

                        if (dragDist > 20)
                        {
                            // Dragging down adds a positive delta and raises yScroll toward 0,
                            // while dragging up lowers it. The clamp below keeps it within -290 to
                            // 0.
                            yScroll += transMousePos.Y - ClickStartPos.Y;

                            if (yScroll > 0)
                            {
                                yScroll = 0;
                            }

                            if (yScroll < -290)
                            {
                                yScroll = -290;
                            }
                        }

                        // Moving the start point to the current position makes the next delta
                        // relative to this event, so the same movement is never added twice.
                        ClickStartPos = transMousePos;
                    }

                    touch = tl.State.ToString();



                    // A release counts as a tap only if the drag stayed under 20 units. This test
                    // runs before dragDist is reset further down, so the order of these two blocks
                    // matters.
                    if (tl.State == TouchLocationState.Released &&
                        dragDist < 20)
                    {
                        transMousePos = Vector2.Transform(new Vector2(tl.Position.X, tl.Position.Y), Matrix.Invert(ResolutionScale));

                        ClickStartPos = transMousePos;                        

                        // countUnlocked counts the levels up to and including index i whose status
                        // is neither Uncompleted nor Locked.
                        int countUnlocked = 0;

                        // Level selection
                        for (int i = 0; i < Levels.Count; i++)
                        {
                            Level level = Levels[i];

                            if (level.levelStatus != LevelStatus.Uncompleted &&
                                level.levelStatus != LevelStatus.Locked)
                            {
                                countUnlocked++;
                            }

                            // Subtracting yScroll moves the touch point back into the icons'
                            // unscrolled layout, using the same yScroll that Draw passes to each
                            // icon. With yScroll = -150, a tap at Y 100 is tested at Y 250.
                            if (level.CheckClick(new Vector2(transMousePos.X, transMousePos.Y - yScroll)) )
                            {
                                // A level is selectable only if neither it nor any earlier level
                                // is Uncompleted or Locked, since only then is countUnlocked
                                // greater than i. A tapped Uncompleted level matches neither
                                // branch, and the loop continues.
                                if (level.levelStatus != LevelStatus.Locked && i < countUnlocked)
                                {
                                    SelectedLevel = level;
                                    return false;
                                }
                                else if (level.levelStatus == LevelStatus.Locked)
                                {
                                    // Tapping a Locked level raises showUpgradeInfo instead of
                                    // making a selection.
                                    showUpgradeInfo = true;
                                    return false;
                                }
                            }
                        }

                        // Return
                        if((new Vector2(returnRect.Center.X, returnRect.Center.Y) - transMousePos).Length() < 90)
                        {
                            // The return test measures from returnRect's centre (60, 62) with a
                            // 90-unit radius in virtual coordinates, without yScroll, so it does
                            // not move with the grid. It is reached only if no level handled the
                            // tap.
                            returnToMenu = true;
                            return false;
                        }
                    }

                    // Any release ends the gesture. dragDist goes back to 0, so the next press
                    // starts out as a possible tap.
                    if (tl.State == TouchLocationState.Released)
                    {
                        dragDist = 0;
                    }
                }
            }

            lastMouseState = mouseState;
            #endregion
            // Reached when no tap made a selection or asked to return, including every frame with
            // no touches.
            return true;
        }

        /// <summary>
        /// Draws outlined text. Four near-black copies are drawn one unit off on each diagonal,
        /// then the white text goes on top, so the white copy must come last to stay visible.
        /// </summary>
        private void DrawText(SpriteBatch spriteBatch, SpriteFont font, Vector2 pos, string text, float scale)
        {
            Color backCol = new Color(0.1f, 0.1f, 0.1f);

            spriteBatch.DrawString(font, text, pos + new Vector2(-1, -1), backCol, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, text, pos + new Vector2(1, 1), backCol, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, text, pos + new Vector2(-1, 1), backCol, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, text, pos + new Vector2(1, -1), backCol, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, text, pos, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Finds currLevel by reference in Levels and returns the entry after it. The loop stops
        /// before the last index, so the final level, or a level not in the list, yields null.
        /// </summary>
        public Level GetNextLevel(Level currLevel)
        {
            for (int i = 0; i < Levels.Count - 1; i++)
            {
                Level l = Levels[i];
                if (l == currLevel)
                {
                    return Levels[i + 1];
                }
            }

            return null;
        }

        #endregion
    }

}
