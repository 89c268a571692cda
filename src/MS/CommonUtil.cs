/*
 * Extension helpers that turn any object into a JSON string or into its UTF-8 bytes with
 * Newtonsoft.Json, and back again. The byte pair wraps the string pair's conversion with UTF-8
 * encoding, so bytes from SerializeByte read back through DeSerializeByte.
 */
using System.Text;
using Newtonsoft.Json;

namespace MS
{
    public static class CommonUtil
    {
        /// <summary>
        /// 序列化
        /// </summary>
        public static string SerializeJson(this object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
        //反序列化
        public static T DeSerializeJson<T>(this string str)where T : class,new()
        {
            return JsonConvert.DeserializeObject<T>(str);
        }
        /// <summary>
        /// 序列化字节数组
        /// </summary>
        public static byte[] SerializeByte(this object t)
        {
            string json = JsonConvert.SerializeObject(t);
            return Encoding.UTF8.GetBytes(json);
        }
        /// <summary>
        /// 反序列化字节数组
        /// </summary>
        public static T DeSerializeByte<T>(this byte[] data)where T : class
        {
            // Unlike DeSerializeJson, this needs no parameterless-constructor constraint on T.
            string json = Encoding.UTF8.GetString(data);
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
