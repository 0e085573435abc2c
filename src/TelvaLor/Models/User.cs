/*
 * Defines the User entity with its validation rules and the IUser saving contract. UserSaveInDB
 * implements IUser by inserting each user in its own context. UserMetaData repeats User's
 * annotations and adds an email data type.
 */
using System.Web;
using System.ComponentModel.DataAnnotations;
namespace TelvaLor.Models
{
    public class User
    {
        
        public int Id { get; set;}
        [Required(ErrorMessage = "Enter a your Name")]
        public string Name { get; set; }
        public string Email { get; set; }

        [Required(ErrorMessage = "Enter a Valid UserName")]
        [StringLength(6)]
        public string UserName { get; set; }
        /// <summary>
        /// StringLength(8) caps the password at 8 characters and sets no minimum; likewise UserName
        /// is capped at 6.
        /// </summary>
        [Required(ErrorMessage = "Enter Password atleast 8 characters")]
        [StringLength(8)]
        public string Password { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }

    public interface IUser
    {
        void save(User u);
    }
    public class UserSaveInDB : IUser
    {
        public void save(User u)
        {
           // Each call opens and disposes its own context, so one save never shares tracked state
           // with another.
           using(Database1Entities4 entity = new Database1Entities4())
            {
                 entity.Users.Add(u);
                entity.SaveChanges();
            }
        }
    }

    public class UserMetaData
    {
        public int Id { get; set;}
        [Required(ErrorMessage = "Enter a your Name")]
        public string Name { get; set; }
        [DataType(DataType.EmailAddress)]
        public string Email { get; set; }

        [Required(ErrorMessage = "Enter a Valid UserName")]
        [StringLength(6)]
        public string UserName { get; set; }
        [Required(ErrorMessage = "Enter Password atleast 8 characters")]
        [StringLength(8)]
        public string Password { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }
}
