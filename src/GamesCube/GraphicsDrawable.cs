/*
 * Plots three live traces, X in green, Y in blue and Z in red, over a light blue background with a
 * solid centre line and dashed quarter lines. AddValue appends one point to each path, and Draw
 * strokes the paths. Both take pathsLock, so adding and drawing never use the paths at the same
 * time.
 */
using EvtaDor.Others;

namespace GamesCube;

public class GraphicsDrawable : IDrawable
{
    private float height;
    private float[] dashPattern = [5, 5];
    public PathF pathFx = new();
    public PathF pathFy = new();
    public PathF pathFz = new();
    public readonly object pathsLock = new();

    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        height = dirtyRect.Height;

        canvas.FillColor = Colors.LightBlue;
        canvas.FillRectangle(dirtyRect);

        canvas.StrokeSize = 1;
        canvas.StrokeColor = Colors.Gray;
        canvas.DrawLine(0, dirtyRect.Height * 0.5F, dirtyRect.Width, dirtyRect.Height * 0.5F);
        canvas.StrokeDashPattern = dashPattern;
        canvas.StrokeDashOffset = 10;
        canvas.StrokeColor = Colors.Gray;
        canvas.DrawLine(0, dirtyRect.Height * 0.25F, dirtyRect.Width, dirtyRect.Height * 0.25F);
        canvas.DrawLine(0, dirtyRect.Height * 0.75F, dirtyRect.Width, dirtyRect.Height * 0.75F);
        // Resets the dash pattern so the traces drawn below are solid.
        canvas.StrokeDashPattern = null;
        canvas.StrokeDashOffset = 0;

        canvas.StrokeSize = 2;

        lock (pathsLock)
        {
            canvas.StrokeColor = Colors.Green;
            canvas.DrawPath(pathFx);
            canvas.StrokeColor = Colors.Blue;
            canvas.DrawPath(pathFy);
            canvas.StrokeColor = Colors.Red;
            canvas.DrawPath(pathFz);
        }

        // Once a trace has more points than the view is wide, it would run past the right edge, so
        // all three traces restart from the left.
        if (pathFx.Count > dirtyRect.Width)
        {
            lock (pathsLock)
            {
                pathFx = new PathF();
                pathFy = new PathF();
                pathFz = new PathF();
            }
        }
    }

    public void AddValue(float valX, float valY, float valZ)
    {
        lock (pathsLock)
        {
            // The point count becomes the x position. A value of 0 maps to the centre line and ±1
            // to the quarter lines; with height 200, 1 gives 150 and -1 gives 50. height comes
            // from the last Draw, so points added before any draw all land at 0.
            pathFx.LineTo(pathFx.Count, valX * height / 4 + (height / 2));
            pathFy.LineTo(pathFy.Count, valY * height / 4 + (height / 2));
            pathFz.LineTo(pathFz.Count, valZ * height / 4 + (height / 2));
        }
    }
}
