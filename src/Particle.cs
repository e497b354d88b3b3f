/*
 * Plain data holders: a particle's position, velocity, age in milliseconds, size and rotation,
 * plus medal-related tallies.
 */
using Microsoft.Xna.Framework;

namespace Flight
{
    public class Particle
    {
        public Vector2 Pos;
        public int Duration;

        public Vector2 Vel;

        public float size;
        public float rotation;

		public Particle(Vector2 pos, Vector2 vel)
        {
            Vel = vel;
            Pos = pos;
            Duration = 0;
        }
    }

    public class MedalConditions
    {
        public int PlayersLeft;
        public int EnemiesShot;
        /// <summary>
        /// Starts at -5000, not zero.
        /// </summary>
        public int Points = -5000;
    }
}
