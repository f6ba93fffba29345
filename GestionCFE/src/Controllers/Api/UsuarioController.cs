/*
 * Exposes one Web API GET action on a user controller that takes a mail user string and returns no
 * content.
 */
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;

using System.Web;
using System.Web.Http;

using BelreVex.Cfe.Common;

namespace GestionCFE.Controllers.Api
{
    public class UsuarioController : ApiController
    {
        public UsuarioController()
        {
        }

        [HttpGet]
        public void ReenviarMailActivacion(string mailuser)
        {
        }

    }
}
