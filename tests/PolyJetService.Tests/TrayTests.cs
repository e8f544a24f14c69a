/*
 * Exercises the Tray routes end to end on the shared service. Each test builds a tray with Tray
 * and Box, or a body holding such a tray, and calls a route whose last segment is an operation id.
 * It then checks the JSON answer and the files written under Home. Most tests use Call, which
 * throws on any status but 200; the last test uses Send so it can read an error answer.
 */
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PolyJetService.Tests
{
    [Collection("PolyJetService")]
    public class TrayTests
    {
        private readonly PolyJetServiceFixture service;

        public TrayTests(PolyJetServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void ValidateMarksTheItemReachingOutOfTheTray()
        {
            // A 600-wide box is placed alongside a 20-unit cube, both at the default position 10,
            // 10.
            var tray = service.Call("Tray/Validate/validate1", service.Tray(service.Box("inside", 20, 20, 20), service.Box("outside", 600, 20, 20)));
            Assert.True((bool)tray["Invalid"]);
            // Items answer in request order: the first fits and has no reasons, and the second is
            // marked UnableToMove.
            Assert.Empty(tray["TrayItems"][0]["InvalidReasons"]);
            Assert.Equal("UnableToMove", (string)tray["TrayItems"][1]["InvalidReasons"].Single());
        }

        [Fact]
        public void EstimateGivesSlicesAndResinOfTheModels()
        {
            var estimate = service.Call("Tray/Estimate/estimate1", service.Tray(service.Box("estimated", 10, 10, 27)));
            var mode = estimate["PrintModeEstimations"].Single();
            // A 27-high box in print mode 1 must give exactly 1000 slices and a RigidWhite
            // consumption of 3186, compared to one decimal place.
            Assert.Equal(1000, (int)mode["NumberOfSlices"]);
            Assert.Equal(3186f, (float)mode["MaterialConsumptions"].Single(c => (string)c["Name"] == "RigidWhite")["Consumption"], 1);
        }

        [Fact]
        public void AutomaticPlacementSetsTheItemsInARowFromTheCorner()
        {
            // Both boxes start far from the corner, at 300, 300 and 100, 100.
            var result = service.Call("Tray/AutomaticPlacement/place1", service.Tray(service.Box("p1", 20, 20, 20, 300, 300), service.Box("p2", 30, 20, 20, 100, 100)));
            var items = result["TrayNode"]["Children"];
            // Matrix[0][3] is the X translation: p1 moves to 5 and spans 5 to 25, and p2 starts at
            // 30, leaving a gap of 5.
            Assert.Equal(5f, (float)items["p1"]["Matrix"][0][3]);
            Assert.Equal(30f, (float)items["p2"]["Matrix"][0][3]);
            Assert.True((bool)result["IsTrayValid"]);
        }

        [Fact]
        public void PackWritesTheTrayFileThatImportReadsBack()
        {
            var packed = service.Call("Tray/Pack/validatepack/pack1", service.Tray(service.Box("packed", 20, 20, 20)));
            var file = (string)packed["PackedFilePath"];
            Assert.True(File.Exists(file));

            // An item-less tray with ImportFilePath added asks to import the packed file; the
            // printer name goes in the route.
            var request = service.Tray();
            request["ImportFilePath"] = file;
            var imported = service.Call("Tray/Import/PJ_Studio/import1", request, "POST");
            Assert.Equal("tray1", (string)imported["Id"]);
            // The imported item, keyed by its id "packed", must point at a model file that exists.
            Assert.True(File.Exists((string)imported["Children"]["packed"]["ModelUrl"]));
            Assert.Equal("RigidWhite", (string)imported["Resins"].Single()["Name"]);
        }

        [Fact]
        public void SlicePreviewWritesCroppedSlices()
        {
            var folder = service.File("slices");
            // Resolution 1 on every axis, slices 0 to 2, with the background cropped.
            service.Call("Tray/SlicePreview/slice1", new { TrayDescription = service.Tray(service.Box("sliced", 20, 10, 5)), SlicesOutputPath = folder, ResolutionX = 1, ResolutionY = 1, ResolutionZ = 1, FromSlice = 0, ToSlice = 2, CropBackground = true });
            var slices = Directory.GetFiles(folder, "*.png");
            // Three files for slices 0, 1 and 2; the cropped image must match the box's 20 by 10
            // footprint.
            Assert.Equal(3, slices.Length);
            using (var image = new System.Drawing.Bitmap(slices[0]))
            {
                Assert.Equal(20, image.Width);
                Assert.Equal(10, image.Height);
            }
        }

        [Fact]
        public void RepairTrayWritesTheModels()
        {
            var folder = service.File("repaired");
            // This body uses lower-case property names; the repaired model must be written as its
            // item id plus .stl.
            Assert.True((bool)service.Call("Tray/RepairTray/repair1", new { trayDescription = service.Tray(service.Box("repaired", 5, 5, 5)), outputPath = folder }));
            Assert.True(File.Exists(Path.Combine(folder, "repaired.stl")));
        }

        [Fact]
        public void LabelStitchingWritesTheTrayImage()
        {
            var image = service.File("label.png");
            Assert.True((bool)service.Call("Tray/LabelStitching/label1", new { TrayDescription = service.Tray(service.Box("labelled", 5, 5, 5)), OutputPath = image }));
            Assert.True(File.Exists(image));
        }

        [Fact]
        public void ThreeDFashionAddsTheFabricToTheTrayFile()
        {
            var objzf = service.File("fashion.objzf");
            // A minimal objzf: a zip made with DotNetZip holding one OBJ entry with a single
            // vertex.
            using (var zip = new Ionic.Zip.ZipFile(objzf)) { zip.AddEntry("model.obj", "v 0 0 0"); zip.Save(); }
            File.WriteAllText(service.File("fabric.png"), "fabric");
            File.WriteAllText(service.File("registration.png"), "registration");
            Assert.True((bool)service.Call("Tray/ThreeDFashion/fashion1", new { InputRegImageName = service.File("registration.png"), InputFabricImageName = service.File("fabric.png"), InputObjzfName = objzf, OutputPath = service.File("fashion") }));
            // The output keeps the input's file name inside OutputPath and must now hold a
            // fabric.png entry.
            using (var zip = Ionic.Zip.ZipFile.Read(Path.Combine(service.File("fashion"), "fashion.objzf")))
            {
                Assert.True(zip.ContainsEntry("fabric.png"));
            }
        }

        [Fact]
        public void VisualizeSupportDrawsTheItemsAboveTheTray()
        {
            var folder = service.File("support");
            var tray = service.Tray(service.Box("floating", 5, 5, 5));
            // Row 2, column 3 is the Z translation, so the box floats 10 above the tray.
            tray["TrayItems"][0]["Matrix"][2][3] = 10;
            Assert.True((bool)service.Call("Tray/VisualizeSupport/support1", new { TrayDescription = tray, ResultsPath = folder, ResolutionX = 1, ResolutionY = 1, ResolutionZ = 1 }));
            Assert.True(File.Exists(Path.Combine(folder, "support.png")));
        }

        [Fact]
        public void PrintOnJigAndOnObjectWriteOneFilePerItem()
        {
            var jig = service.Call("Tray/PrintOnJig/jig1", new { TrayDescription = service.Tray(service.Box("jigged", 5, 5, 5)), OutputPath = service.File("jig"), Width = 40, Height = 30 });
            // PathPerItem must have exactly one property, for the one item, and its path must
            // exist.
            Assert.True(File.Exists((string)((JObject)jig["PathPerItem"]).Properties().Single().Value));
            var onObject = service.Call("Tray/PrintOnObject/object1", new { TrayDescription = service.Tray(service.Box("marked", 5, 5, 5)), OutputPath = service.File("object"), Dx = 1, Dy = 2, Dh = 50, Dr = 10, Type = 1 });
            // Here the answer is read by the item id.
            Assert.True(File.Exists((string)onObject["PathPerItem"]["marked"]));
        }

        [Fact]
        public void TeethClassificationAnswersWithTheDentureBase()
        {
            // A grouped item with two boxes as Children: a wide, low gum at the default 10, 10 and
            // a tall tooth at 20, 20.
            var denture = new { Id = "denture", Name = "denture", Children = new[] { service.Box("gum", 40, 30, 10), service.Box("tooth", 8, 8, 12, 20, 20) } };
            var result = service.Call("Tray/TeethClassification/teeth1", service.Tray(denture));
            Assert.Equal("gum", (string)result["DentureBaseModelIds"].Single());
        }

        [Fact]
        public void TextureAndGingivaRoutesReadTheModels()
        {
            // Called only to write jaw.stl and teeth.stl; the returned items are not used.
            service.Box("jaw", 40, 30, 10);
            service.Box("teeth", 8, 8, 12);
            File.WriteAllText(service.File("gum.png"), "texture");
            Assert.Equal(0, (int)service.Call("Tray/IsGingivaOrTeeth/gingiva1", new { FirstStlPath = service.File("jaw.stl"), SecondStlPath = service.File("teeth.stl") }));
            // The answer is an array with one output path; that file must contain OBJ "vt "
            // texture-coordinate lines.
            var textured = (string)service.Call("Tray/TextureTheDenture/texture1", new { StlPaths = new[] { service.File("jaw.stl") }, TexturePath = service.File("gum.png") }).Single();
            Assert.Contains("vt ", File.ReadAllText(textured));
        }

        [Fact]
        public void AvailablePrintModesAndMaterialsInfoFollowTheTrayResins()
        {
            var tray = service.Tray(service.Box("m1", 5, 5, 5));
            // With two model resins and one support listed as used, both print modes 1 and 2 must
            // be offered.
            tray["UsedMaterials"] = new JArray("RigidWhite", "RigidBlack");
            tray["UsedSupportMaterials"] = new JArray("GelSupport");
            var modes = service.Call("Tray/AvailablePrintModes", tray);
            Assert.Equal(new[] { 1, 2 }, modes["TrayAvailablePrintModes"].Select(m => (int)m["Id"]));
            // The second call sends an item-less tray, so the single resin comes from
            // LoadedMaterials.
            var info = service.Call("Tray/GetTrayMaterialsInfo", service.Tray());
            Assert.Equal("RigidWhite", (string)info["Resins"].Single()["Name"]);
            Assert.Equal(new[] { 1, 2 }, info["PrintModesForMaterialMap"]["RigidWhite"].Select(m => (int)m));
        }

        [Fact]
        public void ColourRoutesTranslateTheColour()
        {
            var tray = service.Tray();
            tray["TrayTransformationId"] = "transformation1";
            // Four colour materials replace RigidWhite.
            tray["LoadedMaterials"]["TrayMaterials"] = new JArray("C", "M", "Y", "K");
            // %23 is the URL encoding of '#', so the route receives #FF0000.
            Assert.Equal(255, (int)service.Call("Tray/ActualColor/%23FF0000", tray)["Red"]);
            // Pure red as CMYK on a 0 to 65535 scale: no cyan, full magenta and yellow, no black.
            Assert.Equal(new[] { 0, 65535, 65535, 0 }, service.Call("Tray/ActualCMYKValues/%23FF0000", tray)["CMYKColor"].Select(v => (int)v));
            // A table size of 2 must give 2 × 2 × 2 entries of 3 bytes each, 24 bytes.
            Assert.Equal(2 * 2 * 2 * 3, service.Call("Tray/ActualColorLookupTable/2", tray)["Bytes"].Count());
        }

        [Fact]
        public void AddJsonPutsTheEntryIntoTheObjzf()
        {
            var objzf = service.File("add.objzf");
            using (var zip = new Ionic.Zip.ZipFile(objzf)) { zip.AddEntry("model.obj", "v 0 0 0"); zip.Save(); }
            // JsonContent is JSON text carried inside the body, to be written as the entry named
            // by TargetFileName.
            Assert.True((bool)service.Call("Tray/Objzf/AddJson", new { ObjzfPath = objzf, TargetFileName = "extra.json", JsonContent = "{\"a\":1}" }));
            using (var zip = Ionic.Zip.ZipFile.Read(objzf))
            {
                Assert.True(zip.ContainsEntry("extra.json"));
            }
        }

        [Fact]
        public void ATrayWithoutItemsAnswersTheJsonErrorWithItsStatus()
        {
            var tray = service.Tray();
            // A null item list must make the service fail; Send is used because Call would throw
            // on the 500.
            tray["TrayItems"] = null;
            var answer = service.Send("PUT", "Tray/Validate/broken1", tray);
            Assert.Equal(HttpStatusCode.InternalServerError, answer.Item1);
            var error = JObject.Parse(answer.Item2);
            // The error body repeats the status as Code and carries the failure text in Message.
            Assert.Equal(500, (int)error["Code"]);
            Assert.Contains("Failed to initialize scene", (string)error["Message"]);
        }
    }
}
