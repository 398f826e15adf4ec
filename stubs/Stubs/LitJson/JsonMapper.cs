// Stand-in for LitJson (the JSON library the launcher was built with, not on NuGet):
// JsonMapper.ToObject hands the parsing on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        public static JsonData ToObject(string kJson)
        {
            return JsonData.Wrap(JToken.Parse(kJson));
        }
    }
}
