/*
 * Builds small TIFF scans and releases them through the booklet splitter into the host's folder
 * connector. The tests check which halves come out, in what order and on which sheet. Release is
 * the path every test takes: it starts from default settings plus a per-test change, runs one
 * batch, then reads the index together with each written file's description. It also leaves the
 * output folder in the static s_Folder for the stamp test, and the assembly attribute runs the
 * tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using CB_BookletSplitter;
using Kofax.Eclipse.Base;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ReleaseTests
{
  static string s_Folder;

  /// <summary>
  /// A 20 dpi grey scan with a black band across both halves; a blank half has only a small dot.
  /// </summary>
  internal static string Scan(string description, float widthCm = 42, bool blankRight = false)
  {
    string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tif");
    int width = (int)(widthCm * 20 / 2.54), height = 236;
    using (Tiff tiff = Tiff.Open(fileName, "w")) {
      tiff.SetField(TiffTag.IMAGEWIDTH, width);
      tiff.SetField(TiffTag.IMAGELENGTH, height);
      tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
      tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
      tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
      tiff.SetField(TiffTag.XRESOLUTION, 20f);
      tiff.SetField(TiffTag.YRESOLUTION, 20f);
      tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
      tiff.SetField(TiffTag.IMAGEDESCRIPTION, description);
      for (int y = 0; y < height; ++y) {
        // Since && binds before ||, rows 51..99 are black across the width, or only on the left
        // half when blankRight is set. The dot, rows 201..206 at x 248..252 for the 330-pixel
        // width of 42 cm, is drawn in the right half either way.
        byte[] row = Enumerable.Range(0, width).Select(x => (byte)((x < width / 2 || !blankRight) && 50 < y && y < 100 || 200 < y && y < 207 && width * 3 / 4 < x && x < width * 3 / 4 + 6 ? 0 : 255)).ToArray();
        tiff.WriteScanline(row, y);
      }
    }
    return fileName;
  }

  /// <summary>
  /// Releases one batch through the splitter into the host's folder connector and returns one
  /// line "document page sheet description" for each page written to s_Folder.
  /// </summary>
  internal static string[] Release(Action<SplitterSettings> change, params string[][] documents)
  {
    // An empty stream yields the default settings. OfSize is cleared so that the default size
    // window plays no part in which scans are cut.
    SplitterSettings settings = SplitterSettings.Deserialize("test", Stream.Null);
    settings.OfSize = false;
    change(settings);
    BookletSplitter splitter = new BookletSplitter();
    using (MemoryStream stream = new MemoryStream()) {
      // The splitter takes its settings only as a stream, so they are written and read back.
      settings.Serialize("test", stream);
      stream.Position = 0;
      splitter.DeserializeSettings(stream);
    }
    FolderExporter folder = new FolderExporter();
    folder.Folder = s_Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    // The splitter comes first, and the default Connector is the folder connector's ID, so what it
    // releases goes on to folder.
    IList<IExporter> exporters = new List<IExporter>{ splitter, folder };
    splitter.StartRelease(exporters, new Job(), new Dictionary<string, string>(), new HostApplication("SN-1", "Pro"));
    for (int document = 0; document < documents.Length; ++document) {
      splitter.Release(new TiffDocument(document + 1, documents[document]));
    }
    splitter.EndRelease();
    return File.ReadAllLines(Path.Combine(folder.Folder, "index.txt")).Select(line => line + " " + new GALRANIA.Common.Tiff(Path.Combine(folder.Folder, line.Split(' ')[0] + "-" + line.Split(' ')[1] + ".tif")).Description).ToArray();
  }

  /// <summary>
  /// Four 42 cm sheets of an eight-page booklet; the tests expect each scan's Part 2/2 half to come
  /// out before its Part 1/2.
  /// </summary>
  static readonly string[] Booklet = { Scan("8|1"), Scan("2|7"), Scan("6|3"), Scan("4|5") };

  [Fact]
  public void SelectedDocumentIsCutIntoBookletOrderAndOthersPassWhole()
  {
    // Only document 1 is listed, so its four scans become pages 1..8 in reading order on sheets
    // 1..4, while document 2 passes unchanged.
    string[] pages = Release(settings => { settings.DocumentSelection = SplitterSettings.SelectionType.List; settings.DocumentList = "1"; }, Booklet, new[]{ Scan("A") });
    Assert.Equal(new[]{ "1 1 1 Part 2/2 of 8|1", "1 2 1 Part 1/2 of 2|7", "1 3 2 Part 2/2 of 6|3", "1 4 2 Part 1/2 of 4|5",
                        "1 5 3 Part 2/2 of 4|5", "1 6 3 Part 1/2 of 6|3", "1 7 4 Part 2/2 of 2|7", "1 8 4 Part 1/2 of 8|1", "2 1 1 A" }, pages);
  }

  [Fact]
  public void CoversAreDropped()
  {
    // The four flags drop pages 8, 1, 2 and 7, both sides of the outer sheet, leaving 3..6 on two
    // sheets.
    string[] pages = Release(settings => settings.DeleteCover = new[]{ true, true, true, true }, Booklet);
    Assert.Equal(new[]{ "1 1 1 Part 2/2 of 6|3", "1 2 1 Part 1/2 of 4|5", "1 3 2 Part 2/2 of 4|5", "1 4 2 Part 1/2 of 6|3" }, pages);
  }

  /// <summary>
  /// A narrow page between two cut sheets: insert next puts it between the halves of the sheet
  /// before it; insert before middle keeps the whole document one booklet.
  /// </summary>
  [Theory]
  [InlineData(false, "1 1 1 Part 2/2 of 1|2", "1 2 1 N", "1 3 2 Part 1/2 of 1|2", "1 4 3 Part 2/2 of 3|4", "1 5 3 Part 1/2 of 3|4")]
  [InlineData(true, "1 1 1 Part 2/2 of 1|2", "1 2 1 N", "1 3 2 Part 2/2 of 3|4", "1 4 2 Part 1/2 of 3|4", "1 5 3 Part 1/2 of 1|2")]
  public void InsertedPagesGoInsideTheBooklet(bool beforeMiddle, params string[] expected)
  {
    // The 5 cm scan N comes out whole after the first half of 1|2. Without beforeMiddle the rest
    // of 1|2 follows it; with it, 3|4 follows and the other half of 1|2 ends the document.
    string[] pages = Release(settings => { settings.InsertNext = true; settings.InsertBeforeMiddle = beforeMiddle; }, new[]{ Scan("1|2"), Scan("N", 5), Scan("3|4") });
    Assert.Equal(expected, pages);
  }

  [Theory]
  [InlineData(20, "1 1 1 Part 1/2 of B")]
  [InlineData(5, "1 1 1 Part 2/2 of B", "1 2 1 Part 1/2 of B")]
  public void BlankHalvesAreDroppedUpToTheLevel(int blankLevel, params string[] expected)
  {
    // The right half holds only the 5 by 6 pixel dot, so level 20 drops it and level 5 keeps both
    // halves.
    string[] pages = Release(settings => { settings.DeleteBlanks = true; settings.BlankLevel = blankLevel; }, new[]{ Scan("B", blankRight: true) });
    Assert.Equal(expected, pages);
  }

  /// <summary>
  /// Scans outside the size window, of another resolution or not in an image list stay whole.
  /// </summary>
  [Fact]
  public void UnselectedImagesStayWhole()
  {
    // The 42 cm scan is narrower than the 43 cm minimum width.
    Assert.Equal(new[]{ "1 1 1 W" }, Release(settings => { settings.OfSize = true; settings.MinimumCm = new System.Drawing.SizeF(43, 20); settings.MaximumCm = new System.Drawing.SizeF(45, 40); }, new[]{ Scan("W") }));
    Assert.Equal(new[]{ "1 1 1 W" }, Release(settings => { settings.OfResolution = true; settings.Resolution = 200; }, new[]{ Scan("W") }));
    Assert.Equal(new[]{ "1 1 1 W" }, Release(settings => { settings.ImageSelection = SplitterSettings.SelectionType.List; settings.ImageList = "one"; }, new[]{ Scan("W") }));
  }

  [Fact]
  public void HalvesAreStampedWhileNotActivated()
  {
    Release(settings => { }, new[]{ Scan("S", blankRight: true) });
    // Pixel (83, 118) is near the centre of the 165-pixel-wide left half, which is white in the
    // scan there; SN-1 was never activated.
    System.Drawing.Color centre = new GALRANIA.Common.Tiff(Path.Combine(s_Folder, "1-1.tif")).Bitmap.GetPixel(83, 118);
    Assert.Equal(System.Drawing.Color.Red.ToArgb(), centre.ToArgb());
  }
}
