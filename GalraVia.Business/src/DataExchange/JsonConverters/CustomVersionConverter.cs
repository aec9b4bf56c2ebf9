/*
 * Reads a Version from a JSON object of named integer fields (_Major, _Minor, _Build, _Revision)
 * and writes a Version with the serializer's default handling; CanConvert limits it to Version.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GalraVia.Business.DataExchange.JsonConverters
{
    public class CustomVersionConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Dictionary<string, int> value = serializer.Deserialize<Dictionary<string, int>>(reader);


            // The key count picks the constructor: {_Major:1,_Minor:2,_Build:3} gives 1.2.3, while
            // a count of 4 whose names differ from the four expected keys throws
            // KeyNotFoundException.
            if (value.Count == 4)
            {
                return new Version(value["_Major"], value["_Minor"], value["_Build"], value["_Revision"]);
            }
            else if (value.Count == 3)
            {
                return new Version(value["_Major"], value["_Minor"], value["_Build"]);
            }
            else if (value.Count == 2)
            {
                return new Version(value["_Major"], value["_Minor"]);
            }

            // Any other count, such as 1 or 5, yields 0.0.0.0.
            return new Version(0, 0, 0, 0);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Version);
        }
    }
}
