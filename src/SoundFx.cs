/*
 * Plays a night sound now and then, at random intervals.
 */
using System;

namespace DarkSkies
{
    public class SoundFx
    {
        static readonly string[] nightSounds = { "owl", "crickets" };

        Random random = new Random();
        /// <summary>
        /// The first sound comes 5 seconds after creation.
        /// </summary>
        float untilNext = 5f;

        public void Update(float seconds)
        {
            untilNext -= seconds;
            if (untilNext <= 0)
            {
                DarkSkiesGame.PlaySound(nightSounds[random.Next(nightSounds.Length)]);
                // NextDouble lies in [0, 1), so the next sound comes between 5 and just under 20
                // seconds later.
                untilNext = 5f + (float)random.NextDouble() * 15f;
            }
        }
    }
}
