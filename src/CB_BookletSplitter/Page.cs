/*
 * Describes one output page by its number, sheet number, creation time, output file name and
 * properties. Number and SheetNumber can still be changed inside the assembly; the other values
 * are fixed when the page is built.
 */
using System;
using System.Collections.Generic;
using Kofax.Eclipse.Base;

namespace CB_BookletSplitter
{
/// <summary>
/// A page of a SplitDocument: an original image, or one half of a cut one (Split).
/// </summary>
class Page : IPageEx
{
  /// <summary>
  /// True when the page is one half of a cut image.
  /// </summary>
  readonly bool m_Split;
  readonly DateTime m_CreationDateTime;
  readonly string m_OutputFileName;
  readonly IDictionary<string, string> m_Properties;

  internal Page(int number, bool split, int sheetNumber, DateTime creationDateTime, string outputFileName, IDictionary<string, string> properties)
  {
    Number = number;
    m_Split = split;
    SheetNumber = sheetNumber;
    m_CreationDateTime = creationDateTime;
    m_OutputFileName = outputFileName;
    // The dictionary is kept as given, not copied.
    m_Properties = properties;
  }

  public int Number { get; internal set; }
  public int SheetNumber { get; internal set; }
  internal bool Split { get { return m_Split; } }
  public DateTime CreationDateTime { get { return m_CreationDateTime; } }
  public string OutputFileName { get { return m_OutputFileName; } }
  public IDictionary<string, string> Properties { get { return m_Properties; } }
}
}
