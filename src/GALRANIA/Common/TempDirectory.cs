using System;
using System.IO;

namespace GALRANIA.Common
{
static class TempDirectory
{
  static readonly string m_Path = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "GALRANIA")).FullName;

  /// <summary>
  /// A new file name of eight characters plus extension in the temporary folder.
  /// </summary>
  internal static string NewShortFileName(string extension)
  {
    string fileName;
    do {
      fileName = Path.Combine(m_Path, Guid.NewGuid().ToString("N").Substring(0, 8) + extension);
    } while (File.Exists(fileName) || File.Exists(fileName + ".txt"));
    return fileName;
  }
}
}
