/*
 * Shows an upgrade offer over a dialog: a background panel, a large rotated enemy sprite, an
 * arrow, a close icon and three outlined text lines. The constructor loads the assets and fixes
 * every position from the dialog rectangle once, so later draws only read those fields. Each frame
 * Update maps touch and mouse input back into the layout's unscaled coordinates and returns false
 * when the close icon is hit, which tells the caller to drop the dialog. Any other new touch opens
 * the store through the activity.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;

namespace Flight
{
  public class UpgradeDialog : Dialog
  {
        private Texture2D Background;
        private Texture2D Player;
        private Texture2D Arrow;
        private Texture2D Close;
        private Rectangle Dimensions;
        private Rectangle UpgradeRect;

        private SpriteFont Font;

        private Vector2 LabelTextSize;
        private Vector2 SubLabelTextSize;
        private Vector2 UpgradeTextSize;

        private Vector2 PlayerPos;
        private Vector2 ArrowPos;
        private Vector2 ClosePos;

        private string label;
        private string sublabel;
        private string upgradeText;

        private float rotateIter;

        /// <summary>
        /// Positions are offsets from the dialog's right and bottom edges, so they follow the
        /// rectangle passed in.
        /// </summary>
        public UpgradeDialog(Rectangle dimensions, ContentManager Content)
      : base(dimensions, Content)
    {
        Dimensions = dimensions;
        Background = Content.Load<Texture2D>("upgradeBack2");
        Font = Content.Load<SpriteFont>("UIFont4");
        Player = Content.Load<Texture2D>("enemyBomber1");
        Arrow = Content.Load<Texture2D>("return3");
        Close = Content.Load<Texture2D>("close");

        PlayerPos =  new Vector2(Dimensions.X + Dimensions.Width - 95, Dimensions.Y + Dimensions.Height - 95);
        ArrowPos = new Vector2(Dimensions.X + Dimensions.Width - 495, Dimensions.Y + Dimensions.Height - 95);
        ClosePos = new Vector2(Dimensions.X + Dimensions.Width - 40, Dimensions.Y + 50);
        
        label = "Unlock FULL Version";
        sublabel = "All 30 levels without ads!";
        upgradeText = "Upgrade now";

        // Sizes are scaled by the same factors used when drawing, so centering uses the drawn
        // width: a 200-wide label draws 220 wide and starts 110 left of center.
        LabelTextSize = Font.MeasureString(label) * 1.1f;
        SubLabelTextSize = Font.MeasureString(sublabel) * 0.8f;
        UpgradeTextSize = Font.MeasureString(upgradeText) * 0.8f;

        // Fixed-size area set up under the offer, reaching 5 pixels above the dialog's bottom
        // edge.
        UpgradeRect = new Rectangle(Dimensions.X + Dimensions.Width/2 - 170, Dimensions.Y + Dimensions.Height - 205, 470, 200);
    }

    /// <summary>
    /// The base dialog draws first, then a second batch with the resolution matrix layers the
    /// panel, sprites and text on top.
    /// </summary>
    public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale)
    {
        Draw(spriteBatch, ResolutionScale, true);

        spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ResolutionScale);
        // The panel is inset 20 pixels on every side of the dialog rectangle.
        spriteBatch.Draw(Background, new Rectangle(Dimensions.X + 20, Dimensions.Y + 20, Dimensions.Width - 40, Dimensions.Height - 40), Color.White);
        
        // Drawn around its center at twice size and turned -0.8 radians.
        spriteBatch.Draw(Player, PlayerPos, null, Color.White, -0.8f, new Vector2(Player.Width / 2, Player.Height / 2), 2.0f, SpriteEffects.None, 0.0f);
        spriteBatch.Draw(Arrow, ArrowPos, null, Color.LightYellow, 0.0f, new Vector2(Arrow.Width / 2, Arrow.Height / 2), 0.8f, SpriteEffects.FlipHorizontally, 0.0f);
        spriteBatch.Draw(Close, ClosePos, null, Color.LightYellow, 0.0f, new Vector2(Arrow.Width / 2, Arrow.Height / 2), 1.0f, SpriteEffects.None, 0.0f);

        // The upgrade line sits 50 pixels left of center, near the bottom beside the arrow.
        DrawText(spriteBatch, Font, new Vector2(Dimensions.X + Dimensions.Width / 2 - UpgradeTextSize.X / 2 - 50, Dimensions.Y + Dimensions.Height - 105), upgradeText, 0.8f, Color.LightGoldenrodYellow);
        DrawText(spriteBatch, Font, new Vector2(Dimensions.X + Dimensions.Width / 2 - LabelTextSize.X / 2, Dimensions.Y + 70), label, 1.1f, Color.White);
        DrawText(spriteBatch, Font, new Vector2(Dimensions.X + Dimensions.Width / 2 - SubLabelTextSize.X / 2, Dimensions.Y + 170), sublabel, 0.8f, Color.White);

        spriteBatch.End();
    }

    public bool Update(GameTime gameTime, MouseState mouseState, MouseState lastMouseState, TouchCollection touchColl, Matrix ResolutionScale, Activity1 activity)
      {
          // Advances by 0.003 per millisecond, 3 per second of game time.
          rotateIter += gameTime.ElapsedGameTime.Milliseconds * 0.003f;

          foreach (TouchLocation loc in touchColl)
          {
              if (loc.State == TouchLocationState.Pressed)
              {
                  // Touch positions are in screen pixels; the inverse resolution matrix brings
                  // them into the layout space where ClosePos lives.
                  Vector2 touchPos = Vector2.Transform(new Vector2(loc.Position.X, loc.Position.Y), Matrix.Invert(ResolutionScale));

                  // A press within 35 units of the close icon's center closes the dialog.
                  if ((ClosePos - touchPos).Length() < 35)
                  {
                      return false;
                  }
                  else
                  {
                      // Any other new touch, anywhere on screen, opens the store, and the loop
                      // goes on over the remaining touches.
                      activity.OpenStore();
                  }
              }
          }

          // Only the frame the left button goes down counts, so a held button does not fire again;
          // mouse clicks can only close, never open the store.
          if (mouseState.LeftButton == ButtonState.Pressed && lastMouseState.LeftButton == ButtonState.Released)
          {
              Vector2 touchPos = Vector2.Transform(new Vector2(mouseState.X, mouseState.Y), Matrix.Invert(ResolutionScale));
              if ((ClosePos - touchPos).Length() < 35)
              {
                  return false;
              }
          }
          return true;

      }

    /// <summary>
    /// Four dark copies offset 2 pixels diagonally each way, then the colored text on top, give an
    /// outline.
    /// </summary>
    private void DrawText(SpriteBatch spriteBatch, SpriteFont font, Vector2 pos, string text, float scale, Color c)
      {
        Color dark = new Color(0.1f, 0.1f, 0.1f);

        spriteBatch.DrawString(font, text, pos + new Vector2(-2, -2), dark, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
        spriteBatch.DrawString(font, text, pos + new Vector2(2, 2), dark, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
        spriteBatch.DrawString(font, text, pos + new Vector2(-2, 2), dark, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
        spriteBatch.DrawString(font, text, pos + new Vector2(2, -2), dark, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
        spriteBatch.DrawString(font, text, pos, c, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
     }

  }
}
