// Stand-in for the PolyJet Intelligence material batch number parser, which reads the embedded machine's "Material batch number.htm" log.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using PolyJetIntelligence.MaterialBatchNumber.Common;

namespace PolyJetIntelligence.MaterialBatchNumber
{
    /// <summary>
    /// The log holds one HTML table per record, oldest first; each row gives a material name, a
    /// MTL (batch) number and a cartridge tag id. Rows of one material make one tank, in row order.
    /// </summary>
    public class MaterialBatchNumberParser
    {
        private static readonly Regex Table = new Regex(@"<table.*?>(.*?)</table>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex Row = new Regex(@"<tr.*?>(.*?)</tr>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex Cell = new Regex(@"<td.*?>(.*?)</td>", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public IEnumerable<MaterialBatchNumberLogItem> Parse(string internalFormatString)
        {
            foreach (Match table in Table.Matches(internalFormatString))
            {
                var tanks = new List<TankBatches>();
                foreach (Match row in Row.Matches(table.Groups[1].Value))
                {
                    var cells = Cell.Matches(row.Groups[1].Value).Cast<Match>().Select(cell => WebUtility.HtmlDecode(cell.Groups[1].Value).Trim()).ToList();
                    if (cells.Count < 3)
                    {
                        continue;
                    }
                    var tank = tanks.FirstOrDefault(t => t.MaterialName == cells[0]);
                    if (tank == null)
                    {
                        tanks.Add(tank = new TankBatches { MaterialName = cells[0], Batches = new List<Batch>() });
                    }
                    tank.Batches.Add(new Batch { MtlNumber = cells[1], TagId = cells[2] });
                }
                yield return new MaterialBatchNumberLogItem { Tanks = tanks };
            }
        }
    }
}

namespace PolyJetIntelligence.MaterialBatchNumber.Common
{
    public class MaterialBatchNumberLogItem
    {
        public List<TankBatches> Tanks { get; set; }
    }

    public class TankBatches
    {
        public string MaterialName { get; set; }
        public List<Batch> Batches { get; set; }
    }

    public class Batch
    {
        public string MtlNumber { get; set; }
        public string TagId { get; set; }
    }
}
