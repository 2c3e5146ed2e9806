// Stand-in for the framework's System.Management (WMI) on machines without it (Mono on Linux).
// It holds only the members that src/ calls, and answers WQL of the forms src/ sends
// (SELECT a, b | * FROM Class [WHERE p op value [AND ...]]) from the machine description: the
// folder named by the setting ATLAS_MACHINE, read anew at every query. Class C of namespace
// root\x is the file wmi/root/x/C.txt; its instances are separated by blank lines, each line
// "Name = value" or "Name : type = value" (uint8/16/32/64, sint16/32/64, real32/64, boolean,
// string, datetime; "[]" after the type for a comma-separated array). A missing class gives no
// instances, as WMI does.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal HashSet<string> Selected;   // null for SELECT *

        /// <summary>A property that the query did not select throws, as WMI's "Not found".</summary>
        public object this[string propertyName]
        {
            get
            {
                if (Selected != null && !Selected.Contains(propertyName)) throw new ManagementException("Not found");
                object v;
                return Values.TryGetValue(propertyName, out v) ? v : null;
            }
        }

        public void Dispose() { }
    }

    public class ManagementObject : ManagementBaseObject { }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        internal readonly List<ManagementObject> Items = new List<ManagementObject>();
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
        public void Dispose() { }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string scope, query;

        public ManagementObjectSearcher(string queryString) : this("root\\cimv2", queryString) { }
        public ManagementObjectSearcher(string scope, string queryString) { this.scope = scope; query = queryString; }
        public void Dispose() { }

        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(query, @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+?))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success) throw new ManagementException("Invalid query");
            string sel = m.Groups[1].Value.Trim();
            HashSet<string> selected = sel == "*" ? null
                : new HashSet<string>(sel.Split(',').Select(x => x.Trim()), StringComparer.OrdinalIgnoreCase);
            List<Func<ManagementObject, bool>> where = m.Groups[3].Success ? ParseWhere(m.Groups[3].Value) : new List<Func<ManagementObject, bool>>();

            string root = Environment.GetEnvironmentVariable("ATLAS_MACHINE");
            if (string.IsNullOrEmpty(root)) throw new ManagementException("ATLAS_MACHINE is not set");
            string ns = scope.Trim('\\');
            int colon = ns.LastIndexOf(':');          // "\\.\root\cimv2" or "root\cimv2"
            if (ns.StartsWith(".\\")) ns = ns.Substring(2);
            if (colon >= 0) ns = ns.Substring(colon + 1);
            string file = Path.Combine(root, "wmi", Path.Combine(ns.Split('\\', '/')), m.Groups[2].Value + ".txt");

            ManagementObjectCollection res = new ManagementObjectCollection();
            if (!File.Exists(file)) return res;
            foreach (ManagementObject o in ReadInstances(file))
                if (where.All(w => w(o))) { o.Selected = selected; res.Items.Add(o); }
            return res;
        }

        private static List<ManagementObject> ReadInstances(string file)
        {
            List<ManagementObject> list = new List<ManagementObject>();
            ManagementObject cur = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.StartsWith("#")) continue;
                if (line.Length == 0) { cur = null; continue; }
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                string name = line.Substring(0, eq).Trim(), type = "string", text = line.Substring(eq + 1).Trim();
                int c = name.IndexOf(':');
                if (c >= 0) { type = name.Substring(c + 1).Trim().ToLowerInvariant(); name = name.Substring(0, c).Trim(); }
                if (cur == null) { cur = new ManagementObject(); list.Add(cur); }
                cur.Values[name] = Convert(type, text);
            }
            return list;
        }

        private static object Convert(string type, string text)
        {
            if (type.EndsWith("[]"))
            {
                string et = type.Substring(0, type.Length - 2);
                string[] parts = text.Length == 0 ? new string[0] : text.Split(',').Select(x => x.Trim()).ToArray();
                Array arr = Array.CreateInstance(Convert(et, "0").GetType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) arr.SetValue(Convert(et, parts[i]), i);
                return arr;
            }
            if (type != "string" && type != "datetime" && text.Length == 0) return null;
            CultureInfo inv = CultureInfo.InvariantCulture;
            switch (type)
            {
                case "uint8": return byte.Parse(text, inv);
                case "uint16": return ushort.Parse(text, inv);
                case "uint32": return uint.Parse(text, inv);
                case "uint64": return ulong.Parse(text, inv);
                case "sint8": return sbyte.Parse(text, inv);
                case "sint16": return short.Parse(text, inv);
                case "sint32": return int.Parse(text, inv);
                case "sint64": return long.Parse(text, inv);
                case "real32": return float.Parse(text, inv);
                case "real64": return double.Parse(text, inv);
                case "boolean": return bool.Parse(text);
                default: return text;   // strings, and datetimes, which WMI gives as DMTF strings
            }
        }

        // Conditions joined by AND: Prop = | <> | != | < | > | <= | >= | LIKE value.
        private static List<Func<ManagementObject, bool>> ParseWhere(string where)
        {
            List<Func<ManagementObject, bool>> conds = new List<Func<ManagementObject, bool>>();
            foreach (string part in Regex.Split(where, @"\s+AND\s+", RegexOptions.IgnoreCase))
            {
                Match m = Regex.Match(part.Trim(), @"^(\w+)\s*(<>|!=|<=|>=|=|<|>|\bLIKE\b)\s*(?:'([^']*)'|""([^""]*)""|(\S+))$", RegexOptions.IgnoreCase);
                if (!m.Success) throw new ManagementException("Invalid query");
                string prop = m.Groups[1].Value, op = m.Groups[2].Value.ToUpperInvariant();
                bool quoted = m.Groups[3].Success || m.Groups[4].Success;
                string lit = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Success ? m.Groups[4].Value : m.Groups[5].Value;
                conds.Add(o =>
                {
                    object v;
                    if (!o.Values.TryGetValue(prop, out v) || v == null) return op == "<>" || op == "!=" ? !lit.Equals("NULL", StringComparison.OrdinalIgnoreCase) : false;
                    int cmp;
                    double a, b;
                    if (op == "LIKE")
                        return Regex.IsMatch(v.ToString(), "^" + Regex.Escape(lit).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase);
                    DateTime da, db;
                    if (v is bool) cmp = ((bool)v).CompareTo(bool.Parse(lit));
                    else if (!quoted && !(v is string) && double.TryParse(v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                             && double.TryParse(lit, NumberStyles.Float, CultureInfo.InvariantCulture, out b)) cmp = a.CompareTo(b);
                    else if (quoted && Dmtf(v.ToString(), out da) && Dmtf(lit, out db)) cmp = da.CompareTo(db);
                    else cmp = string.Compare(v.ToString(), lit, StringComparison.OrdinalIgnoreCase);
                    switch (op)
                    {
                        case "=": return cmp == 0;
                        case "<>": case "!=": return cmp != 0;
                        case "<": return cmp < 0;
                        case ">": return cmp > 0;
                        case "<=": return cmp <= 0;
                        default: return cmp >= 0;
                    }
                });
            }
            return conds;
        }

        private static bool Dmtf(string s, out DateTime t)
        {
            t = DateTime.MinValue;
            try { t = ManagementDateTimeConverter.ToDateTime(s); return true; } catch { return false; }
        }
    }
}

namespace System.Management
{
    /// <summary>DMTF datetimes ("yyyyMMddHHmmss.ffffff+UUU", the offset in minutes) to and from DateTime.</summary>
    public static class ManagementDateTimeConverter
    {
        public static DateTime ToDateTime(string dmtf)
        {
            Text.RegularExpressions.Match m = Text.RegularExpressions.Regex.Match(dmtf ?? "", @"^(\d{14})\.(\d{6})([+-])(\d{3})$");
            if (!m.Success) throw new ArgumentOutOfRangeException("dmtf");
            DateTime t = DateTime.ParseExact(m.Groups[1].Value, "yyyyMMddHHmmss", Globalization.CultureInfo.InvariantCulture)
                .AddTicks(long.Parse(m.Groups[2].Value) * 10);
            int offset = int.Parse(m.Groups[4].Value) * (m.Groups[3].Value == "-" ? -1 : 1);
            return new DateTime(t.AddMinutes(-offset).Ticks, DateTimeKind.Utc).ToLocalTime();
        }

        public static string ToDmtfDateTime(DateTime date)
        {
            DateTime local = date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date;
            int offset = (int)TimeZoneInfo.Local.GetUtcOffset(local).TotalMinutes;
            return local.ToString("yyyyMMddHHmmss.ffffff", Globalization.CultureInfo.InvariantCulture) + (offset < 0 ? "-" : "+") + Math.Abs(offset).ToString("000");
        }
    }
}
