/*
 * The direction of a set-up item. Terminate is zero, the default value.
 */
namespace Feather.Core.SetUp
{
    public enum Direction
    {
        Terminate = 0,

        Input = 1,

        Output = 2
    }
}
