/*
 * Renders the Items index and search-results views, passing no model to either.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace TelvaLor.Controllers
{
    public class ItemsController : Controller
    {
        // GET: /Items/

        public ActionResult Index()
        {
            return View();
        }

        public ActionResult SearchResults(string i)
        {
            return View();
        }
     
    }
}
