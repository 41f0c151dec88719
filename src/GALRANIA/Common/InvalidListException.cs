/*
 * Thrown for a number list that cannot be parsed; the message quotes the list.
 */
using System;

namespace GALRANIA.Common
{
class InvalidListException : Exception
{
  internal InvalidListException(string list)
    : base("\"" + list + "\" is not a list of numbers and ranges such as 1,3-5.")
  {
  }
}
}
