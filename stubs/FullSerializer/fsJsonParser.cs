// Stand-in for FullSerializer's fsJsonParser (the library is not on these machines): reads JSON text into an fsData
// with Newtonsoft.Json, keeping strings as strings (dates are read as text, as FullSerializer reads them) and
// throwing on text that is not one JSON value, as fsJsonParser.Parse(string) throws.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public static class fsJsonParser
    {
        public static fsData Parse(string input)
        {
            if (string.IsNullOrEmpty(input))
                throw new Exception("No input");
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(input)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    JToken token = JToken.ReadFrom(reader);
                    while (reader.Read())
                        if (reader.TokenType != JsonToken.Comment)
                            throw new Exception("Unexpected content after the JSON value at position " + reader.LinePosition);
                    return new fsData(token);
                }
            }
            catch (JsonException exception)
            {
                throw new Exception(exception.Message, exception);
            }
        }
    }
}
