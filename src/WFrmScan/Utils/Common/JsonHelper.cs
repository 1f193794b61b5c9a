/*
 * Turns objects into JSON text and back. Writing goes through the framework data-contract
 * serializer and UTF-8, while reading goes through Json.NET, so the two directions follow
 * different serialization rules.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using Newtonsoft.Json;

namespace Utils.Common
{
    /// <summary>
    /// 静态类 JsonHelper
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 把实体序列化为Json字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string JsonSerialization<T>(T t)
        {
            // The full name is needed because Utils declares its own empty
            // DataContractJsonSerializer class, which name lookup would find first.
            System.Runtime.Serialization.Json.DataContractJsonSerializer ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
            MemoryStream stream = new MemoryStream();

            ser.WriteObject(stream, t);
            string jsonString = Encoding.UTF8.GetString(stream.ToArray());
            stream.Close();
            return jsonString;
        }

        /// <summary>
        /// 把Json字符串反序列化为泛型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonstring"></param>
        /// <returns></returns>
        public static T JsonDeserialize<T>(string jsonstring)
        {
            return JsonConvert.DeserializeObject<T>(jsonstring);
        }
    }
}
