// Stand-in for the document-capture host's SDK: only the interfaces and members that the
// connector calls. The real SDK ships with the host program and is not served by any registry.
using System;
using System.Collections.Generic;
using System.IO;

namespace Kofax.Eclipse.Base
{
public interface IPage
{
  int Number { get; }
  int SheetNumber { get; }
  DateTime CreationDateTime { get; }
  string OutputFileName { get; }
}

public interface IPageEx : IPage
{
  IDictionary<string, string> Properties { get; }
}

public interface IDocument
{
  int Number { get; }
  DateTime CreationDateTime { get; }
  int IndexDataCount { get; }
  Guid GetIndexDataId(int position);
  string GetIndexDataLabel(int position);
  string GetIndexDataValue(int position);
  string GetIndexDataValue(string label);
  int PageCount { get; }
  IPage GetPage(int pageNumber);
}

public interface IJob
{
}

/// <summary>
/// The licence data that the host hands to a connector.
/// </summary>
public interface IApplication
{
  string SerialNumber { get; }
  string LicenseLevel { get; }
}

/// <summary>
/// An export connector as the host creates and calls it: its setup, its settings as a stream, and
/// a release of documents between StartRelease and EndRelease.
/// </summary>
public interface IExporter
{
  Guid Id { get; }
  string Name { get; }
  void Setup(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData);
  void SerializeSettings(Stream output);
  void DeserializeSettings(Stream input);
  void StartRelease(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData);
  void Release(IDocument document);
  void EndRelease();
}
}
