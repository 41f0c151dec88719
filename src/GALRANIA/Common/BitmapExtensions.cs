using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace GALRANIA.Common
{
static class BitmapExtensions
{
  /// <summary>
  /// Part segment of noOfSegments equal side-by-side parts, after cutting the margins off. The
  /// margins and the overlap, by which each part reaches into its neighbours, are fractions of the
  /// bitmap's width and height.
  /// </summary>
  internal static Bitmap HorizontalSegment(this Bitmap bitmap, float marginLeft, float marginTop, float marginRight, float marginBottom, int noOfSegments, int segment, float overlap)
  {
    float width = bitmap.Width * (1.0f - marginLeft - marginRight) / noOfSegments;
    float left = bitmap.Width * (marginLeft - overlap) + segment * width;
    Rectangle part = Rectangle.Round(RectangleF.FromLTRB(left, bitmap.Height * marginTop, left + width + 2 * overlap * bitmap.Width, bitmap.Height * (1.0f - marginBottom)));
    part.Intersect(new Rectangle(Point.Empty, bitmap.Size));
    return bitmap.Clone(part, PixelFormat.Format24bppRgb);
  }

  /// <summary>
  /// Dark pixels per ten thousand. An empty white page scores at most a few, a page with text
  /// or a picture far more.
  /// </summary>
  internal static double BlankLevel(this Bitmap bitmap)
  {
    BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
    byte[] row = new byte[bitmap.Width * 3];
    long dark = 0;
    for (int y = 0; y < bitmap.Height; ++y) {
      Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
      for (int x = 0; x < row.Length; x += 3) {
        if (row[x] + row[x + 1] + row[x + 2] < 384) {
          ++dark;
        }
      }
    }
    bitmap.UnlockBits(data);
    return 10000.0 * dark / ((long)bitmap.Width * bitmap.Height);
  }

  /// <summary>
  /// A copy with a red cross over the whole image, the mark of a connector that is not activated.
  /// </summary>
  internal static Bitmap Stamp(this Bitmap bitmap)
  {
    Bitmap stamped = new Bitmap(bitmap);
    using (Graphics graphics = Graphics.FromImage(stamped))
    using (Pen pen = new Pen(Color.Red, Math.Max(1, bitmap.Width / 50))) {
      graphics.DrawLine(pen, 0, 0, bitmap.Width, bitmap.Height);
      graphics.DrawLine(pen, 0, bitmap.Height, bitmap.Width, 0);
    }
    return stamped;
  }
}
}
