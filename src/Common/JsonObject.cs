using Newtonsoft.Json;

namespace Braberex.Common
{
    /// <summary>
    /// Base of the objects exchanged with Expert as JSON. ToJson writes one line, which is one
    /// message on the connection.
    /// </summary>
    public class JsonObject<T>
    {
        public static T LoadFromJson(string json) => JsonConvert.DeserializeObject<T>(json);

        public string ToJson() => JsonConvert.SerializeObject(this, Formatting.None);
    }
}
