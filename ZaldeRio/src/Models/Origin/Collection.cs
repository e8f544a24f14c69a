/*
 * Defines the JSON shapes for collections: request bodies for listing, creating and deleting them,
 * the collection record as read, and the two records of a move. CollectionDTO is built from a
 * Collection and flattens it for output. It turns the free-text segment into a Domain value and
 * the printer type objects into plain model names. The list PrinterTypes is preferred, and the
 * obsolete single PrinterType is read only when that list is null or empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;

namespace ZaldeRio.Models.Origin
{

    /// <summary>
    /// Has the same JSON fields as NewCollection; MovedCollection holds one of these under
    /// "oldCollection" and one of those under "newCollection".
    /// </summary>
    public class OldCollection
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("ids")]
        public string[] Ids { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("contents")]
        public string Contents { get; set; }
    }

    public class NewCollection
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("ids")]
        public string[] Ids { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("contents")]
        public string Contents { get; set; }
    }

    /// <summary>
    /// Pairs the two collection records with an entity id and a separate contents string of its
    /// own.
    /// </summary>
    public class MovedCollection
    {
        [JsonProperty("oldCollection")]
        public OldCollection OldCollection { get; set; }

        [JsonProperty("newCollection")]
        public NewCollection NewCollection { get; set; }

        [JsonProperty("entityId")]
        public string EntityId { get; set; }

        [JsonProperty("contents")]
        public string Contents { get; set; }
    }
    public class Collection
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("ids")]
        public IEnumerable<string> Ids { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("published")]
        public bool Published { get; set; }

        [JsonProperty("contents")]
        public string Contents { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore a null list is left out of serialized output, and a JSON
        /// null leaves the property untouched on reading.
        /// </summary>
        [JsonProperty("printerTypes", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<OriginPrinterType> PrinterTypes { get; set; }

		// Temporary field till `PrinterTypes` is used by clients
		// This is done to allow clients to handle multiple printers in future
        [System.Obsolete("That property used only for backward compatibility, use PrinterTypes instead.")]
        [JsonProperty("printerType", NullValueHandling = NullValueHandling.Ignore)]
        public OriginPrinterType PrinterType { get; set; }

        /// <summary>
        /// Free-text value that CollectionDTO maps to a Domain through SegmentToDomain.
        /// </summary>
        [JsonProperty("segment")]
        public string Segment { get; set; }
    }

    public class CollectionDTO
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("ids")]
        public IEnumerable<string> Ids { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("published")]
        public bool Published { get; set; }

        [JsonProperty("contents")]
        public string Contents { get; set; }

        [JsonProperty("printerTypes")]
        public IEnumerable<string> PrinterTypes { get; set; }

        [JsonProperty("domain")]
        public Domain Domain { get; set; }

        /// <summary>
        /// Copies the scalar fields and the Ids reference as they are, so the DTO and the source
        /// share one Ids sequence. The collection must not be null, because its members are read
        /// directly.
        /// </summary>
        public CollectionDTO(Collection collection)
        {
            Id = collection.Id;
            Ids = collection.Ids;
            Name = collection.Name;
            Published = collection.Published;
            Contents = collection.Contents;

            Domain = SegmentToDomain(collection.Segment);
            PrinterTypes = GetPrinterTypes(collection);
		}

        /// <summary>
        /// Picks the names in order of preference. PrinterTypes [{Model "A"}, {Model "B"}] gives
        /// ["A", "B"]. An empty or null list with PrinterType.Model "C" gives ["C"]. With neither,
        /// the result is an empty sequence, never null.
        /// </summary>
        private IEnumerable<string> GetPrinterTypes(Collection collection)
        {
            if (collection?.PrinterTypes?.Any() == true)
            {
                // Select is deferred, so the names are read from collection.PrinterTypes each time
                // the result is enumerated; an entry without a printerType yields a null name.
                return collection.PrinterTypes?.Select(type => type.Model);
            }
            else if (!string.IsNullOrWhiteSpace(collection.PrinterType?.Model))
            {
                return new[] { collection.PrinterType.Model };
            }
            return Enumerable.Empty<string>();
        }

        private Domain SegmentToDomain(string segment)
        {
            if(string.IsNullOrWhiteSpace(segment))
            {
                return Domain.Unknown;
            }

            // ToLower lets "Dental" and "DENTAL" both match Domain.Dental, but nothing is trimmed,
            // so " dental" falls through to Unknown.
            switch (segment.ToLower())
            {
                case "dental":
                    return Domain.Dental;
                case "industrial":
                    return Domain.Industrial;
                default:
                    return Domain.Unknown;
            }
        }
    }

	/// <summary>
	/// Maps the JSON key "printerType" to Model, which is the only value CollectionDTO keeps for
	/// each printer type.
	/// </summary>
	public class OriginPrinterType
	{
		[JsonProperty("printerType")]
		public string Model { get; set; }
    }

    /// <summary>
    /// Request filter made of a collection type plus optional lists of ids and material collection
    /// ids; an omitted "type" reads as the enum's default value.
    /// </summary>
    public class GetCollections
    {
        [JsonProperty("type")]
        public OriginCollectionType Type { get; set; }
        [JsonProperty("ids")]
        public IEnumerable<string> Ids { get; set; }
        [JsonProperty("materialCollectionIds")]
        public IEnumerable<string> MaterialCollectionIds { get; set; }
    }

    /// <summary>
    /// Body for creating a collection; the name and the type are both marked Required for
    /// DataAnnotations validation.
    /// </summary>
    public class CreateCollection
    {
        [Required, JsonProperty("name")]
        public string Name { get; set; }

        [Required, JsonProperty("type")]
        public OriginCollectionType Type { get; set; }
    }

    /// <summary>
    /// Body that identifies a collection by id together with its type; both are marked Required.
    /// </summary>
    public class DeleteCollection
    {
        [Required, JsonProperty("id")]
        public string Id { get; set; }
        
        [Required, JsonProperty("type")]
        public OriginCollectionType Type { get; set; }        
    }
}
