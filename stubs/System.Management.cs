// Stand-in for WMI (System.Management), compiled in where the program is built on a system other
// than Windows: Mono's ManagementObjectSearcher.Get() throws NotImplementedException.
// It evaluates "SELECT * FROM <class> WHERE <property> LIKE "<pattern>"" over the instances kept as
// files: one file an instance under $WMI_REPOSITORY/<class>/ (default: the temp folder's wmi/),
// "Name=Value" a line. The device stand-in (dp40_sim.py) registers its port there.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    class ManagementObjectSearcher
    {
        private readonly Match m_query;

        public ManagementObjectSearcher(string query)
        {
            m_query = Regex.Match(query, "^SELECT \\* FROM (\\w+) WHERE (\\w+) LIKE \"(.*)\"$", RegexOptions.IgnoreCase);
            if (!m_query.Success)
            {
                throw new ArgumentException($"Unsupported query: {query}");
            }
        }

        public IEnumerable<ManagementObject> Get()
        {
            var folder = Path.Combine(Environment.GetEnvironmentVariable("WMI_REPOSITORY") ?? Path.Combine(Path.GetTempPath(), "wmi"), m_query.Groups[1].Value);
            var property = m_query.Groups[2].Value;
            var pattern = "^" + string.Concat(m_query.Groups[3].Value.Select(c => c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()))) + "$";
            if (!Directory.Exists(folder))
            {
                return Enumerable.Empty<ManagementObject>();
            }
            return Directory.GetFiles(folder)
                .Select(file => new ManagementObject(File.ReadAllLines(file)))
                .Where(instance => Regex.IsMatch(instance.GetPropertyValue(property) as string ?? "", pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline))
                .ToList();
        }
    }

    class ManagementObject
    {
        private readonly Dictionary<string, string> m_properties;

        public ManagementObject(IEnumerable<string> lines)
        {
            m_properties = lines.Where(line => line.Contains('='))
                .ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// An unknown property gives null here, unlike WMI, which throws ManagementException; every
        /// value is a string.
        /// </summary>
        public object GetPropertyValue(string property_name)
        {
            return m_properties.TryGetValue(property_name, out var value) ? value : null;
        }
    }
}
