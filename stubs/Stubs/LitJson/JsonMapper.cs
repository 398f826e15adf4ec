// Stand-in for LitJson (the JSON library the launcher was built with, not on NuGet):
// JsonMapper.ToObject hands the parsing on to Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        /// <summary>
        /// Parse a JSON text into a JsonData tree (invalid text throws Newtonsoft's JsonReaderException)
        /// </summary>
        public static JsonData ToObject(string kJson)
        {
            using (JsonTextReader kReader = new JsonTextReader(new StringReader(kJson ?? "")))
            {
                // keep date-like strings as they are written
                kReader.DateParseHandling = DateParseHandling.None;
                JToken kToken = JToken.ReadFrom(kReader);
                return JsonData.Wrap(kToken);
            }
        }
    }
}
