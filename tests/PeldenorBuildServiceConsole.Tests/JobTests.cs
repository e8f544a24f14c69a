/*
 * Runs end-to-end checks against one build service shared by the tests of this class: each test
 * opens a client connection, sends typed request messages and asserts on the typed reply, on files
 * the service writes into the work folder, and on progress events. Most tests first generate a cmb
 * from a box STL through Generate, then feed that cmb, its STL or its prm into further requests
 * such as merge, rotate, purge part and info. Replies give sizes in inches while the boxes are
 * given in millimetres, so expected extents divide by 25.4. Bad input is expected either as a
 * diagnostic status inside the normal response or as a separate ERROR message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telnedex.Model;
using Xunit;

namespace PeldenorBuildServiceConsole.Tests
{
    /// <summary>
    /// Test classes tagged with this name share one collection with parallel runs turned off, so
    /// they never run alongside other collections.
    /// </summary>
    [CollectionDefinition("build service", DisableParallelization = true)]
    public class BuildServiceCollection
    {
    }

    /// <summary>
    /// IClassFixture hands every test of this class the same BuildService, created before the first
    /// test and disposed after the last, so files one test writes to Work stay there for the next.
    /// </summary>
    [Collection("build service")]
    public class JobTests : IClassFixture<BuildService>
    {
        private readonly BuildService _service;

        public JobTests(BuildService service)
        {
            _service = service;
        }

        /// <summary>
        /// Tray settings shared by the cmb requests here; the 0.01 slice height is what the
        /// 42-layer counts in the asserts follow from.
        /// </summary>
        private static GenerateCmbTrayInfo Tray() => new GenerateCmbTrayInfo
        {
            modelMaterialType = "ULTEM 9085",
            supportMaterialType = "ULTEM 9085 Support",
            sliceHeight = 0.01,
            modelTip = "T16",
            supportTip = "T16"
        };

        private static GenerateCmbPartInfo Part() => new GenerateCmbPartInfo { partInterior = "solid" };

        private static GenerateCmbSupportInfo Support() => new GenerateCmbSupportInfo { supportType = "Sparse" };

        /// <summary>
        /// Generates a cmb for an x by y by z millimetre box named after name, waits for the
        /// GENERATE_CMB_RESP and returns the cmb path. The box STL stays in Work as name.stl and a
        /// prm is written beside the cmb, and later requests reuse both.
        /// </summary>
        private string Generate(Client client, string name, double x = 10, double y = 20, double z = 10)
        {
            var output = Path.Combine(_service.Work, name + ".cmb");
            // Request sends the message and waits for a reply of the given type; the reply is
            // dropped because callers only need the file it produced.
            client.Request<GenerateCmbResponse>(MessageType.GENERATE_CMB_REQ_NEW, new GenerateCmbRequestNew
            {
                stlFilePath = _service.WriteBoxStl(name + ".stl", x, y, z),
                outputFilename = output,
                printerType = PrinterType.f900,
                trayInfo = Tray(),
                partInfo = Part(),
                supportInfo = Support()
            }, MessageType.GENERATE_CMB_RESP);
            return output;
        }

        [Fact]
        public void GenerateCmbWritesPrmAndCmbAndReportsItsInfo()
        {
            using (var client = _service.Connect())
            {
                var stl = _service.WriteBoxStl("part.stl", 10, 20, 10);
                var output = Path.Combine(_service.Work, "part.cmb");
                // Send and Receive are used instead of Request so the request id is kept for the
                // event check at the end.
                var id = client.Send(MessageType.GENERATE_CMB_REQ_NEW, new GenerateCmbRequestNew
                {
                    stlFilePath = stl, outputFilename = output, printerType = PrinterType.f900,
                    trayInfo = Tray(), partInfo = Part(), supportInfo = Support()
                });
                // Receive gives a tuple of request id, message type and message.
                var reply = client.Receive(BuildService.Wait);

                Assert.Equal(MessageType.GENERATE_CMB_RESP, reply.Item2);
                var info = ((GenerateCmbResponse)reply.Item3).cmbInfo;
                Assert.Equal(PrinterType.f900, info.printerType);
                Assert.Equal("ULTEM 9085", info.partMaterial);
                // 10 mm at 0.01 in a layer, on two layers of a support base 0.04 in wider each side.
                Assert.Equal(42, info.numLayers);
                // 20 / 25.4 ≈ 0.787 in plus 0.08 of base margin gives about 0.867, compared to
                // three decimals.
                Assert.Equal(20 / 25.4 + 0.08, info.boundingBox.max.y - info.boundingBox.min.y, 3);
                // The prm lands beside the cmb under the same base name and names the printer
                // model in its JSON.
                Assert.Contains("\"modelerType\": \"f900\"", File.ReadAllText(Path.Combine(_service.Work, "part.prm")));
                Assert.True(new FileInfo(output).Length > 0);
                // Events collects the event types reported for this request id over two seconds,
                // and a progress event must be among them.
                Assert.Contains(EventType.OPERATION_PROGRESS_EVT, client.Events(id, TimeSpan.FromSeconds(2)));
            }
        }

        [Fact]
        public void GenerateAndGenerateSlicesRunOnAnExistingPrmOrTheRequestSettings()
        {
            using (var client = _service.Connect())
            {
                // Leaves base.stl, base.cmb and base.prm in Work for the GENERATE_REQ below.
                Generate(client, "base");
                // GENERATE_REQ takes its settings from the existing prm in place of tray, part and
                // support info yet answers with a GENERATE_CMB_RESP; the same 42 layers show the
                // first run's settings were carried over.
                var info = client.Request<GenerateCmbResponse>(MessageType.GENERATE_REQ, new GenerateRequest
                {
                    printerType = PrinterType.f900, operationType = OperationType.cmb,
                    stlFilePath = Path.Combine(_service.Work, "base.stl"), prmFilePath = Path.Combine(_service.Work, "base.prm"),
                    jobFolderPath = Path.Combine(_service.Work, "job"), jobName = "again", compressed = true
                }, MessageType.GENERATE_CMB_RESP).cmbInfo;
                Assert.Equal(42, info.numLayers);
                // With compressed set, the cmb is written to the job folder under jobName with a
                // .cmb.gz extension.
                Assert.True(File.Exists(Path.Combine(_service.Work, "job", "again.cmb.gz")));

                // GENERATE_SLICES_REQ_EXT takes its settings from the request itself and answers
                // with slice contours rather than a cmb.
                var slices = client.Request<GenerateSlicesResponse>(MessageType.GENERATE_SLICES_REQ_EXT, new GenerateSlicesRequestExt
                {
                    stl_file_path = _service.WriteBoxStl("sliced.stl", 10, 10, 5), printer_type = PrinterType.f900,
                    tray_info = Tray(), part_info = Part(), support_info = Support()
                }, MessageType.GENERATE_SLICES_RESP);
                Assert.True(slices.was_successful);
                Assert.Equal(slices.slice_list.Count, slices.number_of_slices);
                // Vertices are a flat list of x and y values, so 8 elements make four corners: the
                // top slice of a box is one rectangle.
                Assert.Equal(4, slices.slice_list.Last().contour_list[0].vertices.elements.Length / 2);
            }
        }

        [Fact]
        public void MergeCmbsExportSimulationDataAndValidateSilhouettes()
        {
            using (var client = _service.Connect())
            {
                // One cmb is placed twice, so both placements have the same layers and size.
                var cmb = Generate(client, "merged-part");
                // The offsets lie 2 apart in x; these placements are reused for the simulation
                // export below.
                var placements = new[] { new PlacementInfo { cmbFilePath = cmb, offsets = new Vector(1, 1) }, new PlacementInfo { cmbFilePath = cmb, offsets = new Vector(3, 1) } };
                var merge = new MergeCmbsRequest { printerType = PrinterType.f900, partGutter = 0.1, outputFilename = Path.Combine(_service.Work, "tray.cmb"), zPauses = new Int32Array { elements = new[] { 7 } } };
                merge.placementInfos.AddRange(placements);
                var merged = client.Request<MergeCmbsResponse>(MessageType.MERGE_CMBS_REQ, merge, MessageType.MERGE_CMBS_RESP);
                Assert.Equal(42, merged.cmbInfo.numLayers);
                // The width is the 2 between the offsets plus one part: 2 + 0.394 + 0.08 ≈ 2.474
                // in.
                Assert.Equal(2 + 10 / 25.4 + 0.08, merged.cmbInfo.boundingBox.max.x - merged.cmbInfo.boundingBox.min.x, 3);

                var export = new ExportSimulationDataRequest
                {
                    printerType = PrinterType.f900, partGutter = 0.1,
                    simulationInfo = new SimulationInfo { outputFile = Path.Combine(_service.Work, "simulation.json"), units = "mm", segmentLength = 1, buildMode = "normal" }
                };
                export.placementInfos.AddRange(placements);
                // The reply gives the path the service wrote, and the JSON there keeps the
                // requested units.
                var exported = client.Request<ExportSimulationDataResponse>(MessageType.EXPORT_SIMULATION_DATA_REQ, export, MessageType.EXPORT_SIMULATION_DATA_RESP);
                Assert.Contains("\"units\": \"mm\"", File.ReadAllText(exported.outputFile));

                var validate = new ValidateSilhouettesRequest { printerType = PrinterType.f900, partGutter = 0.1 };
                // The first two placements are only 0.2 apart in x, less than the part's width of
                // about 0.474 in, so they overlap; the one at (5, 5) is clear of both.
                validate.placementInfos.AddRange(new[]
                {
                    new PlacementInfo { cmbFilePath = cmb, offsets = new Vector(1, 1) },
                    new PlacementInfo { cmbFilePath = cmb, offsets = new Vector(1.2, 1) },
                    new PlacementInfo { cmbFilePath = cmb, offsets = new Vector(5, 5) }
                });
                var conflicts = client.Request<ValidateSilhouettesResponse>(MessageType.VALIDATE_SILHOUETTES_REQ, validate, MessageType.VALIDATE_SILHOUETTES_RESP).conflictingPlacements;
                // Conflicts come back as pairs of indexes into placementInfos, and exactly the
                // pair (0, 1) must be reported.
                Assert.Equal(new[] { Tuple.Create(0, 1) }, conflicts.Select(c => Tuple.Create(c.toolpath1, c.toolpath2)));
            }
        }

        [Fact]
        public void GeneratePurgePartAndItsRepresentation()
        {
            using (var client = _service.Connect())
            {
                var cmb = Generate(client, "purged");
                // PurgePartHeight is Full with a capital F; the lower-case spelling is refused in
                // the bad-input test.
                var purge = new GeneratePurgePartRequest { printerType = PrinterType.f900, PurgePartHeight = "Full", purgePartType = PurgePartType.SacTower };
                purge.cmbFilePaths.Add(cmb);
                var tower = client.Request<GeneratePurgePartResponse>(MessageType.GENERATE_PURGE_PART_REQ, purge, MessageType.GENERATE_PURGE_PART_RESP);
                // The path is the assert message so a failure shows where the file was looked for;
                // the file is deleted afterwards so it does not stay in Work.
                Assert.True(File.Exists(tower.filepath), tower.filepath);
                File.Delete(tower.filepath);

                var output = Path.Combine(_service.Work, "tower-base.stl");
                var representation = client.Request<GeneratePurgePartRepresentationResponse>(MessageType.GENERATE_PURGE_PART_REPRESENTATION_REQ,
                    new GeneratePurgePartRepresentationRequest { printerType = PrinterType.f900, trayInfo = Tray(), partInfo = Part(), supportInfo = Support(), height = 0.5, outputFilename = output },
                    MessageType.GENERATE_PURGE_PART_REPRESENTATION_RESP);
                Assert.True(representation.was_successful);
                // A binary STL is an 80-byte header, a 4-byte triangle count and 50 bytes per
                // triangle: 84 + 12 × 50 = 684 bytes is one box of 12 triangles.
                Assert.Equal(84 + 12 * 50, new FileInfo(output).Length);
            }
        }

        [Fact]
        public void RotateCmbMergeStlsAndAutoOrient()
        {
            using (var client = _service.Connect())
            {
                var cmb = Generate(client, "turned");
                var rotated = client.Request<RotateCmbResponse>(MessageType.ROTATE_CMB_REQ, new RotateCmbRequest
                {
                    printerType = PrinterType.f900, cmbFilePath = cmb, rotationInZ = 90, outputFilename = Path.Combine(_service.Work, "turned-90.cmb")
                }, MessageType.ROTATE_CMB_RESP);
                // 10 by 20 mm turned a quarter: 20 mm wide.
                Assert.Equal(20 / 25.4 + 0.08, rotated.cmbInfo.boundingBox.max.x - rotated.cmbInfo.boundingBox.min.x, 3);

                // A 4 by 4 identity, so each STL is merged where it lies.
                var identity = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                var mergeStls = new MergeStlsRequest();
                // The 10 by 20 by 10 mm box left by Generate and a new 5 mm cube; paths and
                // transforms pair up by position.
                mergeStls.paths.AddRange(new[] { Path.Combine(_service.Work, "turned.stl"), _service.WriteBoxStl("other.stl", 5, 5, 5) });
                mergeStls.transforms.AddRange(new[] { new FloatArray { elements = identity }, new FloatArray { elements = identity } });
                var stls = client.Request<MergeStlsResponse>(MessageType.MERGE_STLS_REQ, mergeStls, MessageType.MERGE_STLS_RESP);
                // Merging STLs keeps millimetres and adds no base margin, so the y extent is just
                // the 20 mm of the larger box.
                Assert.Equal(20, stls.bounding_box.max.y - stls.bounding_box.min.y, 3);
                // Two boxes of 12 triangles: 84 + 24 × 50 = 1284 bytes.
                Assert.Equal(84 + 24 * 50, new FileInfo(stls.output_path).Length);
                File.Delete(stls.output_path);

                // The second request form takes doubles, so the float identity is widened element
                // by element.
                var mergeStls2 = new MergeStlsRequest2();
                mergeStls2.paths.Add(Path.Combine(_service.Work, "other.stl"));
                mergeStls2.transforms.Add(new DoubleArray { elements = identity.Select(v => (double)v).ToArray() });
                var stls2 = client.Request<MergeStlsResponse>(MessageType.MERGE_STLS_REQ2, mergeStls2, MessageType.MERGE_STLS_RESP);
                // Only the 5 mm cube is merged, so its width is 5.
                Assert.Equal(5, stls2.bounding_box.max.x - stls2.bounding_box.min.x, 3);
                File.Delete(stls2.output_path);

                var orient = client.Request<AutoOrientStlResponse>(MessageType.AUTO_ORIENT_STL_REQ, new AutoOrientStlRequest
                {
                    type = AutoOrientType.MinimumFillTime, stlFilePath = Path.Combine(_service.Work, "turned.stl"), printerType = PrinterType.f900,
                    sliceHeight = 0.01, partInterior = "solid", supportType = "Sparse", modelMaterialType = "ULTEM 9085", supportMaterialType = "ULTEM 9085 Support"
                }, MessageType.AUTO_ORIENT_STL_RESP);
                // The 10 by 20 by 10 mm block has its largest footprint lying on its 10 by 20 face.
                Assert.Equal(6, orient.rotations.Count);
                // Taking the absolute value modulo 180 accepts a quarter turn about y either way,
                // as 90, -90 or 270.
                Assert.Equal(90, Math.Abs(orient.rotations[0].y) % 180);
            }
        }

        [Fact]
        public void GetCmbInfoWritesTheSilhouettePreview()
        {
            using (var client = _service.Connect())
            {
                var cmb = Generate(client, "previewed");
                var preview = Path.Combine(_service.Work, "previewed-preview.stl");
                // Here zPauses is a flag, and stlFilePath is where the silhouette preview gets
                // written.
                var info = client.Request<GetCmbInfoResponse>(MessageType.GET_CMB_INFO_REQ,
                    new GetCmbInfoRequest { cmbFilePath = cmb, stlFilePath = preview, zPauses = true }, MessageType.GET_CMB_INFO_RESP).cmbInfo;
                // The support base is laid first, so the first layer is support material.
                Assert.Equal("support", info.firstLayerMaterial);
                // More than the 84-byte header means the preview holds at least one triangle.
                Assert.True(new FileInfo(preview).Length > 84);
            }
        }

        [Fact]
        public void CatalogueListsTheInstalledPrinterAndWritesMaterialsAndFamilies()
        {
            using (var client = _service.Connect())
            {
                var info = client.Request<GetPrinterTypeInfoResponse>(MessageType.GET_PRINTER_TYPE_INFO_REQ, new GetPrinterTypeInfoRequest { type = PrinterType.f900 }, MessageType.GET_PRINTER_TYPE_INFO_RESP);
                Assert.Equal(36, info.typeInfo.envelope.width);

                var genders = client.Request<GetAllGendersResponse>(MessageType.GET_ALL_GENDERS_REQ, new GetAllGendersRequest(), MessageType.GET_ALL_GENDERS_RESP);
                // Exactly one installed printer type, f900, while hana is among the ones not
                // installed; the bad-input test depends on the same split.
                Assert.Equal(new[] { PrinterType.f900 }, genders.genders.Select(g => g.type).ToArray());
                Assert.Contains(PrinterType.hana, genders.notinstalled);
                Assert.Equal("1.0 (0)", genders.version);

                // The JSON requests write to the given path instead of returning the data, so the
                // asserts read the files back.
                var materials = Path.Combine(_service.Work, "materials.json");
                client.Request<GetAllMaterialsJsonResponse>(MessageType.GET_ALL_MATERIALS_JSON_REQ, new GetAllMaterialsJsonRequest { jsonPath = materials }, MessageType.GET_ALL_MATERIALS_JSON_RESP);
                Assert.Contains("SR-30", File.ReadAllText(materials));
                var families = Path.Combine(_service.Work, "families.json");
                client.Request<GetPrinterFamiliesJsonResponse>(MessageType.GET_PRINTER_FAMILIES_JSON_REQ, new GetPrinterFamiliesJsonRequest { jsonPath = families }, MessageType.GET_PRINTER_FAMILIES_JSON_RESP);
                Assert.Contains("Brisavia F900", File.ReadAllText(families));
            }
        }

        [Fact]
        public void VersionsPasswordTimeZonesAndPrinterTime()
        {
            using (var client = _service.Connect())
            {
                Assert.NotNull(client.Request<GetVersionResponse>(MessageType.GET_VERSION_REQ, new GetVersionRequest(), MessageType.GET_VERSION_RESP).version);
                Assert.Equal("1.0 (0)", client.Request<GetInsightVersionResponse>(MessageType.GET_INSIGHT_VERSION_REQ, new GetInsightVersionRequest(), MessageType.GET_INSIGHT_VERSION_RESP).insightVersion);
                Assert.Equal("", client.Request<GetUpdatePasswordResponse>(MessageType.GET_UPDATE_PASSWORD_REQ, new GetUpdatePasswordRequest(), MessageType.GET_UPDATE_PASSWORD_RESP).password);
                var zones = client.Request<GetTimeZonesResponse>(MessageType.GET_TIME_ZONES_REQ, new GetTimeZonesRequest(), MessageType.GET_TIME_ZONES_RESP);
                Assert.NotEmpty(zones.time_zones);

                // The printer's clock, set and read back through the admin interpreter.
                client.Request<SetPrinterTimeResponse>(MessageType.SET_PRINTER_TIME_REQ, new SetPrinterTimeRequest
                {
                    printer_ip = "127.0.0.1", printer_type = PrinterType.f900, date_time = "2020-05-06T07:08:09", time_zone = zones.time_zones[0].standard_name
                }, MessageType.SET_PRINTER_TIME_RESP);
                var time = client.Request<GetPrinterTimeResponse>(MessageType.GET_PRINTER_TIME_REQ,
                    new GetPrinterTimeRequest { printer_ip = "127.0.0.1", printer_type = PrinterType.f900 }, MessageType.GET_PRINTER_TIME_RESP);
                Assert.True(time.has_time_zone);
                // The read time may run up to 30 seconds ahead of the time set, covering the gap
                // between the two requests, but never behind it.
                Assert.InRange(DateTime.Parse(time.date_time) - new DateTime(2020, 5, 6, 7, 8, 9), TimeSpan.Zero, TimeSpan.FromSeconds(30));
            }
        }

        [Fact]
        public void MetricsAndHealthCheck()
        {
            using (var client = _service.Connect())
            {
                // Metrics and health data come back as JSON text inside the message, so the
                // asserts look for fragments of it.
                Assert.Contains("\"Context\"", client.Request<MetricsResponse>(MessageType.METRICS_REQ, new MetricsRequest(), MessageType.METRICS_RESP).metrics_data);
                Assert.Contains("\"IsHealthy\": true", client.Request<HealthCheckResponse>(MessageType.HEALTHCHECK_REQ, new HealthCheckRequest { run_all = true }, MessageType.HEALTHCHECK_RESP).healthcheck_data);
            }
        }

        [Fact]
        public void BadInputIsReportedInTheDiagnosticsOrAsAnError()
        {
            using (var client = _service.Connect())
            {
                // A missing STL produces no ERROR message: the GENERATE_CMB_RESP comes back with
                // its first diagnostic set to file not found.
                var missing = client.Request<GenerateCmbResponse>(MessageType.GENERATE_CMB_REQ_NEW, new GenerateCmbRequestNew
                {
                    stlFilePath = Path.Combine(_service.Work, "missing.stl"), outputFilename = Path.Combine(_service.Work, "missing.cmb"),
                    printerType = PrinterType.f900, trayInfo = Tray(), partInfo = Part(), supportInfo = Support()
                }, MessageType.GENERATE_CMB_RESP);
                Assert.Equal(DiagnosticInfoStatusCode.peldenor_file_not_found, missing.diagnostic_info[0].status_code);

                // The output name ends in .txt and the placed cmb was never written, yet the first
                // diagnostic reports the output name.
                var merge = new MergeCmbsRequest { printerType = PrinterType.f900, outputFilename = Path.Combine(_service.Work, "tray.txt") };
                merge.placementInfos.Add(new PlacementInfo { cmbFilePath = Path.Combine(_service.Work, "none.cmb"), offsets = new Vector(1, 1) });
                var merged = client.Request<MergeCmbsResponse>(MessageType.MERGE_CMBS_REQ, merge, MessageType.MERGE_CMBS_RESP);
                Assert.Equal(DiagnosticInfoStatusCode.peldenor_invalid_output_cmb, merged.diagnostic_info[0].status_code);

                var cmb = Generate(client, "tower-source");
                // Lower-case full, unlike Full in the purge test, is refused as an invalid tower
                // height.
                var purge = new GeneratePurgePartRequest { printerType = PrinterType.f900, PurgePartHeight = "full", purgePartType = PurgePartType.SacTower };
                purge.cmbFilePaths.Add(cmb);
                var tower = client.Request<GeneratePurgePartResponse>(MessageType.GENERATE_PURGE_PART_REQ, purge, MessageType.GENERATE_PURGE_PART_RESP);
                Assert.Equal(DiagnosticInfoStatusCode.peldenor_invalid_tower_height, tower.diagnostic_info[0].status_code);

                // A printer type that is not installed is answered with an ERROR message in place
                // of GET_PRINTER_TYPE_INFO_RESP.
                var notInstalled = client.Request<ErrorResponse>(MessageType.GET_PRINTER_TYPE_INFO_REQ, new GetPrinterTypeInfoRequest { type = PrinterType.hana }, MessageType.ERROR);
                Assert.Equal(ErrorCode.PrinterTypeNotInstalled, notInstalled.error_code);

                // printer_ip must be an address; a plain name is refused with this message.
                var badAddress = client.Request<ErrorResponse>(MessageType.GET_PRINTER_TIME_REQ, new GetPrinterTimeRequest { printer_ip = "printer", printer_type = PrinterType.f900 }, MessageType.ERROR);
                Assert.Equal("Unrecognized parameter format", badAddress.error_message);
            }
        }

        [Fact]
        public void ARequestWithoutItsRequiredFieldIsAnsweredWithAnError()
        {
            using (var client = _service.Connect())
            {
                // An empty GetCmbInfoRequest lacks the fields it needs, and the service answers
                // with an invalid protobuf request error instead of running it.
                var error = client.Request<ErrorResponse>(MessageType.GET_CMB_INFO_REQ, new GetCmbInfoRequest(), MessageType.ERROR);
                Assert.Equal(ErrorCode.INVALID_PROTOBUF_REQUEST, error.error_code);
            }
        }
    }
}
