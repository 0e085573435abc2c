/*
 * Entity for one catalogue item; image holds only the uploaded file's name under ~/Files, and
 * price may be null.
 */
using System.Web;

namespace TelvaLor.Models
{
    public class Item
    {
        public int Id { get; set;}
        public string name { get; set; }
        public string section { get; set; }
        public string category { get; set; }
        public string image { get; set; }
        public string detail { get; set; }
        public double? price { get; set; }
    }
}
