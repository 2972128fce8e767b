// Stand-in for WMI (System.Management), which Mono ships but does not implement. It is not WMI:
// it answers the queries that the diagnostic tool sends, "SELECT * from <class>" with an optional
// "WHERE <property> = '<value>'" (WQL backslash escapes honoured), from one XML file a class in a
// data folder: the folder that WMI_STANDIN_DATA names, else wmi-data beside this assembly. Each
// <object> element of <class>.xml is one instance and its attributes are the properties; Put()
// writes the changed properties back to the file. Only the members the tool calls are here.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace System.Management
{
    /// <summary>
    /// Every query goes to the one data folder, so the scope's path is not kept.
    /// </summary>
    public class ManagementScope
    {
        public ManagementScope(string path)
        {
        }
    }

    public class SelectQuery
    {
        public SelectQuery(string className)
        {
            QueryString = "SELECT * FROM " + className;
        }

        public string QueryString { get; private set; }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex Wql = new Regex(
            @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'((?:[^'\\]|\\.)*)')?\s*$",
            RegexOptions.IgnoreCase);

        private readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        public ManagementObjectSearcher(ManagementScope scope, SelectQuery query)
            : this(query.QueryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            var match = Wql.Match(_query);
            if (!match.Success)
                throw new ManagementException("Invalid query " + _query);

            var file = System.IO.Path.Combine(DataFolder(), match.Groups[1].Value + ".xml");
            if (!File.Exists(file))
                throw new ManagementException("Invalid class " + match.Groups[1].Value);

            var objects = XDocument.Load(file).Root.Elements("object").Select((e, i) => new ManagementObject(file, i, e));
            if (match.Groups[2].Success)
            {
                var value = Regex.Replace(match.Groups[3].Value, @"\\(.)", "$1");
                objects = objects.Where(o => string.Equals(Convert.ToString(o[match.Groups[2].Value]), value, StringComparison.OrdinalIgnoreCase));
            }
            return new ManagementObjectCollection(objects.ToList());
        }

        public void Dispose()
        {
        }

        private static string DataFolder()
        {
            return Environment.GetEnvironmentVariable("WMI_STANDIN_DATA")
                   ?? System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(ManagementObjectSearcher).Assembly.Location), "wmi-data");
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            _objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        private readonly string _file;
        private readonly int _index;
        private readonly Dictionary<string, object> _properties;

        internal ManagementObject(string file, int index, XElement element)
        {
            _file = file;
            _index = index;
            _properties = element.Attributes().ToDictionary(a => a.Name.LocalName, a => (object)a.Value, StringComparer.OrdinalIgnoreCase);
        }

        public object this[string propertyName]
        {
            get { return GetPropertyValue(propertyName); }
        }

        public object GetPropertyValue(string propertyName)
        {
            object value;
            if (!_properties.TryGetValue(propertyName, out value))
                throw new ManagementException("Not found " + propertyName);
            return value;
        }

        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            GetPropertyValue(propertyName);
            _properties[propertyName] = propertyValue;
        }

        public void Put()
        {
            var document = XDocument.Load(_file);
            var element = document.Root.Elements("object").ElementAt(_index);
            foreach (var property in _properties)
                element.SetAttributeValue(property.Key, Convert.ToString(property.Value));
            document.Save(_file);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message)
            : base(message)
        {
        }
    }
}
