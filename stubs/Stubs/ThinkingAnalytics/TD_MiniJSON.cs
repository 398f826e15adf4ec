// Stand-in for the ThinkingAnalytics SDK's MiniJSON (not on NuGet): parsing handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ThinkingAnalytics.Utils
{
    public static class TD_MiniJSON
    {
        /// <summary>
        /// A JSON object as a dictionary (nested objects as dictionaries, arrays as List&lt;object&gt;,
        /// integers as long, other numbers as double); null when the text is not a JSON object
        /// </summary>
        public static Dictionary<string, object> Deserialize(string kJson)
        {
            if (string.IsNullOrEmpty(kJson))
            {
                return null;
            }
            try
            {
                using (JsonTextReader kReader = new JsonTextReader(new StringReader(kJson)))
                {
                    kReader.DateParseHandling = DateParseHandling.None;
                    return _convert(JToken.ReadFrom(kReader)) as Dictionary<string, object>;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object _convert(JToken kToken)
        {
            switch (kToken.Type)
            {
                case JTokenType.Object:
                    {
                        Dictionary<string, object> kMap = new Dictionary<string, object>();
                        foreach (JProperty kProperty in ((JObject)kToken).Properties())
                        {
                            kMap[kProperty.Name] = _convert(kProperty.Value);
                        }
                        return kMap;
                    }
                case JTokenType.Array:
                    {
                        List<object> kList = new List<object>();
                        foreach (JToken kItem in (JArray)kToken)
                        {
                            kList.Add(_convert(kItem));
                        }
                        return kList;
                    }
                default:
                    return ((JValue)kToken).Value;
            }
        }
    }
}
