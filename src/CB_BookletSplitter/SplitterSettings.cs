/*
 * Holds the splitter's options, reads and writes them as a versioned binary record, and lets the
 * user edit them in a setup dialog. Deserialize reads version 0, 1 or 2 and fills fields an older
 * version lacks with defaults. Any failure, including an unknown version, replaces every field
 * with a regional default set. Serialize always writes version 2 in the order case 2 reads it, so
 * a write followed by a read returns the same values. Setup copies the fields into the dialog and
 * takes them back only when it closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Kofax.Eclipse.Base;

namespace CB_BookletSplitter
{
using Dialog;

class SplitterSettings
{
  /// <summary>
  /// Stored as its int value, so reordering the members changes what saved settings mean.
  /// </summary>
  internal enum SelectionType
  {
    All,
    List,
    FirstBook,
  };

  internal SelectionType DocumentSelection;
  internal string        DocumentList = string.Empty;
  internal SelectionType ImageSelection;
  internal bool          OfSize = true;
  internal string        ImageList = string.Empty;
  internal SizeF         MinimumCm;
  internal SizeF         MaximumCm;
  internal bool          OfResolution;
  internal int           Resolution = 200;
  /// <summary>
  /// Four cover flags; Serialize writes entries 0 to 3, and every read path builds exactly four.
  /// </summary>
  internal bool[]        DeleteCover = new bool[4];
  internal bool          DeleteBlanks;
  /// <summary>
  /// Set to 20 when read from version 0 or when reading fails.
  /// </summary>
  internal int           BlankLevel;
  internal bool          InsertNext;
  internal bool          InsertBeforeMiddle;
  internal bool          ShowSegments;
  /// <summary>
  /// Empty until read; the failure defaults set a fixed Guid instead.
  /// </summary>
  internal Guid          Connector = Guid.Empty;
  /// <summary>
  /// Per-connector setting bytes keyed by connector Guid.
  /// </summary>
  internal IDictionary<Guid, byte[]> ConnectorSettings = new Dictionary<Guid, byte[]>();

  /// <summary>
  /// Private; instances come from Deserialize. stringId only names the settings in the error for an
  /// unknown version.
  /// </summary>
  SplitterSettings(string stringId, Stream input)
  {
    using (GALRANIA.Common.Deserializer deserializer = new GALRANIA.Common.Deserializer(input)) {
      try {
        // The leading int selects the layout; fields are read in exactly the order Serialize
        // writes them for version 2.
        int version = deserializer.ReadInt32();
        switch (version) {
        // Version 0 has no blank deletion, insert-before-middle or show-segments fields, so they
        // become false and BlankLevel becomes 20.
        case 0:
          DocumentSelection = (SelectionType)deserializer.ReadInt32();
          DocumentList = deserializer.ReadString();
          ImageSelection = (SelectionType)deserializer.ReadInt32();
          OfSize = deserializer.ReadBoolean();
          ImageList = deserializer.ReadString();
          // Width is read before height for each size, matching Serialize.
          MinimumCm = new SizeF(deserializer.ReadSingle(), deserializer.ReadSingle());
          MaximumCm = new SizeF(deserializer.ReadSingle(), deserializer.ReadSingle());
          OfResolution = deserializer.ReadBoolean();
          Resolution = deserializer.ReadInt32();
          DeleteCover = new bool[]{ deserializer.ReadBoolean(), deserializer.ReadBoolean(), deserializer.ReadBoolean(), deserializer.ReadBoolean() };
          DeleteBlanks = false;
          BlankLevel = 20;
          InsertNext = deserializer.ReadBoolean();
          InsertBeforeMiddle = false;
          ShowSegments = false;
          Connector = deserializer.ReadGuid();
          ConnectorSettings = deserializer.ReadConnectorSettings();
          break;
        // Version 1 adds DeleteBlanks, BlankLevel and ShowSegments; InsertBeforeMiddle is still
        // absent and set to false.
        case 1:
          DocumentSelection = (SelectionType)deserializer.ReadInt32();
          DocumentList = deserializer.ReadString();
          ImageSelection = (SelectionType)deserializer.ReadInt32();
          OfSize = deserializer.ReadBoolean();
          ImageList = deserializer.ReadString();
          MinimumCm = new SizeF(deserializer.ReadSingle(), deserializer.ReadSingle());
          MaximumCm = new SizeF(deserializer.ReadSingle(), deserializer.ReadSingle());
          OfResolution = deserializer.ReadBoolean();
          Resolution = deserializer.ReadInt32();
          DeleteCover = new bool[]{ deserializer.ReadBoolean(), deserializer.ReadBoolean(), deserializer.ReadBoolean(), deserializer.ReadBoolean() };
          DeleteBlanks = deserializer.ReadBoolean();
          BlankLevel = deserializer.ReadInt32();
          InsertNext = deserializer.ReadBoolean();
          InsertBeforeMiddle = false;
          ShowSegments = deserializer.ReadBoolean();
          Connector = deserializer.ReadGuid();
          ConnectorSettings = deserializer.ReadConnectorSettings();
          break;
        case 2:
          DocumentSelection = (SelectionType)deserializer.ReadInt32();
          DocumentList = deserializer.ReadString();
          ImageSelection = (SelectionType)deserializer.ReadInt32();
          OfSize = deserializer.ReadBoolean();
          ImageList = deserializer.ReadString();
          MinimumCm = new SizeF(deserializer.ReadSingle(), deserializer.ReadSingle());
          MaximumCm = new SizeF(deserializer.ReadSingle(), deserializer.ReadSingle());
          OfResolution = deserializer.ReadBoolean();
          Resolution = deserializer.ReadInt32();
          DeleteCover = new bool[]{ deserializer.ReadBoolean(), deserializer.ReadBoolean(), deserializer.ReadBoolean(), deserializer.ReadBoolean() };
          DeleteBlanks = deserializer.ReadBoolean();
          BlankLevel = deserializer.ReadInt32();
          InsertNext = deserializer.ReadBoolean();
          InsertBeforeMiddle = deserializer.ReadBoolean();
          ShowSegments = deserializer.ReadBoolean();
          Connector = deserializer.ReadGuid();
          ConnectorSettings = deserializer.ReadConnectorSettings();
          break;
        default:
          throw new Exception(stringId + ": Deserialization: Unexpected version.");
        }
      } catch (Exception) {
        DocumentSelection = SelectionType.All;
        DocumentList = string.Empty;
        ImageSelection = SelectionType.All;
        OfSize = true;
        ImageList = string.Empty;
        // Default size ranges, width by height, depend on the current region: metric regions get
        // 40–45 by 28–32 cm, others 16–18 by 10–12 inches expressed in cm.
        if (System.Globalization.RegionInfo.CurrentRegion.IsMetric) {
          MinimumCm = new SizeF(40.0f, 28.0f);
          MaximumCm = new SizeF(45.0f, 32.0f);
        } else {
          MinimumCm = new SizeF(40.64f, 25.4f);//Vertical => 10 * 2.54 cm (=10 Inch)
          MaximumCm = new SizeF(45.72f, 30.48f);//Vertical => 12 * 2.54 cm (=12 Inch)
        }
        OfResolution = false;
        Resolution = 200;
        DeleteCover = new bool[4];
        DeleteBlanks = false;
        BlankLevel = 20;
        InsertNext = false;
        InsertBeforeMiddle = false;
        ShowSegments = false;
        Connector = new Guid("{9AC3FD0C-5753-42fc-907A-587948AC9585}");
        ConnectorSettings = new Dictionary<Guid, byte[]>();
      }
    }
  }

  /// <summary>
  /// Errors while reading the record yield the default settings rather than an exception.
  /// </summary>
  internal static SplitterSettings Deserialize(string stringId, Stream input)
  {
    return new SplitterSettings(stringId, input);
  }

  /// <summary>
  /// Always writes version 2; adding or reordering fields needs a new version number here and a
  /// matching case in the reading constructor so older records still load.
  /// </summary>
  internal void Serialize(string stringId, Stream output)
  {
    using (GALRANIA.Common.Serializer serializer = new GALRANIA.Common.Serializer(output)) {
      serializer.Write(2);
      serializer.Write((int)DocumentSelection);
      serializer.Write(DocumentList);
      serializer.Write((int)ImageSelection);
      serializer.Write(OfSize);
      serializer.Write(ImageList);
      serializer.Write(MinimumCm.Width);
      serializer.Write(MinimumCm.Height);
      serializer.Write(MaximumCm.Width);
      serializer.Write(MaximumCm.Height);
      serializer.Write(OfResolution);
      serializer.Write(Resolution);
      serializer.Write(DeleteCover[0]);
      serializer.Write(DeleteCover[1]);
      serializer.Write(DeleteCover[2]);
      serializer.Write(DeleteCover[3]);
      serializer.Write(DeleteBlanks);
      serializer.Write(BlankLevel);
      serializer.Write(InsertNext);
      serializer.Write(InsertBeforeMiddle);
      serializer.Write(ShowSegments);
      serializer.Write(Connector);
      serializer.WriteConnectorSettings(ConnectorSettings);
    }
  }

  /// <summary>
  /// Registers and saves the connector settings instance with the license's serial number and level
  /// before the dialog opens. Fields change only when the dialog returns OK; any other result
  /// leaves them as they were.
  /// </summary>
  internal void Setup(string stringId, IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData)
  {
    GALRANIA.Common.ExportConnectorSettings.CreateInstance(stringId, licenseData.SerialNumber, licenseData.LicenseLevel);
    GALRANIA.Common.ExportConnectorSettings.Instance.Save();
    using (SetupDialog dialog = new SetupDialog(exporters, job, releaseData, licenseData)) {
      dialog.DocumentSelection = DocumentSelection;
      dialog.DocumentList = DocumentList;
      dialog.ImageSelection = ImageSelection;
      dialog.OfSize = OfSize;
      dialog.ImageList = ImageList;
      dialog.MinimumCm = MinimumCm;
      dialog.MaximumCm = MaximumCm;
      dialog.OfResolution = OfResolution;
      dialog.Resolution = Resolution;
      dialog.DeleteCover = DeleteCover;
      dialog.DeleteBlanks = DeleteBlanks;
      dialog.BlankLevel = BlankLevel;
      dialog.InsertNext = InsertNext;
      dialog.InsertBeforeMiddle = InsertBeforeMiddle;
      dialog.ShowSegments = ShowSegments;
      dialog.DeleteCover = DeleteCover;
      dialog.Connector = Connector;
      dialog.ConnectorSettings = ConnectorSettings;
      if (dialog.ShowDialog() == DialogResult.OK) {
        DocumentSelection = dialog.DocumentSelection;
        DocumentList = dialog.DocumentList;
        ImageSelection = dialog.ImageSelection;
        OfSize = dialog.OfSize;
        ImageList = dialog.ImageList;
        MinimumCm = dialog.MinimumCm;
        MaximumCm = dialog.MaximumCm;
        OfResolution = dialog.OfResolution;
        Resolution = dialog.Resolution;
        DeleteCover = dialog.DeleteCover;
        DeleteBlanks = dialog.DeleteBlanks;
        BlankLevel = dialog.BlankLevel;
        InsertNext = dialog.InsertNext;
        InsertBeforeMiddle = dialog.InsertBeforeMiddle;
        ShowSegments = dialog.ShowSegments;
        Connector = dialog.Connector;
        ConnectorSettings = dialog.ConnectorSettings;
      }
    }
  }
}
}
