using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using TelvaLor.Models;
using Xunit;

namespace TelvaLor.Tests
{
    /// <summary>
    /// One Site is shared by every test in the class, so tests build their own names with Unique
    /// instead of relying on an empty store.
    /// </summary>
    public class SiteTests : IClassFixture<Site>
    {
        private static readonly byte[] photo = { 1, 2, 3 };
        private readonly Site site;

        public SiteTests(Site site)
        {
            this.site = site;
        }

        internal static string Unique()
        {
            // Always six characters, "t" plus five hex digits, such as "t3fa9c";
            // InvalidUser_IsNotStored relies on that length.
            return "t" + Guid.NewGuid().ToString("N").Substring(0, 5);
        }

        private static HttpContent Item(string name, string section, string category, string extension = ".png")
        {
            // The field names must match what Save reads, and the file name's extension decides
            // whether the upload passes the photo-type check.
            return new MultipartFormDataContent { { new StringContent(name), "name" }, { new StringContent(section), "section" }, { new StringContent(category), "category" }, { new ByteArrayContent(photo), "file", name + extension } };
        }

        internal static HttpContent Person(string name, string userName, string password)
        {
            return new FormUrlEncodedContent(new Dictionary<string, string> { { "Name", name }, { "UserName", userName }, { "Password", password } });
        }

        private byte[] Photo(string name)
        {
            return site.Send("/Files/" + name + ".png").Content.ReadAsByteArrayAsync().Result;
        }

        [Fact]
        public void Item_IsSavedUpdatedAndDeleted()
        {
            string name = Unique(), renamed = Unique();
            // Even a post with no fields redirects to SignedIn.
            Assert.EndsWith("/Home/SignedIn", site.Location("/Home/Save", new StringContent("")));
            site.Send("/Home/Save", Item(name, "Ladies", name, ".txt"));
            // A .txt upload must leave no file under /Files.
            Assert.Equal(HttpStatusCode.NotFound, site.Send("/Files/" + name + ".txt").StatusCode);
            Assert.EndsWith("/Home/SignedIn", site.Location("/Home/Save", Item(name, "Ladies", name)));
            // The home page lists each item as "name, section".
            Assert.Contains(name + ", Ladies", site.Read("/"));
            Assert.Contains(name, site.Read("/Home/Ladies"));
            Assert.DoesNotContain(name, site.Read("/Home/Gents"));
            Assert.Equal(photo, Photo(name));

            // The category was set to the name, so searching by it finds this item, and its Id is
            // taken from the returned JSON.
            string id = Regex.Match(site.Read("/Home/SearchResults?search=" + name), "\"Id\":(\\d+)").Groups[1].Value;
            Assert.Contains("/Home/UpdateItem/" + id + "\">Update</a> <a href=\"/Home/DeleteItem/" + id, site.Read("/Home/ManageItems"));
            Assert.Contains(name, site.Read("/Home/UpdateItem/" + id));
            // Only the name and section change here; the category stays the old name, and the
            // photo is then served under the new name.
            Assert.EndsWith("/Home/ManageItems", site.Location("/Home/UpdateItem/" + id, Item(renamed, "Gents", name)));
            Assert.Contains(renamed + ", Gents", site.Read("/Home/Gents"));
            Assert.Equal(photo, Photo(renamed));

            // A GET shows the confirmation page, while the POST below does the delete.
            Assert.Contains(renamed, site.Read("/Home/DeleteItem/" + id));
            Assert.EndsWith("/Home/SignedIn", site.Location("/Home/DeleteItem/" + id, new StringContent("")));
            Assert.DoesNotContain(renamed, site.Read("/"));
            // Once the item is gone, both its delete and update pages answer 404.
            Assert.Equal(HttpStatusCode.NotFound, site.Send("/Home/DeleteItem/" + id).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, site.Send("/Home/UpdateItem/" + id).StatusCode);
            Assert.EndsWith("/Home/ManageItems", site.Location("/Home/Updating", null));
        }

        [Fact]
        public void SearchResults_AnswersFirstItemOfCategory_OrNothing()
        {
            string category = Unique(), first = Unique();
            site.Send("/Home/Save", Item(first, "Gents", category));
            site.Send("/Home/Save", Item(Unique(), "Gents", category));
            // The first item saved in the category comes first, with Id and then name at the start
            // of the JSON.
            Assert.Matches("^{\"Id\":\\d+,\"name\":\"" + first + "\"", site.Read("/Home/SearchResults?search=" + category));
            // An unknown category gives an empty body, not an empty JSON array.
            Assert.Equal("", site.Read("/Home/SearchResults?search=" + Unique()));
        }

        [Fact]
        public async Task RegisteredUser_IsTaken_AndSignsIn()
        {
            string user = Unique();
            // Registration redirects to exactly "/", not to an absolute address.
            Assert.Equal("/", site.Location("/Home/RegisterPerson", Person("Ann", user, "secret")));
            Assert.Equal("true", site.Read("/Home/CheckUserName?UserName=" + user));
            Assert.Equal("false", site.Read("/Home/CheckUserName?UserName=" + Unique()));
            Assert.EndsWith("/Home/SignedIn", site.Location("/Home/logedIn", Person("", user, "secret")));
            Assert.EndsWith("/Home/SignIn", site.Location("/Home/logedIn", Person("", user, "wrong")));
            // A second client without the session cookie acts as a signed-out visitor; each
            // guarded page must redirect to SignIn with a return query.
            var visitor = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            foreach (string path in new[] { "SignedIn", "Save", "UpdateItem/1", "DeleteItem/1" })
            {
                Assert.Contains("/Home/SignIn?", (await visitor.PostAsync(Site.Address + "Home/" + path, new StringContent(""))).Headers.Location.ToString());
            }
        }

        [Theory]
        [InlineData("", "")]
        [InlineData("Ann", "7")]
        public void InvalidUser_IsNotStored(string name, string seventhCharacter)
        {
            string user = Unique() + seventhCharacter;
            site.Send("/Home/RegisterPerson", Person(name, user, "secret"));
            Assert.Equal("false", site.Read("/Home/CheckUserName?UserName=" + user));
        }

        [Theory]
        [InlineData("/", "<h1>TelvaLor</h1>")]
        [InlineData("/Home/AboutUs", "About us")]
        [InlineData("/Home/SignedIn", "/Home/AddItem\">Add an item</a> | <a href=\"/Home/ManageItems")]
        [InlineData("/Home/AddItem", "/Home/Save\" enctype=\"multipart/form-data")]
        [InlineData("/Home/Register", "/Home/RegisterPerson")]
        [InlineData("/Home/SignIn", "/Home/logedIn")]
        [InlineData("/Admin", "<h1>Admin</h1>")]
        [InlineData("/Customer", "<h1>Customer</h1>")]
        [InlineData("/Items", "<h1>Items</h1>")]
        [InlineData("/Items/SearchResults", "Search results")]
        public void Page_Answers(string path, string text)
        {
            Assert.Contains(text, site.Read(path));
        }

        [Fact]
        public void Api_UnknownController_IsNotFound()
        {
            Assert.Equal(HttpStatusCode.NotFound, site.Send("/api/nothing").StatusCode);
        }

        /// <summary>
        /// HttpPostedFileBase members throw NotImplementedException unless overridden, so the file
        /// validation must read only FileName and ContentLength.
        /// </summary>
        private class Upload : HttpPostedFileBase
        {
            public string Name;
            public int Length;

            public override string FileName
            {
                get { return Name; }
            }

            public override int ContentLength
            {
                get { return Length; }
            }
        }

        private static string Validate(string name, int length)
        {
            var model = new RegistrationModel { file = name == null ? null : new Upload { Name = name, Length = length } };
            var results = new List<ValidationResult>();
            // Passing true makes every validation attribute run, not only Required.
            Validator.TryValidateObject(model, new ValidationContext(model, null, null), results, true);
            return string.Join(" ", results.Select(r => r.ErrorMessage));
        }

        [Fact]
        public void ValidateFile_TakesSmallPhotosOnly()
        {
            Assert.Equal("", Validate("shirt.png", 1024));
            Assert.Equal("Please upload Your Photo of type: .jpg, .gif, .png", Validate("notes.txt", 1024));
            // The limit is 3 * 1024 * 1024 = 3145728 bytes; one byte more must fail.
            Assert.Equal("Your Photo is too large, maximum allowed size is : 3MB", Validate("coat.jpg", 3 * 1024 * 1024 + 1));
            // Contains is used because a missing file may raise more than this one message.
            Assert.Contains("Please Upload File", Validate(null, 0));
        }
    }
}
