using System;
using System.Collections.Generic;
using System.Globalization;
using DicomToPrint.Models.Profiles;
using Newtonsoft.Json;

namespace DicomToPrint.Helpers
{
    /// <summary>
    /// Serialises and deserialises <see cref="ProfilesDocument"/> instances
    /// between in-memory models and the on-disk JSON representation.
    /// </summary>
    public sealed class ProfileSerializer
    {
        private readonly JsonSerializerSettings _settings;

        public ProfileSerializer()
        {
            // Invariant culture keeps numbers identical whatever the machine locale. Ignoring
            // missing members lets files with unknown properties still load, and null values are
            // left out of written output.
            _settings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                Culture = CultureInfo.InvariantCulture,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                NullValueHandling = NullValueHandling.Ignore,
                // Keep date-like strings as plain strings.
                DateParseHandling = DateParseHandling.None
            };
        }

        /// <summary>
        /// Serialises the supplied document into the human-readable JSON
        /// envelope.
        /// </summary>
        /// <param name="document">Document instance to serialise. Must not be <c>null</c>.</param>
        /// <returns>Indented JSON string.</returns>
        public string Serialize(ProfilesDocument document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            return JsonConvert.SerializeObject(document, _settings);
        }

        /// <summary>
        /// Deserialises the supplied JSON text. The method may throw
        /// <see cref="JsonException"/> when the content is empty or malformed;
        /// callers should treat that as a corrupt-file case.
        /// </summary>
        /// <param name="json">JSON payload. Must not be <c>null</c> or empty.</param>
        /// <returns>Deserialised profile document. Never <c>null</c>.</returns>
        public ProfilesDocument Deserialize(string json)
        {
            // Empty input is reported as a JsonException so TryDeserialize handles it the same way
            // as a parse error.
            if (string.IsNullOrEmpty(json)) throw new JsonException("Profiles document content is empty.");

            var document = JsonConvert.DeserializeObject<ProfilesDocument>(json, _settings);
            // A payload of the JSON literal null deserialises to null rather than throwing.
            if (document == null) throw new JsonException("Profiles document deserialized to null.");

            // A missing profiles array becomes an empty list so callers can enumerate it without a
            // null check.
            if (document.Profiles == null)
            {
                document.Profiles = new List<Profile>();
            }

            return document;
        }

        /// <summary>
        /// Attempts to deserialise the supplied JSON text without throwing.
        /// Returns a value indicating success and reports the failure inline
        /// when deserialisation cannot be completed.
        /// </summary>
        public bool TryDeserialize(string json, out ProfilesDocument document, out string error)
        {
            document = null;
            error = null;

            // Only JsonException is caught; any other exception propagates. On failure the
            // document stays null and the error holds the message.
            try
            {
                document = Deserialize(json);
                return true;
            }
            catch (JsonException ex)
            {
                error = ex.Message;
                return false;
            }
        }
    }
}
