// Stand-in for the native scene engine's printer data access (SceneCLR.SceneDalBridge over
// STR_Scene): the printers, grid styles, tray types and colour profiles are the tables of those
// names in the default printer database (StudioDal).
using System.Collections.Generic;
using System.Linq;
using PJService.Data;
using PJService.Data.Cad2Print;
using PJService.Data.Materials;
using PJService.Data.Nodes;
using std;

namespace SceneCLR
{
    public static class SceneDalBridge
    {
        private class GridStyleRow
        {
            public int Id;
            public bool IsSelectable;
            public int Priority;
        }

        private static List<T> Read<T>(string table)
        {
            return StudioDal.ReadTable<List<T>>(StudioDal.DefaultDatabasePath, table) ?? new List<T>();
        }

        public static IEnumerable<Gender> GetGenders()
        {
            return Read<Gender>("Genders");
        }

        public static IEnumerable<GridStyle> GetAllGridStyles()
        {
            return Read<GridStyleRow>("GridStyles").Select(row => new GridStyle(row.Id, row.IsSelectable, row.Priority)).ToList();
        }

        public static IEnumerable<TrayType> GetAllTrayTypes()
        {
            return Read<TrayType>("TrayTypes");
        }

        public static IEnumerable<InputColorProfile> GetAllInputColorProfiles()
        {
            return Read<InputColorProfile>("InputColorProfiles");
        }

        /// <summary>Per print mode, each support with the model resins it can carry (all that can be assigned to a model).</summary>
        public static PrinterDependences GetPrinterDependencies(Gender gender)
        {
            var dependences = new PrinterDependences { Id = gender.MachineId, Name = gender.PrinterName };
            var modelResins = gender.Resins.Values.Where(resin => resin.CanAssignToModel).Select(resin => resin.Id).ToList();
            foreach (var printMode in gender.PrintModesParameters)
            {
                var modeDependences = new PrintModeDependences { Name = printMode.Name };
                foreach (var support in gender.Supports.Keys)
                {
                    modeDependences.SupportResinsMap[support] = modelResins.ToList();
                }
                dependences.PrintModesMap[printMode.Id] = modeDependences;
            }
            return dependences;
        }

        public static TrayMaterialsInfo GetTrayMaterialsInfo(Gender gender, LoadedMaterials loadedMaterials, bool isAgilusConfiguration)
        {
            return new TrayMaterialsInfo(gender, loadedMaterials, new List<DigitalMaterialCombination>())
            {
                NumberOfPrintableResins = gender.NumberOfPrintableResins
            };
        }

        /// <summary>Each tray resin with the ids of the machine's print modes that allow the tray's number of resins.</summary>
        public static IDictionary<string, List<int>> GetPrintModesForMaterialMap(TrayMaterialsInfo trayMaterialsInfo, int machineId)
        {
            var gender = GetGenders().FirstOrDefault(g => g.MachineId == machineId);
            var modes = gender == null ? new List<int>() : gender.PrintModesParameters
                .Where(mode => mode.NumbersAllowedResins.Contains(trayMaterialsInfo.Resins.Count)).Select(mode => mode.Id).ToList();
            return trayMaterialsInfo.Resins.ToDictionary(resin => resin.Name, resin => modes.ToList());
        }
    }
}
