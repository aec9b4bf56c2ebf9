/*
 * Names four straight directions and one diagonal, numbered from zero.
 */
namespace LanriRen.QUALARO.Components.Enums
{
    public enum Direction
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
        UpRight = 4
    }
}
