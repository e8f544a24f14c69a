using System;
using System.Windows.Forms;

namespace VoxelFileCreateUtil
{
  static class Program
  {
    /// <summary>
    /// Arguments: maxMaterials resX resY layerThickness extraMaterials printerId, as StartupForm
    /// takes them; extraMaterials is a comma-separated list and printerId -1 means no printer.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new StartupForm(int.Parse(args[0]), args[1], args[2], args[3], args[4], int.Parse(args[5])));
    }
  }
}
