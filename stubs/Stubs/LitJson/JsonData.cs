// Stand-in for LitJson's JsonData (the JSON library the launcher was built with, not on NuGet):
// a read-only view over a Newtonsoft.Json token with the members the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData : IEnumerable
    {
        protected JToken m_kToken;

        protected JsonData(JToken kToken)
        {
            m_kToken = kToken;
        }

        // JSON null (or nothing) gives null, as LitJson does
        internal static JsonData Wrap(JToken kToken)
        {
            if (kToken == null || kToken.Type == JTokenType.Null || kToken.Type == JTokenType.Undefined)
            {
                return null;
            }
            return new JsonData(kToken);
        }

        /// <summary>
        /// Property names of an object (empty for anything else)
        /// </summary>
        public ICollection<string> Keys
        {
            get
            {
                List<string> kKeys = new List<string>();
                JObject kObject = m_kToken as JObject;
                if (kObject != null)
                {
                    foreach (JProperty kProperty in kObject.Properties())
                    {
                        kKeys.Add(kProperty.Name);
                    }
                }
                return kKeys;
            }
        }

        /// <summary>
        /// Property of an object: null for JSON null, KeyNotFoundException when missing
        /// </summary>
        public JsonData this[string kKey]
        {
            get
            {
                JObject kObject = m_kToken as JObject;
                if (kObject == null)
                {
                    throw new InvalidOperationException("JsonData is not an object");
                }
                JToken kValue;
                if (!kObject.TryGetValue(kKey, out kValue))
                {
                    throw new KeyNotFoundException("JsonData has no key " + kKey);
                }
                return Wrap(kValue);
            }
        }

        /// <summary>
        /// Element of an array (or the value at that position of an object)
        /// </summary>
        public JsonData this[int iIndex]
        {
            get
            {
                JArray kArray = m_kToken as JArray;
                if (kArray != null)
                {
                    return Wrap(kArray[iIndex]);
                }
                JObject kObject = m_kToken as JObject;
                if (kObject != null)
                {
                    int i = 0;
                    foreach (JProperty kProperty in kObject.Properties())
                    {
                        if (i++ == iIndex)
                        {
                            return Wrap(kProperty.Value);
                        }
                    }
                    throw new ArgumentOutOfRangeException("iIndex");
                }
                throw new InvalidOperationException("JsonData is not an array");
            }
        }

        /// <summary>
        /// Number of elements of an array or properties of an object
        /// </summary>
        public int Count
        {
            get
            {
                JContainer kContainer = m_kToken as JContainer;
                return kContainer != null ? kContainer.Count : 0;
            }
        }

        // foreach: the elements of an array, the values of an object
        public IEnumerator GetEnumerator()
        {
            JArray kArray = m_kToken as JArray;
            if (kArray != null)
            {
                foreach (JToken kItem in kArray)
                {
                    yield return Wrap(kItem);
                }
                yield break;
            }
            JObject kObject = m_kToken as JObject;
            if (kObject != null)
            {
                foreach (JProperty kProperty in kObject.Properties())
                {
                    yield return Wrap(kProperty.Value);
                }
            }
        }

        public static explicit operator int(JsonData kData)
        {
            if (kData == null)
            {
                throw new InvalidCastException("JsonData is null");
            }
            return Convert.ToInt32(((JValue)kData.m_kToken).Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A string gives its raw value, a number or a bool its text (bools as True/False, like LitJson),
        /// an object or array its JSON text
        /// </summary>
        public override string ToString()
        {
            JValue kValue = m_kToken as JValue;
            if (kValue == null)
            {
                return m_kToken.ToString(Formatting.None);
            }
            if (kValue.Value == null)
            {
                return "";
            }
            IFormattable kFormattable = kValue.Value as IFormattable;
            if (kFormattable != null)
            {
                return kFormattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return kValue.Value.ToString();
        }
    }
}
