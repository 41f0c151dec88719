/*
 * A setup dialog whose internal properties read and write its controls directly, so they are set
 * before it is shown and read after it closes. The connector box lists the host's connectors
 * except this one. Settings runs the chosen connector's own setup on a private copy of the
 * per-connector settings, and Activate opens an activation dialog with the host's licence data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Kofax.Eclipse.Base;
using GALRANIA.Common;

namespace CB_BookletSplitter.Dialog
{
class SetupDialog : DevExpress.XtraEditors.XtraForm
{
  /// <summary>
  /// Kept only to hand on to the chosen connector's Setup and to the activation dialog.
  /// </summary>
  readonly IList<IExporter> m_Exporters;
  readonly IJob m_Job;
  readonly IDictionary<string, string> m_ReleaseData;
  readonly IApplication m_LicenseData;
  /// <summary>
  /// Null until ConnectorSettings is set, and btnSettings_Click needs it set.
  /// </summary>
  IDictionary<Guid, byte[]> m_ConnectorSettings;

  System.ComponentModel.IContainer components;
  DevExpress.XtraEditors.LabelControl lblDocumentSelection;
  DevExpress.XtraEditors.ComboBoxEdit cboDocumentSelection;
  DevExpress.XtraEditors.TextEdit txtDocumentList;
  DevExpress.XtraEditors.LabelControl lblImageSelection;
  DevExpress.XtraEditors.ComboBoxEdit cboImageSelection;
  DevExpress.XtraEditors.TextEdit txtImageList;
  DevExpress.XtraEditors.CheckEdit chkOfSize;
  DevExpress.XtraEditors.SpinEdit spnMinimumWidth;
  DevExpress.XtraEditors.SpinEdit spnMinimumHeight;
  DevExpress.XtraEditors.LabelControl lblMaximum;
  DevExpress.XtraEditors.SpinEdit spnMaximumWidth;
  DevExpress.XtraEditors.SpinEdit spnMaximumHeight;
  DevExpress.XtraEditors.CheckEdit chkOfResolution;
  DevExpress.XtraEditors.SpinEdit spnResolution;
  DevExpress.XtraEditors.CheckEdit chkDeleteCover0;
  DevExpress.XtraEditors.CheckEdit chkDeleteCover1;
  DevExpress.XtraEditors.CheckEdit chkDeleteCover2;
  DevExpress.XtraEditors.CheckEdit chkDeleteCover3;
  DevExpress.XtraEditors.CheckEdit chkDeleteBlanks;
  DevExpress.XtraEditors.SpinEdit spnBlankLevel;
  DevExpress.XtraEditors.CheckEdit chkInsertNext;
  DevExpress.XtraEditors.CheckEdit chkInsertBeforeMiddle;
  DevExpress.XtraEditors.CheckEdit chkShowSegments;
  DevExpress.XtraEditors.LabelControl lblConnector;
  DevExpress.XtraEditors.ComboBoxEdit cboConnector;
  DevExpress.XtraEditors.SimpleButton btnSettings;
  DevExpress.XtraEditors.SimpleButton btnActivate;
  DevExpress.XtraEditors.SimpleButton btnOK;
  DevExpress.XtraEditors.SimpleButton btnCancel;

  /// <summary>
  /// Lists the host's connectors by name, leaving this connector out.
  /// </summary>
  internal SetupDialog(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData)
  {
    m_Exporters = exporters;
    m_Job = job;
    m_ReleaseData = releaseData;
    m_LicenseData = licenseData;
    // Must run first, because it creates cboConnector, which is filled below.
    InitializeComponent();
    List<ConnectorInfo> connectors = new List<ConnectorInfo>();
    foreach (IExporter exporter in exporters) {
      // Leaving this connector out keeps it from being chosen as its own target.
      if (exporter.Id != BookletSplitter.ConnectorId) {
        connectors.Add(new ConnectorInfo(exporter.Name, exporter.Id));
      }
    }
    connectors.Sort();
    cboConnector.Properties.Items.AddRange(connectors.ToArray());
  }

  /// <summary>
  /// The enum value and the combo index are cast to each other, so the enum's order must match the
  /// items All, List and First booklet (0, 1, 2). With nothing selected, the index -1 is cast as it
  /// is.
  /// </summary>
  internal SplitterSettings.SelectionType DocumentSelection { get { return (SplitterSettings.SelectionType)cboDocumentSelection.SelectedIndex; } set { cboDocumentSelection.SelectedIndex = (int)value; } }
  internal string DocumentList { get { return txtDocumentList.Text; } set { txtDocumentList.Text = value; } }
  internal SplitterSettings.SelectionType ImageSelection { get { return (SplitterSettings.SelectionType)cboImageSelection.SelectedIndex; } set { cboImageSelection.SelectedIndex = (int)value; } }
  internal string ImageList { get { return txtImageList.Text; } set { txtImageList.Text = value; } }
  internal bool OfSize { get { return chkOfSize.Checked; } set { chkOfSize.Checked = value; } }
  /// <summary>
  /// Width comes first and height second, in centimetres, and decimal spin values become float.
  /// </summary>
  internal SizeF MinimumCm {
    get { return new SizeF((float)spnMinimumWidth.Value, (float)spnMinimumHeight.Value); }
    set { spnMinimumWidth.Value = (decimal)value.Width; spnMinimumHeight.Value = (decimal)value.Height; }
  }
  internal SizeF MaximumCm {
    get { return new SizeF((float)spnMaximumWidth.Value, (float)spnMaximumHeight.Value); }
    set { spnMaximumWidth.Value = (decimal)value.Width; spnMaximumHeight.Value = (decimal)value.Height; }
  }
  internal bool OfResolution { get { return chkOfResolution.Checked; } set { chkOfResolution.Checked = value; } }
  /// <summary>
  /// The cast drops any fraction of the spin value.
  /// </summary>
  internal int Resolution { get { return (int)spnResolution.Value; } set { spnResolution.Value = value; } }
  /// <summary>
  /// The entries are, in order: front cover, inside front cover, inside back cover, back cover. The
  /// setter reads four entries, so a shorter array throws.
  /// </summary>
  internal bool[] DeleteCover {
    get { return new bool[]{ chkDeleteCover0.Checked, chkDeleteCover1.Checked, chkDeleteCover2.Checked, chkDeleteCover3.Checked }; }
    set { chkDeleteCover0.Checked = value[0]; chkDeleteCover1.Checked = value[1]; chkDeleteCover2.Checked = value[2]; chkDeleteCover3.Checked = value[3]; }
  }
  internal bool DeleteBlanks { get { return chkDeleteBlanks.Checked; } set { chkDeleteBlanks.Checked = value; } }
  internal int BlankLevel { get { return (int)spnBlankLevel.Value; } set { spnBlankLevel.Value = value; } }
  internal bool InsertNext { get { return chkInsertNext.Checked; } set { chkInsertNext.Checked = value; } }
  internal bool InsertBeforeMiddle { get { return chkInsertBeforeMiddle.Checked; } set { chkInsertBeforeMiddle.Checked = value; } }
  internal bool ShowSegments { get { return chkShowSegments.Checked; } set { chkShowSegments.Checked = value; } }

  /// <summary>
  /// Guid.Empty while no connector is selected.
  /// </summary>
  internal Guid Connector {
    get { return cboConnector.SelectedItem == null ? Guid.Empty : ((ConnectorInfo)cboConnector.SelectedItem).Guid; }
    // A Guid that is not in the list, such as Guid.Empty, leaves the selection as it was.
    set {
      foreach (ConnectorInfo info in cboConnector.Properties.Items) {
        if (info.Guid == value) {
          cboConnector.SelectedItem = info;
        }
      }
    }
  }

  /// <summary>
  /// A copy, so that the settings of a target connector set up here stay unsaved on Cancel.
  /// </summary>
  internal IDictionary<Guid, byte[]> ConnectorSettings { get { return m_ConnectorSettings; } set { m_ConnectorSettings = new Dictionary<Guid, byte[]>(value); } }

  /// <summary>
  /// Runs the selected connector's own setup on its stored settings and stores what it returns.
  /// </summary>
  void btnSettings_Click(object sender, EventArgs e)
  {
    // Stored settings are given first, so the connector's setup starts from them. The result is
    // stored only in this dialog's copy.
    foreach (IExporter exporter in m_Exporters) {
      if (exporter.Id == Connector) {
        BookletSplitter.GiveStoredSettings(exporter, m_ConnectorSettings);
        exporter.Setup(m_Exporters, m_Job, m_ReleaseData, m_LicenseData);
        using (MemoryStream output = new MemoryStream()) {
          exporter.SerializeSettings(output);
          // Adds the connector's entry or replaces it.
          m_ConnectorSettings[exporter.Id] = output.ToArray();
        }
      }
    }
  }

  void btnActivate_Click(object sender, EventArgs e)
  {
    // The using block disposes the activation dialog once its modal run ends.
    using (ActivationDialog dialog = new ActivationDialog(m_LicenseData)) {
      dialog.ShowDialog(this);
    }
  }

  #region Windows Form Designer generated code

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    // Nothing in this class assigns components, so the null check is what keeps this from
    // throwing.
    if (disposing && (components != null)) {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
      this.lblDocumentSelection = new DevExpress.XtraEditors.LabelControl();
      this.cboDocumentSelection = new DevExpress.XtraEditors.ComboBoxEdit();
      this.txtDocumentList = new DevExpress.XtraEditors.TextEdit();
      this.lblImageSelection = new DevExpress.XtraEditors.LabelControl();
      this.cboImageSelection = new DevExpress.XtraEditors.ComboBoxEdit();
      this.txtImageList = new DevExpress.XtraEditors.TextEdit();
      this.chkOfSize = new DevExpress.XtraEditors.CheckEdit();
      this.spnMinimumWidth = new DevExpress.XtraEditors.SpinEdit();
      this.spnMinimumHeight = new DevExpress.XtraEditors.SpinEdit();
      this.lblMaximum = new DevExpress.XtraEditors.LabelControl();
      this.spnMaximumWidth = new DevExpress.XtraEditors.SpinEdit();
      this.spnMaximumHeight = new DevExpress.XtraEditors.SpinEdit();
      this.chkOfResolution = new DevExpress.XtraEditors.CheckEdit();
      this.spnResolution = new DevExpress.XtraEditors.SpinEdit();
      this.chkDeleteCover0 = new DevExpress.XtraEditors.CheckEdit();
      this.chkDeleteCover1 = new DevExpress.XtraEditors.CheckEdit();
      this.chkDeleteCover2 = new DevExpress.XtraEditors.CheckEdit();
      this.chkDeleteCover3 = new DevExpress.XtraEditors.CheckEdit();
      this.chkDeleteBlanks = new DevExpress.XtraEditors.CheckEdit();
      this.spnBlankLevel = new DevExpress.XtraEditors.SpinEdit();
      this.chkInsertNext = new DevExpress.XtraEditors.CheckEdit();
      this.chkInsertBeforeMiddle = new DevExpress.XtraEditors.CheckEdit();
      this.chkShowSegments = new DevExpress.XtraEditors.CheckEdit();
      this.lblConnector = new DevExpress.XtraEditors.LabelControl();
      this.cboConnector = new DevExpress.XtraEditors.ComboBoxEdit();
      this.btnSettings = new DevExpress.XtraEditors.SimpleButton();
      this.btnActivate = new DevExpress.XtraEditors.SimpleButton();
      this.btnOK = new DevExpress.XtraEditors.SimpleButton();
      this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
      this.SuspendLayout();
      // 
      // documents and images: all, those of a list, or those of the first booklet
      // 
      this.lblDocumentSelection.Location = new System.Drawing.Point(12, 15);
      this.lblDocumentSelection.Size = new System.Drawing.Size(140, 13);
      this.lblDocumentSelection.Text = "&Documents:";
      this.cboDocumentSelection.Location = new System.Drawing.Point(160, 12);
      this.cboDocumentSelection.Size = new System.Drawing.Size(100, 20);
      this.cboDocumentSelection.Properties.Items.AddRange(new object[] { "All", "List", "First booklet" });
      this.txtDocumentList.Location = new System.Drawing.Point(266, 12);
      this.txtDocumentList.Size = new System.Drawing.Size(206, 20);
      this.lblImageSelection.Location = new System.Drawing.Point(12, 41);
      this.lblImageSelection.Size = new System.Drawing.Size(140, 13);
      this.lblImageSelection.Text = "&Images:";
      this.cboImageSelection.Location = new System.Drawing.Point(160, 38);
      this.cboImageSelection.Size = new System.Drawing.Size(100, 20);
      this.cboImageSelection.Properties.Items.AddRange(new object[] { "All", "List", "First booklet" });
      this.txtImageList.Location = new System.Drawing.Point(266, 38);
      this.txtImageList.Size = new System.Drawing.Size(206, 20);
      // 
      // size window in cm (width, height) and resolution
      // 
      this.chkOfSize.Location = new System.Drawing.Point(12, 64);
      this.chkOfSize.Size = new System.Drawing.Size(140, 20);
      this.chkOfSize.Text = "Minimum size (cm):";
      this.spnMinimumWidth.Location = new System.Drawing.Point(160, 64);
      this.spnMinimumWidth.Size = new System.Drawing.Size(80, 20);
      this.spnMinimumHeight.Location = new System.Drawing.Point(246, 64);
      this.spnMinimumHeight.Size = new System.Drawing.Size(80, 20);
      this.lblMaximum.Location = new System.Drawing.Point(30, 93);
      this.lblMaximum.Size = new System.Drawing.Size(122, 13);
      this.lblMaximum.Text = "Maximum size (cm):";
      this.spnMaximumWidth.Location = new System.Drawing.Point(160, 90);
      this.spnMaximumWidth.Size = new System.Drawing.Size(80, 20);
      this.spnMaximumHeight.Location = new System.Drawing.Point(246, 90);
      this.spnMaximumHeight.Size = new System.Drawing.Size(80, 20);
      this.chkOfResolution.Location = new System.Drawing.Point(12, 116);
      this.chkOfResolution.Size = new System.Drawing.Size(140, 20);
      this.chkOfResolution.Text = "&Resolution (dpi):";
      this.spnResolution.Location = new System.Drawing.Point(160, 116);
      this.spnResolution.Size = new System.Drawing.Size(80, 20);
      // 
      // covers to drop, blank halves to delete
      // 
      this.chkDeleteCover0.Location = new System.Drawing.Point(12, 146);
      this.chkDeleteCover0.Size = new System.Drawing.Size(230, 20);
      this.chkDeleteCover0.Text = "Drop front cover";
      this.chkDeleteCover1.Location = new System.Drawing.Point(12, 170);
      this.chkDeleteCover1.Size = new System.Drawing.Size(230, 20);
      this.chkDeleteCover1.Text = "Drop inside front cover";
      this.chkDeleteCover2.Location = new System.Drawing.Point(246, 170);
      this.chkDeleteCover2.Size = new System.Drawing.Size(230, 20);
      this.chkDeleteCover2.Text = "Drop inside back cover";
      this.chkDeleteCover3.Location = new System.Drawing.Point(246, 146);
      this.chkDeleteCover3.Size = new System.Drawing.Size(230, 20);
      this.chkDeleteCover3.Text = "Drop back cover";
      this.chkDeleteBlanks.Location = new System.Drawing.Point(12, 200);
      this.chkDeleteBlanks.Size = new System.Drawing.Size(140, 20);
      this.chkDeleteBlanks.Text = "Delete &blanks up to:";
      this.spnBlankLevel.Location = new System.Drawing.Point(160, 200);
      this.spnBlankLevel.Size = new System.Drawing.Size(80, 20);
      // 
      // page order
      // 
      this.chkInsertNext.Location = new System.Drawing.Point(12, 230);
      this.chkInsertNext.Size = new System.Drawing.Size(140, 20);
      this.chkInsertNext.Text = "Insert &next";
      this.chkInsertBeforeMiddle.Location = new System.Drawing.Point(160, 230);
      this.chkInsertBeforeMiddle.Size = new System.Drawing.Size(160, 20);
      this.chkInsertBeforeMiddle.Text = "Insert before &middle";
      this.chkShowSegments.Location = new System.Drawing.Point(326, 230);
      this.chkShowSegments.Size = new System.Drawing.Size(146, 20);
      this.chkShowSegments.Text = "Show &segments";
      // 
      // target connector
      // 
      this.lblConnector.Location = new System.Drawing.Point(12, 263);
      this.lblConnector.Size = new System.Drawing.Size(140, 13);
      this.lblConnector.Text = "&Connector:";
      this.cboConnector.Location = new System.Drawing.Point(160, 260);
      this.cboConnector.Size = new System.Drawing.Size(231, 20);
      this.btnSettings.Location = new System.Drawing.Point(397, 258);
      this.btnSettings.Size = new System.Drawing.Size(75, 23);
      this.btnSettings.Text = "Se&ttings...";
      this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
      // 
      // buttons
      // 
      this.btnActivate.Location = new System.Drawing.Point(12, 298);
      this.btnActivate.Size = new System.Drawing.Size(75, 23);
      this.btnActivate.Text = "&Activate...";
      this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(316, 298);
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.Text = "OK";
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(397, 298);
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.Text = "Cancel";
      // 
      // SetupDialog
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(484, 333);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
        this.lblDocumentSelection, this.cboDocumentSelection, this.txtDocumentList,
        this.lblImageSelection, this.cboImageSelection, this.txtImageList,
        this.chkOfSize, this.spnMinimumWidth, this.spnMinimumHeight,
        this.lblMaximum, this.spnMaximumWidth, this.spnMaximumHeight,
        this.chkOfResolution, this.spnResolution,
        this.chkDeleteCover0, this.chkDeleteCover3, this.chkDeleteCover1, this.chkDeleteCover2,
        this.chkDeleteBlanks, this.spnBlankLevel,
        this.chkInsertNext, this.chkInsertBeforeMiddle, this.chkShowSegments,
        this.lblConnector, this.cboConnector, this.btnSettings,
        this.btnActivate, this.btnOK, this.btnCancel });
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SetupDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Booklet Splitter";
      this.ResumeLayout(false);
      this.PerformLayout();

  }
  #endregion
}
}
