using System;
using Common.LoggerWrapper;
using Newtonsoft.Json;

namespace Translation
{
    /// <summary>
    /// Deserializing and serializing the .gc file to be useful for computer.
    /// </summary>
    public class GcDeserializer
    {
        /// <summary>
        /// Constructor that deserializes the text from the .gc file to values.
        /// </summary>
        /// <param name="json"> The content of the .gc file </param>
        public GcDeserializer(string json)
        {
            Logger.Instance.Info("De-serializing GC formatted json to translate.");
            try
            {
                // When the JSON is malformed the exception is only logged, so GcRoot stays null
                // and callers must check it before use.
                GcRoot = JsonConvert.DeserializeObject<GcMainFormat>(json);
            }
            catch (JsonException ex)
            {
                Logger.Instance.Info("Cannot load GC formatted Json file:" + ex.Message);
            }
        }

        /// <summary>
        /// To hold the translated information from the .gc file.
        /// </summary>
        public GcMainFormat GcRoot { get; set; }
    }
}
