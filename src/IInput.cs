/*
 * The service through which components find the Input component.
 */
using Microsoft.Xna.Framework.Input;

namespace DarkSkies
{
    public interface IInput
    {
        GamePadState[] GamePads { get; }
    }
}
