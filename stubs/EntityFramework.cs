// Stand-in for EntityFramework 5 and its SQL Server LocalDB store, neither of which can be had here:
// each DbSet keeps its rows in an XML file named after it, in the folder that the connection string names.
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace System.Data.Entity
{
    public class DbContext : IDisposable
    {
        private readonly List<IStoredSet> sets = new List<IStoredSet>();

        // Takes "name=" and a connection string's name; fills every DbSet property, as EF does.
        public DbContext(string nameOrConnectionString)
        {
            // Only the "name=" form works here; EF also takes a bare name or a full connection
            // string.
            var connection = new DbConnectionStringBuilder { ConnectionString = ConfigurationManager.ConnectionStrings[nameOrConnectionString.Substring(5)].ConnectionString };
            string store = ((string)connection["Data Source"]).Replace("|DataDirectory|", (string)AppDomain.CurrentDomain.GetData("DataDirectory"));
            foreach (PropertyInfo property in GetType().GetProperties().Where(p => typeof(IStoredSet).IsAssignableFrom(p.PropertyType)))
            {
                var set = (IStoredSet)Activator.CreateInstance(property.PropertyType, Path.Combine(store, property.Name + ".xml"));
                property.SetValue(this, set, null);
                sets.Add(set);
            }
        }

        /// <summary>
        /// This stub never calls it, whereas EF calls it while building the model.
        /// </summary>
        protected virtual void OnModelCreating(DbModelBuilder modelBuilder)
        {
        }

        // SaveChanges writes every row, so states need no tracking.
        public DbEntityEntry Entry(object entity)
        {
            return new DbEntityEntry();
        }

        public void SaveChanges()
        {
            sets.ForEach(s => s.Save());
        }

        public void Dispose()
        {
        }
    }

    internal interface IStoredSet
    {
        void Save();
    }

    public class DbSet<TEntity> : EnumerableQuery<TEntity>, IStoredSet where TEntity : class
    {
        private static readonly PropertyInfo key = typeof(TEntity).GetProperty("Id");
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<TEntity>));
        private readonly string file;
        private readonly List<TEntity> rows;

        public DbSet(string file) : this(file, File.Exists(file) ? (List<TEntity>)serializer.Deserialize(new StringReader(File.ReadAllText(file))) : new List<TEntity>())
        {
        }

        private DbSet(string file, List<TEntity> rows) : base(rows)
        {
            this.file = file;
            this.rows = rows;
        }

        public void Add(TEntity entity)
        {
            rows.Add(entity);
        }

        public void Remove(TEntity entity)
        {
            rows.Remove(entity);
        }

        public TEntity Find(params object[] keyValues)
        {
            return rows.FirstOrDefault(r => key.GetValue(r, null).Equals(keyValues[0]));
        }

        // A new row (Id 0) gets the next Id, as the identity column gave it.
        void IStoredSet.Save()
        {
            foreach (TEntity row in rows.Where(r => (int)key.GetValue(r, null) == 0))
            {
                key.SetValue(row, rows.Max(r => (int)key.GetValue(r, null)) + 1, null);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var writer = new StreamWriter(file))
            {
                serializer.Serialize(writer, rows);
            }
        }
    }

    public class DbEntityEntry
    {
        public EntityState State { get; set; }
    }

    public class DbModelBuilder
    {
    }
}

namespace System.Data.Entity.Infrastructure
{
    public class UnintentionalCodeFirstException : InvalidOperationException
    {
    }
}
