/*
 * Holds a right ascension value split into hour and minute parts.
 */
namespace DarkSkies
{
    public class RA
    {
        public float Hour;
        public float Min;
    }
}
