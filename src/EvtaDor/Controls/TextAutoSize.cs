namespace EvtaDor.Controls;

/// <summary>
/// Finds the largest font size at which label texts fit their labels.
/// </summary>
public class TextAutoSize
{
    // Average glyph width and line height relative to the font size.
    private const double charWidth = 0.6, lineHeight = 1.3;

    /// <summary>
    /// The largest size within min..max at which every label's text fits its current Width and
    /// Height; labels not laid out yet (no size) give min. apply sets the size on the labels.
    /// </summary>
    public static double GetMaxFontSize(double min, double max, bool apply, params Label[] labels)
    {
        double size = max;
        foreach (var label in labels)
        {
            if (label.Width <= 0 || label.Height <= 0)
            {
                size = min;
                continue;
            }
            int chars = Math.Max(1, (label.Text ?? string.Empty).Length);
            size = Math.Min(size, Math.Min(label.Width / (chars * charWidth), label.Height / lineHeight));
        }
        size = Math.Max(min, Math.Min(max, size));
        if (apply)
        {
            foreach (var label in labels) label.FontSize = size;
        }
        return size;
    }
}
