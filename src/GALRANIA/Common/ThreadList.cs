using System.Collections.Generic;
using System.Threading;

namespace GALRANIA.Common
{
/// <summary>
/// The threads still running. Each removes itself when it is done.
/// </summary>
class ThreadList : List<Thread>
{
  internal void Remove()
  {
    lock (this) {
      Remove(Thread.CurrentThread);
    }
  }
}
}
