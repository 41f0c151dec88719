using System;
using System.Collections.Generic;
using System.IO;
using Kofax.Eclipse.Base;
using GALRANIA.Common;

namespace CB_BookletSplitter
{
/// <summary>
/// The export connector that the host creates. Each released document that the settings select
/// is cut by SplitDocument; every document is then handed on to the connector of the settings.
/// </summary>
public class BookletSplitter : IExporter
{
  internal static readonly Guid ConnectorId = new Guid("{3D0B5E51-6C2E-4C57-9E0B-2A4F4C1B8E27}");
  const string StringId = "CB_BookletSplitter";

  SplitterSettings m_Settings = SplitterSettings.Deserialize(StringId, new MemoryStream());
  IExporter m_Target;
  bool m_Activated;
  bool m_FirstOfBatch;
  int m_BatchSheetNumber;

  public Guid Id { get { return ConnectorId; } }
  public string Name { get { return "Booklet Splitter"; } }

  public void Setup(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData)
  {
    m_Settings.Setup(StringId, exporters, job, releaseData, licenseData);
  }

  public void SerializeSettings(Stream output)
  {
    m_Settings.Serialize(StringId, output);
  }

  public void DeserializeSettings(Stream input)
  {
    m_Settings = SplitterSettings.Deserialize(StringId, input);
  }

  /// <summary>
  /// Finds the target connector, gives it its stored settings and starts it.
  /// </summary>
  public void StartRelease(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData)
  {
    m_Target = null;
    foreach (IExporter exporter in exporters) {
      if (exporter.Id == m_Settings.Connector) {
        m_Target = exporter;
      }
    }
    if (m_Target == null) {
      throw new Exception(string.Format("{0}: The connector {1} is not installed.", StringId, m_Settings.Connector));
    }
    GiveStoredSettings(m_Target, m_Settings.ConnectorSettings);
    m_Target.StartRelease(exporters, job, releaseData, licenseData);
    ExportConnectorSettings.CreateInstance(StringId, licenseData.SerialNumber, licenseData.LicenseLevel);
    m_Activated = ExportConnectorSettings.Instance.Activated;
    m_FirstOfBatch = true;
    m_BatchSheetNumber = 0;
  }

  public void Release(IDocument document)
  {
    if (Selected(document.Number)) {
      document = new SplitDocument(ref m_FirstOfBatch, ref m_BatchSheetNumber, document, m_Settings.ImageSelection, m_Settings.ImageList, m_Settings.OfSize, m_Settings.MinimumCm, m_Settings.MaximumCm, m_Settings.OfResolution, m_Settings.Resolution, m_Settings.InsertNext, m_Settings.InsertBeforeMiddle, m_Activated, m_Settings.DeleteCover, m_Settings.DeleteBlanks, m_Settings.BlankLevel);
    }
    m_Target.Release(document);
  }

  public void EndRelease()
  {
    m_Target.EndRelease();
  }

  /// <summary>
  /// Gives a connector the settings stored under its Guid, if there are any.
  /// </summary>
  internal static void GiveStoredSettings(IExporter exporter, IDictionary<Guid, byte[]> connectorSettings)
  {
    byte[] settings;
    if (connectorSettings.TryGetValue(exporter.Id, out settings)) {
      using (MemoryStream input = new MemoryStream(settings)) {
        exporter.DeserializeSettings(input);
      }
    }
  }

  /// <summary>
  /// An unparsable document list selects no document, as an image list selects no image.
  /// </summary>
  bool Selected(int documentNumber)
  {
    switch (m_Settings.DocumentSelection) {
    case SplitterSettings.SelectionType.List:
      try {
        return NumberList.Evaluate(m_Settings.DocumentList, documentNumber).Contains(documentNumber);
      } catch (InvalidListException) {
        return false;
      }
    case SplitterSettings.SelectionType.FirstBook:
      return m_FirstOfBatch;
    default:
      return true;
    }
  }
}
}
