/*
 * Holds one browser cookie record: a numeric id, name, value, host and path, plus expiry,
 * last-access, secure and http-only values, all stored as 64-bit integers.
 */
namespace VelmeTro.BL.Entity
{
    public class FirefoxCookie
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Host { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Expiry and LastAccessed are kept as raw long values; this class does not convert them to
        /// dates.
        /// </summary>
        public long Expiry { get; set; }
        public long LastAccessed { get; set; }
        /// <summary>
        /// The secure and http-only flags are long, not bool, so code that tests them must compare
        /// numbers, not true and false.
        /// </summary>
        public long IsSecure { get; set; }
        public long IsHttpOnly { get; set; }

        /// <summary>
        /// Every number defaults to zero and every string to empty, so a blank cookie has Id 0.
        /// </summary>
        public FirefoxCookie()
        {
            Id = 0;
            Name = string.Empty;
            Value = string.Empty;
            Host = string.Empty;
            Path = string.Empty;
            Expiry = 0;
            LastAccessed = 0;
            IsSecure = 0;
            IsHttpOnly = 0;
        }

        public FirefoxCookie(long id, string name, string value, string host, string path, long expiry, long lastAccessed, long isSecure, long isHttpOnly)
        {
            Id = id;
            Name = name;
            Value = value;
            Host = host;
            Path = path;
            Expiry = expiry;
            LastAccessed = lastAccessed;
            IsSecure = isSecure;
            IsHttpOnly = isHttpOnly;
        }
    }
}
