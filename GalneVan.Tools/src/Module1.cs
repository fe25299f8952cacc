/// <summary>
/// Holds an empty Main entry point, so running it does nothing.
/// </summary>
internal class Module1
{
    internal static void Main()
    {
    }
}
