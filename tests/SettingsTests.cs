/*
 * Writes settings streams field by field in the order Deserialize reads them, for versions 0 to 2.
 * It checks that fields a version lacks get defaults, and that an unknown version or a cut stream
 * falls back to all defaults. It also covers the page list parser and shows that the Express ID
 * alone does not activate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CB_BookletSplitter;
using GALRANIA.Common;
using Kofax.Eclipse.Base;
using Xunit;

public class SettingsTests
{
  static readonly Guid Target = Guid.NewGuid();

  static SplitterSettings Read(Stream input)
  {
    // Written leaves the stream at its end, so it is rewound before reading.
    input.Position = 0;
    return SplitterSettings.Deserialize("test", input);
  }

  /// <summary>
  /// A stream as the given version wrote it: version 0 lacks DeleteBlanks, BlankLevel and
  /// ShowSegments, version 1 lacks InsertBeforeMiddle.
  /// </summary>
  static Stream Written(int version)
  {
    MemoryStream stream = new MemoryStream();
    using (Serializer serializer = new Serializer(stream)) {
      serializer.Write(version);
      serializer.Write((int)SplitterSettings.SelectionType.List);
      serializer.Write("2-3");
      serializer.Write((int)SplitterSettings.SelectionType.FirstBook);
      serializer.Write(false);
      serializer.Write("1");
      foreach (float cm in new float[]{ 1, 2, 3, 4 }) {
        serializer.Write(cm);
      }
      serializer.Write(true);
      serializer.Write(300);
      foreach (bool cover in new[]{ true, false, true, false }) {
        serializer.Write(cover);
      }
      // From version 1, DeleteBlanks and BlankLevel come here, before InsertNext.
      if (0 < version) {
        serializer.Write(true);
        serializer.Write(7);
      }
      serializer.Write(true);
      // InsertBeforeMiddle sits between InsertNext and ShowSegments, so in a version 1 stream
      // ShowSegments follows InsertNext directly.
      if (1 < version) {
        serializer.Write(true);
      }
      if (0 < version) {
        serializer.Write(true);
      }
      serializer.Write(Target);
      serializer.WriteConnectorSettings(new Dictionary<Guid, byte[]>{ { Target, new byte[]{ 1, 2 } } });
    }
    return stream;
  }

  [Fact]
  public void Version2IsWrittenAndReadBack()
  {
    SplitterSettings settings = Read(Written(2));
    MemoryStream stream = new MemoryStream();
    settings.Serialize("test", stream);
    // Byte-for-byte equality shows that Serialize writes version 2 with every field in this order.
    Assert.Equal(((MemoryStream)Written(2)).ToArray(), stream.ToArray());
    Assert.Equal(new byte[]{ 1, 2 }, Read(stream).ConnectorSettings[Target]);
  }

  [Theory]
  [InlineData(0, false, 20, false, false)]
  [InlineData(1, true, 7, false, true)]
  [InlineData(2, true, 7, true, true)]
  public void OlderVersionsGetDefaultsForWhatTheyLack(int version, bool deleteBlanks, int blankLevel, bool insertBeforeMiddle, bool showSegments)
  {
    SplitterSettings settings = Read(Written(version));
    // Fields that every version writes must read back the same whatever the version.
    Assert.Equal(new object[]{ SplitterSettings.SelectionType.List, "2-3", SplitterSettings.SelectionType.FirstBook, "1", 4f, 300, true, Target },
                 new object[]{ settings.DocumentSelection, settings.DocumentList, settings.ImageSelection, settings.ImageList, settings.MaximumCm.Height, settings.Resolution, settings.InsertNext, settings.Connector });
    Assert.Equal(new object[]{ deleteBlanks, blankLevel, insertBeforeMiddle, showSegments },
                 new object[]{ settings.DeleteBlanks, settings.BlankLevel, settings.InsertBeforeMiddle, settings.ShowSegments });
  }

  [Fact]
  public void UnknownVersionOrCutStreamGivesTheDefaults()
  {
    MemoryStream unknown = new MemoryStream();
    // Version 3 is written as a four-byte int with nothing after it.
    new BinaryWriter(unknown).Write(3);
    byte[] written = ((MemoryStream)Written(2)).ToArray();
    // The second stream is version 2 minus its last byte, which cuts the connector settings short;
    // both streams must give the defaults checked below.
    foreach (Stream input in new[]{ unknown, new MemoryStream(written, 0, written.Length - 1) }) {
      SplitterSettings settings = Read(input);
      Assert.Equal(SplitterSettings.SelectionType.All, settings.DocumentSelection);
      Assert.Equal(20, settings.BlankLevel);
      Assert.Equal(FolderExporter.ConnectorId, settings.Connector);
      Assert.Empty(settings.ConnectorSettings);
    }
  }

  [Fact]
  public void NumberListReadsNumbersAndRangesUpToTheCount()
  {
    // 9 lies past the count 5 and is left out; spaces around items are allowed.
    Assert.Equal(new[]{ 1, 3, 4, 5 }, NumberList.Evaluate("1, 3-5,9", 5));
    Assert.Empty(NumberList.Evaluate(" ", 5));
    foreach (string list in new[]{ "x", "1,,2", "1-2-3", "-1" }) {
      Assert.Throws<InvalidListException>(() => NumberList.Evaluate(list, 5));
    }
  }

  [Fact]
  public void NoCodeActivates()
  {
    Assert.Throws<ArgumentException>(() => Utilities.ExpressId(null, "Pro"));
    ExportConnectorSettings.CreateInstance("test", "SN-1", "Pro");
    // Assert.Throws passes only for exactly Exception, not a subclass.
    Assert.Throws<Exception>(() => ExportConnectorSettings.Instance.Load(Utilities.ExpressId("SN-1", "Pro"), "SN-1", "Pro"));
    Assert.False(ExportConnectorSettings.Instance.Activated);
  }
}
