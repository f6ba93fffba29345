/*
 * Holds a list of Cobrador entities in one public field, with no behaviour of its own.
 */
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Web.Mvc;
using GestionCFE.Utils;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public class WrapperCobradores
    {
        public List<BelreVex.Cfe.Common.Entities.Cobrador> Cobradores;
    }
}
