using System;
using System.IO;

namespace GALRANIA.Common
{
/// <summary>
/// The licence record of one connector: the host's serial number and licence level and the
/// activation code, kept in the user's application-data folder under the connector's id.
/// </summary>
class ExportConnectorSettings
{
  static ExportConnectorSettings m_Instance;

  readonly string m_FileName;
  string m_SerialNumber;
  string m_LicenseLevel;
  string m_ActivationCode = string.Empty;

  ExportConnectorSettings(string stringId, string serialNumber, string licenseLevel)
  {
    m_FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GALRANIA", stringId + ".settings");
    m_SerialNumber = serialNumber;
    m_LicenseLevel = licenseLevel;
    if (File.Exists(m_FileName)) {
      string[] record = File.ReadAllLines(m_FileName);
      if (3 <= record.Length) {
        m_ActivationCode = record[2];
      }
    }
  }

  internal static ExportConnectorSettings Instance { get { return m_Instance; } }

  internal static void CreateInstance(string stringId, string serialNumber, string licenseLevel)
  {
    m_Instance = new ExportConnectorSettings(stringId, serialNumber, licenseLevel);
  }

  internal bool Activated { get { return IsValid(m_ActivationCode, m_SerialNumber, m_LicenseLevel); } }

  internal void Save()
  {
    Directory.CreateDirectory(Path.GetDirectoryName(m_FileName));
    File.WriteAllLines(m_FileName, new string[]{ m_SerialNumber, m_LicenseLevel, m_ActivationCode });
  }

  /// <summary>
  /// Takes the activation code for the host's serial number and licence level, or throws with
  /// the reason it is refused.
  /// </summary>
  internal void Load(string activationCode, string serialNumber, string licenseLevel)
  {
    Utilities.ExpressId(serialNumber, licenseLevel);
    if (!IsValid(activationCode, serialNumber, licenseLevel)) {
      throw new Exception("The activation code is not valid for this Express ID.");
    }
    m_ActivationCode = activationCode;
    m_SerialNumber = serialNumber;
    m_LicenseLevel = licenseLevel;
  }

  /// <summary>
  /// The scheme that turns an Express ID into a valid activation code is not part of these files,
  /// so no code is valid and the connector is never activated.
  /// </summary>
  static bool IsValid(string activationCode, string serialNumber, string licenseLevel)
  {
    return false;
  }
}
}
