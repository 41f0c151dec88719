// The host's part: creates the splitter and the host's folder connector, then runs the splitter's
// setup or releases one batch of TIFF files through it.
using System;
using System.Collections.Generic;
using System.IO;
using Kofax.Eclipse.Base;
using CB_BookletSplitter;

static class Program
{
  [STAThread]
  static int Main(string[] args)
  {
    // Bad arguments print usage and return 2: the mode must be setup or release, and release needs
    // at least one DOC.
    if (args.Length < 2 || (args[0] != "setup" && args[0] != "release") || (args[0] == "release" && args.Length < 3)) {
      Console.Error.WriteLine("usage: Example.exe setup SETTINGS | release SETTINGS DOC [DOC...], DOC = a,b.tif");
      return 2;
    }
    BookletSplitter splitter = new BookletSplitter();
    // The splitter finds its target here by Guid when the release starts, so the folder connector
    // must be in this list.
    IList<IExporter> exporters = new List<IExporter>{ splitter, new FolderExporter() };
    IApplication licenseData = new HostApplication(Environment.GetEnvironmentVariable("SERIAL_NUMBER"), Environment.GetEnvironmentVariable("LICENSE_LEVEL"));
    IJob job = new Job();
    IDictionary<string, string> releaseData = new Dictionary<string, string>();
    // With no settings file, the splitter keeps the defaults it read from an empty stream.
    if (File.Exists(args[1])) {
      using (Stream input = File.OpenRead(args[1])) {
        splitter.DeserializeSettings(input);
      }
    }
    if (args[0] == "setup") {
      splitter.Setup(exporters, job, releaseData, licenseData);
      using (Stream output = File.Create(args[1])) {
        splitter.SerializeSettings(output);
      }
      return 0;
    }
    // StartRelease has to come before any Release, and EndRelease after the last one.
    splitter.StartRelease(exporters, job, releaseData, licenseData);
    // Argument index 2 becomes document 1, and so on, and document list selection uses these
    // numbers; each DOC splits at commas into its file names.
    for (int document = 2; document < args.Length; ++document) {
      splitter.Release(new TiffDocument(document - 1, args[document].Split(',')));
    }
    splitter.EndRelease();
    return 0;
  }
}
