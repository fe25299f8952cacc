/*
 * Two three-step scales, Importance and Priority, each running from Low 0 through Medium 1 to High
 * 2.
 */
namespace TxtWriter
{
    public enum Importance : int
    {
        Low = 0,
        Medium = 1,
        High = 2,
    }

    public enum Priority : int
    {
        Low = 0,
        Medium = 1,
        High = 2,
    }
}
