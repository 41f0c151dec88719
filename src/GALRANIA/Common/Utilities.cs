using System;
using System.Security.Cryptography;
using System.Text;

namespace GALRANIA.Common
{
static class Utilities
{
  /// <summary>
  /// The ID that identifies this installation when the user asks for an activation code: four
  /// groups of four hex digits derived from the host's serial number and licence level. Throws
  /// when the host has no serial number.
  /// </summary>
  internal static string ExpressId(string serialNumber, string licenseLevel)
  {
    if (string.IsNullOrEmpty(serialNumber)) {
      throw new ArgumentException("The host has no serial number, so no Express ID can be computed.");
    }
    byte[] hash;
    using (SHA1 sha1 = SHA1.Create()) {
      hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(serialNumber + "/" + licenseLevel));
    }
    string hex = BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty);
    return string.Join("-", hex.Substring(0, 4), hex.Substring(4, 4), hex.Substring(8, 4), hex.Substring(12, 4));
  }
}
}
