/*
 * Shows either the system folder browser alone or a small form with an edit box and a Browse
 * button. Both paths write the chosen folder to SelectedPath, which the edit box's starting text
 * and the OK check also read.
 */
using System.IO;
using System.Windows.Forms;

namespace VoxelFileCreateUtil
{
  /// <summary>
  /// Folder browser with an edit box: the folder may be typed (a name relative to the folder last
  /// chosen, or a full path) or picked with the system's folder browser. OK accepts only an
  /// existing folder.
  /// </summary>
  public class FolderBrowserDialogEx
  {
    public string Description { get; set; }
    public bool ShowNewFolderButton { get; set; }
    public bool ShowEditBox { get; set; }
    public bool ShowFullPathInEditBox { get; set; }
    public string SelectedPath { get; set; }

    public DialogResult ShowDialog()
    {
      // Without the edit box, the system browser's own result is returned as is.
      if (!ShowEditBox)
        return ShowFolderBrowser();

      using (Form form = new Form())
      {
        Label label = new Label { Text = Description, Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(460, 20) };
        TextBox editBox = new TextBox { Name = "editBox", Location = new System.Drawing.Point(12, 36), Size = new System.Drawing.Size(460, 20) };
        Button browse = new Button { Text = "Browse...", Location = new System.Drawing.Point(235, 70) };
        Button ok = new Button { Text = "OK", Location = new System.Drawing.Point(316, 70) };
        Button cancel = new Button { Text = "Cancel", Location = new System.Drawing.Point(397, 70), DialogResult = DialogResult.Cancel };

        // Unless full paths are shown, the box holds only the last segment, so C:\data\slices
        // shows as "slices".
        editBox.Text = ShowFullPathInEditBox ? SelectedPath : Path.GetFileName(SelectedPath ?? "");
        browse.Click += (s, e) =>
        {
          // A cancelled browse leaves both SelectedPath and the typed text unchanged.
          if (ShowFolderBrowser() == DialogResult.OK)
            editBox.Text = ShowFullPathInEditBox ? SelectedPath : Path.GetFileName(SelectedPath);
        };
        ok.Click += (s, e) =>
        {
          // Typed text resolves against the parent of SelectedPath: with C:\data\slices and
          // "other" typed, the candidate is C:\data\other. A rooted path typed in replaces the
          // parent, because Path.Combine returns it as is.
          string parent = string.IsNullOrEmpty(SelectedPath) ? "" : Path.GetDirectoryName(SelectedPath) ?? "";
          string folder = Path.Combine(parent, editBox.Text.Trim());
          // OK has no DialogResult of its own, so an empty box or a missing folder leaves the form
          // open.
          if (editBox.Text.Trim().Length > 0 && Directory.Exists(folder))
          {
            SelectedPath = Path.GetFullPath(folder);
            form.DialogResult = DialogResult.OK;
          }
        };

        form.Text = "Browse For Folder";
        form.FormBorderStyle = FormBorderStyle.FixedDialog;
        form.StartPosition = FormStartPosition.CenterParent;
        form.MinimizeBox = false;
        form.MaximizeBox = false;
        form.ClientSize = new System.Drawing.Size(484, 106);
        form.Controls.AddRange(new Control[] { label, editBox, browse, ok, cancel });
        // Enter runs the OK check and Escape closes the form as Cancel.
        form.AcceptButton = ok;
        form.CancelButton = cancel;
        return form.ShowDialog();
      }
    }

    private DialogResult ShowFolderBrowser()
    {
      using (FolderBrowserDialog dialog = new FolderBrowserDialog())
      {
        dialog.Description = Description;
        dialog.ShowNewFolderButton = ShowNewFolderButton;
        dialog.SelectedPath = SelectedPath ?? "";
        DialogResult result = dialog.ShowDialog();
        // Only OK overwrites SelectedPath, so a cancel keeps the earlier choice.
        if (result == DialogResult.OK)
          SelectedPath = dialog.SelectedPath;
        return result;
      }
    }
  }
}
