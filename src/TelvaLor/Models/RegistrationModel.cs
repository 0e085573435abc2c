/*
 * Carries one uploaded file, which must be present and must pass ValidateFileAttribute's type and
 * size checks.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Hosting;
namespace TelvaLor.Models
{
    public class RegistrationModel
    {
        [ValidateFile]
        [Required(ErrorMessage = "Please Upload File")]
        [Display(Name = "Upload File")]

        public HttpPostedFileBase file { get; set; }  
       
       
    }
}
