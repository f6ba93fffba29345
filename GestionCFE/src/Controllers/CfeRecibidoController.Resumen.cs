using System.Web;
using System.Web.Http;
using GestionCFE.Utils;
using log4net;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// API para consultas de los Cfe recibidos
    /// </summary>
    public partial class CfeRecibidoController : ApiController
    {
    }
}
