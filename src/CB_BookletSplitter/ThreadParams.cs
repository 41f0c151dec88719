/*
 * Bundles the arguments of SplitDocument's thread procedure into one object, since that procedure
 * takes a single object parameter; every field is set once in the constructor.
 */
using GALRANIA.Common;

namespace CB_BookletSplitter
{
class ThreadParams
{
  internal readonly ThreadList ThreadList;
  internal readonly string     SourceFileName;
  internal readonly bool       Stamp;
  internal readonly string[]   FileName;
  internal readonly bool[]     SaveDeleteInfo;

  internal ThreadParams(ThreadList threadList, string sourceFileName, bool stamp, string[] fileName, bool[] saveDeleteInfo)
  {
    ThreadList = threadList;
    SourceFileName = sourceFileName;
    Stamp = stamp;
    FileName = fileName;
    SaveDeleteInfo = saveDeleteInfo;
  }
}
}
