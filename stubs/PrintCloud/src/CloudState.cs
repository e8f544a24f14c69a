// Stands in for the print cloud (the GraphQL service behind the Origin routes and the ORIGIN driver): the cloud's data, kept in memory and in a JSON file.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrintCloud
{
    /// <summary>
    /// The cloud's records, one JSON array per kind (users, organizations, materials, collections,
    /// cureUnits, cureProfiles, models, jobs, prints, printers, trays), plus the issued tokens
    /// ("sessions": token to user id, "reportTokens": token to print id). Loaded from and saved to
    /// the state file when one is given.
    /// </summary>
    public class CloudState
    {
        private readonly string file;

        public CloudState(string file)
        {
            this.file = file;
            Root = file != null && File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        public JObject Root { get; }

        public JArray All(string kind)
        {
            if (!(Root[kind] is JArray list))
            {
                list = new JArray();
                Root[kind] = list;
            }

            return list;
        }

        public JObject Map(string name)
        {
            if (!(Root[name] is JObject map))
            {
                map = new JObject();
                Root[name] = map;
            }

            return map;
        }

        public JObject Find(string kind, string id)
        {
            return id == null ? null : All(kind).OfType<JObject>().FirstOrDefault(o => (string)o["id"] == id);
        }

        public JObject Get(string kind, string id)
        {
            return Find(kind, id) ?? throw new GraphQLException($"No {kind} with id {id}.");
        }

        public JObject Add(string kind, JObject record)
        {
            record["id"] = record["id"] ?? NewId();
            All(kind).Add(record);
            return record;
        }

        public void Remove(string kind, JObject record)
        {
            All(kind).Remove(record);
        }

        public string UserOfToken(string token)
        {
            return token == null ? null : (string)Map("sessions")[token];
        }

        public string Issue(string mapName, string subjectId)
        {
            var token = NewId() + NewId();
            Map(mapName)[token] = subjectId;
            return token;
        }

        public void Save()
        {
            if (file != null)
            {
                File.WriteAllText(file, Root.ToString(Formatting.Indented));
            }
        }

        public static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }

    public class GraphQLException : Exception
    {
        public GraphQLException(string message)
            : base(message)
        {
        }
    }
}
