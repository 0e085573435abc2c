/*
 * Serves the admin landing page by rendering the Index view with no model.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace TelvaLor.Controllers
{
    public class AdminController : Controller
    {
        // GET: /Admin/
     
        public ActionResult Index()
        {
            return View();
        }

    }
}
