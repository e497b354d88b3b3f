using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Flight
{
    /// <summary>
    /// Draws a framed panel: an 8-pixel border of corner and side textures around a filled inside
    /// area, all laid out once in the constructor from the given dimensions.
    /// </summary>
    public class Dialog
    {

        private Texture2D corner, side;
        public Texture2D inside;
        private Texture2D insideWhite;
        public Color ColorTint;
        public bool Tint = false;

        protected Rectangle q;
        private Rectangle TopLeft;
        private Rectangle Left;
        private Rectangle BottomLeft;
        private Rectangle Bottom;
        private Rectangle BottomRight;
        private Rectangle Right;
        private Rectangle TopRight;
        private Rectangle Top;
        private Rectangle Inside;
        public Dialog(Rectangle dimensions, ContentManager Content)
        {
            q = dimensions;
            int thickness = 8;
            TopLeft = new Rectangle(q.X, q.Y, thickness, thickness);
            Left = new Rectangle(q.X, q.Y + thickness, thickness, q.Height - thickness * 2);
            BottomLeft = new Rectangle(q.X, q.Y + q.Height, thickness, thickness);
            Bottom = new Rectangle(q.X + thickness, q.Y + q.Height, thickness, q.Width - thickness*2);
            BottomRight = new Rectangle(q.X + q.Width - thickness, q.Y + q.Height, thickness, thickness);
            Right = new Rectangle(q.X + q.Width - thickness, q.Y + thickness, thickness, q.Height - thickness * 2);
            TopRight = new Rectangle(q.X + q.Width - thickness, q.Y, thickness, thickness);
            Top = new Rectangle(q.X + q.Width - thickness, q.Y, thickness, q.Width - thickness *2);
            // The inside is inset by half the border thickness so its edges sit under the frame.
            // For a 100x60 panel at 0,0 it is 4,4 sized 92x52.
            Inside = new Rectangle(q.X + thickness /2, q.Y + thickness/2, q.Width - thickness, q.Height - thickness);

            corner = Content.Load<Texture2D>("dialogCorner");
            side = Content.Load<Texture2D>("dialogSide");
            inside = Content.Load<Texture2D>("dialogInside");
            insideWhite = Content.Load<Texture2D>("buttonWhiteInside");

        }

        public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale, bool enabled)
        {
            // Immediate mode with the resolution matrix, so every position here is in unscaled
            // game units.
            spriteBatch.Begin(SpriteSortMode.Immediate,
              BlendState.AlphaBlend,
              null, null, null, null,
              ResolutionScale);

            Color c = Color.White;
            if(!enabled)
            {
                c = Color.Gray;
            }
            // A set tint overrides the gray used for a disabled panel.
            if (Tint)
            {
                c = ColorTint;
            }
            if (enabled)
            {
                spriteBatch.Draw(inside, Inside, c);
            }
            else
            {
                spriteBatch.Draw(insideWhite, Inside, c);
            }
            spriteBatch.Draw(corner, TopLeft, c);
            spriteBatch.Draw(side, Left, c);
            // Pieces below and to the right reuse the same corner and side textures, rotated a
            // quarter turn about their top-left origin or flipped, so only one corner and one side
            // image are needed.
            spriteBatch.Draw(corner, BottomLeft, null, c, -(float)(Math.PI/2), Vector2.Zero, SpriteEffects.None, 0);
            spriteBatch.Draw(side, Bottom, null, c, -(float)(Math.PI / 2), Vector2.Zero, SpriteEffects.None, 0);
            spriteBatch.Draw(corner, BottomRight, null, c, -(float)(Math.PI / 2), Vector2.Zero, SpriteEffects.FlipVertically, 0);
            spriteBatch.Draw(side, Right, null, c, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(corner, TopRight, null, c, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(side, Top, null, c, (float)(Math.PI / 2), Vector2.Zero, SpriteEffects.None, 0);

            
            
            spriteBatch.End();
        }
        
    }
}
