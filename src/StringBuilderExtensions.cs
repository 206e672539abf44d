/*
 * Empties a StringBuilder and lets its buffer shrink to the minimum.
 */
using System.Text;
public static class StringBuilderExtensions
{
    public static void ClearAndShrink(this StringBuilder builder)
    {
        builder.Length = 0;
        // Must follow the Length reset, because setting Capacity below Length throws.
        builder.Capacity = 0;
    }
}
