/*
 * Plays a 13-frame explosion flipbook at a set rectangle, with a second 13-frame set drawn by
 * Draw2. Both sets share one frame index, so Update advances them together. It moves to the next
 * frame once more than animSpeed milliseconds have built up, then either wraps when Loop is set or
 * stops past the last frame. The caller positions the animation with SetPos, sizes it with Setup,
 * calls Update each frame, and draws while Update still returns true. Each instance gets a random
 * rotation at construction that stays fixed for its life.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Flight
{
    public class ExplosionAnimation
    {
        public List<Texture2D> images;
        public List<Texture2D> images2;
        public bool Loop;
        private Rectangle rect;
        private int currImg;
        /// <summary>
        /// Milliseconds per frame; at most one frame advances per Update call, however much time
        /// has passed.
        /// </summary>
        public float animSpeed = 30f;
        private float animCounter;
        private float rotation;
        /// <summary>
        /// Shared by all instances, so every rotation comes from one sequence rather than a new
        /// generator per object.
        /// </summary>
        private static Random r = new Random();
        public ExplosionAnimation(ContentManager Content)
        {
            images = new List<Texture2D>();
            images2 = new List<Texture2D>();
            // images2 must keep the same count as images, because Draw2 indexes it with currImg
            // but checks currImg against images.Count.
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_001"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_002"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_003"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_004"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_005"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_006"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_007"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_008"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_009"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_010"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_011"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_012"));
            images.Add(Content.Load<Texture2D>("Explosion/Explosion_013"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_001"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_002"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_003"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_004"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_005"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_006"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_007"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_008"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_009"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_010"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_011"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_012"));
            images2.Add(Content.Load<Texture2D>("Explosion2/Explosion_013"));
            // Random angle in radians, from 0 to 6.27.
            rotation = r.Next(628) / 100f;
            
        }
        public void SetPos(Vector2 pos)
        {
            rect.X = (int)pos.X;
            rect.Y = (int)pos.Y;
        }
        /// <summary>
        /// Sets only the draw size; the position comes from SetPos.
        /// </summary>
        public void Setup(Vector2 pos, int width, int height)
        {
            rect.Width = width;
            rect.Height = height;
        }
        /// <summary>
        /// rect's X and Y act as the image centre because the origin is the middle of the texture.
        /// When half is set, the image is drawn at half size and the angle is multiplied by pi/2,
        /// so it differs from the full-size angle.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, bool half, Matrix ResolutionScale)
        {
            if (currImg >= images.Count && !Loop)
            {
                return;
            }
            spriteBatch.Begin(SpriteSortMode.Immediate,
              BlendState.AlphaBlend,
              null, null, null, null,
              ResolutionScale);
			if(half)
			{
				spriteBatch.Draw(images[currImg], new Rectangle(rect.X, rect.Y, rect.Width/2, rect.Height/2), null, Color.White, rotation * (float)Math.PI /2, new Vector2(images[currImg].Width/2, images[currImg].Height /2), SpriteEffects.None, 0);
			}
			else
			{
            	spriteBatch.Draw(images[currImg],rect, null, Color.White, rotation, new Vector2(images[currImg].Width/2, images[currImg].Height /2), SpriteEffects.None, 0);
			}
            spriteBatch.End();
        }
        /// <summary>
        /// Draws the second set at half the rect size, or at a quarter when half is set. In the
        /// quarter case the origin is a quarter of the texture size rather than its middle.
        /// </summary>
        public void Draw2(SpriteBatch spriteBatch, bool half, Matrix ResolutionScale)
        {
            if (currImg >= images.Count && !Loop)
            {
                return;
            }
            spriteBatch.Begin(SpriteSortMode.Immediate,
              BlendState.AlphaBlend,
              null, null, null, null,
              ResolutionScale);
            if (half)
            {
                spriteBatch.Draw(images2[currImg], new Rectangle(rect.X, rect.Y, rect.Width / 4, rect.Height / 4), null, Color.White, rotation * (float)Math.PI / 2f, new Vector2(images2[currImg].Width / 4, images2[currImg].Height / 4), SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(images2[currImg], new Rectangle(rect.X, rect.Y, rect.Width / 2, rect.Height / 2), null, Color.White, rotation, new Vector2(images2[currImg].Width / 2, images2[currImg].Height / 2), SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }
        /// <summary>
        /// Without Loop, returns false once currImg has passed the last frame, and Draw and Draw2
        /// then draw nothing. With Loop, currImg wraps to 0 and the method always returns true.
        /// animCounter resets to 0 instead of carrying over the extra time, so at 16 ms per call
        /// the frame changes every second call, about every 32 ms.
        /// </summary>
        public bool Update(GameTime gameTime)
        {
            animCounter += gameTime.ElapsedGameTime.Milliseconds;
            if(animCounter > animSpeed)
            {
                animCounter = 0;
                currImg++;
                if (currImg >= images.Count && Loop)
                {
                    currImg = 0;
                }
            }
            if (currImg >= images.Count && !Loop)
            {
                return false;
            }
            return true;
        }

    }
}
