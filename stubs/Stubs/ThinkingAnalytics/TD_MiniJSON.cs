// Stand-in for the ThinkingAnalytics SDK's MiniJSON (not on NuGet): parsing handed on to Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ThinkingAnalytics.Utils
{
    public static class TD_MiniJSON
    {
        // a JSON object as a dictionary
        public static Dictionary<string, object> Deserialize(string kJson)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(kJson);
        }
    }
}
