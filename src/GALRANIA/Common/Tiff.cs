/*
 * Loads a TIFF through System.Drawing and keeps its dpi and description. The bitmap can be swapped
 * for a processed one, and Save writes it with LibTiff as 8-bit RGB, carrying over the loaded
 * resolution and the description.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using BitMiracle.LibTiff.Classic;

namespace GALRANIA.Common
{
/// <summary>
/// A TIFF image with its resolution and description. It is read through System.Drawing and
/// written through LibTiff, because System.Drawing writes neither resolution nor description
/// everywhere.
/// </summary>
class Tiff
{
  /// <summary>
  /// TIFF tag 270, ImageDescription.
  /// </summary>
  const int ImageDescriptionId = 270;

  internal Bitmap Bitmap;
  internal string Description;
  readonly SizeF m_Dpi;

  internal Tiff(string fileName)
  {
    using (Image image = Image.FromFile(fileName)) {
      m_Dpi = new SizeF(image.HorizontalResolution, image.VerticalResolution);
      // Checked first because GetPropertyItem throws when the property is missing.
      if (0 <= Array.IndexOf(image.PropertyIdList, ImageDescriptionId)) {
        // ASCII tag values end in NUL, which is trimmed here.
        Description = Encoding.ASCII.GetString(image.GetPropertyItem(ImageDescriptionId).Value).TrimEnd('\0');
      }
      // A copy, so the file is no longer held once the image is disposed.
      Bitmap = new Bitmap(image);
    }
  }

  /// <summary>
  /// Uses only the horizontal dpi.
  /// </summary>
  internal int Resolution { get { return (int)Math.Round(m_Dpi.Width); } }
  /// <summary>
  /// For example, 2480 pixels at 300 dpi give 2480 × 2.54 / 300 ≈ 21.0 cm.
  /// </summary>
  internal SizeF SizeCm { get { return new SizeF(Bitmap.Width * 2.54f / m_Dpi.Width, Bitmap.Height * 2.54f / m_Dpi.Height); } }

  internal void SetBitmap(Bitmap bitmap, bool disposeCurrent)
  {
    // With false, the old bitmap is left for the caller to dispose.
    if (disposeCurrent) {
      Bitmap.Dispose();
    }
    Bitmap = bitmap;
  }

  internal void DisposeBitmap()
  {
    Bitmap.Dispose();
  }

  /// <summary>
  /// Writes the bitmap as LZW-compressed RGB with the resolution and, if any, the description.
  /// </summary>
  internal void Save(string fileName)
  {
    using (BitMiracle.LibTiff.Classic.Tiff output = BitMiracle.LibTiff.Classic.Tiff.Open(fileName, "w")) {
      output.SetField(TiffTag.IMAGEWIDTH, Bitmap.Width);
      output.SetField(TiffTag.IMAGELENGTH, Bitmap.Height);
      output.SetField(TiffTag.SAMPLESPERPIXEL, 3);
      output.SetField(TiffTag.BITSPERSAMPLE, 8);
      output.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
      output.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
      output.SetField(TiffTag.COMPRESSION, Compression.LZW);
      // Values are in dots per inch, matching RESOLUTIONUNIT below.
      output.SetField(TiffTag.XRESOLUTION, m_Dpi.Width);
      output.SetField(TiffTag.YRESOLUTION, m_Dpi.Height);
      output.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
      if (!string.IsNullOrEmpty(Description)) {
        output.SetField(TiffTag.IMAGEDESCRIPTION, Description);
      }
      // Locking as 24bppRgb gives three bytes per pixel whatever the bitmap's own format.
      BitmapData data = Bitmap.LockBits(new Rectangle(Point.Empty, Bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
      byte[] row = new byte[Bitmap.Width * 3];
      for (int y = 0; y < Bitmap.Height; ++y) {
        // Rows can be padded, so each one starts at Scan0 plus y times Stride, and only Width × 3
        // bytes are copied.
        Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
        // BGR in memory, RGB in the file.
        for (int x = 0; x < row.Length; x += 3) {
          byte blue = row[x];
          row[x] = row[x + 2];
          row[x + 2] = blue;
        }
        output.WriteScanline(row, y);
      }
      // Unlocked before the using block closes the file.
      Bitmap.UnlockBits(data);
    }
  }
}
}
