/*
 * Forwards the voxel generator's progress and error callbacks to a ProgresForm. StartupForm runs
 * the generator on a background task, so each update is marshalled onto the form's UI thread with
 * Invoke.
 */
using System.Windows.Forms;

using VoxelPrintCLR;

namespace VoxelFileCreateUtil
{
  public class Reporter : VoxelCreatorReporterClr
  {
    private ProgresForm internalProgressForm;

    public int Step
    {
      get
      {
        return internalProgressForm.ProgressBarVar.Step;
      }

      set
      {
        internalProgressForm.ProgressBarVar.Step = value;
      }
    }

    public int Maximum
    {
      get
      {
        return internalProgressForm.ProgressBarVar.Maximum;
      }

      set
      {
        internalProgressForm.ProgressBarVar.Maximum = value;
      }
    }

    public Reporter() { }
    public Reporter(ProgresForm progressForm)
    {
      internalProgressForm = progressForm;
    }

    /// <summary>
    /// The bar value is counter plus one, so counter 0 shows 1. Step and Maximum, set by
    /// StartupForm, bound that range.
    /// </summary>
    public override void ReportStatus(int counter, int total)
    {
      MethodInvoker del = () =>
      {
            internalProgressForm.ProgressBarVar.Value = counter + 1;
          };

      internalProgressForm.ProgressBarVar.Invoke(del);
      internalProgressForm.Invoke(del);
    }

    public override void ReportError(string errorMessage)
    {
      MethodInvoker del = () =>
      {
            internalProgressForm.AddError(errorMessage);
          };

      internalProgressForm.Invoke(del);
    }
  }
}
