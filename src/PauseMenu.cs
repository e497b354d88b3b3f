/*
 * Shows the pause dialog, a PAUSED title and five buttons placed relative to the dialog rectangle,
 * and turns touch presses into result flags. Update clears GotoMenu, Restart and ShowHelp on each
 * call, then returns false when a press lands on play, menu, help or restart, setting the matching
 * flag for all but play, so the caller reads the flags after a false return. The mute button
 * toggles MuteSounds and swaps its image without closing the menu. Draw paints the base dialog,
 * the buttons, then the title in its own batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;

namespace Flight
{
    public class PauseMenu : Dialog
    {
        Rectangle Dimensions;
        SpriteFont Font;
        Vector2 PauseTextSize;

        public bool Restart;

        public bool GotoMenu;
        public bool ShowHelp;

        Button HelpBtn;
        Button RestartBtn;
        Button PlayBtn;
        public Button MuteBtn;
        Button CloseBtn;

        public Texture2D Mute;
        public Texture2D UnMute;

        public bool MuteSounds;

        public PauseMenu(Rectangle dimensions, ContentManager Content)
            : base(dimensions, Content)
        {
            Dimensions = dimensions;

            // Menu and restart sit 140 pixels either side of centre (78 × 1.8 truncated) and 150
            // above the bottom; with X 0 and width 800, menu lands at 400 - 39 + 140 = 501 and
            // restart at 221. Play is larger and centred; mute and help are 48-pixel buttons 75
            // either side of centre.
            int size = 78;

            CloseBtn = new Button("menu", new Rectangle(Dimensions.X + Dimensions.Width / 2 - (int)(size * 0.5f) + (int)(size * 1.8), Dimensions.Y + Dimensions.Height - size - 150, size, size), Content);
            RestartBtn = new Button("restart", new Rectangle(Dimensions.X + Dimensions.Width / 2 - (int)(size * 0.5f) - (int)(size * 1.8), Dimensions.Y + Dimensions.Height - size - 150, size, size), Content);

            size = 98;
            PlayBtn = new Button("play", new Rectangle(Dimensions.X + Dimensions.Width / 2 - (int)(size * 0.5f), Dimensions.Y + Dimensions.Height - size - 140, size, size), Content);

            size = 48;
            MuteBtn = new Button("Mute", new Rectangle(Dimensions.X + Dimensions.Width / 2 - (int)(size * 0.5f) - 75, Dimensions.Y + Dimensions.Height - 95, size, size), Content);
            HelpBtn = new Button("help", new Rectangle(Dimensions.X + Dimensions.Width / 2 - (int)(size * 0.5f) + 75, Dimensions.Y + Dimensions.Height - 95, size, size), Content);

            Mute = Content.Load<Texture2D>("Mute");
            UnMute = Content.Load<Texture2D>("unmute");

            Font = Content.Load<SpriteFont>("UIFont4");
            // Pre-scaled by 1.5 to match the draw scale, so the title centres correctly.
            PauseTextSize = Font.MeasureString("PAUSED") * 1.5f;
        }

        public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale)
        {
            Draw(spriteBatch, ResolutionScale, true);

            HelpBtn.Draw(spriteBatch, ResolutionScale);
            CloseBtn.Draw(spriteBatch, ResolutionScale);
            MuteBtn.Draw(spriteBatch, ResolutionScale);
            PlayBtn.Draw(spriteBatch, ResolutionScale);
            RestartBtn.Draw(spriteBatch, ResolutionScale);

            // Opens its own batch, so none may be open when Draw is called.
            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ResolutionScale);
            DrawText(spriteBatch, Font, new Vector2(Dimensions.X + Dimensions.Width / 2 - PauseTextSize.X / 2, Dimensions.Y + 70), "PAUSED", 1.5f);
            spriteBatch.End();
        }

        public bool Update(GameTime gameTime, MouseState mouseState, MouseState lastMouseState, TouchCollection touchColl, Matrix ResolutionScale)
        {
            GotoMenu = false;
            Restart = false;
            ShowHelp = false;

            // Only newly pressed touches count; buttons are tested in the order play, menu, help,
            // restart, mute, and the first hit among the first four ends the call.
            foreach (TouchLocation touch in touchColl)
            {
                if (touch.State == TouchLocationState.Pressed)
                {
                    if (PlayBtn.Inside(touch, ResolutionScale))
                    {
                        return false;
                    }
                    else if (CloseBtn.Inside(touch, ResolutionScale))
                    {
                        GotoMenu = true;
                        return false;
                    }
                    else if (HelpBtn.Inside(touch, ResolutionScale))
                    {
                        ShowHelp = true;
                        return false;
                    }
                    else if (RestartBtn.Inside(touch, ResolutionScale))
                    {
                        Restart = true;
                        return false;
                    }
                    else if (MuteBtn.Inside(touch, ResolutionScale))
                    {
                        // Mute does not return, so two presses on it in one frame toggle twice.
                        MuteSounds = !MuteSounds;

                        if (MuteSounds)
                            MuteBtn.Image = UnMute;
                        else
                            MuteBtn.Image = Mute;
                    }
                }
            }

            return true;
        }

        void DrawText(SpriteBatch spriteBatch, SpriteFont font, Vector2 pos, string text, float scale)
        {
            // Draws the text four times offset 2 pixels diagonally in near-black, then white on
            // top, giving an outline; the white pass must come last.
            Color textColor = new Color(0.1f, 0.1f, 0.1f);
            spriteBatch.DrawString(font, text, pos + new Vector2(-2, -2), textColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, text, pos + new Vector2(2, 2), textColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, text, pos + new Vector2(-2, 2), textColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, text, pos + new Vector2(2, -2), textColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, text, pos, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }
    }
}
