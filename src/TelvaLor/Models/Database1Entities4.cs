/*
 * Entity Framework context for the Items and Users tables. Its connection string is read from
 * configuration under the name Database1Entities4.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace TelvaLor.Models
{
    public class Database1Entities4 : DbContext
    {
        public Database1Entities4()
              : base("name=Database1Entities4")
              { }  
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops EF from building the model from these classes, so the mapping
            // has to come from the named connection.
            throw new UnintentionalCodeFirstException();
        }


        public DbSet<Item> Items { get; set; }
        public DbSet<User> Users { get; set; }
    }

}
