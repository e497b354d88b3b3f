/*
 * Simulates a brief puff of 3 to 7 smoke particles flying out from one point. The constructor
 * randomises each particle's velocity, size and rotation. Update moves and shrinks the particles
 * and returns false once more than 2000 ms have passed. Draw renders all particles with a texture
 * the caller supplies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Flight
{
    public class Explosion
    {
        public List<Particle> particles;
        private int maxTime = 2000;

        public int maxParticles;
        private float PlaceSmokeCounter;
        public Explosion(Vector2 origin)
        {
            Random r = new Random();
            particles = new List<Particle>();
            maxParticles = r.Next(5) + 3;
            for (int i = 0; i < maxParticles; i++)
            {
                // Each component falls between -0.5 and 0.49 before the 2.1 scale, giving about
                // -1.05 to 1.03. Sizes run from 3 to 8 and rotations from 0 to 6.27 radians.
                Vector2 v = new Vector2((r.Next(100) - 50) / 100.0f, (r.Next(100) - 50)  /100.0f);
                v *= 2.1f;
                Particle p = new Particle(origin, v);
                p.size = r.Next(6) + 3;
                p.rotation = r.Next(628)/100f;
                particles.Add(p);
            }
        }

        public bool Update(GameTime gametime)
        {
            PlaceSmokeCounter += gametime.ElapsedGameTime.Milliseconds;
            if (PlaceSmokeCounter > maxTime)
            {
                return false;
            }
            for (int i = particles.Count - 1; i > -1; i--)
            {
                Particle p = particles[i];

                // Velocity is in units per 10 ms, so a 16 ms frame moves a particle 1.6 times its
                // velocity. The 1% decay of speed and size is applied once per call, so it depends
                // on the frame rate.
                Vector2 n = Vector2.Multiply(p.Vel, gametime.ElapsedGameTime.Milliseconds / 10.0f);
                p.Pos = p.Pos + n;
                p.Vel *= .99f;
                p.size *= .99f;
            }
            return true;
        }

        public void Draw(SpriteBatch spriteBatch, Texture2D tex, Matrix ResolutionScale)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate,
              BlendState.AlphaBlend,
              null, null, null, null,
              ResolutionScale);
            for (int i = 0; i < particles.Count; i++)
            {
                Particle p = particles[i];
                // The origin is the texture centre, and the rectangle is shifted left by half the
                // particle size.
                spriteBatch.Draw(tex, new Rectangle( (int)p.Pos.X - (int)(p.size / 2.0f), (int)p.Pos.Y, (int)p.size, (int)p.size), null, Color.DarkGray, p.rotation, new Vector2(tex.Width / 2, tex.Height / 2), SpriteEffects.None, 0f);
                
            }
            spriteBatch.End();
        }
    }
}
