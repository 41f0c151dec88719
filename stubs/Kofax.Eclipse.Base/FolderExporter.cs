// Stand-in for the host program's own folder export connector, the splitter's default target.
// It copies each page's file into its output folder and keeps an index of what it wrote.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Kofax.Eclipse.Base
{
public class FolderExporter : IExporter
{
  public static readonly Guid ConnectorId = new Guid("{9AC3FD0C-5753-42fc-907A-587948AC9585}");

  /// <summary>
  /// The output folder, the connector's only setting.
  /// </summary>
  public string Folder = Path.Combine(Environment.CurrentDirectory, "Export");

  public Guid Id { get { return ConnectorId; } }
  public string Name { get { return "Folder"; } }

  /// <summary>
  /// A small dialog to edit the output folder. OK stores it, Cancel keeps the old one.
  /// </summary>
  public void Setup(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData)
  {
    using (Form dialog = new Form()) {
      TextBox txtFolder = new TextBox();
      txtFolder.SetBounds(12, 12, 360, 20);
      txtFolder.Text = Folder;
      Button btnOK = new Button();
      btnOK.SetBounds(216, 44, 75, 23);
      btnOK.Text = "OK";
      btnOK.DialogResult = DialogResult.OK;
      Button btnCancel = new Button();
      btnCancel.SetBounds(297, 44, 75, 23);
      btnCancel.Text = "Cancel";
      btnCancel.DialogResult = DialogResult.Cancel;
      dialog.Text = "Export to Folder";
      dialog.ClientSize = new System.Drawing.Size(384, 79);
      dialog.Controls.AddRange(new Control[]{ txtFolder, btnOK, btnCancel });
      dialog.AcceptButton = btnOK;
      dialog.CancelButton = btnCancel;
      if (dialog.ShowDialog() == DialogResult.OK) {
        Folder = txtFolder.Text;
      }
    }
  }

  public void SerializeSettings(Stream output)
  {
    new BinaryWriter(output).Write(Folder);
  }

  public void DeserializeSettings(Stream input)
  {
    Folder = new BinaryReader(input).ReadString();
  }

  public void StartRelease(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData)
  {
    Directory.CreateDirectory(Folder);
  }

  /// <summary>
  /// Copies page p of document d to "d-p.tif" and appends "d p sheet" to index.txt.
  /// </summary>
  public void Release(IDocument document)
  {
    for (int pageNumber = 1; pageNumber <= document.PageCount; ++pageNumber) {
      IPage page = document.GetPage(pageNumber);
      File.Copy(page.OutputFileName, Path.Combine(Folder, string.Format("{0}-{1}.tif", document.Number, page.Number)), true);
      File.AppendAllText(Path.Combine(Folder, "index.txt"), string.Format("{0} {1} {2}{3}", document.Number, page.Number, page.SheetNumber, Environment.NewLine));
    }
  }

  public void EndRelease()
  {
  }
}
}
