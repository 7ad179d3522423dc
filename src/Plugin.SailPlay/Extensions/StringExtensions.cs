/*
 * Deserializes JSON or XML text into typed objects and looks up a culture's currency symbol.
 */
using Newtonsoft.Json;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Plugin.SailPlay.App.Extensions
{
    public static class StringExtensions
    {
        public static T FromJson<T>(this string source) where T : class =>
            JsonConvert.DeserializeObject<T>(source);

        public static T FromXml<T>(this string value)
        {
            using TextReader reader = new StringReader(value);

            XmlSerializer xmlSerializer = new(typeof(T));
            // A null XmlResolver stops the reader from resolving external resources that the
            // document refers to.
            XmlReaderSettings xmlReaderSettings = new() { XmlResolver = null };
            XmlReader xmlReader = XmlReader.Create(reader, xmlReaderSettings);
            return (T)xmlSerializer.Deserialize(xmlReader);
        }

        /// <summary>
        /// For example, "en-US" gives "$"; an unknown code makes CreateSpecificCulture throw.
        /// </summary>
        public static string GetCurrencySymbol(string cultureCode)
            => CultureInfo.CreateSpecificCulture(cultureCode).NumberFormat.CurrencySymbol;
    }
}
