// Stand-in for peldenor.dll's installation: lays out the insight tree the build service looks for.
using System;
using System.IO;
using Newtonsoft.Json;
using Telnedex.Model;

namespace StandIn
{
    internal static class Install
    {
        /// <summary>
        /// peldenor.dll catalogue.json insightDir: writes insightDir/nt with this engine and the
        /// catalogue as peldenor.bin, and insightDir/modelers/&lt;printer&gt; for each printer in it.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: peldenor.dll <catalogue.json> <insight dir>");
                return 2;
            }
            var catalogue = JsonConvert.DeserializeObject<GetAllGendersResponse>(File.ReadAllText(args[0]));
            var nt = Path.Combine(args[1], "nt");
            Directory.CreateDirectory(nt);
            using (var file = File.Create(Path.Combine(nt, "peldenor.bin")))
            {
                ProtoBuf.Serializer.Serialize(file, catalogue);
            }
            File.Copy(typeof(Install).Assembly.Location, Path.Combine(nt, "peldenor.dll"), true);
            foreach (var gender in catalogue.genders)
            {
                Directory.CreateDirectory(Path.Combine(args[1], "modelers", gender.type.ToString()));
            }
            return 0;
        }
    }
}
