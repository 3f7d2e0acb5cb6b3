/*
 * Lets RestSharp serialize request objects with Newtonsoft.Json, producing indented JSON with
 * double-quoted names. The caller either takes the default settings or passes in a configured
 * Newtonsoft serializer. Serialize writes through a JsonTextWriter into a StringWriter and returns
 * the text.
 */
using System.IO;
using Newtonsoft.Json;
using RestSharp.Serializers;

namespace NortaVex
{
    public class JsonSerializer : ISerializer
    {
		private readonly Newtonsoft.Json.JsonSerializer _serializer;

        public JsonSerializer()
        {
            // default serializer
            ContentType = "application/json";
			// Null and default-valued members are written out rather than omitted, so the JSON
			// shows every property. MissingMemberHandling only matters when reading JSON.
			_serializer = new Newtonsoft.Json.JsonSerializer {
                MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore,
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Include,
                DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include,
            };
        }

		public JsonSerializer(Newtonsoft.Json.JsonSerializer serializer)
        {
            ContentType = "application/json";
            _serializer = serializer;
        }

        public string Serialize(object obj)
        {
            using (var stringWriter = new StringWriter())
            {
                using (var jsonTextWriter = new JsonTextWriter(stringWriter))
                {
                    jsonTextWriter.Formatting = Formatting.Indented;
                    jsonTextWriter.QuoteChar = '"';

                    _serializer.Serialize(jsonTextWriter, obj);

                    return stringWriter.ToString();
                }
            }
        }

        public string DateFormat { get; set; }
        public string RootElement { get; set; }
        public string Namespace { get; set; }
        public string ContentType { get; set; }
    }
}
