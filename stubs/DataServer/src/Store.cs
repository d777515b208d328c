// Stand-in for the data server's storage: the el-local_db XML file, read and written through
// Wave.Authentication.Common.Data (009). Its path is the setting DATASERVER_STORE, else
// el-local_db.xml beside DataServer.exe.
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Xml.Serialization;
using Wave.Authentication.Common.Data;

namespace DataServer
{
    public static class Store
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ellocal_db));

        public static string Path
        {
            get
            {
                return Environment.GetEnvironmentVariable("DATASERVER_STORE")
                    ?? System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Store).Assembly.Location), "el-local_db.xml");
            }
        }

        public static ellocal_db Load()
        {
            if (!File.Exists(Path))
            {
                return new ellocal_db { version = "1.0" };
            }
            using (FileStream file = File.OpenRead(Path))
            {
                return (ellocal_db)Serializer.Deserialize(file);
            }
        }

        public static void Save(ellocal_db db)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
            using (FileStream file = File.Create(Path))
            {
                Serializer.Serialize(file, db);
            }
        }

        /// <summary>
        /// The Windows name of the current user, split at the backslash.
        /// </summary>
        public static void CurrentUser(out string domain, out string user)
        {
            string name = WindowsIdentity.GetCurrent().Name;
            int slash = name.IndexOf('\\');
            domain = slash < 0 ? Environment.UserDomainName : name.Substring(0, slash);
            user = name.Substring(slash + 1);
        }

        public static domainType Domain(ellocal_db db, string name, bool create)
        {
            domainType domain = (db.domain ?? new domainType[0]).FirstOrDefault(d => Same(d.name, name));
            if (domain == null && create)
            {
                domain = new domainType { name = name };
                db.domain = Add(db.domain, domain);
            }
            return domain;
        }

        public static userType User(domainType domain, string name)
        {
            return domain == null ? null : (domain.users ?? new userType[0]).FirstOrDefault(u => Same(u.name, name));
        }

        public static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static T[] Add<T>(T[] items, T item)
        {
            return (items ?? new T[0]).Concat(new[] { item }).ToArray();
        }
    }
}
