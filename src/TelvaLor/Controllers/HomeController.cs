/*
 * Serves the item catalogue and its management through MVC actions. Each action opens its own
 * Database1Entities4 context to read or write Items and Users. Visitors can list items, search by
 * category as JSON, check whether a user name is taken, and register through the injected IUser.
 * Sign-in compares the posted name and password against Users and sets the forms-authentication
 * cookie that the [Authorize] actions require. Adding or updating an item needs an uploaded image:
 * it is checked with ValidateFileAttribute, saved under ~/Files, and only its file name is stored
 * on the Item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TelvaLor.Models;
using System.IO;

namespace TelvaLor.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Set once by the constructor; RegisterPerson saves new users through it.
        /// </summary>
        public IUser iuser;

        public HomeController(IUser u){
            iuser = u;
        }
        public ActionResult ManageItems()
        {
            Database1Entities4 de = new Database1Entities4();
            return View(de.Items.ToList());
        }
        public ViewResult Index()
        {
            Database1Entities4 de = new Database1Entities4();
            return View(de.Items.ToList());
            
        }
        public ActionResult Register()
        {
           
            return View();
        }
        [Authorize]
        public ViewResult SignedIn()
        {
            return View();
        }
        public ActionResult SearchResults(string s)
        {
            try
            {
                string search = Request["search"];
                Database1Entities4 de = new Database1Entities4();
                // First throws when no item's category equals the search value, and the catch
                // turns that into a JSON null; on a match only the first item is returned.
                var result = de.Items.Where(x => x.category.Equals(search)).First();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(null, JsonRequestBehavior.AllowGet);
            }
        }
        public ActionResult logedIn()
        {
            string pass = Request["Password"];
            string user = Request["UserName"];
            Database1Entities4 de = new Database1Entities4();
            // Both filters must match the same row, and any matching row counts as a valid
            // sign-in.
            var results = de.Users.Where(x => x.UserName.Equals(user)).Where(y=>y.Password.Equals(pass));

            if (!results.Any())
            {
                return RedirectToAction("SignIn", "Home");
            }
            else
            {
                // Passing false makes the cookie non-persistent, so it lasts only for the browser
                // session; the [Authorize] actions accept this user from then on.
                System.Web.Security.FormsAuthentication.SetAuthCookie(user, false);
                return RedirectToAction("SignedIn", "Home");
            }
            
        }
        [HttpPost]
        public ActionResult RegisterPerson(User u)
        {
            // Both paths redirect to Index, so a model that fails validation is dropped without an
            // error shown.
            if (ModelState.IsValid)
            {
                iuser.save(u);
            }
            return RedirectToAction("Index","Home");
        }
        public ActionResult Updating()
        {
            
            Database1Entities4 db = new Database1Entities4(); 
            db.SaveChanges();
            return RedirectToAction("ManageItems", "Home"); 
     
        } 
        [HttpPost, Authorize]
        public ActionResult UpdateItem(Item item){
            string fname;
                HttpPostedFileBase file = Request.Files["file"];
                // If the upload fails validation, nothing is written and the action still
                // redirects to ManageItems.
                if (new ValidateFileAttribute().IsValid(file))
                {
                    // GetFileName drops any directory part sent by the client, e.g.
                    // "C:\pics\a.jpg" becomes "a.jpg".
                    fname = Path.GetFileName(file.FileName);
              
                    file.SaveAs(Server.MapPath("~/Files/" + fname));
                    Database1Entities4 db = new Database1Entities4();
                    // The stored row is loaded by the posted Id, and its fields are then filled
                    // from raw form values rather than from the bound item.
                    Item it = db.Items.Find(item.Id);
                    it.name = Request["name"];
                    it.section = Request["section"];
                    it.image = fname;
                    it.category = Request["category"];
                    
                    // Marking the entry Modified makes SaveChanges write every mapped column of
                    // the row.
                    db.Entry(it).State = System.Data.EntityState.Modified;
                    db.SaveChanges();
                }
                return RedirectToAction("ManageItems", "Home");    
        }
        /// <summary>
        /// GET overload: loads the item for the edit form, or returns 404 when the id matches no
        /// row.
        /// </summary>
        public ActionResult UpdateItem(int id)
        {
            Database1Entities4 db = new Database1Entities4();
            
            Item item = db.Items.Find(id);
           if (item == null)
            {
                return HttpNotFound();
            }
            return View(item);
        }

        public ActionResult DeleteItem(int id)
        {
            Database1Entities4 db = new Database1Entities4();
            Item item = db.Items.Find(id);
           if (item == null)
            {
                return HttpNotFound();
            }
            return View(item);
        }

        /// <summary>
        /// ActionName lets this POST share the DeleteItem URL with the GET confirmation page, which
        /// C# can't do by name because both methods take one int.
        /// </summary>
        [HttpPost, ActionName("DeleteItem"), Authorize]
        public ActionResult DeleteConfirmed(int id)
        {
            Database1Entities4 db = new Database1Entities4();
            
            Item item = db.Items.Find(id);
            if (item == null)
            {
                return HttpNotFound();
            }
            db.Items.Remove(item);
            db.SaveChanges();
            return RedirectToAction("SignedIn","Home");
        }
        public ActionResult AddItem()
        {
            return View();
        }
        public ActionResult Gents()
        {
            Database1Entities4 db = new Database1Entities4();

            return View(db.Items.ToList());
        }
        public ActionResult Ladies()
        {
            Database1Entities4 db = new Database1Entities4();

            return View(db.Items.ToList());
        }
        
        public JsonResult CheckUserName()
        {
            Database1Entities4 db = new Database1Entities4();
            string UserName = Request["UserName"];
          
                // A JSON true means the name already exists in Users.
                int results = db.Users.Where(x => x.UserName.Equals(UserName)).Count();
               

                if (results > 0)
                {
                    return Json(true, JsonRequestBehavior.AllowGet);

                }
                return Json(false, JsonRequestBehavior.AllowGet);
          
        }
        public ActionResult AboutUs()
        {
            return View();
        }
        [HttpPost, Authorize]
       
        public ActionResult Save()
        {
            string fname;
            HttpPostedFileBase file = Request.Files["file"];
            
                // A missing or invalid file skips the insert, but the redirect to SignedIn still
                // happens.
                if (new ValidateFileAttribute().IsValid(file))
                {
                    fname = Path.GetFileName(file.FileName);
                
                    file.SaveAs(Server.MapPath("~/Files/" + fname));
                    
                    Item i = new Item() { 
                        name=Request["name"],
                        section=Request["section"],
                        image=fname,
                        category= Request["category"]
                    };
                    
                    // The collection initializer calls Items.Add(i) on the new context, so the
                    // SaveChanges that follows inserts the item.
                    Database1Entities4 db = new Database1Entities4() { Items = { i } };
                    db.SaveChanges();
                    
                }
                return RedirectToAction("SignedIn","Home");
        }
       
        public ActionResult SignIn()
        {
            return View();
        }

    }

}
