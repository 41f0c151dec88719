using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CB_BookletSplitter;
using CB_BookletSplitter.Dialog;
using Kofax.Eclipse.Base;
using Xunit;

public class SetupTests
{
  /// <summary>
  /// The host runs the setup; a timer on the UI thread changes a field in the open dialog and
  /// presses OK or Cancel. The settings are then read back as the host saves them.
  /// </summary>
  [Theory]
  [InlineData(true, 33)]
  [InlineData(false, 20)]
  public void SetupWritesTheFieldsBackOnOkOnly(bool ok, int blankLevel)
  {
    BookletSplitter splitter = new BookletSplitter();
    Timer timer = new Timer();
    timer.Tick += (sender, e) => {
      foreach (Form form in Application.OpenForms) {
        SetupDialog dialog = form as SetupDialog;
        if (dialog != null) {
          timer.Stop();
          dialog.BlankLevel = 33;
          (ok ? dialog.AcceptButton : dialog.CancelButton).PerformClick();
          return;
        }
      }
    };
    timer.Start();
    splitter.Setup(new List<IExporter>{ splitter, new FolderExporter() }, new Job(), new Dictionary<string, string>(), new HostApplication("SN-1", "Pro"));
    MemoryStream stream = new MemoryStream();
    splitter.SerializeSettings(stream);
    stream.Position = 0;
    Assert.Equal(blankLevel, SplitterSettings.Deserialize("test", stream).BlankLevel);
  }
}
