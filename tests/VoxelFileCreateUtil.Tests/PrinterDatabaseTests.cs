/*
 * Runs the material and support queries of the printer permissions database for printer 1 and
 * checks which rows come back.
 */
using System.Linq;
using Xunit;

namespace VoxelFileCreateUtil.Tests
{
    public class PrinterDatabaseTests
    {
        [Fact]
        public void MaterialMappingOffersTheReleasedVoxelMaterialsPermittedForThePrinter()
        {
            using (PJPrinterEntities db = new PJPrinterEntities())
            {
                // Needs the database reachable through the PJPrinterEntities connection, and the
                // test stops here otherwise.
                Assert.True(db.Database.Exists());

                // The query MaterialMappingForm runs for a printer id.
                int printerId = 1;
                // A material is kept only if all five of its flags are 1 and an active permission
                // row for this machine has its materialId as typeId.
                var materials = db.tblLovMaterials.Join(db.tblPackagePermissions,
                    b => b.materialId,
                    p => p.typeId,
                    (b, p) => new { b, p }).Where(h => h.b.isActive == 1 && h.b.isPrintable == 1 && h.b.isBase == 1 && h.b.isVoxelMaterial == 1 && h.b.isReleased == 1 && h.p.machineId == printerId && h.p.isActive == 1).Select(h => h.b).ToList();
                var supports = db.tblLovSupports.Join(db.tblPackagePermissions,
                    s => s.SupportId,
                    p => p.typeId,
                    (s, p) => new { s, p }).Where(h => h.s.isActive == 1 && h.p.machineId == printerId && h.p.isActive == 1).Select(h => h.s).ToList();

                // Names are sorted so the comparison does not depend on the order the rows come
                // back in.
                Assert.Equal(new[] { "MAT_CYAN", "MAT_MAGENTA", "MAT_WHITE", "MAT_YELLOW" }, materials.Select(m => m.materialName).OrderBy(n => n));
                Assert.Equal("0,255,255", materials.Single(m => m.materialName == "MAT_CYAN").color);
                Assert.Equal(new[] { "Support" }, supports.Select(s => s.displayName));
            }
        }
    }
}
