/*
 * Holds a declination value split into degree and minute parts.
 */
namespace DarkSkies
{
    public class Dec
    {
        public float Deg;
        public float Min;
    
    }
}
