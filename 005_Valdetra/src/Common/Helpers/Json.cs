/*
 * Turns objects into JSON text and back, as the license service sends them to its clients.
 */
using Newtonsoft.Json;

namespace Valdetra.Common.Helpers
{
    public static class Json
    {
        public static string Stringify(object value) => JsonConvert.SerializeObject(value);

        public static T Parse<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
