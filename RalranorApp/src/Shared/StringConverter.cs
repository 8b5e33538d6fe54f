/*
 * Lets string properties accept JSON numbers and booleans as well as strings, so a page sending d:
 * 3 or d: true still yields a string. Any other token type throws JsonException.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Ralranor.App.Shared
{
    public class StringConverter : JsonConverter<string>
    {
        public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.Number:
                    // GetDouble().ToString() uses the current culture, so 2.5 reads as 2,5 under a
                    // comma culture.
                    return reader.GetDouble().ToString();
                case JsonTokenType.True:
                    return "true";
                case JsonTokenType.False:
                    return "false";
                case JsonTokenType.String:
                    return reader.GetString();
                default:
                    throw new JsonException();
            }
        }

        public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value);
        }
    }
}
