using System.Collections.Generic;

namespace GALRANIA.Common
{
static class NumberList
{
  /// <summary>
  /// Reads a list of numbers and ranges such as "1,3-5". Numbers outside 1..count are left out;
  /// an empty list selects nothing. Anything else throws InvalidListException.
  /// </summary>
  internal static List<int> Evaluate(string list, int count)
  {
    List<int> numbers = new List<int>();
    if (list.Trim().Length == 0) {
      return numbers;
    }
    foreach (string entry in list.Split(',')) {
      string[] bound = entry.Split('-');
      int first, last;
      if (2 < bound.Length || !int.TryParse(bound[0], out first) || !int.TryParse(bound[bound.Length - 1], out last)) {
        throw new InvalidListException(list);
      }
      for (int number = System.Math.Max(first, 1); number <= last && number <= count; ++number) {
        numbers.Add(number);
      }
    }
    return numbers;
  }
}
}
