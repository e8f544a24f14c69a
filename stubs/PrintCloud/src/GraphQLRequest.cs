// Stands in for the print cloud (the GraphQL service behind the Origin routes and the ORIGIN driver): reading a GraphQL request and shaping its answer.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GraphQLParser;
using GraphQLParser.AST;
using Newtonsoft.Json.Linq;

namespace PrintCloud
{
    /// <summary>
    /// One selected field: its arguments with the variables filled in, and its own selections.
    /// </summary>
    public class Field
    {
        public string Alias { get; set; }

        public string Name { get; set; }

        public JObject Args { get; set; }

        public List<Field> Selections { get; set; }

        public string Key => Alias ?? Name;

        public Field Child(string name)
        {
            return Selections?.FirstOrDefault(f => f.Name == name);
        }
    }

    public class GraphQLRequest
    {
        public bool IsMutation { get; private set; }

        public List<Field> Fields { get; private set; }

        /// <summary>
        /// Parses the first operation of the query; variables left out take their declared defaults.
        /// </summary>
        public static GraphQLRequest Parse(string query, JObject variables)
        {
            var document = Parser.Parse(query);
            // Takes the first operation, whatever its name, where a server that follows the
            // GraphQL spec runs the one named by operationName.
            var operation = document.Definitions.OfType<GraphQLOperationDefinition>().FirstOrDefault()
                ?? throw new GraphQLException("The document has no operation.");
            var values = new JObject();
            // Variables are not checked against their declared types. A required variable that is
            // left out is skipped here, where the spec fails the request.
            foreach (var definition in operation.Variables?.Items ?? new List<GraphQLVariableDefinition>())
            {
                var name = definition.Variable.Name.StringValue;
                if (variables != null && variables.TryGetValue(name, out var given))
                {
                    values[name] = given;
                }
                else if (definition.DefaultValue != null)
                {
                    values[name] = Value(definition.DefaultValue, null);
                }
            }

            return new GraphQLRequest
            {
                IsMutation = operation.Operation == OperationType.Mutation,
                Fields = Selections(operation.SelectionSet, values)
            };
        }

        /// <summary>
        /// Keeps only the selected fields of the result, under their aliases; fields the record does
        /// not hold are left out.
        /// </summary>
        public static JToken Project(JToken value, List<Field> selections)
        {
            if (value == null || selections == null || selections.Count == 0)
            {
                return value?.DeepClone();
            }

            if (value is JArray list)
            {
                return new JArray(list.Select(item => Project(item, selections)));
            }

            if (value is JObject record)
            {
                var result = new JObject();
                foreach (var field in selections)
                {
                    // A selected field that the record lacks is left out, where the spec returns
                    // every selected field and gives null when it has no value.
                    if (record.TryGetValue(field.Name, out var fieldValue))
                    {
                        result[field.Key] = Project(fieldValue, field.Selections);
                    }
                }

                return result;
            }

            return value.DeepClone();
        }

        private static List<Field> Selections(GraphQLSelectionSet set, JObject variables)
        {
            if (set == null)
            {
                return null;
            }

            // Fragment spreads and inline fragments are dropped and directives such as @skip are
            // ignored, unlike the spec, which expands and honours them.
            return set.Selections.OfType<GraphQLField>().Select(f => new Field
            {
                Alias = f.Alias?.Name.StringValue,
                Name = f.Name.StringValue,
                Args = new JObject((f.Arguments?.Items ?? new List<GraphQLArgument>())
                    .Select(a => new { a.Name.StringValue, Value = Value(a.Value, variables) })
                    .Where(a => a.Value != null && a.Value.Type != JTokenType.Null)
                    .Select(a => new JProperty(a.StringValue, a.Value))),
                Selections = Selections(f.SelectionSet, variables)
            }).ToList();
        }

        /// <summary>
        /// The value of an argument; null for a variable that was not given.
        /// </summary>
        private static JToken Value(GraphQLValue value, JObject variables)
        {
            switch (value)
            {
                case GraphQLVariable variable:
                    return variables != null && variables.TryGetValue(variable.Name.StringValue, out var given) ? given : null;
                case GraphQLIntValue number:
                    return new JValue(long.Parse(number.Value.ToString(), CultureInfo.InvariantCulture));
                case GraphQLFloatValue number:
                    return new JValue(double.Parse(number.Value.ToString(), CultureInfo.InvariantCulture));
                case GraphQLStringValue text:
                    return new JValue(text.Value.ToString());
                case GraphQLBooleanValue flag:
                    return new JValue(flag.BoolValue);
                case GraphQLEnumValue name:
                    return new JValue(name.Name.StringValue);
                case GraphQLListValue list:
                    return new JArray(list.Values.Select(v => Value(v, variables) ?? JValue.CreateNull()));
                case GraphQLObjectValue record:
                    return new JObject(record.Fields.Select(f => new JProperty(f.Name.StringValue, Value(f.Value, variables) ?? JValue.CreateNull())));
                default:
                    return JValue.CreateNull();
            }
        }
    }
}
