/*
 * Draws the purchase picture over the whole viewport, beneath the BuyScreen.
 */
namespace DarkSkies
{
    class Buy : Help
    {
        public Buy()
            : base("textures/buy")
        {
        }
    }
}
