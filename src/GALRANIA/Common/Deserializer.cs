/*
 * Reads a Guid as 16 raw bytes, and connector settings as a count followed by Guid, length and
 * bytes for each entry. The third base argument leaves the stream open after disposal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GALRANIA.Common
{
/// <summary>
/// Reads what Serializer wrote. A stream that ends early throws EndOfStreamException.
/// </summary>
class Deserializer : BinaryReader
{
  internal Deserializer(Stream input)
    : base(input, Encoding.UTF8, true)
  {
  }

  internal Guid ReadGuid()
  {
    return new Guid(ReadAll(16));
  }

  internal IDictionary<Guid, byte[]> ReadConnectorSettings()
  {
    IDictionary<Guid, byte[]> connectorSettings = new Dictionary<Guid, byte[]>();
    // A zero or negative count gives an empty dictionary, and a repeated Guid keeps its last
    // bytes.
    for (int count = ReadInt32(); 0 < count; --count) {
      Guid guid = ReadGuid();
      connectorSettings[guid] = ReadAll(ReadInt32());
    }
    return connectorSettings;
  }

  byte[] ReadAll(int count)
  {
    byte[] bytes = ReadBytes(count);
    // ReadBytes returns fewer bytes at the end of the stream.
    if (bytes.Length != count) {
      throw new EndOfStreamException();
    }
    return bytes;
  }
}
}
