// Stands in for the print cloud (the GraphQL service behind the Origin routes and the ORIGIN driver): the root fields it answers, from the state it keeps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrintCloud
{
    /// <summary>
    /// Answers root fields of the cloud over a shared CloudState: the Root table maps each field
    /// name to a resolver that takes the parsed field, its arguments and the caller's Session,
    /// whose User most resolvers read for the owner id, organization or firebaseId and whose
    /// Uploads supply multipart file bytes. Resolvers find records with state.Get, which throws a
    /// GraphQLException for an unknown id, change those stored JObjects in place, and return views
    /// built from deep clones with related records attached, such as owner, users, model or
    /// material. Files go under the storage folder through Storage, which puts "_" in place of a
    /// null path part. Nothing here calls CloudState.Save, so keeping the changes is left to the
    /// caller.
    /// </summary>
    public class Session
    {
        public JObject User { get; set; }

        /// <summary>Files sent with a multipart request, by the value that stands for them in the variables.</summary>
        public Dictionary<string, byte[]> Uploads { get; } = new Dictionary<string, byte[]>();
    }

    /// <summary>
    /// One method per root field. Each returns the full record(s); the caller keeps the selected fields.
    /// Files live under the storage folder with the same paths the clients use for the bucket
    /// (users/{firebaseId}/..., models/{firebaseId}/{modelId}/slices).
    /// </summary>
    public class Resolvers
    {
        public delegate JToken Resolver(Field field, JObject args, Session session);

        private readonly CloudState state;
        private readonly string storage;

        public Resolvers(CloudState state, string storage)
        {
            this.state = state;
            this.storage = storage;
            Root = new Dictionary<string, Resolver>
            {
                ["signIn"] = SignIn,
                ["me"] = (f, a, s) => UserView(s.User),
                ["organization"] = Organization,
                ["materials"] = (f, a, s) => new JArray(Ids(a, "ids", "materials").Select(MaterialView)),
                ["material"] = (f, a, s) => MaterialView(state.Get("materials", Str(a, "id"))),
                ["addMaterial"] = AddMaterial,
                ["updateMaterial"] = UpdateMaterial,
                ["copyMaterial"] = CopyMaterial,
                ["deleteMaterial"] = (f, a, s) => Delete("materials", Str(a, "id")),
                ["shareMaterial"] = ShareMaterial,
                ["isMaterialNameUnique"] = IsMaterialNameUnique,
                ["updateMaterialLayerOverrides"] = UpdateMaterialLayerOverrides,
                ["deleteMaterialLayerOverrides"] = DeleteMaterialLayerOverrides,
                ["uploadMaterialLayerOverridesOnPremise"] = UploadMaterialLayerOverrides,
                ["getUserLayerOverridesJSON"] = GetUserLayerOverridesJson,
                ["collections"] = Collections,
                ["addCollection"] = AddCollection,
                ["moveEntity"] = MoveEntity,
                ["deleteCollection"] = (f, a, s) => Delete("collections", Str(a, "id")),
                ["createCureUnit"] = CreateCureUnit,
                ["updateCureUnit"] = (f, a, s) => Update("cureUnits", a, "name"),
                ["deleteCureUnit"] = DeleteCureUnit,
                ["cureUnit"] = (f, a, s) => CureUnitView(state.Get("cureUnits", Str(a, "id"))),
                ["cureUnits"] = (f, a, s) => new JArray(Ids(a, "ids", "cureUnits").Select(CureUnitView)),
                ["userCureUnits"] = (f, a, s) => new JArray(state.All("cureUnits").OfType<JObject>()
                    .Where(u => (string)u["organizationId"] == (string)s.User["organizationId"]).Select(CureUnitView)),
                ["createCureProfile"] = CreateCureProfile,
                ["updateCureProfile"] = (f, a, s) => CureProfileView(Update("cureProfiles", a, "overrides")),
                ["deleteCureProfile"] = (f, a, s) => Delete("cureProfiles", Str(a, "id")),
                ["cureProfile"] = (f, a, s) => CureProfileView(state.Get("cureProfiles", Str(a, "id"))),
                ["cureProfiles"] = (f, a, s) => new JArray(Ids(a, "ids", "cureProfiles").Select(CureProfileView)),
                ["addModel"] = AddModel,
                ["uploadModelOnPremise"] = UploadModel,
                ["processModel"] = ProcessModel,
                ["models"] = (f, a, s) => new JArray(Ids(a, "ids", "models").Select(ModelView)),
                ["job"] = (f, a, s) => JobView(state.Get("jobs", Str(a, "id"))),
                ["updateJobSpec"] = UpdateJobSpec,
                ["createJob"] = CreateJob,
                ["estimateJobPrintTime"] = EstimateJobPrintTime,
                ["printReportToken"] = (f, a, s) => state.Issue("reportTokens", (string)state.Get("prints", Str(a, "id"))["id"]),
                ["printer"] = (f, a, s) => PrinterView(state.Get("printers", Str(a, "id")), f.Child("jobs")?.Args),
                ["updatePrinterConfig"] = UpdatePrinterConfig,
                ["deletePrinterJob"] = DeletePrinterJob,
                ["bumpPrinterJob"] = BumpPrinterJob,
                ["trays"] = (f, a, s) => state.All("trays"),
                ["printers"] = (f, a, s) => new JArray(Ids(a, "ids", "printers").Select(p => PrinterView(p, null))),
                ["myPrints"] = MyPrints
            };
        }

        public Dictionary<string, Resolver> Root { get; }

        private JToken SignIn(Field field, JObject args, Session session)
        {
            var user = state.All("users").OfType<JObject>().FirstOrDefault(u =>
                string.Equals((string)u["email"], Str(args, "email"), StringComparison.OrdinalIgnoreCase) && (string)u["password"] == Str(args, "password"));
            if (user == null)
            {
                throw new GraphQLException("Invalid email or password.");
            }

            return new JObject { ["token"] = state.Issue("sessions", (string)user["id"]) };
        }

        private JToken Organization(Field field, JObject args, Session session)
        {
            var organization = (JObject)state.Get("organizations", Str(args, "id")).DeepClone();
            organization["users"] = new JArray(state.All("users").OfType<JObject>()
                .Where(u => (string)u["organizationId"] == (string)organization["id"])
                .Select(u => new JObject { ["id"] = u["id"], ["email"] = u["email"], ["name"] = u["name"] }));
            return organization;
        }

        private JToken AddMaterial(Field field, JObject args, Session session)
        {
            var material = Fields(args, "color", "collectionId", "manufacturer", "name", "zResolutionDefault", "zResolutionMax", "zResolutionMin", "slicerZCompensation");
            material["ownerId"] = session.User["id"];
            material["published"] = false;
            material["hasLayerOverrides"] = false;
            material["modifiedAt"] = CloudState.Now();
            material["specs"] = new JObject { ["override"] = args["override"] ?? new JObject() };
            state.Add("materials", material);
            AddToCollection(Str(args, "collectionId"), (string)material["id"]);
            return MaterialView(material);
        }

        private JToken UpdateMaterial(Field field, JObject args, Session session)
        {
            var material = Update("materials", args, "color", "manufacturer", "name", "zResolutionDefault", "zResolutionMax", "zResolutionMin", "slicerZCompensation");
            if (args["override"] is JObject spec)
            {
                Spec(material).Merge(spec, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            }

            if ((bool?)args["recordHistory"] == true)
            {
                var history = material["history"] as JArray ?? new JArray();
                history.Add(new JObject { ["note"] = args["note"], ["userId"] = session.User["id"], ["at"] = CloudState.Now() });
                material["history"] = history;
            }

            return MaterialView(material);
        }

        private JToken CopyMaterial(Field field, JObject args, Session session)
        {
            var copy = (JObject)state.Get("materials", Str(args, "id")).DeepClone();
            copy["id"] = CloudState.NewId();
            copy["name"] = Str(args, "newMaterialName");
            copy["ownerId"] = session.User["id"];
            copy["published"] = false;
            copy["modifiedAt"] = CloudState.Now();
            copy.Remove("userIds");
            copy.Remove("deprecatedFbId");
            state.Add("materials", copy);
            AddToCollection((string)copy["collectionId"], (string)copy["id"]);
            return MaterialView(copy);
        }

        private JToken ShareMaterial(Field field, JObject args, Session session)
        {
            var material = state.Get("materials", Str(args, "id"));
            var users = new HashSet<string>((material["userIds"] as JArray ?? new JArray()).Values<string>());
            foreach (var id in (args["userIds"] as JArray ?? new JArray()).Values<string>())
            {
                users.Add((string)state.Get("users", id)["id"]);
            }

            material["userIds"] = new JArray(users);
            return MaterialView(material);
        }

        private JToken IsMaterialNameUnique(Field field, JObject args, Session session)
        {
            var name = Str(args, "name");
            var exclude = Str(args, "excludeMaterialId");
            return !state.All("materials").OfType<JObject>().Any(m =>
                (string)m["id"] != exclude && string.Equals((string)m["name"], name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Takes the override file uploaded for the material (users/{firebaseId}/jobs/{id}/specOverride.csv)
        /// as the material's layer overrides; each layer may appear once.
        /// </summary>
        private JToken UpdateMaterialLayerOverrides(Field field, JObject args, Session session)
        {
            var material = state.Get("materials", Str(args, "id"));
            var file = Storage("users", (string)session.User["firebaseId"], "jobs", (string)material["deprecatedFbId"] ?? (string)material["id"], "specOverride.csv");
            if (!File.Exists(file))
            {
                throw new GraphQLException("No layer overrides file was uploaded for material " + material["id"] + ".");
            }

            var layers = LayerOverrides.Read(File.ReadAllText(file));
            var duplicated = layers.GroupBy(l => (long)l["layerIndex"]).FirstOrDefault(g => g.Count() > 1);
            if (duplicated != null)
            {
                throw new GraphQLException("Layer " + duplicated.Key + " is overridden more than once.");
            }

            Spec(material)["layerOverrides"] = new JArray(layers);
            material["hasLayerOverrides"] = true;
            material["modifiedAt"] = CloudState.Now();
            return MaterialView(material);
        }

        private JToken DeleteMaterialLayerOverrides(Field field, JObject args, Session session)
        {
            var material = state.Get("materials", Str(args, "id"));
            Spec(material).Remove("layerOverrides");
            material["hasLayerOverrides"] = false;
            material["modifiedAt"] = CloudState.Now();
            return MaterialView(material);
        }

        private JToken UploadMaterialLayerOverrides(Field field, JObject args, Session session)
        {
            var material = state.Get("materials", Str(args, "materialId"));
            var file = Storage("users", (string)session.User["firebaseId"], "jobs", (string)material["id"], "specOverride.csv");
            Write(file, Upload(args, session));
            return new JObject { ["fileName"] = Path.GetFileName(file) };
        }

        /// <summary>
        /// Reads an override file the user uploaded (users/{firebaseId}/spec_overrides/{fileName}) and
        /// answers it as JSON text keyed by layer index.
        /// </summary>
        private JToken GetUserLayerOverridesJson(Field field, JObject args, Session session)
        {
            var file = Storage("users", (string)session.User["firebaseId"], "spec_overrides", Path.GetFileName(Str(args, "fileName")));
            if (!File.Exists(file))
            {
                throw new GraphQLException("No uploaded file " + Str(args, "fileName") + ".");
            }

            var byLayer = new JObject();
            foreach (var layer in LayerOverrides.Read(File.ReadAllText(file)))
            {
                var index = layer["layerIndex"].ToString();
                layer.Remove("layerIndex");
                byLayer[index] = layer;
            }

            if ((bool?)args["andDelete"] == true)
            {
                File.Delete(file);
            }

            return byLayer.ToString(Formatting.None);
        }

        private JToken Collections(Field field, JObject args, Session session)
        {
            var contents = Str(args, "contents") ?? "models";
            var ids = args["ids"] as JArray;
            return new JArray(state.All("collections").OfType<JObject>().Where(c => (string)c["contents"] == contents
                && (ids != null ? ids.Values<string>().Contains((string)c["id"]) : (string)c["ownerId"] == (string)session.User["id"])));
        }

        private JToken AddCollection(Field field, JObject args, Session session)
        {
            return state.Add("collections", new JObject
            {
                ["name"] = Str(args, "name"),
                ["contents"] = Str(args, "contents") ?? "models",
                ["ids"] = new JArray(),
                ["published"] = false,
                ["ownerId"] = session.User["id"],
                ["updatedAt"] = CloudState.Now()
            });
        }

        private JToken MoveEntity(Field field, JObject args, Session session)
        {
            var contents = Str(args, "contents") ?? "models";
            var entity = state.Get(contents, Str(args, "id"));
            var oldCollection = state.Find("collections", Str(args, "oldCollectionId"));
            var newCollection = state.Find("collections", Str(args, "newCollectionId"));
            (oldCollection?["ids"] as JArray)?.Where(id => (string)id == (string)entity["id"]).ToList().ForEach(id => id.Remove());
            AddToCollection((string)newCollection?["id"], (string)entity["id"]);
            entity["collectionId"] = newCollection?["id"];
            return new JObject
            {
                ["oldCollection"] = oldCollection,
                ["newCollection"] = newCollection,
                ["entityId"] = entity["id"],
                ["contents"] = contents
            };
        }

        /// <summary>
        /// An organization holds at most cureUnitLimit cure units, when it sets a limit.
        /// </summary>
        private JToken CreateCureUnit(Field field, JObject args, Session session)
        {
            var organizationId = (string)session.User["organizationId"];
            var limit = (int?)state.Find("organizations", organizationId)?["cureUnitLimit"];
            if (limit.HasValue && state.All("cureUnits").Count(u => (string)u["organizationId"] == organizationId) >= limit.Value)
            {
                throw new GraphQLException("The organization already has its limit of " + limit + " cure units.");
            }

            var now = CloudState.Now();
            return CureUnitView(state.Add("cureUnits", new JObject
            {
                ["name"] = Str(args, "name"),
                ["published"] = args["published"] ?? false,
                ["organizationId"] = organizationId,
                ["creatorId"] = session.User["id"],
                ["createdAt"] = now,
                ["modifiedAt"] = now
            }));
        }

        private JToken DeleteCureUnit(Field field, JObject args, Session session)
        {
            var unit = Delete("cureUnits", Str(args, "id"));
            foreach (var profile in state.All("cureProfiles").OfType<JObject>().Where(p => (string)p["cureUnitId"] == (string)unit["id"]).ToList())
            {
                state.Remove("cureProfiles", profile);
            }

            return unit;
        }

        private JToken CreateCureProfile(Field field, JObject args, Session session)
        {
            var now = CloudState.Now();
            return CureProfileView(state.Add("cureProfiles", new JObject
            {
                ["cureUnitId"] = state.Get("cureUnits", Str(args, "cureUnitId"))["id"],
                ["materialId"] = state.Get("materials", Str(args, "materialId"))["id"],
                ["overrides"] = args["overrides"] ?? new JObject(),
                ["creatorId"] = session.User["id"],
                ["createdAt"] = now,
                ["modifiedAt"] = now
            }));
        }

        private JToken AddModel(Field field, JObject args, Session session)
        {
            var now = CloudState.Now();
            var model = state.Add("models", new JObject
            {
                ["collectionId"] = Str(args, "collectionId"),
                ["name"] = Str(args, "fileName"),
                ["volume"] = double.Parse(Str(args, "volume") ?? "0", CultureInfo.InvariantCulture),
                ["ownerId"] = session.User["id"],
                ["hasError"] = false,
                ["isReady"] = false,
                ["isQueued"] = false,
                ["taskProgress"] = 0,
                ["scale"] = 1,
                ["uploadedAt"] = now,
                ["modifiedAt"] = now
            });
            model["sliceUploadUrl"] = new Uri(SliceFile(session, (string)model["id"])).AbsoluteUri;
            AddToCollection(Str(args, "collectionId"), (string)model["id"]);
            return ModelView(model);
        }

        private JToken UploadModel(Field field, JObject args, Session session)
        {
            var model = state.Get("models", Str(args, "modelId"));
            var bytes = Upload(args, session);
            Write(SliceFile(session, (string)model["id"]), bytes);
            model["fileSize"] = bytes.Length;
            model["modifiedAt"] = CloudState.Now();
            return ModelView(model);
        }

        /// <summary>
        /// A model is ready once its slice archive has been uploaded; without one processing fails.
        /// </summary>
        private JToken ProcessModel(Field field, JObject args, Session session)
        {
            var model = state.Get("models", Str(args, "id"));
            var file = SliceFile(session, (string)model["id"]);
            if (!File.Exists(file))
            {
                throw new GraphQLException("Model " + model["id"] + " has no uploaded slices.");
            }

            model["fileSize"] = new FileInfo(file).Length;
            model["isRawMesh"] = args["isRawMesh"];
            model["isReady"] = true;
            model["taskProgress"] = 1;
            model["modifiedAt"] = CloudState.Now();
            return ModelView(model);
        }

        /// <summary>
        /// The job takes the given spec; it matches the material when its layer overrides equal the
        /// material's.
        /// </summary>
        private JToken UpdateJobSpec(Field field, JObject args, Session session)
        {
            var job = state.Get("jobs", Str(args, "id"));
            var spec = args["spec"] as JObject ?? new JObject();
            job["spec"] = spec;
            var layers = spec["layerOverrides"] as JArray;
            job["hasLayerOverrides"] = layers != null && layers.Count > 0;
            var materialLayers = state.Find("materials", (string)job["materialId"])?["specs"]?["override"]?["layerOverrides"];
            job["layerOverridesMatchMaterial"] = JToken.DeepEquals(layers ?? new JArray(), materialLayers ?? new JArray());
            return JobView(job);
        }

        private JToken CreateJob(Field field, JObject args, Session session)
        {
            var model = state.Get("models", Str(args, "modelId"));
            var printerIds = (args["printerIds"] as JArray ?? new JArray()).Values<string>().Select(id => (string)state.Get("printers", id)["id"]).ToList();
            var job = state.Add("jobs", new JObject
            {
                ["name"] = model["name"],
                ["materialId"] = state.Get("materials", Str(args, "materialId"))["id"],
                ["modelId"] = model["id"],
                ["buildId"] = CloudState.NewId(),
                ["ownerId"] = session.User["id"],
                ["printerIds"] = new JArray(printerIds),
                ["isReady"] = model["isReady"] ?? false,
                ["hasError"] = false,
                ["taskProgress"] = 0,
                ["printTime"] = 0,
                ["zResolution"] = args["zResolution"],
                ["slicerZCompensation"] = args["slicerZCompensation"],
                ["invertY"] = args["invertY"],
                ["scaleToFit"] = args["scaleToFit"],
                ["parts"] = args["parts"],
                ["trayName"] = args["tray"],
                ["createdAt"] = CloudState.Now()
            });
            foreach (var id in printerIds)
            {
                var printer = state.Get("printers", id);
                var queue = printer["jobIds"] as JArray ?? new JArray();
                queue.Add(job["id"]);
                printer["jobIds"] = queue;
            }

            return JobView(job);
        }

        /// <summary>
        /// Sums the time of each layer from the spec: the first layer uses the step_first_ values,
        /// the next burn_in_layers the step_burn_ values and the rest the step_model_ values. A
        /// layer's time is its exposure, delays and pressure, plus the separation travel there and
        /// back at its z speed.
        /// </summary>
        private JToken EstimateJobPrintTime(Field field, JObject args, Session session)
        {
            state.Get("materials", Str(args, "script_material_id"));
            if (Str(args, "printer_id") != null)
            {
                state.Get("printers", Str(args, "printer_id"));
            }

            var spec = args["material_specs"] as JObject ?? new JObject();
            double Value(string key) => spec[key]?.Type == JTokenType.Integer || spec[key]?.Type == JTokenType.Float ? (double)spec[key] : 0;
            double Layer(string step)
            {
                var time = new[] { "exposure_duration", "exposure_delay", "separation_delay", "advance_delay", "pressure_duration" }.Sum(k => Value(step + k));
                var speed = Value(step + "z_speed");
                return speed > 0 ? time + 2 * Value(step + "separation_distance") / speed : time;
            }

            var slices = (long?)args["number_of_slices"] ?? 0;
            var burnIn = (long)Value("burn_in_layers");
            double total = 0;
            for (long layer = 0; layer < slices; layer++)
            {
                total += Layer(layer == 0 ? "step_first_" : layer <= burnIn ? "step_burn_" : "step_model_");
            }

            return total;
        }

        private JToken UpdatePrinterConfig(Field field, JObject args, Session session)
        {
            var printer = state.Get("printers", Str(args, "id"));
            var config = printer["config"] as JObject ?? new JObject();
            config.Merge(args["config"] as JObject ?? new JObject());
            printer["config"] = config;
            return PrinterView(printer, null);
        }

        private JToken DeletePrinterJob(Field field, JObject args, Session session)
        {
            var printer = state.Get("printers", Str(args, "id"));
            var queue = printer["jobIds"] as JArray ?? new JArray();
            var entry = queue.FirstOrDefault(j => (string)j == Str(args, "jobId")) ?? throw new GraphQLException("Job " + Str(args, "jobId") + " is not queued on printer " + printer["id"] + ".");
            entry.Remove();
            return PrinterView(printer, null);
        }

        private JToken BumpPrinterJob(Field field, JObject args, Session session)
        {
            var printer = state.Get("printers", Str(args, "id"));
            var queue = printer["jobIds"] as JArray ?? new JArray();
            var entry = queue.FirstOrDefault(j => (string)j == Str(args, "jobId")) ?? throw new GraphQLException("Job " + Str(args, "jobId") + " is not queued on printer " + printer["id"] + ".");
            entry.Remove();
            queue.AddFirst(entry);
            return PrinterView(printer, null);
        }

        /// <summary>
        /// The prints made on a printer, newest first, as a connection of at most first edges; each
        /// print with its job, the job's model with its owner.
        /// </summary>
        private JToken MyPrints(Field field, JObject args, Session session)
        {
            var prints = state.All("prints").OfType<JObject>()
                .Where(p => (string)p["printerId"] == Str(args, "printerId"))
                .OrderByDescending(p => (long?)p["startTime"] ?? 0).ToList();
            var page = args["first"] != null ? prints.Take((int)args["first"]) : prints;
            return new JObject
            {
                ["totalCount"] = prints.Count,
                ["edges"] = new JArray(page.Select(p =>
                {
                    var node = (JObject)p.DeepClone();
                    var job = state.Find("jobs", (string)p["jobId"]);
                    if (job != null)
                    {
                        var jobView = JobView(job);
                        if (jobView["model"] is JObject model)
                        {
                            model["owner"] = Person((string)model["ownerId"]);
                        }

                        node["job"] = jobView;
                    }

                    return new JObject { ["node"] = node, ["cursor"] = p["id"] };
                }))
            };
        }

        private JObject UserView(JObject user)
        {
            var view = (JObject)user.DeepClone();
            view.Remove("password");
            var id = (string)user["id"];
            JArray IdsOf(string kind, Func<JObject, bool> where) => new JArray(state.All(kind).OfType<JObject>().Where(where).Select(o => o["id"]));
            view["modelCollectionIds"] = IdsOf("collections", c => (string)c["ownerId"] == id && (string)c["contents"] == "models");
            view["materialCollectionIds"] = IdsOf("collections", c => (string)c["ownerId"] == id && (string)c["contents"] == "materials");
            view["materialIds"] = IdsOf("materials", m => (string)m["ownerId"] == id || (bool?)m["published"] == true
                || (m["userIds"] as JArray)?.Values<string>().Contains(id) == true);
            view["modelIds"] = IdsOf("models", m => (string)m["ownerId"] == id);
            view["printerIds"] = user["printerIds"] ?? IdsOf("printers", p => (string)p["organizationId"] == (string)user["organizationId"]);
            return view;
        }

        /// <summary>
        /// The material's own print spec (specs.override), made empty when it has none.
        /// </summary>
        private static JObject Spec(JObject material)
        {
            if (!(material["specs"] is JObject specs))
            {
                specs = new JObject();
                material["specs"] = specs;
            }

            if (!(specs["override"] is JObject spec))
            {
                spec = new JObject();
                specs["override"] = spec;
            }

            return spec;
        }

        private JObject Person(string userId)
        {
            var user = state.Find("users", userId);
            return user == null ? null : new JObject { ["id"] = user["id"], ["name"] = user["name"] };
        }

        private JObject MaterialView(JObject material)
        {
            var view = (JObject)material.DeepClone();
            view["owner"] = Person((string)material["ownerId"]);
            view["users"] = new JArray((material["userIds"] as JArray ?? new JArray()).Values<string>().Select(Person).Where(p => p != null));
            return view;
        }

        private JObject CureProfileView(JObject profile)
        {
            var view = (JObject)profile.DeepClone();
            var material = state.Find("materials", (string)profile["materialId"]);
            view["material"] = material == null ? null : new JObject { ["id"] = material["id"], ["name"] = material["name"] };
            return view;
        }

        private JObject CureUnitView(JObject unit)
        {
            var view = (JObject)unit.DeepClone();
            view["profiles"] = new JArray(state.All("cureProfiles").OfType<JObject>().Where(p => (string)p["cureUnitId"] == (string)unit["id"]).Select(CureProfileView));
            return view;
        }

        private JObject ModelView(JObject model)
        {
            var view = (JObject)model.DeepClone();
            view["jobs"] = new JObject { ["totalCount"] = state.All("jobs").Count(j => (string)j["modelId"] == (string)model["id"]) };
            return view;
        }

        private JObject JobView(JObject job)
        {
            var view = (JObject)job.DeepClone();
            var model = state.Find("models", (string)job["modelId"]);
            var material = state.Find("materials", (string)job["materialId"]);
            view["model"] = model == null ? null : ModelView(model);
            view["material"] = material == null ? null : MaterialView(material);
            view["owner"] = Person((string)job["ownerId"]);
            view["prints"] = new JObject { ["totalCount"] = state.All("prints").Count(p => (string)p["jobId"] == (string)job["id"]) };
            view["tray"] = state.All("trays").OfType<JObject>().FirstOrDefault(t => (string)t["name"] == (string)job["trayName"]);
            view["numJobOrModelSlices"] = job["numJobOrModelSlices"] ?? model?["numSlices"];
            return view;
        }

        /// <summary>
        /// The printer with its queue as a connection; the jobs arguments page it (first, after and
        /// before take job ids as cursors).
        /// </summary>
        private JObject PrinterView(JObject printer, JObject jobsArgs)
        {
            var view = (JObject)printer.DeepClone();
            var queue = (printer["jobIds"] as JArray ?? new JArray()).Values<string>().ToList();
            var after = Str(jobsArgs, "after");
            var before = Str(jobsArgs, "before");
            var page = queue.AsEnumerable();
            if (after != null)
            {
                page = page.SkipWhile(id => id != after).Skip(1);
            }

            if (before != null)
            {
                page = page.TakeWhile(id => id != before);
            }

            if (jobsArgs?["first"] != null)
            {
                page = page.Take((int)jobsArgs["first"]);
            }

            view["jobs"] = new JObject
            {
                ["totalCount"] = queue.Count,
                ["edges"] = new JArray(page.Select(id => state.Find("jobs", id)).Where(j => j != null)
                    .Select(j => new JObject { ["node"] = JobView(j), ["cursor"] = j["id"] }))
            };
            return view;
        }

        private JObject Update(string kind, JObject args, params string[] fields)
        {
            var record = state.Get(kind, Str(args, "id"));
            foreach (var name in fields.Where(n => args[n] != null))
            {
                record[name] = args[name];
            }

            record["modifiedAt"] = CloudState.Now();
            return record;
        }

        private JObject Delete(string kind, string id)
        {
            var record = state.Get(kind, id);
            state.Remove(kind, record);
            foreach (var collection in state.All("collections").OfType<JObject>())
            {
                (collection["ids"] as JArray)?.Where(i => (string)i == id).ToList().ForEach(i => i.Remove());
            }

            return record;
        }

        private void AddToCollection(string collectionId, string id)
        {
            var collection = state.Find("collections", collectionId);
            if (collection != null)
            {
                var ids = collection["ids"] as JArray ?? new JArray();
                ids.Add(id);
                collection["ids"] = ids;
                collection["updatedAt"] = CloudState.Now();
            }
        }

        private IEnumerable<JObject> Ids(JObject args, string name, string kind)
        {
            return (args[name] as JArray ?? new JArray()).Values<string>().Select(id => state.Find(kind, id)).Where(o => o != null);
        }

        private static JObject Fields(JObject args, params string[] names)
        {
            return new JObject(names.Where(n => args[n] != null).Select(n => new JProperty(n, args[n])));
        }

        private static string Str(JObject args, string name)
        {
            return args?[name]?.Type == JTokenType.Null ? null : (string)args?[name];
        }

        private byte[] Upload(JObject args, Session session)
        {
            var key = Str(args, "file");
            if (key == null || !session.Uploads.TryGetValue(key, out var bytes))
            {
                throw new GraphQLException("No file was sent for $file.");
            }

            return bytes;
        }

        private string SliceFile(Session session, string modelId)
        {
            return Storage("models", (string)session.User["firebaseId"], modelId, "slices");
        }

        private string Storage(params string[] parts)
        {
            return Path.Combine(new[] { storage }.Concat(parts.Select(p => p ?? "_")).ToArray());
        }

        private static void Write(string file, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
        }
    }
}
