/*
 * Serializes any object to a JSON string with Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace Plugin.SailPlay.App.Extensions
{
    public static class ObjectExtensions
    {
        public static string ToJson(this object source) =>
            JsonConvert.SerializeObject(source);
    }
}
