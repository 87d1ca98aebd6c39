using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using MesaUtilities;

namespace Domain
{
    /// <summary>
    /// Static helpers that read nested values from a Newtonsoft JSON token by walking a path of
    /// keys.
    /// </summary>
    public class JsonUtilities
	{
        //Helper function to get a specified value of a specified type from a JSON token object
		public static T GetJsonValue<T>(JToken token, params string[] keys)
		{
			// When any key on the path is missing, the method returns default(T), for example 0
			// for int or null for string.
			var jToken = GetJsonToken(token, keys);

            if (jToken != null)
            {
				return jToken.Value<T>();
			}
			else
			{
				return default(T);
			}
        }

        //Helper function to get a list of JSON tokens from a specified JSON token collection 
        public static List<JToken> GetJsonTokenList(JToken token, params string[] keys)
        {
            var jToken = GetJsonToken(token, keys);

            if (jToken != null)
            {
				return jToken.Children().ToList();
			}
			else
			{
				// A missing path returns null rather than an empty list, so callers must check for
				// null.
				return null;
			}
		}

        //Helper function to get a specified JSON token from a JSON token collection
        public static JToken GetJsonToken(JToken token, params string[] keys)
        {
            // With a null token or no keys, the token is returned as given, which may be null.
            JToken returnValue = token;

            if ((token != null) && (!MesaUtilsBase.CollectionIsNullOrEmpty(keys)))
            {
                for (int x = 0; x < keys.Length; ++x)
                {
                    // Indexing by a string key works only on objects. Indexing a JArray or JValue
                    // with a string throws.
                    returnValue = returnValue[keys[x]];

                    if (returnValue == null)
                    {
                        return null;
                    }
                }
            }

            return returnValue;
        }
    }
}
