/*
 * Names the two sky locations and the three ways the sky is used.
 */
namespace DarkSkies
{
    public enum SpaceLocation
    {
        North,
        South
    }

    public enum SpaceMode
    {
        Play,
        Practice,
        ScreenSaver
    }
}
