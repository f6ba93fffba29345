/*
 * Builds the trees of document-type options a client uses when initializing CFE types, and a
 * filtered list of RetencionPercepcion records, as authenticated Web API actions on the partial
 * CFCController. Each action reads the current Usuario from the ASP.NET session, logs the call
 * with the user's login, and returns a list. GetTiposCFEInicializacion returns a fixed full tree
 * for super administrators; for other users it derives the tree from the CAE range fields of the
 * session company, or of every company when none is set. GetTiposCFEInicializacionProveedor always
 * returns a fixed tree, and GetRetPer forwards its filter to
 * RetencionPercepcion.BuscarRetenciones. A Usuario must be stored under the session key "Usuario"
 * before any call, and the company path also reads "idEmpresa".
 */
using GestionCFE.Utils;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;

namespace GestionCFE.Controllers
{
    public partial class CFCController : ApiController
    {
        /// <summary>
        /// Returns the option tree for the caller. Super administrators get a fixed tree; other
        /// users get a tree built from the range fields of their companies. The fixed tree nests
        /// children through the three-argument DropDownListItem constructor, while the computed
        /// tree assigns ChildItems afterwards. Each leaf pairs a numeric code with its label, and
        /// each contingency code is two above its base code, e.g. 111 and 113, or 141 and 143.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public List<DropDownListItem> GetTiposCFEInicializacion()
        {
            // Precondition: the session must already hold a Usuario under "Usuario", because Login
            // is read from it immediately for the log line.
            var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, string.Format("CFCController / GetTiposCFEInicializacion. Usuario {0}.", usuario.Login));

            // Starts empty. A non-super-admin whose companies have no range above zero gets this
            // empty list back.
            List<DropDownListItem> ret = new List<DropDownListItem>();

            // Only TipoUsuario.SuperAdministrador takes the fixed branch. Every other Tipo goes
            // through the per-company range checks in the else branch.
            if (((Usuario)HttpContext.Current.Session["Usuario"]).Tipo == TipoUsuario.SuperAdministrador)
            {
                // The fixed tree is built without reading any company data. When a header carries
                // a real code (111 or 101), that code repeats as its first child, followed by its
                // contingency code.
                var item = new DropDownListItem(111, "e-Factura",
                    new List<DropDownListItem>() {
                                new DropDownListItem(111, "e-Factura"),
                        new DropDownListItem(113, "e-Factura Contingencia")
                    });
                ret.Add(item);

                item = new DropDownListItem(101, "e-Factura Exportación",
                    new List<DropDownListItem>() {
                        new DropDownListItem(101, "e-Factura Exportación"),
                        new DropDownListItem(103, "e-Factura Exportación Contingencia")
                    });
                ret.Add(item);

                // Unlike the company branch, e-Ticket is wrapped here in a header with id 0. Its
                // single child, 121, holds the base and contingency pair.
                item = new DropDownListItem(0, "e-Ticket",
                new List<DropDownListItem>() {
                    new DropDownListItem(121, "e-Ticket",
                    new List<DropDownListItem>() {
                        new DropDownListItem(121, "e-Ticket"),
                        new DropDownListItem(123, "e-Ticket Contingencia")
                    })
                });
                ret.Add(item);

                // The e-Resguardo group has three direct children: the nested 141/143 pair, and
                // the Boleta de Entrada codes 131 and 133 listed flat rather than as a pair.
                item = new DropDownListItem(0, "e-Resguardo",
                new List<DropDownListItem>() {
                    new DropDownListItem(141, "e-Resguardo",
                    new List<DropDownListItem>() {
                        new DropDownListItem(141, "e-Resguardo"),
                        new DropDownListItem(143, "e-Resguardo Contingencia")
                    }),
                    new DropDownListItem(131, "Boleta de Entrada"),
                    new DropDownListItem(133, "Boleta de Entrada Contingencia")
                });
                ret.Add(item);


                // Each credit-note code is its source document's code plus 100: 111 becomes 211,
                // 101 becomes 201, 121 becomes 221, 141 becomes 241 and 131 becomes 231. Each
                // keeps its own contingency code two higher.
                item = new DropDownListItem(0, "e-Nota de Crédito",
                    new List<DropDownListItem>() {
                        new DropDownListItem(211, "e-Nota de Crédito de e-Factura",
                        new List<DropDownListItem>() {
                            new DropDownListItem(211, "e-Nota de Crédito de e-Factura"),
                            new DropDownListItem(213, "e-Nota de Crédito de e-Factura  Contingencia")
                        }),
                        new DropDownListItem(201, "e-Nota de Crédito de e-Factura Exportación",
                        new List<DropDownListItem>() {
                            new DropDownListItem(201, "e-Nota de Crédito de e-Factura Exportación"),
                            new DropDownListItem(203, "e-Nota de Crédito de e-Factura Exportación Contingencia")
                        }),
                        new DropDownListItem(221, "e-Nota de Crédito de e-Ticket",
                        new List<DropDownListItem>() {
                            new DropDownListItem(221, "e-Nota de Crédito de e-Ticket"),
                            new DropDownListItem(223, "e-Nota de Crédito de e-Ticket Contingencia")
                        }),
                        new DropDownListItem(241, "e-Nota de Crédito de e-Resguardo",
                        new List<DropDownListItem>() {
                            new DropDownListItem(241, "e-Nota de Crédito de e-Resguardo"),
                            new DropDownListItem(243, "e-Nota de Crédito de e-Resguardo Contingencia")
                        }),
                        new DropDownListItem(231, "e-Nota de Crédito de Boleta de Entrada",
                        new List<DropDownListItem>() {
                            new DropDownListItem(231, "e-Nota de Crédito de Boleta de Entrada"),
                            new DropDownListItem(233, "e-Nota de Crédito de Boleta de Entrada Contingencia")
                        })
                    });
                ret.Add(item);

            }
            else
            {
                // A null result from the cast means no company is selected in the session, and
                // then every company returned by Empresa.GetAll is examined.
                var idEmpresa = (int?)HttpContext.Current.Session["idEmpresa"];

                List<Empresa> lstEmpresas = new List<Empresa>();

                if (idEmpresa != null)
                {
                    Empresa empresa = Empresa.Get(idEmpresa.Value);
                    lstEmpresas.Add(empresa);
                }
                else
                {
                    // The list is replaced, not appended to, so the empty list created above is
                    // discarded on this path.
                    lstEmpresas = Empresa.GetAll();
                }

                // Entries are appended per company with no merging. If two companies both have an
                // e-Factura range, the result holds two e-Factura entries. Result order follows
                // company order, then the fixed order of the checks within each company.
                foreach (Empresa e in lstEmpresas)
                {
                    // A type is offered only when its range field is above zero. A value of zero
                    // or below leaves it out entirely.
                    if (e.RangoCae111 > 0) // e-Factura
                    {
                        var item = new DropDownListItem(111, "e-Factura");

                        // A value above zero in either range 112 or 113 gives the item a child
                        // list starting with 111 itself, but only 113 adds the contingency child.
                        // Example: 111=5, 112=3, 113=0 gives e-Factura with one child, 111.
                        if (e.RangoCae112 > 0 || e.RangoCae113 > 0) // e-Factura y su contingencia
                        {
                            List<DropDownListItem> child = new List<DropDownListItem>();
                            child.Add(new DropDownListItem(111, "e-Factura"));

                            if (e.RangoCae113 > 0) // contingencia
                            {
                                var sub_child1 = new DropDownListItem(113, "e-Factura Contingencia");
                                child.Add(sub_child1);
                            }

                            // ChildItems is set only inside this block, so an item whose companion
                            // ranges are both zero is sent as a plain leaf with no children.
                            item.ChildItems = child;
                        }

                        ret.Add(item);
                    }

                    // Same pattern as e-Factura, driven by ranges 101, 102 and 103.
                    if (e.RangoCae101 > 0) // e-Factura de Exp
                    {
                        var item = new DropDownListItem(101, "e-Factura Exportación");

                        if (e.RangoCae102 > 0 || e.RangoCae103 > 0) // e-Factura Exp y su contingencia
                        {
                            List<DropDownListItem> child = new List<DropDownListItem>();
                            child.Add(new DropDownListItem(101, "e-Factura Exportación"));

                            if (e.RangoCae103 > 0) // contingencia
                            {
                                var sub_child1 = new DropDownListItem(103, "e-Factura Exportación Contingencia");
                                child.Add(sub_child1);
                            }

                            item.ChildItems = child;
                        }

                        ret.Add(item);
                    }

                    if (e.RangoCae121 > 0) // e-Ticket
                    {
                        var item = new DropDownListItem(121, "e-Ticket");

                        // Here only range 123 opens the child list. When it does, the list holds
                        // both 121 and 123.
                        if (e.RangoCae123 > 0) // e-Ticket y su contigencia
                        {
                            List<DropDownListItem> child = new List<DropDownListItem>();
                            child.Add(new DropDownListItem(121, "e-Ticket"));
                            child.Add(new DropDownListItem(123, "e-Ticket Contingencia"));

                            item.ChildItems = child;
                        }

                        ret.Add(item);
                    }

                    // The header has id 0 and always gets ChildItems assigned. The list holds 141,
                    // 131, or both in that order, depending on which range is above zero.
                    if (e.RangoCae131 > 0 || e.RangoCae141 > 0) // e-Resguardo, Boleta de Entrada
                    {
                        var item = new DropDownListItem(0, "e-Resguardo");
                        List<DropDownListItem> child = new List<DropDownListItem>();

                        if (e.RangoCae141 > 0) // e-Resguardo y su contigencia
                        {
                            var child1 = new DropDownListItem(141, "e-Resguardo");

                            // Nested like e-Factura: a value above zero in range 142 or 143 opens
                            // the sub-list, and only 143 adds the contingency entry.
                            if (e.RangoCae142 > 0 || e.RangoCae143 > 0)
                            {
                                List<DropDownListItem> child2 = new List<DropDownListItem>();
                                child2.Add(new DropDownListItem(141, "e-Resguardo"));

                                if (e.RangoCae143 > 0)
                                {
                                    var child3 = new DropDownListItem(143, "e-Resguardo Contingencia");
                                    child2.Add(child3);
                                }

                                child1.ChildItems = child2;
                            }

                            child.Add(child1);
                        }

                        // Example: 131=10, 132=0, 133=0 with 141=0 yields the header with one
                        // child, Boleta de Entrada 131, which has no ChildItems.
                        if (e.RangoCae131 > 0) // BE y su conintegencia
                        {
                            var child1 = new DropDownListItem(131, "Boleta de Entrada");

                            if (e.RangoCae132 > 0 || e.RangoCae133 > 0)
                            {
                                List<DropDownListItem> child2 = new List<DropDownListItem>();
                                child2.Add(new DropDownListItem(131, "Boleta de Entrada"));

                                if (e.RangoCae133 > 0)
                                {
                                    var child3 = new DropDownListItem(133, "Boleta de Entrada Contingencia");
                                    child2.Add(child3);
                                }

                                child1.ChildItems = child2;
                            }

                            child.Add(child1);
                        }

                        item.ChildItems = child;

                        ret.Add(item);
                    }

                    // The credit-note group is added when any of these ranges is above zero. Each
                    // child below appears only when its source document's range is above zero,
                    // e.g. 211 only when range 111 is.
                    if (e.RangoCae111 > 0 || e.RangoCae101 > 0 || e.RangoCae181 > 0 || e.RangoCae182 > 0// Nc de  e-Factura o eFactura de Exp
                        || e.RangoCae121 > 0 || e.RangoCae124 > 0                                // o de e-Ticket
                        || e.RangoCae141 > 0                                                     // o de e-Resguardo
                        || e.RangoCae131 > 0)                                                     // o de BE
                    {
                        var item = new DropDownListItem(0, "e-Nota de Crédito");
                        List<DropDownListItem> child = new List<DropDownListItem>();

                        // Each credit-note child mirrors its source document. It uses the same
                        // range test and the same sub-list test on the two companion ranges, with
                        // a code 100 higher.
                        if (e.RangoCae111 > 0) // Nc de  e-Factura  y su contigencia
                        {
                            var child1 = new DropDownListItem(211, "e-Nota de Crédito de e-Factura");

                            if (e.RangoCae112 > 0 || e.RangoCae113 > 0)
                            {
                                List<DropDownListItem> child2 = new List<DropDownListItem>();
                                child2.Add(new DropDownListItem(211, "e-Nota de Crédito de e-Factura"));

                                if (e.RangoCae113 > 0)
                                {
                                    var child3 = new DropDownListItem(213, "e-Nota de Crédito de e-Factura  Contingencia");
                                    child2.Add(child3);
                                }

                                child1.ChildItems = child2;
                            }

                            child.Add(child1);
                        }

                        if (e.RangoCae101 > 0) // Nc de  e-Factura Exp y su contigencia
                        {
                            var child1 = new DropDownListItem(201, "e-Nota de Crédito de e-Factura Exportación");

                            if (e.RangoCae102 > 0 || e.RangoCae103 > 0)
                            {
                                List<DropDownListItem> child2 = new List<DropDownListItem>();
                                child2.Add(new DropDownListItem(201, "e-Nota de Crédito de e-Factura Exportación"));

                                if (e.RangoCae103 > 0)
                                {
                                    var child3 = new DropDownListItem(203, "e-Nota de Crédito de e-Factura Exportación Contingencia");
                                    child2.Add(child3);
                                }

                                child1.ChildItems = child2;
                            }

                            child.Add(child1);
                        }

                        if (e.RangoCae121 > 0) // Nc de  e-Ticket y su contigencia
                        {
                            var child1 = new DropDownListItem(221, "e-Nota de Crédito de e-Ticket");

                            // Unlike the e-Ticket entry above, this credit note opens its sub-list
                            // when range 122 or 123 is above zero, and adds 223 only for 123.
                            if (e.RangoCae122 > 0 || e.RangoCae123 > 0)
                            {
                                List<DropDownListItem> child2 = new List<DropDownListItem>();
                                child2.Add(new DropDownListItem(221, "e-Nota de Crédito de e-Ticket"));

                                if (e.RangoCae123 > 0)
                                {
                                    var child3 = new DropDownListItem(223, "e-Nota de Crédito de e-Ticket Contingencia");
                                    child2.Add(child3);
                                }

                                child1.ChildItems = child2;
                            }

                            child.Add(child1);
                        }

                        if (e.RangoCae141 > 0) // Nc de e-Resguardo y su contigencia
                        {
                            var child1 = new DropDownListItem(241, "e-Nota de Crédito de e-Resguardo");

                            if (e.RangoCae142 > 0 || e.RangoCae143 > 0)
                            {
                                List<DropDownListItem> child2 = new List<DropDownListItem>();
                                child2.Add(new DropDownListItem(241, "e-Nota de Crédito de e-Resguardo"));

                                if (e.RangoCae143 > 0)
                                {
                                    var child3 = new DropDownListItem(243, "e-Nota de Crédito de e-Resguardo Contingencia");
                                    child2.Add(child3);
                                }

                                child1.ChildItems = child2;
                            }

                            child.Add(child1);
                        }

                        if (e.RangoCae131 > 0) // Nc de BE y su conintegencia
                        {
                            var child1 = new DropDownListItem(231, "e-Nota de Crédito de Boleta de Entrada");

                            if (e.RangoCae132 > 0 || e.RangoCae133 > 0)
                            {
                                List<DropDownListItem> child2 = new List<DropDownListItem>();
                                child2.Add(new DropDownListItem(231, "e-Nota de Crédito de Boleta de Entrada"));

                                if (e.RangoCae133 > 0)
                                {
                                    var child3 = new DropDownListItem(233, "e-Nota de Crédito de Boleta de Entrada Contingencia");
                                    child2.Add(child3);
                                }

                                child1.ChildItems = child2;
                            }

                            child.Add(child1);
                        }

                        item.ChildItems = child;

                        ret.Add(item);
                    }
                }
            }

            // For super administrators the contents never depend on company data. For other users
            // they reflect the range values read at call time.
            return ret;
        }

        /// <summary>
        /// Returns a fixed option tree that does not depend on the user's type or on any company
        /// ranges. Its first four groups match the super-administrator tree of
        /// GetTiposCFEInicializacion. The credit-note group lists only two codes, flat under a
        /// header with id 0.
        /// </summary>
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public List<DropDownListItem> GetTiposCFEInicializacionProveedor()
        {
            // Same session precondition as the other actions: Login is read from the session
            // Usuario for logging.
            var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, string.Format("CFCController / GetTiposCFEInicializacionProveedor. Usuario {0}.", usuario.Login));

            List<DropDownListItem> ret = new List<DropDownListItem>();

            DropDownListItem item = new DropDownListItem(111, "e-Factura",
                new List<DropDownListItem>() {
                        new DropDownListItem(111, "e-Factura"),
                        new DropDownListItem(113, "e-Factura Contingencia")
                });
            ret.Add(item);

            item = new DropDownListItem(101, "e-Factura Exportación",
                new List<DropDownListItem>() {
                        new DropDownListItem(101, "e-Factura Exportación"),
                        new DropDownListItem(103, "e-Factura Exportación Contingencia")
                });
            ret.Add(item);

            item = new DropDownListItem(0, "e-Ticket",
            new List<DropDownListItem>() {
                    new DropDownListItem(121, "e-Ticket",
                    new List<DropDownListItem>() {
                        new DropDownListItem(121, "e-Ticket"),
                        new DropDownListItem(123, "e-Ticket Contingencia")
                    })
            });
            ret.Add(item);

            item = new DropDownListItem(0, "e-Resguardo",
            new List<DropDownListItem>() {
                    new DropDownListItem(141, "e-Resguardo",
                    new List<DropDownListItem>() {
                        new DropDownListItem(141, "e-Resguardo"),
                        new DropDownListItem(143, "e-Resguardo Contingencia")
                    }),
                    new DropDownListItem(131, "Boleta de Entrada"),
                    new DropDownListItem(133, "Boleta de Entrada Contingencia")
            });
            ret.Add(item);


            // The credit-note group uses codes 241 and 243, the same 2xx scheme used by the
            // other method.
            item = new DropDownListItem(0, "e-Nota de Crédito",
                new List<DropDownListItem>() {
                        new DropDownListItem(241, "e-Nota de Crédito de e-Resguardo"),
                        new DropDownListItem(243, "e-Nota de Crédito de e-Resguardo Contingencia")
                });
            ret.Add(item);

            return ret;
        }

        /// <summary>
        /// HTTP GET action that passes the filter unchanged to
        /// RetencionPercepcion.BuscarRetenciones and returns the records it finds. The log line
        /// also records the user's NombreFantasiaEmpresa and the raw filter text.
        /// </summary>
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        [Authorize]
        public List<RetencionPercepcion> GetRetPer(string filter)
        {
            var usuario = HttpContext.Current.Session["Usuario"] as Usuario;
            Logger.Instance.Log(LogType.Info, string.Format("CFCController / GetRetPer. Empresa: {0}, Filtro: {1}, Usuario {2}.", usuario.NombreFantasiaEmpresa, filter, usuario.Login));

            List<RetencionPercepcion> ret = RetencionPercepcion.BuscarRetenciones(filter);
            // A null result is replaced by an empty list, so the client always receives a list and
            // never null.
            if (ret == null)
                ret = new List<RetencionPercepcion>();

            return ret;
        }
    }
}
