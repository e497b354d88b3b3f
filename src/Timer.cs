/*
 * Counts up milliseconds fed in by the caller and latches Fired once the total passes the period.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Flight
{
    class Timer
    {
        public bool Enabled;
        public int Milliseconds;
        public bool Fired;

        private int counter;

        public Timer()
        {
            Enabled = false;
            Milliseconds = 0;
            Fired = false;
        }

        public Timer(int milliseconds)
        {
            Enabled = true;
            Milliseconds = milliseconds;
            Fired = false;
        }

        /// <summary>
        /// Also zeroes the count, so a reused timer measures from this call.
        /// </summary>
        public void Set(int milliseconds)
        {
            Enabled = true;
            Milliseconds = milliseconds;
            Fired = false;
            counter = 0;
        }

      
        public void Update(int milliseconds)
        {
            counter += milliseconds;
            // Strictly greater: with a 100 ms period, updates of 50 and 50 leave Fired false and a
            // third sets it, until Set.
            if (counter > Milliseconds)
                Fired = true;
        }
    }
}
