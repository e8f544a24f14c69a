using System.Windows.Forms;

namespace VoxelFileCreateUtil
{
  /// <summary>
  /// Message boxes owned by the wizard's form.
  /// </summary>
  public static class MessageBoxEx
  {
    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return MessageBox.Show(owner, text, caption, buttons, icon);
    }
  }
}
