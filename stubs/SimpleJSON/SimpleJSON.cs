// Stand-in for SimpleJSON: JSON trees built in code, written as JSON text by ToString().
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey] { get => null; set { } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        internal static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < ' ')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        // Setting an index outside the list appends.
        public JSONNode this[int aIndex]
        {
            get => m_List[aIndex];
            set
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        public override string ToString() => "[" + string.Join(",", m_List) + "]";
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            // A missing key gives null here, whereas SimpleJSON returns a lazy creator node that
            // adds itself once something is assigned to it.
            get => m_Dict.TryGetValue(aKey, out JSONNode node) ? node : null;
            set => m_Dict[aKey] = value;
        }

        public override void Add(string aKey, JSONNode aItem) => m_Dict[aKey] = aItem;

        public override string ToString() => "{" + string.Join(",", m_Dict.Select(p => Quote(p.Key) + ":" + p.Value)) + "}";
    }

    public class JSONData : JSONNode
    {
        readonly string m_Data;
        readonly bool m_Number;

        public JSONData(string aData) { m_Data = aData; }

        public JSONData(double aData) { m_Data = aData.ToString("R", CultureInfo.InvariantCulture); m_Number = true; }

        public override string ToString() => m_Number ? m_Data : Quote(m_Data);
    }
}
