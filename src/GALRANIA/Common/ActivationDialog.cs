/*
 * Shows an ID derived from the license's serial number and level and accepts an activation code
 * for the export connector. On load it computes the ID and enables Activate only if that succeeds.
 * Activate passes the code to the shared connector settings instance, saves it and closes; on any
 * error it shows the message and stays open for another try.
 */
using System;
using System.Windows.Forms;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
public class ActivationDialog : DevExpress.XtraEditors.XtraForm
{
  readonly IApplication m_LicenseData;

  System.ComponentModel.IContainer components;
  DevExpress.XtraEditors.SimpleButton btnCancel;
  DevExpress.XtraEditors.SimpleButton btnActivate;
  DevExpress.XtraEditors.TextEdit txtActivationCode;
  DevExpress.XtraEditors.LabelControl lblActivationCode;
  DevExpress.XtraEditors.TextEdit txtExpressID;
  DevExpress.XtraEditors.LabelControl lblExpressID;

  internal string ActivationCode { set { txtActivationCode.Text = value; } }

  internal ActivationDialog(IApplication licenseData)
  {
    m_LicenseData = licenseData;
    InitializeComponent();
  }

  /// <summary>
  /// If computing the ID throws, the box shows the error text, Activate stays disabled and Enter
  /// triggers Cancel instead.
  /// </summary>
  void ActivationDialog_Load(object sender, EventArgs e)
  {
    bool ok = false;
    try {
      txtExpressID.Text = Utilities.ExpressId(m_LicenseData.SerialNumber, m_LicenseData.LicenseLevel);
      ok = true;
    } catch (Exception ex) {
      txtExpressID.Text = ex.Message;
    }
    btnActivate.Enabled = ok;
    AcceptButton = ok ? btnActivate : btnCancel;
  }

  void btnActivate_Click(object sender, EventArgs e)
  {
    try {
      Cursor current = Cursor.Current;
      Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
      // Waits 2.5 seconds under a wait cursor, and the previous cursor is restored before the code
      // is checked.
      System.Threading.Thread.Sleep(2500);
      Cursor.Current = current;
      ExportConnectorSettings.Instance.Load(txtActivationCode.Text, m_LicenseData.SerialNumber, m_LicenseData.LicenseLevel);
      ExportConnectorSettings.Instance.Save();
      DevExpress.XtraEditors.XtraMessageBox.Show("The export connector has been successfully activated.", Text);
      Close();
    } catch (Exception ex) {
      txtActivationCode.Focus();
      DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message, Text);
    }
  }

  #region Windows Form Designer generated code

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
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
      this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
      this.btnActivate = new DevExpress.XtraEditors.SimpleButton();
      this.txtActivationCode = new DevExpress.XtraEditors.TextEdit();
      this.lblActivationCode = new DevExpress.XtraEditors.LabelControl();
      this.txtExpressID = new DevExpress.XtraEditors.TextEdit();
      this.lblExpressID = new DevExpress.XtraEditors.LabelControl();
      ((System.ComponentModel.ISupportInitialize)(this.txtActivationCode.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtExpressID.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(327, 70);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 3;
      this.btnCancel.Text = "Cancel";
      // 
      // btnActivate
      // 
      this.btnActivate.Enabled = false;
      this.btnActivate.Location = new System.Drawing.Point(246, 70);
      this.btnActivate.Name = "btnActivate";
      this.btnActivate.Size = new System.Drawing.Size(75, 23);
      this.btnActivate.TabIndex = 2;
      this.btnActivate.Text = "Activate";
      this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
      // 
      // txtActivationCode
      // 
      this.txtActivationCode.Location = new System.Drawing.Point(122, 38);
      this.txtActivationCode.Name = "txtActivationCode";
      this.txtActivationCode.Size = new System.Drawing.Size(280, 20);
      this.txtActivationCode.TabIndex = 1;
      // 
      // lblActivationCode
      // 
      this.lblActivationCode.Location = new System.Drawing.Point(12, 41);
      this.lblActivationCode.Name = "lblActivationCode";
      this.lblActivationCode.Size = new System.Drawing.Size(80, 13);
      this.lblActivationCode.TabIndex = 0;
      this.lblActivationCode.Text = "&Activation Code:";
      // 
      // txtExpressID
      // 
      this.txtExpressID.Location = new System.Drawing.Point(122, 12);
      this.txtExpressID.Name = "txtExpressID";
      this.txtExpressID.Properties.ReadOnly = true;
      this.txtExpressID.Size = new System.Drawing.Size(280, 20);
      this.txtExpressID.TabIndex = 5;
      // 
      // lblExpressID
      // 
      this.lblExpressID.Location = new System.Drawing.Point(12, 15);
      this.lblExpressID.Name = "lblExpressID";
      this.lblExpressID.Size = new System.Drawing.Size(56, 13);
      this.lblExpressID.TabIndex = 4;
      this.lblExpressID.Text = "Express ID:";
      // 
      // ActivationDialog
      // 
      this.AcceptButton = this.btnCancel;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(414, 105);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnActivate);
      this.Controls.Add(this.txtActivationCode);
      this.Controls.Add(this.lblActivationCode);
      this.Controls.Add(this.txtExpressID);
      this.Controls.Add(this.lblExpressID);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ActivationDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Activate Export Connector";
      this.Load += new System.EventHandler(this.ActivationDialog_Load);
      ((System.ComponentModel.ISupportInitialize)(this.txtActivationCode.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtExpressID.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

  }
  #endregion
}
}
