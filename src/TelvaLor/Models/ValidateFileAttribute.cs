using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;

namespace TelvaLor.Models
{
    /// <summary>
    /// Accepts an uploaded image only if its extension is .jpg, .gif or .png and it is no larger
    /// than 3 MB. On a failure it sets ErrorMessage on this instance to say why.
    /// </summary>
    public class ValidateFileAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            // 1024 * 1024 * 3 = 3,145,728 bytes; a file of exactly that size still passes, because
            // the check below uses >.
            int imgSize = 1024 * 1024 * 3;
            var extensions = new[]
            {
                ".jpg",".gif",".png"
            };
            var image = value as HttpPostedFileBase;

            if (image == null)
                return false;

            // The extension is taken from the last dot, e.g. "a.b.png" gives ".png"; a name with
            // no dot gives an empty string, which is rejected.
            int dot = image.FileName.LastIndexOf('.');
            string extension = dot < 0 ? string.Empty : image.FileName.Substring(dot);
            // Contains compares case-sensitively, so ".JPG" does not match ".jpg".
            if (!extensions.Contains(extension))
            {
                ErrorMessage = "Please upload Your Photo of type: " + string.Join(", ", extensions);
                return false;
            }
            if (image.ContentLength > imgSize)
            {
                ErrorMessage = "Your Photo is too large, maximum allowed size is : " + (imgSize / 1024 / 1024).ToString() + "MB";
                return false;
            }

            return true;
        }
    }
}
