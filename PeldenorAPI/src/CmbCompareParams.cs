/*
 * Holds the options for comparing two build files; PeldenorApi.CompareCMBs reads every property,
 * including the internal ones, and passes them to the native compare. Call recordOutput before
 * getOutput, because output stays null until then.
 */
using System.Text;

namespace PeldenorAPI
{
    public class CmbCompareParams
    {
        internal StringBuilder output { get; private set; }
        public string DiffsFilePath { get; set; }
        public string ZHeightFilePath { get; set; }
        public double Tolerance { get; set; } = -1;
        public double ZTolerance { get; set; } = -1;
        public bool ModelOnly { get; set; }
        public double BeadAreaTolerance { get; set; } = -1;
        public bool DoAreaDiffs { get; set; }
        public bool DoModeDiffs { get; set; }
        internal float dx { get; private set; }
        internal float dy { get; private set; }
        public bool Footprint { get; set; }

        /// <summary>
        /// Each call replaces the buffer, so text kept from an earlier compare is dropped.
        /// </summary>
        public void recordOutput()
        {
            output = new StringBuilder(4096);
        }

        public string getOutput()
        {
            return output.ToString();
        }

        /// <summary>
        /// dx and dy start at 0 and change only here.
        /// </summary>
        public void setOffset(float x, float y)
        {
            dx = x;
            dy = y;
        }
    }
}
