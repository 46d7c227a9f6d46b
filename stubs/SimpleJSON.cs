// Stand-in for SimpleJSON, the JSON reader the scripts use, on System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        JsonElement root;

        public static JSONNode Parse(string text) { return new JSONNode { root = JsonDocument.Parse(text).RootElement }; }

        public string this[string key] { get { return root.GetProperty(key).GetString(); } }
    }
}
