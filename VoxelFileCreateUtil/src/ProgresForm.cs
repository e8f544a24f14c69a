/*
 * Builds a fixed form with a label, a continuous progress bar that callers drive through
 * ProgressBarVar, and a list box that AddError appends to and ResetErrors empties.
 */
using System.Windows.Forms;

namespace VoxelFileCreateUtil
{
  /// <summary>
  /// Wizard page shown while the generator runs: its progress bar and the errors it reports.
  /// </summary>
  public class ProgresForm : Form
  {
    private Label labelProgress;
    private ProgressBar progressBar;
    private ListBox listBoxErrors;

    public ProgressBar ProgressBarVar { get { return progressBar; } }

    public ProgresForm()
    {
      InitializeComponent();
    }

    public void AddError(string errorMessage)
    {
      listBoxErrors.Items.Add(errorMessage);
    }

    public void ResetErrors()
    {
      listBoxErrors.Items.Clear();
    }

    private void InitializeComponent()
    {
      this.labelProgress = new Label();
      this.progressBar = new ProgressBar();
      this.listBoxErrors = new ListBox();
      this.SuspendLayout();
      // 
      // labelProgress
      // 
      this.labelProgress.AutoSize = true;
      this.labelProgress.Location = new System.Drawing.Point(36, 24);
      this.labelProgress.Name = "labelProgress";
      this.labelProgress.Text = "Creating GCVF file...";
      // 
      // progressBar
      // 
      this.progressBar.Location = new System.Drawing.Point(36, 48);
      this.progressBar.Name = "progressBar";
      this.progressBar.Size = new System.Drawing.Size(677, 23);
      this.progressBar.Style = ProgressBarStyle.Continuous;
      this.progressBar.TabIndex = 0;
      // 
      // listBoxErrors
      // 
      this.listBoxErrors.HorizontalScrollbar = true;
      this.listBoxErrors.Location = new System.Drawing.Point(36, 90);
      this.listBoxErrors.Name = "listBoxErrors";
      this.listBoxErrors.Size = new System.Drawing.Size(677, 264);
      this.listBoxErrors.TabIndex = 1;
      // 
      // ProgresForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(761, 382);
      this.Controls.Add(this.labelProgress);
      this.Controls.Add(this.progressBar);
      this.Controls.Add(this.listBoxErrors);
      this.Name = "ProgresForm";
      this.Text = "ProgresForm";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
