// Stand-in for the IP2Region.Net package (namespace IP2Region.Net.XDB), which NuGet here does not
// serve. It offers only what IPUtils calls: CachePolicy, ISearcher.Search(ip) and
// Searcher(CachePolicy). Instead of an .xdb database it reads ip2region.txt from the program's
// folder, one range a line: startIp|endIp|country|region|province|city|isp, with 0 for unknown.
using System.Net;
using System.Net.Sockets;

namespace IP2Region.Net.XDB
{
    /// <summary>
    /// How the data is held; this stand-in always loads the whole file.
    /// </summary>
    public enum CachePolicy
    {
        Content
    }

    public interface ISearcher
    {
        /// <summary>
        /// The fields of the range holding the IPv4 address (country|region|province|city|isp),
        /// or null when no range holds it.
        /// </summary>
        string Search(string ip);
    }

    public class Searcher : ISearcher
    {
        private readonly List<(uint start, uint end, string region)> _ranges = new();

        public Searcher(CachePolicy cachePolicy)
        {
            var path = Path.Combine(AppContext.BaseDirectory, "ip2region.txt");
            foreach (var line in File.ReadLines(path))
            {
                var parts = line.Trim().Split('|', 3);
                if (parts.Length == 3)
                {
                    _ranges.Add((ToUInt(parts[0]), ToUInt(parts[1]), parts[2]));
                }
            }
            _ranges.Sort((a, b) => a.start.CompareTo(b.start));
        }

        public string Search(string ip)
        {
            uint value = ToUInt(ip);
            int low = 0, high = _ranges.Count - 1;
            while (low <= high)
            {
                int mid = (low + high) / 2;
                if (value < _ranges[mid].start) high = mid - 1;
                else if (value > _ranges[mid].end) low = mid + 1;
                else return _ranges[mid].region;
            }
            return null;
        }

        private static uint ToUInt(string ip)
        {
            var address = IPAddress.Parse(ip.Trim());
            if (address.AddressFamily != AddressFamily.InterNetwork)
                throw new ArgumentException("only IPv4 is supported", nameof(ip));
            var bytes = address.GetAddressBytes();
            return (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
        }
    }
}
