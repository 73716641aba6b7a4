/*
 * Draws the credits picture over the whole viewport, beneath the CreditsScreen.
 */
namespace DarkSkies
{
    class Credits : Help
    {
        public Credits()
            : base("textures/credits")
        {
        }
    }
}
