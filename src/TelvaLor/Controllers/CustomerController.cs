/*
 * Serves the customer landing page by rendering the Index view with no model.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace TelvaLor.Controllers
{
    public class CustomerController : Controller
    {
        // GET: /Customer/

        public ActionResult Index()
        {
            return View();
        }

    }
}
