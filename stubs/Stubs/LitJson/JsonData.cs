// Stand-in for LitJson's JsonData (the JSON library the launcher was built with, not on NuGet):
// a read-only view over a Newtonsoft.Json token with the members the scripts use.
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData : IEnumerable
    {
        protected JToken m_kToken;

        // JSON null gives null, as LitJson does
        internal static JsonData Wrap(JToken kToken)
        {
            return kToken == null || kToken.Type == JTokenType.Null ? null : new JsonData { m_kToken = kToken };
        }

        // property names of an object
        public ICollection<string> Keys
        {
            get { return ((IDictionary<string, JToken>)m_kToken).Keys; }
        }

        public JsonData this[string kKey]
        {
            get { return Wrap(m_kToken[kKey]); }
        }

        public JsonData this[int iIndex]
        {
            get { return Wrap(m_kToken[iIndex]); }
        }

        public int Count
        {
            get { return ((JContainer)m_kToken).Count; }
        }

        // foreach: the elements of an array
        public IEnumerator GetEnumerator()
        {
            foreach (JToken kItem in m_kToken)
            {
                yield return Wrap(kItem);
            }
        }

        public static explicit operator int(JsonData kData)
        {
            return (int)kData.m_kToken;
        }

        // a value's text (a string without quotes)
        public override string ToString()
        {
            return m_kToken.ToString();
        }
    }
}
