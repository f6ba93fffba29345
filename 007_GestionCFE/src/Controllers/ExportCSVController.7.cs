using System.Web.Mvc;

namespace GestionCFE.Controllers
{
    public partial class ExportCSVController : Controller
    {
    }
}
