/*
 * Names one material that a printer rule needs: whether it is chooseable, the level that groups
 * chooseable alternatives, and a priority that orders them within a level.
 */
namespace PJService.Data
{
    public class PrinterRuleMaterial
    {
        public PrinterRuleMaterial() : this(0, false, 0, 0) { }

        public PrinterRuleMaterial(int materialId, bool chooseable, int level, int priority)
        {
            MaterialId = materialId;
            Chooseable = chooseable;
            Level = level;
            Priority = priority;
        }

        public int MaterialId { get; set; }

        public bool Chooseable { get; set; }

        public int Level { get; set; }

        public int Priority { get; set; }
    }
}
