// Stand-in for the host program's side of a release: a scanned document made of TIFF files, the
// licence data and the job that the host hands to a connector.
using System;
using System.Collections.Generic;

namespace Kofax.Eclipse.Base
{
/// <summary>
/// Pages are numbered 1..n in the order of the files, and sheet numbers are those of a duplex
/// scanner: pages 1 and 2 are sheet 1, pages 3 and 4 sheet 2. The document has no index fields.
/// </summary>
public class TiffDocument : IDocument
{
  readonly int m_Number;
  readonly DateTime m_CreationDateTime = DateTime.Now;
  readonly List<IPage> m_Page = new List<IPage>();

  public TiffDocument(int number, IEnumerable<string> fileNames)
  {
    m_Number = number;
    foreach (string fileName in fileNames) {
      m_Page.Add(new TiffPage(m_Page.Count + 1, m_CreationDateTime, fileName));
    }
  }

  public int Number { get { return m_Number; } }
  public DateTime CreationDateTime { get { return m_CreationDateTime; } }
  public int IndexDataCount { get { return 0; } }
  public Guid GetIndexDataId(int position)
    { throw new ArgumentOutOfRangeException("position"); }
  public string GetIndexDataLabel(int position)
    { throw new ArgumentOutOfRangeException("position"); }
  public string GetIndexDataValue(int position)
    { throw new ArgumentOutOfRangeException("position"); }
  public string GetIndexDataValue(string label)
    { return null; }
  public int PageCount { get { return m_Page.Count; } }
  public IPage GetPage(int pageNumber)
    { return m_Page[pageNumber - 1]; }
}

class TiffPage : IPage
{
  readonly int m_Number;
  readonly DateTime m_CreationDateTime;
  readonly string m_OutputFileName;

  internal TiffPage(int number, DateTime creationDateTime, string outputFileName)
  {
    m_Number = number;
    m_CreationDateTime = creationDateTime;
    m_OutputFileName = outputFileName;
  }

  public int Number { get { return m_Number; } }
  public int SheetNumber { get { return (m_Number + 1) / 2; } }
  public DateTime CreationDateTime { get { return m_CreationDateTime; } }
  public string OutputFileName { get { return m_OutputFileName; } }
}

public class HostApplication : IApplication
{
  readonly string m_SerialNumber;
  readonly string m_LicenseLevel;

  public HostApplication(string serialNumber, string licenseLevel)
  {
    m_SerialNumber = serialNumber;
    m_LicenseLevel = licenseLevel;
  }

  public string SerialNumber { get { return m_SerialNumber; } }
  public string LicenseLevel { get { return m_LicenseLevel; } }
}

public class Job : IJob
{
}
}
