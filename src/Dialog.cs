/*
 * Draws a framed panel from a corner texture, a side strip and an inside fill. The constructor
 * computes every piece's rectangle once from the bounds with an 8 px border. Draw reuses the
 * single corner and side textures for all four edges by rotating or flipping them. Bounds are
 * fixed at construction, so moving or resizing a panel needs a new instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Flight
{
    public class Dialog
    {

        private Texture2D corner, side;
        public Texture2D inside;
        private Texture2D insideWhite;
        public Color ColorTint;
        public bool Tint = false;

        protected Rectangle Bounds;
        private Rectangle TopLeft;
        private Rectangle Left;
        private Rectangle BottomLeft;
        private Rectangle Bottom;
        private Rectangle BottomRight;
        private Rectangle Right;
        private Rectangle TopRight;
        private Rectangle Top;
        private Rectangle Inside;
        /// <summary>
        /// For bounds (0,0,100,60), TopLeft is (0,0,8,8), Left is (0,8,8,44) and Inside is inset by
        /// half the border at (4,4,92,52), so the fill runs under the frame. The bottom pieces are
        /// anchored at the bottom edge and the top strip at the right corner, because Draw rotates
        /// them about their top-left point. Their width and height are given in the texture's
        /// unrotated frame.
        /// </summary>
        public Dialog(Rectangle dimensions, ContentManager Content)
        {
            Bounds = dimensions;
            int thickness = 8;
            TopLeft = new Rectangle(Bounds.X, Bounds.Y, thickness, thickness);
            Left = new Rectangle(Bounds.X, Bounds.Y + thickness, thickness, Bounds.Height - thickness * 2);
            BottomLeft = new Rectangle(Bounds.X, Bounds.Y + Bounds.Height, thickness, thickness);
            Bottom = new Rectangle(Bounds.X + thickness, Bounds.Y + Bounds.Height, thickness, Bounds.Width - thickness*2);
            BottomRight = new Rectangle(Bounds.X + Bounds.Width - thickness, Bounds.Y + Bounds.Height, thickness, thickness);
            Right = new Rectangle(Bounds.X + Bounds.Width - thickness, Bounds.Y + thickness, thickness, Bounds.Height - thickness * 2);
            TopRight = new Rectangle(Bounds.X + Bounds.Width - thickness, Bounds.Y, thickness, thickness);
            Top = new Rectangle(Bounds.X + Bounds.Width - thickness, Bounds.Y, thickness, Bounds.Width - thickness *2);
            Inside = new Rectangle(Bounds.X + thickness /2, Bounds.Y + thickness/2, Bounds.Width - thickness, Bounds.Height - thickness);

            corner = Content.Load<Texture2D>("dialogCorner");
            side = Content.Load<Texture2D>("dialogSide");
            inside = Content.Load<Texture2D>("dialogInside");
            insideWhite = Content.Load<Texture2D>("buttonWhiteInside");

        }

        /// <summary>
        /// Colour is white when enabled and gray when not, and Tint replaces either with ColorTint.
        /// A disabled panel swaps the fill for the white inside texture so the colour shows
        /// through.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale, bool enabled)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate,
              BlendState.AlphaBlend,
              null, null, null, null,
              ResolutionScale);

            Color c = Color.White;
            if(!enabled)
            {
                c = Color.Gray;
            }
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
            // A quarter turn counterclockwise about the top-left point lifts the bottom pieces up
            // into the bounds. For the example bounds, Bottom anchored at y 60 covers y 52 to 60
            // and x 8 to 92.
            spriteBatch.Draw(corner, BottomLeft, null, c, -(float)(Math.PI/2), Vector2.Zero, SpriteEffects.None, 0);
            spriteBatch.Draw(side, Bottom, null, c, -(float)(Math.PI / 2), Vector2.Zero, SpriteEffects.None, 0);
            spriteBatch.Draw(corner, BottomRight, null, c, -(float)(Math.PI / 2), Vector2.Zero, SpriteEffects.FlipVertically, 0);
            spriteBatch.Draw(side, Right, null, c, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(corner, TopRight, null, c, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
            // A quarter turn clockwise about the top-left point makes the top strip run left from
            // the top-right corner, covering x 8 to 92 along the top edge.
            spriteBatch.Draw(side, Top, null, c, (float)(Math.PI / 2), Vector2.Zero, SpriteEffects.None, 0);

            
            
            spriteBatch.End();
        }
        
    }
}
