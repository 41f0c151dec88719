/*
 * Pairs a connector name with its Guid; displays as the name and sorts by comparing it with the
 * other object's ToString text.
 */
using System;

namespace GALRANIA.Common
{
internal class ConnectorInfo : IComparable
{
  internal readonly string Name;
  internal readonly Guid Guid;

  internal ConnectorInfo(string name, Guid guid)
  {
    Name = name;
    Guid = guid;
  }

  public override string ToString()
  {
    return Name;
  }

  public int CompareTo(object obj)
  {
    return ToString().CompareTo(obj.ToString());
  }
}
}
