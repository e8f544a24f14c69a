// Stand-in for the printer's embedded machine that the native SlicerBridge talks to: its description, read from EmbeddedSimulation.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Data.Enums;
using Common.Data.Helpers;
using Common.Data.Helpers.General;
using Common.Data.Helpers.Resins;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SlicerBridge
{
    /// <summary>
    /// What the embedded machine reports about itself. Lists are handed out as new objects on
    /// every read, as each read from the machine gives fresh data.
    /// </summary>
    internal class EmbeddedSimulation
    {
        public const string FileName = "EmbeddedSimulation.json";

        public int PrinterTypeId { get; set; }
        public int MachineId { get; set; }
        public int TrayTypeId { get; set; }
        public string PrinterIp { get; set; }
        public bool HasUVKit { get; set; }
        public int UVType { get; set; }
        public Dictionary<string, uint> Slicers { get; set; } = new Dictionary<string, uint>();
        public uint ActiveSlicer { get; set; }
        public bool AdvancedSlicer { get; set; }
        public bool KatanaDefault { get; set; }
        public bool PffAllowed { get; set; }
        public bool AdvancePff { get; set; }
        public List<string> PffAllowedMaterials { get; set; } = new List<string>();
        public List<TankRow> ResinTanks { get; set; } = new List<TankRow>();
        public List<ResinRow> Resins { get; set; } = new List<ResinRow>();
        public List<ResinRow> Supports { get; set; } = new List<ResinRow>();
        public Dictionary<int, string> ErrorKeys { get; set; } = new Dictionary<int, string>();
        public List<ServerError> ServerErrors { get; set; } = new List<ServerError>();
        public JObject EmParameters { get; set; }

        public class TankRow
        {
            public string Name { get; set; }
            public string DisplayName { get; set; }
            public eTankType Type { get; set; }
            public int QuantityInGrams { get; set; }
            public int MaxQuantityInGrams { get; set; }
            public List<byte> Color { get; set; }
        }

        public class ResinRow
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string DisplayName { get; set; }
            public List<byte> Color { get; set; }
        }

        public static EmbeddedSimulation Load()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
            return JsonConvert.DeserializeObject<EmbeddedSimulation>(File.ReadAllText(path));
        }

        public List<ResinTank> ReadResinTanks()
        {
            byte order = 0;
            return ResinTanks.Select(tank => new ResinTank
            {
                Name = tank.Name,
                DisplayName = tank.DisplayName,
                Type = tank.Type,
                QuantityInGrams = tank.QuantityInGrams,
                MaxQuantityInGrams = tank.MaxQuantityInGrams,
                IsInPlace = true,
                Color = tank.Color == null ? null : RGBAColor.Create(tank.Color),
                Order = order++
            }).ToList();
        }

        public IEnumerable<MaterialResin> ReadResins()
        {
            return Resins.Select(row => new MaterialResin(row.Id) { Name = row.Name, DisplayName = row.DisplayName, ResinColor = RGBAColor.Create(row.Color) }).ToList();
        }

        public IEnumerable<SupportResin> ReadSupports()
        {
            return Supports.Select(row => new SupportResin(row.Id) { Name = row.Name, DisplayName = row.DisplayName, ResinColor = RGBAColor.Create(row.Color) }).ToList();
        }

        public EmbeddedParameters ReadEmbeddedParameters()
        {
            return EmParameters == null ? new EmbeddedParameters() : EmParameters.ToObject<EmbeddedParameters>();
        }
    }
}
