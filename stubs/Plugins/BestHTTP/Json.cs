// Stand-in for BestHTTP.JSON.Json (BestHTTP's JSON reader/writer): numbers decode to double.
using StandIns;

namespace BestHTTP.JSON
{
    public static class Json
    {
        public static object Decode(string json)
        {
            bool success;
            return JsonText.Parse(json, false, out success);
        }

        public static object Decode(string json, ref bool success)
        {
            return JsonText.Parse(json, false, out success);
        }

        public static string Encode(object json)
        {
            return JsonText.Write(json);
        }
    }
}
