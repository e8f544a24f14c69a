/*
 * Serializable table with a name and a version, holding rows keyed by string where each row is a
 * list of string values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.Database
{
    [DataContract]
    public class CustomValuesTable
    {
        public CustomValuesTable() : this(string.Empty, 0)
        {
        }

        public CustomValuesTable(string tableName, int version)
        {
            TableName = tableName;
            Version = version;
            // Both constructors start with an empty row dictionary, so KeyValuePerRow is non-null
            // after construction.
            KeyValuePerRow = new Dictionary<string, List<string>>();
        }
        
        [DataMember]
        public string TableName { get; set; }
        [DataMember]
        public Dictionary<string, List<string>> KeyValuePerRow { get; set; }
        [DataMember]
        public int Version { get; set; }
    }
}
