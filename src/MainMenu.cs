using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Flight
{
    /// <summary>
    /// The first screen: play, help, upgrade and mute buttons on a panel over the sea, with a few
    /// planes flying across. Callers read the ShowHelp, ShowUpgrade and MuteSounds flags after
    /// Update returns.
    /// </summary>
    public class MainMenu : Dialog
    {
        Rectangle Screen;
        Texture2D Background;
        SpriteFont Font;

        public bool ShowHelp;
        public bool ShowUpgrade;
        public bool MuteSounds;

        Button PlayBtn;
        Button HelpBtn;
        Button UpgradeBtn;
        Button MuteBtn;

        Texture2D Mute;
        Texture2D UnMute;

        List<PathUnit> Planes;

        public MainMenu(Rectangle screen, ContentManager Content)
            : base(new Rectangle(screen.Width / 2 - 200, screen.Height / 2 - 180, 400, 380), Content)
        {
            Screen = screen;
            Background = Content.Load<Texture2D>("sea");
            Font = Content.Load<SpriteFont>("UIFont4");

            // Buttons are laid out from the panel's centre line, in unscaled layout units.
            int centre = Bounds.X + Bounds.Width / 2;
            int size = 98;
            PlayBtn = new Button("play", new Rectangle(centre - size / 2, Bounds.Y + 60, size, size), Content);

            // Mute and help are 48 wide, 75 either side of centre, as on the pause menu.
            size = 48;
            MuteBtn = new Button("Mute", new Rectangle(centre - size / 2 - 75, Bounds.Y + 186, size, size), Content);
            HelpBtn = new Button("help", new Rectangle(centre - size / 2 + 75, Bounds.Y + 186, size, size), Content);
            UpgradeBtn = new Button("upgradeBack2", new Rectangle(centre - 130, Bounds.Y + 288, 260, 64), Content);

            Mute = Content.Load<Texture2D>("Mute");
            UnMute = Content.Load<Texture2D>("unmute");

            // Fighters climb from the bottom edge and enemies dive from the top, at several
            // times the in-game speed so they cross the screen in a few seconds.
            Planes = new List<PathUnit>();
            AddPlane(Content, "player_3", new Vector2(160, screen.Height + 60), new Vector2(0.02f, -0.12f));
            AddPlane(Content, "player_3", new Vector2(230, screen.Height + 160), new Vector2(0.02f, -0.12f));
            AddPlane(Content, "enemy1", new Vector2(screen.Width - 150, -60), new Vector2(-0.03f, 0.1f));
            AddPlane(Content, "enemy1", new Vector2(screen.Width - 260, -200), new Vector2(-0.03f, 0.1f));
        }

        void AddPlane(ContentManager Content, string texture, Vector2 start, Vector2 velocity)
        {
            PathUnit plane = new PathUnit(Content);
            plane.Health = 5;
            plane.Texture = Content.Load<Texture2D>(texture);
            plane.Smoke = Content.Load<Texture2D>("smoke");
            plane.StartPos = start;
            plane.Velocity = velocity;
            Planes.Add(plane);
            ResetPlane(plane);
        }

        void ResetPlane(PathUnit plane)
        {
            plane.Pos = plane.StartPos;
            plane.RotatePlane(plane.Velocity);
            plane.LastAngle = plane.Angle;
        }

        /// <summary>
        /// Puts every plane back at its start, so the menu always opens with the same flight.
        /// </summary>
        public void ResetPlanes()
        {
            foreach (PathUnit plane in Planes)
                ResetPlane(plane);
        }

        public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ResolutionScale);
            spriteBatch.Draw(Background, Screen, Color.White);
            spriteBatch.End();

            foreach (PathUnit plane in Planes)
                plane.Draw(spriteBatch, null, Font, ResolutionScale);

            // The panel is drawn over the planes, then its buttons on top.
            Draw(spriteBatch, ResolutionScale, true);
            PlayBtn.Draw(spriteBatch, ResolutionScale);
            MuteBtn.Draw(spriteBatch, ResolutionScale);
            HelpBtn.Draw(spriteBatch, ResolutionScale);
            UpgradeBtn.Draw(spriteBatch, ResolutionScale);

            Vector2 labelSize = Font.MeasureString("Upgrade");
            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ResolutionScale);
            spriteBatch.DrawString(Font, "Upgrade", new Vector2(Bounds.X + Bounds.Width / 2 - labelSize.X / 2, Bounds.Y + 320 - labelSize.Y / 2), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Returns true while the menu stays; false means the player picked play, help or upgrade.
        /// </summary>
        public bool Update(GameTime gameTime, MouseState mouseState, MouseState lastMouseState, TouchCollection touchColl, Matrix ResolutionScale)
        {
            // The action flags are cleared every call so a choice is reported for one update only.
            ShowHelp = false;
            ShowUpgrade = false;

            // A plane that has left the screen by 200 units starts its flight again.
            foreach (PathUnit plane in Planes)
            {
                plane.Update(gameTime, null);
                if (plane.Pos.Y < -200 || plane.Pos.Y > Screen.Height + 200)
                    ResetPlane(plane);
            }

            // Only fresh presses count, so a held finger does not fire a button again each frame.
            foreach (TouchLocation touch in touchColl)
            {
                if (touch.State == TouchLocationState.Pressed)
                {
                    if (PlayBtn.Inside(touch, ResolutionScale))
                    {
                        return false;
                    }
                    else if (HelpBtn.Inside(touch, ResolutionScale))
                    {
                        ShowHelp = true;
                        return false;
                    }
                    else if (UpgradeBtn.Inside(touch, ResolutionScale))
                    {
                        ShowUpgrade = true;
                        return false;
                    }
                    else if (MuteBtn.Inside(touch, ResolutionScale))
                    {
                        MuteSounds = !MuteSounds;

                        // As on the pause menu, the unmute image is shown while muted.
                        if (MuteSounds)
                            MuteBtn.Image = UnMute;
                        else
                            MuteBtn.Image = Mute;
                    }
                }
            }

            return true;
        }
    }
}
