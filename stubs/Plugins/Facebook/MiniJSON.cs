// Stand-in for Facebook.MiniJSON.Json (the SDK's JSON reader/writer): whole numbers decode to long, others to double.
using StandIns;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            bool success;
            return JsonText.Parse(json, true, out success);
        }

        public static string Serialize(object obj)
        {
            return JsonText.Write(obj);
        }
    }
}
