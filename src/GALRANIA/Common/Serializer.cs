using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GALRANIA.Common
{
/// <summary>
/// Writes settings in binary. The stream stays open when the serializer is disposed.
/// </summary>
class Serializer : BinaryWriter
{
  internal Serializer(Stream output)
    : base(output, Encoding.UTF8, true)
  {
  }

  internal void Write(Guid value)
  {
    Write(value.ToByteArray());
  }

  internal void WriteConnectorSettings(IDictionary<Guid, byte[]> connectorSettings)
  {
    Write(connectorSettings.Count);
    foreach (KeyValuePair<Guid, byte[]> entry in connectorSettings) {
      Write(entry.Key);
      Write(entry.Value.Length);
      Write(entry.Value);
    }
  }
}
}
