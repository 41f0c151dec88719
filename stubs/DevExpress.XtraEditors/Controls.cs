// Stand-in for the DevExpress WinForms editors: thin subclasses of the Windows Forms controls with
// only the members that the connector's forms call. The real library is commercial and not served
// by any registry.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
public class XtraForm : Form
{
}

public class SimpleButton : Button
{
}

public class LabelControl : Label
{
}

public class CheckEdit : CheckBox
{
}

public class TextEdit : TextBox
{
  public readonly RepositoryItemTextEdit Properties;

  public TextEdit()
  {
    Properties = new RepositoryItemTextEdit(this);
  }
}

public class RepositoryItemTextEdit : ISupportInitialize
{
  readonly TextBox m_Owner;

  internal RepositoryItemTextEdit(TextBox owner)
  {
    m_Owner = owner;
  }

  public bool ReadOnly { get { return m_Owner.ReadOnly; } set { m_Owner.ReadOnly = value; } }
  public void BeginInit() { }
  public void EndInit() { }
}

/// <summary>
/// Unbounded, with two decimals, as the real spin editor is by default.
/// </summary>
public class SpinEdit : NumericUpDown
{
  public SpinEdit()
  {
    Maximum = int.MaxValue;
    DecimalPlaces = 2;
  }
}

public class ComboBoxEdit : ComboBox
{
  public readonly RepositoryItemComboBox Properties;

  public ComboBoxEdit()
  {
    DropDownStyle = ComboBoxStyle.DropDownList;
    Properties = new RepositoryItemComboBox(this);
  }
}

public class RepositoryItemComboBox
{
  readonly ComboBox m_Owner;

  internal RepositoryItemComboBox(ComboBox owner)
  {
    m_Owner = owner;
  }

  public ComboBox.ObjectCollection Items { get { return m_Owner.Items; } }
}

public static class XtraMessageBox
{
  public static DialogResult Show(string text, string caption)
  {
    return MessageBox.Show(text, caption);
  }
}
}
