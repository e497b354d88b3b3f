/*
 * Shows an end-of-level results dialog with outlined stat text, up to three medals that blink
 * before staying visible, a hint for the next medal, and three touch buttons. The caller fills the
 * public stat fields, LvlStat and NextCondition, then calls Update and Draw each frame. Update
 * advances the shared blink timer and reports a button press by returning false and raising one of
 * Restart, GotoMenu or Next. Draw reads the same fields and turns LevelCompleted into the Next
 * button's enabled state. ResetBlink must be called before a results screen is shown to restart
 * the medal animation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Flight
{
    public class ResultsMenu : Dialog
    {
        public int EnemiesKilled;
        public int WavesDefeated;
        public int WavesTotal;
        public int FightersLost;
        public int Score;
        public bool Victory;

        private SpriteFont Font;
        private Button MenuBtn, RestartBtn, NextBtn;
        /// <summary>
        /// Restart, GotoMenu and Next are output flags: Update clears all three each frame and sets
        /// at most one, so the caller reads them right after Update returns false.
        /// </summary>
        public bool Restart;
        public bool GotoMenu;
        public bool Next;

        /// <summary>
        /// Copied into NextBtn.Enabled on every Draw, so a change takes effect at the next frame
        /// drawn.
        /// </summary>
        public bool LevelCompleted;

        public LevelStatus LvlStat;
        public MedalConditions NextCondition;
        /// <summary>
        /// Counts the 1000 ms blink cycles still to run; Update lowers it to 0 and stops there.
        /// </summary>
        static int numBlinks = 3;

        Vector2 GoldPos;
        Vector2 SilverPos;
        Vector2 BronzePos;

        /// <summary>
        /// The medal textures are static, so each new ResultsMenu reloads them and replaces the
        /// ones shared by every instance.
        /// </summary>
        private static Texture2D Gold;
        private static Texture2D Silver;
        private static Texture2D Bronze;

        public bool showWaves = true;
        /// <summary>
        /// Shown in red in place of the waves row when showWaves is false.
        /// </summary>
        public string sMsg = string.Empty;

        /// <summary>
        /// numBlinks and blink are static, so the blink state is shared by every ResultsMenu. It is
        /// reset by ResetBlink when a level starts.
        /// </summary>
        static float blink;
        /// <summary>
        /// The medal slots run right to left from bronze at x + 400 to gold at x + 300, all 50 px
        /// below the dialog's top edge.
        /// </summary>
        public ResultsMenu(Rectangle dimensions, ContentManager Content)
            : base(dimensions, Content)
        {
            // The three 94-pixel buttons are centred on the dialog with 160 px between their
            // centres. The -47 is half the width; for example, with Bounds.X = 0 and Width = 800, Menu
            // starts at x = 353. All three sit 140 px above the bottom edge.
            this.RestartBtn = new Button("restart", new Rectangle(this.Bounds.X + this.Bounds.Width / 2 - 47 - 160, this.Bounds.Y + this.Bounds.Height - 140, 94, 94), Content);
            this.MenuBtn = new Button("menu", new Rectangle(this.Bounds.X + this.Bounds.Width / 2 - 47, this.Bounds.Y + this.Bounds.Height - 140, 94, 94), Content);
            this.NextBtn = new Button("next", new Rectangle(this.Bounds.X + this.Bounds.Width / 2 - 47 + 160, this.Bounds.Y + this.Bounds.Height - 140, 94, 94), Content);
            this.Font = Content.Load<SpriteFont>("UIFont4");
            Gold = Content.Load<Texture2D>("gold");
            Silver = Content.Load<Texture2D>("silver");
            Bronze = Content.Load<Texture2D>("bronze");

            BronzePos = new Vector2(dimensions.X + 400, dimensions.Y + 50);
            SilverPos = new Vector2(dimensions.X + 350, dimensions.Y + 50);
            GoldPos = new Vector2(dimensions.X + 300, dimensions.Y + 50);
        }

        public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale)
        {
            this.Draw(spriteBatch, ResolutionScale, true);
            this.MenuBtn.Draw(spriteBatch, ResolutionScale);
            this.RestartBtn.Draw(spriteBatch, ResolutionScale);
            // Enabled is set before the button is drawn so that the state shown matches
            // LevelCompleted in this same frame.
            this.NextBtn.Enabled = this.LevelCompleted;
            this.NextBtn.Draw(spriteBatch, ResolutionScale);
            // Immediate sort mode with the resolution matrix means every draw below is issued in
            // code order and scaled to the screen, so later draws cover earlier ones.
            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ResolutionScale);

            // The title is drawn at 1.3 scale, in red for a defeat and in white for a victory.
            this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 50), !this.Victory ? "Defeat" : "Victory!", 1.3f, !this.Victory ? new Color(246, 107, 88) : Color.White);

            Vector2 wavesSize;
            if (showWaves)
            {
                // Each value is right-aligned by starting it at the right edge minus 70 minus its
                // measured width; with Bounds.X = 0, Width = 800 and a 40 px string, it starts at
                // x = 690 and ends 70 px inside the edge.
                wavesSize = this.Font.MeasureString(this.WavesDefeated.ToString() + " / " + this.WavesTotal);
                this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 150), "Waves Defeated: ", 1f, Color.White);
                this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + this.Bounds.Width - 70f - wavesSize.X, this.Bounds.Y + 150), this.WavesDefeated.ToString() + " / " + this.WavesTotal, 1f, Color.White);
            }
            else
            {
                this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 150), sMsg, 1f, new Color(246, 107, 88));
            }
            Vector2 enemiesSize = this.Font.MeasureString(this.EnemiesKilled.ToString());
            this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 210), "Enemies Defeated: ", 1f, Color.White);
            this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + this.Bounds.Width - 70f - enemiesSize.X, this.Bounds.Y + 210), this.EnemiesKilled.ToString(), 1f, Color.White);
            Vector2 fightersSize = this.Font.MeasureString(this.FightersLost.ToString());
            this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 270), "Fighters lost: ", 1f, Color.White);
            // The fighter count turns red as soon as any fighter was lost and stays white only at
            // zero.
            this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + this.Bounds.Width - 70f - fightersSize.X, this.Bounds.Y + 270), this.FightersLost.ToString(), 1f, this.FightersLost != 0 ? new Color(246, 107, 88) : Color.White);
            // The width is scaled by 0.9 because the score is drawn at 0.9 scale, which keeps its
            // right edge in line with the rows above.
            Vector2 scoreSize = this.Font.MeasureString(this.Score.ToString()) * 0.9f;
            this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 360), "Score: ", 1f, Color.White);
            this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + this.Bounds.Width - 70f - scoreSize.X, this.Bounds.Y + 360), this.Score.ToString(), 0.9f, Color.White);
            var col = new Color(202, 234, 104);
            // All three slots first get a green-tinted silver silhouette, so unearned medals still
            // show as empty places under the real textures drawn next.
            spriteBatch.Draw(Silver, BronzePos, null, col, 0f, Vector2.Zero, 1.2f, SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(Silver, SilverPos, null, col, 0f, Vector2.Zero, 1.2f, SpriteEffects.FlipHorizontally, 0f);
            spriteBatch.Draw(Silver, GoldPos, null, col, 0f, Vector2.Zero, 1.2f, SpriteEffects.FlipHorizontally, 0f);
            // During the blink cycles the earned medals appear only in the second half of each
            // 1000 ms cycle (blink above 500). After the last reset blink is never zeroed again,
            // so from 500 ms on they stay visible.
            if (blink > 500 || numBlinks < 0)
            {
                // Medals are cumulative: Silver also draws bronze, and Gold draws all three.
                if (LvlStat == LevelStatus.Bronze || LvlStat == LevelStatus.Silver || LvlStat == LevelStatus.Gold)
                spriteBatch.Draw(Bronze, BronzePos, null, Color.White, 0f, Vector2.Zero, 1.2f, SpriteEffects.FlipHorizontally, 0f);
                if (LvlStat == LevelStatus.Silver || LvlStat == LevelStatus.Gold)
                spriteBatch.Draw(Silver, SilverPos, null, Color.White, 0f, Vector2.Zero, 1.2f, SpriteEffects.FlipHorizontally, 0f);
                if (LvlStat == LevelStatus.Gold)
                spriteBatch.Draw(Gold, GoldPos, null, Color.White, 0f, Vector2.Zero, 1.2f, SpriteEffects.FlipHorizontally, 0f);
            }
            // The hint names the medal just above LvlStat, and no hint is drawn for Gold or when
            // NextCondition is null.
            if (this.LvlStat != LevelStatus.Bronze && this.LvlStat != LevelStatus.Silver && this.LvlStat != LevelStatus.Gold && this.NextCondition != null)
            {
                // Only one criterion is named, chosen in a fixed order: Points when above zero,
                // then EnemiesShot, and otherwise PlayersLeft even if it is zero.
                if (this.NextCondition.Points > 0)
                    this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 420), "Get " + this.NextCondition.Points + " points to unlock BRONZE!", 0.7f, Color.White);
                else if (this.NextCondition.EnemiesShot > 0)
                    this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 420), "Destroy " + this.NextCondition.EnemiesShot + " enemies to unlock BRONZE!", 0.7f, Color.White);
                else
                    this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 420), "Save " + this.NextCondition.PlayersLeft + " fighters to unlock BRONZE!", 0.7f, Color.White);
            }
            else if (this.LvlStat == LevelStatus.Bronze && this.NextCondition != null)
            {
                if (this.NextCondition.Points > 0)
                    this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 420), "Get " + this.NextCondition.Points + " points to unlock SILVER!", 0.7f, Color.White);
                else if (this.NextCondition.EnemiesShot > 0)
                    this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 420), "Destroy " + this.NextCondition.EnemiesShot + " enemies to unlock SILVER!", 0.7f, Color.White);
                else
                    this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 420), "Save " + this.NextCondition.PlayersLeft + " fighters to unlock SILVER!", 0.7f, Color.White);
            }
            else if (this.LvlStat == LevelStatus.Silver && this.NextCondition != null)
            {
                if (this.NextCondition.Points > 0)
                    this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 420), "Get " + this.NextCondition.Points + " points to unlock GOLD!", 0.7f, Color.White);
                else if (this.NextCondition.EnemiesShot > 0)
                    this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 420), "Destroy " + this.NextCondition.EnemiesShot + " enemies to unlock GOLD!", 0.7f, Color.White);
                else
                    this.DrawText(spriteBatch, this.Font, new Vector2(this.Bounds.X + 50, this.Bounds.Y + 420), "Save " + this.NextCondition.PlayersLeft + " fighters to unlock GOLD!", 0.7f, Color.White);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Makes the next results screen blink its medals again.
        /// </summary>
        public void ResetBlink()
        {
            // Both values are static, so this restarts the animation for every ResultsMenu at
            // once.
            numBlinks = 3;
            blink = 0;
        }

        public bool Update(GameTime gameTime, MouseState mouseState, MouseState lastMouseState, TouchCollection touchColl, Matrix ResolutionScale)
        {
            // The reset is checked before the time is added, so a cycle lasts a little over 1000
            // ms. Starting from 3, the medals are hidden for 500 ms four times: once before each
            // of the three resets and once after the last.
            if (blink > 1000 && numBlinks > 0)
            {
                blink = 0;
                numBlinks--;
            }
            // Only the milliseconds part of the elapsed time is added, so a frame longer than a
            // second adds less than its full length.
            blink += gameTime.ElapsedGameTime.Milliseconds;
            // The flags are cleared before the touches are checked, so a press counts for one call
            // only.
            this.GotoMenu = false;
            this.Restart = false;
            this.Next = false;
            foreach (TouchLocation touch in touchColl)
            {
                // Only touches that begin in this frame count, so a held finger does not fire
                // again.
                if (touch.State == TouchLocationState.Pressed)
                {
                    // The buttons are tested in a fixed order, Menu then Restart then Next, and
                    // the first hit ends the method, so a touch can raise only one flag.
                    if (this.MenuBtn.Inside(touch, ResolutionScale))
                    {
                        this.GotoMenu = true;
                        return false;
                    }
                    if (this.RestartBtn.Inside(touch, ResolutionScale))
                    {
                        this.Restart = true;
                        return false;
                    }
                    if (this.NextBtn.Inside(touch, ResolutionScale))
                    {
                        this.Next = true;
                        return false;
                    }
                }
            }
            // True means the dialog stays open with no button pressed.
            return true;
        }

        /// <summary>
        /// Builds a black outline by drawing the text four times, 1.7 px off on each diagonal, then
        /// the colored text on top. The offset is not multiplied by scale, so the outline is the
        /// same thickness at every text size.
        /// </summary>
        private void DrawText(SpriteBatch spriteBatch, SpriteFont font, Vector2 pos, string text, float scale, Color color)
        {
            Color shadowColor = Color.Black;
            spriteBatch.DrawString(font, text, pos + new Vector2(-1.7f, -1.7f), shadowColor, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, text, pos + new Vector2(1.7f, 1.7f), shadowColor, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, text, pos + new Vector2(-1.7f, 1.7f), shadowColor, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, text, pos + new Vector2(1.7f, -1.7f), shadowColor, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, text, pos, color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
        }


    }
}
