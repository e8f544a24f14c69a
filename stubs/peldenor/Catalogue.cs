// Stand-in for peldenor.dll's catalogue exports: the materials and printer families of the installed catalogue (peldenor.bin) as JSON.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Telnedex.Model;

namespace StandIn
{
    internal static class Catalogue
    {
        /// <summary>
        /// The catalogue beside the engine in the installation: STRATADIR/nt/peldenor.bin.
        /// </summary>
        private static GetAllGendersResponse Load()
        {
            var path = Path.Combine(Environment.GetEnvironmentVariable("STRATADIR") ?? "", "nt", "peldenor.bin");
            using (var file = File.OpenRead(path))
            {
                return ProtoBuf.Serializer.Deserialize<GetAllGendersResponse>(file);
            }
        }

        /// <summary>
        /// Every material once, with the printers that take it.
        /// </summary>
        public static bool WriteMaterials(string jsonPath)
        {
            try
            {
                var genders = Load().genders;
                var materials = genders.SelectMany(g => g.materials.Select(m => new { gender = g, material = m }))
                    .GroupBy(x => x.material.id)
                    .Select(g => new
                    {
                        id = g.Key,
                        materialType = g.First().material.materialType,
                        color = g.First().material.color,
                        use = g.First().material.use.ToString(),
                        printers = g.Select(x => x.gender.type.ToString()).Distinct().ToArray()
                    });
                File.WriteAllText(jsonPath, JsonConvert.SerializeObject(new { materials }, Formatting.Indented));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The printers grouped by model family.
        /// </summary>
        public static bool WriteFamilies(string jsonPath)
        {
            try
            {
                var families = Load().genders.GroupBy(g => g.model).Select(g => new
                {
                    family = g.Key,
                    printers = g.Select(p => new { type = p.type.ToString(), label = p.typeLabel, shortName = p.genderShortString }).ToArray()
                });
                File.WriteAllText(jsonPath, JsonConvert.SerializeObject(new { families }, Formatting.Indented));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
