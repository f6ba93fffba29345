/*
 * Answers an authorized Web API request with a tree of fiscal document types, where each node is a
 * numeric code and a Spanish label with optional child nodes, for the client to show as a
 * selection list. The two flags pick one of three paths. The first is a fixed list of received
 * types, trimmed further in debt mode. The second is a fixed full catalogue of issued types for
 * supervisors. The third, for every other user, is a list built from the number ranges of the
 * session's company or of every company. All paths read the logged-in user from the ASP.NET
 * session, and the range-driven path also reads the company id from it. Each node is created fresh
 * and appended to one result list in a fixed order, which is the order the client receives.
 */
using GestionCFE.Utils;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Web.Http;
using System.Net.Http;
using Newtonsoft.Json;

using Cylarix.GestionUcfe.Logging;
using System.Web.Mvc;
using BelreVex.Cfe.Common.Utils;


namespace GestionCFE.Controllers
{
    public partial class CFCController : ApiController
    {
        /// <summary>
        /// Runs behind the JSON anti-forgery check and Web API authorization. paraDeuda only has an
        /// effect when esRecibido is true; for issued documents it is ignored.
        /// </summary>
        [GestionCFE.Utils.ValidateJsonAntiForgeryToken]
        [System.Web.Http.Authorize]
        public List<DropDownListItem> GetTiposCFE(bool esRecibido = false, bool paraDeuda = false)
        {
            // The session user is needed both for the log line and for the supervisor check below.
            // The method dereferences it directly, so it expects the session to hold a Usuario.
            Usuario user = (Usuario)System.Web.HttpContext.Current.Session[SessionVar.Usuario];
            // Logging runs before any branching, so every call writes one info line with the
            // login, whatever the flags. Casting a missing session entry gives a null user, and
            // dereferencing Login then throws a NullReferenceException before any list is built.
            Logger.Instance.Log(LogType.Info, $"GetTiposCFE:{user.Login}");

            // This is the result tree. Each node carries a document code and a label. The order of
            // the Add calls is the order the client receives.
            List<DropDownListItem> tipoCFE = new List<DropDownListItem>();
            // One variable is reused for every top-level node. Each assignment creates a new
            // DropDownListItem, and the previous one is already held by tipoCFE through its Add
            // call. Every new assignment therefore needs its own Add before the next reassignment,
            // or that node never reaches the result.
            DropDownListItem cfe;


            // Issued documents take one of two paths. Supervisors get a fixed catalogue. Everyone
            // else gets a list built from the company's number ranges.
            if (!esRecibido)
            {
                // Supervisors see every type whatever ranges exist, so this list must be kept in
                // step with the range-driven branch below whenever a code is added.
                if (((Usuario)System.Web.HttpContext.Current.Session[SessionVar.Usuario]).Tipo == TipoUsuario.Supervisor)

                {

                    // When a node has children, its first child repeats the parent code. This
                    // keeps the base document selectable alongside its credit and debit notes. For
                    // example, 111 has children 111, 112 and 113.
                    cfe = new DropDownListItem(111, "e-Cuenta", new List<DropDownListItem>()
                    {
                        new DropDownListItem(111, "e-Cuenta", null),
                        new DropDownListItem(112, "Nota de Crédito", null),
                        new DropDownListItem(113, "Nota de Débito", null)
                    });
                    // The supervisor catalogue comes out in this order: e-Cuenta, e-Ticket, the
                    // two remitos, the export invoice, then the e-Factura, transport, boleta and
                    // resguardo groups. The range-driven branch appends in the same sequence, so
                    // supervisors and regular users see families in the same relative order.
                    tipoCFE.Add(cfe);




                    // Within each family the credit note is the base code plus 1 and the debit
                    // note is plus 2, as in 101, 102, 103. The note labels repeat across families,
                    // so only the code and the parent node tell a 102 apart from a 112.
                    cfe = new DropDownListItem(101, "e-Ticket", new List<DropDownListItem>()
                    {
                        new DropDownListItem(101, "e-Ticket", null),
                        new DropDownListItem(102, "Nota de Crédito", null),
                        new DropDownListItem(103, "Nota de Débito", null)
                    });
                    // Each family's children are passed as a list to the three-argument
                    // constructor, so the node is complete before it is added.
                    tipoCFE.Add(cfe);

                    // Remitos have no note variants, so they are leaves with no children.
                    cfe = new DropDownListItem(181, "Remito Electrónico", null);
                    // The remitos are separate top-level leaves, 181 before 182, each created with
                    // the null child list passed to the constructor.
                    tipoCFE.Add(cfe);
                    cfe = new DropDownListItem(182, "Remito Electrónico Transporte", null);
                    tipoCFE.Add(cfe);



                    // The export invoice family is a top-level node like e-Cuenta, with 151 and
                    // its notes 152 and 153, and is not wrapped in a grouping node.
                    cfe = new DropDownListItem(151, "e-Factura Exportación", new List<DropDownListItem>()
                    {
                        new DropDownListItem(151, "e-Factura Exportación", null),
                        new DropDownListItem(152, "Nota de Crédito", null),
                        new DropDownListItem(153, "Nota de Débito", null)
                    });
                    // After this Add the catalogue holds five top-level entries that all carry a
                    // real document code. Everything that follows is a code-0 grouping node.
                    tipoCFE.Add(cfe);

                    // A code of 0 marks a grouping node that only holds children and does not
                    // stand for a document type itself.
                    cfe = new DropDownListItem(0, "e-Factura", new List<DropDownListItem>()
                    {
                        new DropDownListItem(121, "e-Factura", new List<DropDownListItem>()
                        {
                              new DropDownListItem(121,"e-Factura", null),
                              new DropDownListItem(122,"Nota de Crédito", null),
                              new DropDownListItem(123,"Nota de Débito", null)
                        }),
                         new DropDownListItem(124, "Comprobante de Contigencia", null)
                    });
                    // Inside this group, 124 is a sibling of the 121 node and not one of its
                    // children, so it is offered next to e-Factura and never as one of its notes.
                    tipoCFE.Add(cfe);

                    // This group holds two families: 141 with its notes as a nested node, and 131,
                    // 132 and 133 as flat siblings. In the range-driven branch, 131 gets its own
                    // nested node instead.
                    cfe = new DropDownListItem(0, "e-Factura a Transportista", new List<DropDownListItem>()
                    {
                        new DropDownListItem(141, "e-Factura a Transportista",new List<DropDownListItem>()
                        {
                              new DropDownListItem(141,"e-Factura a Transportista", null),
                              new DropDownListItem(142,"Nota de Crédito", null),
                              new DropDownListItem(143,"Nota de Débito", null)
                        }),
                        new DropDownListItem(131, "e-Factura a Residente", null),
                        new DropDownListItem(132, "Nota de Crédito", null),
                        new DropDownListItem(133, "Nota de Débito", null)
                    });
                    // At this point the group holds four children in this order: the nested 141
                    // node, then the three flat leaves 131, 132 and 133.
                    tipoCFE.Add(cfe);

                    // The boleta codes are four digits: 1110 pairs with the 111 family and 1010
                    // with the 101 family, which matches how the non-supervisor branch enables
                    // them.
                    cfe = new DropDownListItem(0, "e-Boleta de Entrada", new List<DropDownListItem>()

                    {
                          new DropDownListItem(1110, "e-Boleta de Entrada", null),
                          new DropDownListItem(1010, "Recibo de pago en Plazo Fiscal", null)
                    });
                    // Both boleta entries are leaves. Neither gets a notes sublist in any branch
                    // of this method.
                    tipoCFE.Add(cfe);


                    // Each resguardo code is its base invoice code plus 100. For example, 211
                    // comes from 111, 221 from 121 and 231 from 131. The non-supervisor branch
                    // depends on this pairing to decide what to show.
                    cfe = new DropDownListItem(0, "e-Resguardo", new List<DropDownListItem>()
                    {
                       new DropDownListItem(211, "e-Resguardo", new List<DropDownListItem>()
                        {
                              new DropDownListItem(211, "e-Resguardo",null),
                              new DropDownListItem(212, "Nota de Crédito", null),
                              new DropDownListItem(213, "Nota de Débito", null)
                        }),
                        new DropDownListItem(201, "Liquidación de Crédito de IVA a Empresa de Transporte Nacional", new List<DropDownListItem>()
                        {
                              new DropDownListItem(201,"Liquidación de Crédito de IVA a Empresa de Transporte Nacional",null),
                              new DropDownListItem(202,"Nota de Crédito en Liquidación de Crédito de IVA", null),
                              new DropDownListItem(203,"Nota de Débito en Liquidación de Crédito de IVA", null)
                        }),
                        new DropDownListItem(281, "Liquidación de compensación de IVA de Vehículos Pesados", null),
                        new DropDownListItem(282, "Liquidación de Compensación de IVA de Vehículos Pesados en uso particular", null),
                        new DropDownListItem(221, "Condonación de Deuda y Gastos Previos al Remate (Fiscos propietarios)", new List<DropDownListItem>()
                        {
                              new DropDownListItem(221,"Condonación de Deuda y Gastos Previos al Remate (Fiscos propietarios)",null),
                              new DropDownListItem(222,"Nota de Crédito en Condonación de Deuda y Gastos Previos al Remate", null),
                              new DropDownListItem(223,"Nota de Débito en Condonación de Deuda y Gastos Previos al Remate", null)
                        }),
                        new DropDownListItem(224, "Condonación de Deuda y Gastos Previos al Remate (Fiscos no propietarios)", null),
                        new DropDownListItem(251, "e-Resguardo de Exportación", new List<DropDownListItem>()
                        {
                              new DropDownListItem(251,"e-Resguardo de Exportación",null),
                              new DropDownListItem(252,"Nota de Crédito en Resguardo de Exportación", null),
                              new DropDownListItem(253,"Nota de Débito en Resguardo de Exportación", null)
                        }),
                        new DropDownListItem(241, "Liquidación de Crédito de IVA a Empresa de Transporte Internacional", new List<DropDownListItem>()
                        {
                              new DropDownListItem(241,"Liquidación de Crédito de IVA a Empresa de Transporte Internacional",null),
                              new DropDownListItem(242,"Nota de Crédito en Liquidación de Crédito de IVA", null),
                              new DropDownListItem(243,"Nota de Débito en Liquidación de Crédito de IVA", null)
                        }),
                        new DropDownListItem(231, "e-Remito Exportación", new List<DropDownListItem>()
                        {
                              new DropDownListItem(231,"e-Remito Exportación",null),
                              new DropDownListItem(232,"Nota de Crédito en e-Remito Exportación", null),
                              new DropDownListItem(233,"Nota de Debito en e-Remito Exportación", null)
                        }),
                        new DropDownListItem(0, "Constancia de Formulario de Primaria", new List<DropDownListItem>()
                        {
                              new DropDownListItem(2110, "Constancia de Formulario de Primaria", null),
                              new DropDownListItem(2010, "Recibo de pago en Plazo Fiscal(by Contoso)", null)
                        })
                    });
                    // The resguardo group is added last. It is the only place where a code-0 node,
                    // the Constancia subgroup, sits inside another code-0 node, giving three
                    // levels: e-Resguardo, Constancia, then 2110 and 2010.
                    tipoCFE.Add(cfe);


                }
                else
                {
                    // With no company in the session, the list is built from every company.
                    int? idEmpresa = (int?)System.Web.HttpContext.Current.Session[SessionVar.IdEmpresa];

                    // The list starts empty so the foreach below always has a list to walk. The
                    // else branch replaces it with the list returned by Empresa.GetAll instead of
                    // filling it.
                    List<BelreVex.Cfe.Common.Entities.Empresa> empresas = new List<BelreVex.Cfe.Common.Entities.Empresa>();
                    // The nullable cast gives null both when the session key is absent and when it
                    // holds null, so either case takes the all-companies path.
                    if (idEmpresa != null)
                    {
                        // Only the session's company is used when one is set, so a regular user
                        // sees only the types that company holds ranges for.
                        BelreVex.Cfe.Common.Entities.Empresa emp = BelreVex.Cfe.Common.Entities.Empresa.Get((int)idEmpresa);
                        // With a session company the list holds exactly one company, so each code
                        // appears at most once at its level of the result.
                        empresas.Add(emp);

                    }
                    else
                    {
                        // Each company returned here contributes its own run of nodes, in the
                        // order GetAll returns the companies, starting again from e-Cuenta for
                        // each one.
                        empresas = BelreVex.Cfe.Common.Entities.Empresa.GetAll();

                    }


                    // Each company appends its own entries to the same flat list. When several
                    // companies are loaded, the same code can therefore appear once per company.
                    foreach (BelreVex.Cfe.Common.Entities.Empresa empresa in empresas)
                    {
                        // A range value greater than 0 means the company can issue that code. A
                        // value of 0 or below hides it.
                        if (empresa.RangoCae111 > 0)
                        {
                            // This branch uses the two-argument constructor, and children are
                            // attached afterwards through ChildItems only when a note range
                            // exists. For example, RangoCae111 = 50, RangoCae112 = 0 and
                            // RangoCae113 = 20 give a 111 node whose children are 111 and 113,
                            // with no 112.
                            cfe = new DropDownListItem(111, "e-Cuenta");
                            // A notes sublist is attached only when at least one note range
                            // exists. Without one, the base type stays a leaf and carries no
                            // children at all, not an empty list.
                            if (empresa.RangoCae112 > 0 || empresa.RangoCae113 > 0)
                            {
                                // A fresh sublist is built per family and per company, so no child
                                // list is shared between nodes in the result.
                                List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                // The copy of the base goes in first, so a sublist always reads
                                // base, credit note, debit note, and a missing note is simply
                                // skipped without leaving a gap.
                                NCNDItems.Add(new DropDownListItem(111, "e-Cuenta"));
                                if (empresa.RangoCae112 > 0)
                                {
                                    // NCItem and NDItem are local to their if blocks, so the same
                                    // names are reused safely in every family below.
                                    DropDownListItem NCItem = new DropDownListItem(112, "Nota de Crédito");
                                    NCNDItems.Add(NCItem);
                                }
                                if (empresa.RangoCae113 > 0)
                                {
                                    DropDownListItem NDItem = new DropDownListItem(113, "Nota de Débito");
                                    NCNDItems.Add(NDItem);
                                }
                                cfe.ChildItems = NCNDItems;
                            }
                            // The node is added whether or not it received children, so a positive
                            // 111 range alone always yields a visible e-Cuenta entry.
                            tipoCFE.Add(cfe);
                        }

                        // This follows the same pattern as 111 with codes 101, 102 and 103. For
                        // example, RangoCae101 = 10, RangoCae102 = 5 and RangoCae103 = 0 give an
                        // e-Ticket node with children 101 and 102.
                        if (empresa.RangoCae101 > 0)
                        {
                            cfe = new DropDownListItem(101, "e-Ticket");
                            if (empresa.RangoCae102 > 0 || empresa.RangoCae103 > 0)
                            {
                                List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                NCNDItems.Add(new DropDownListItem(101, "e-Ticket"));
                                if (empresa.RangoCae102 > 0)
                                {
                                    DropDownListItem NCItem = new DropDownListItem(102, "Nota de Crédito");
                                    NCNDItems.Add(NCItem);
                                }
                                if (empresa.RangoCae103 > 0)
                                {
                                    DropDownListItem NDItem = new DropDownListItem(103, "Nota de Débito");
                                    NCNDItems.Add(NDItem);
                                }
                                cfe.ChildItems = NCNDItems;
                            }
                            // e-Ticket is appended right after e-Cuenta for the same company,
                            // matching the supervisor order.
                            tipoCFE.Add(cfe);
                        }
                        // Each remito is checked on its own and has no notes. A company with 182
                        // set but not 181 gets only the transport remito.
                        if (empresa.RangoCae181 > 0)
                        {
                            cfe = new DropDownListItem(181, "Remito Electrónico");
                            tipoCFE.Add(cfe);
                        }
                        if (empresa.RangoCae182 > 0)
                        {
                            cfe = new DropDownListItem(182, "Remito Electrónico Transporte");
                            tipoCFE.Add(cfe);
                        }
                        // The export invoice uses 151 with notes 152 and 153, handled exactly like
                        // 111. The note ranges are read only inside the base check, so a 152 range
                        // without 151 shows nothing.
                        if (empresa.RangoCae151 > 0)
                        {
                            cfe = new DropDownListItem(151, "e-Factura Exportación");
                            if (empresa.RangoCae152 > 0 || empresa.RangoCae153 > 0)
                            {
                                List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                NCNDItems.Add(new DropDownListItem(151, "e-Factura Exportación"));
                                if (empresa.RangoCae152 > 0)
                                {
                                    DropDownListItem NCItem = new DropDownListItem(152, "Nota de Crédito");
                                    NCNDItems.Add(NCItem);
                                }
                                if (empresa.RangoCae153 > 0)
                                {
                                    DropDownListItem NDItem = new DropDownListItem(153, "Nota de Débito");
                                    NCNDItems.Add(NDItem);
                                }
                                cfe.ChildItems = NCNDItems;
                            }
                            tipoCFE.Add(cfe);
                        }
                        // The group is created if any range in the 121 to 124 family is set. The
                        // 121 node and the 124 leaf are each added only when their own range is
                        // set.
                        if ((empresa.RangoCae121 > 0 || empresa.RangoCae122 > 0 || empresa.RangoCae123 > 0) || (empresa.RangoCae124 > 0))
                        {
                            // Worked case: RangoCae121 = 0, RangoCae122 = 7, RangoCae123 = 0 and
                            // RangoCae124 = 0 pass the condition through 122, yet neither inner if
                            // adds anything, so an e-Factura group with an empty child list is
                            // appended. Notes 122 and 123 only ever appear under a 121 node, never
                            // directly in the group.
                            cfe = new DropDownListItem(0, "e-Factura");
                            List<DropDownListItem> Items = new List<DropDownListItem>();
                            if (empresa.RangoCae121 > 0)
                            {
                                // The inner 121 node is shaped like the top-level families. It
                                // gets a sublist only when 122 or 123 is set, and otherwise stays
                                // a leaf inside the group.
                                DropDownListItem conNC = new DropDownListItem(121, "e-Factura");
                                if (empresa.RangoCae122 > 0 || empresa.RangoCae123 > 0)
                                {
                                    List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                    NCNDItems.Add(new DropDownListItem(121, "e-Factura"));
                                    if (empresa.RangoCae122 > 0)
                                    {
                                        DropDownListItem NCItem = new DropDownListItem(122, "Nota de Crédito");
                                        NCNDItems.Add(NCItem);
                                    }
                                    if (empresa.RangoCae123 > 0)
                                    {
                                        DropDownListItem NDItem = new DropDownListItem(123, "Nota de Débito");
                                        NCNDItems.Add(NDItem);
                                    }
                                    conNC.ChildItems = NCNDItems;
                                }
                                // The 121 node goes into the group before the 124 leaf, so when
                                // both exist e-Factura is the first child.
                                Items.Add(conNC);
                            }
                            // 124 is independent of 121. With RangoCae124 = 3 and 121 to 123 all
                            // at 0, the group holds just the contingency leaf.
                            if (empresa.RangoCae124 > 0)
                            {
                                DropDownListItem soloConstCont = new DropDownListItem(124, "Comprobante de Contigencia");
                                Items.Add(soloConstCont);
                            }
                            // Unlike the top-level families, the group always gets a child list
                            // assigned here, even when it is empty as in the case above.
                            cfe.ChildItems = Items;
                            tipoCFE.Add(cfe);
                        }
                        // The transport group appears when either 141 or 131 has a range. 141 is
                        // added before 131, which is the reverse of the supervisor list.
                        if ((empresa.RangoCae131 > 0) || (empresa.RangoCae141 > 0))
                        {
                            // Notes are ignored without their base, because each notes check sits
                            // inside its base check. For example, RangoCae131 = 0, RangoCae132 = 4
                            // and RangoCae141 = 2 give a group holding only the 141 node, and that
                            // node stays a leaf unless 142 or 143 is set.
                            cfe = new DropDownListItem(0, "e-Factura a Transportista");
                            List<DropDownListItem> Items = new List<DropDownListItem>();
                            if (empresa.RangoCae141 > 0)
                            {
                                DropDownListItem conNC141 = new DropDownListItem(141, "e-Factura a Transportista");
                                // The 141 sublist is gated by 142 or 143, in the same way as the
                                // other families.
                                if (empresa.RangoCae142 > 0 || empresa.RangoCae143 > 0)
                                {
                                    List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                    NCNDItems.Add(new DropDownListItem(141, "e-Factura a Transportista"));
                                    if (empresa.RangoCae142 > 0)
                                    {
                                        DropDownListItem NCItem = new DropDownListItem(142, "Nota de Crédito");
                                        NCNDItems.Add(NCItem);
                                    }
                                    if (empresa.RangoCae143 > 0)
                                    {
                                        DropDownListItem NDItem = new DropDownListItem(143, "Nota de Débito");
                                        NCNDItems.Add(NDItem);
                                    }
                                    conNC141.ChildItems = NCNDItems;
                                }
                                Items.Add(conNC141);
                            }

                            // 131 has the same shape as 141: the base comes first in its sublist,
                            // then 132 and 133 when their ranges are set.
                            if (empresa.RangoCae131 > 0)
                            {
                                DropDownListItem conNC131 = new DropDownListItem(131, "e-Factura a Residente");
                                if (empresa.RangoCae132 > 0 || empresa.RangoCae133 > 0)
                                {
                                    List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                    NCNDItems.Add(new DropDownListItem(131, "e-Factura a Residente"));
                                    if (empresa.RangoCae132 > 0)
                                    {
                                        DropDownListItem NCItem = new DropDownListItem(132, "Nota de Crédito");
                                        NCNDItems.Add(NCItem);
                                    }
                                    if (empresa.RangoCae133 > 0)
                                    {
                                        DropDownListItem NDItem = new DropDownListItem(133, "Nota de Débito");
                                        NCNDItems.Add(NDItem);
                                    }
                                    conNC131.ChildItems = NCNDItems;
                                }
                                Items.Add(conNC131);
                            }

                            // The outer condition requires 131 or 141, and each of those adds a
                            // node, so this group always has at least one child.
                            cfe.ChildItems = Items;
                            tipoCFE.Add(cfe);
                        }
                        // Boleta entries have no ranges of their own. 1110 is enabled by the 111
                        // range and 1010 by the 101 range.
                        if ((empresa.RangoCae111 > 0) || (empresa.RangoCae101 > 0))
                        {
                            // The condition repeats the two inner checks, so the group always ends
                            // up with one or two children. For example, RangoCae111 = 0 and
                            // RangoCae101 = 8 give only the 1010 entry.
                            cfe = new DropDownListItem(0, "e-Boleta de Entrada");
                            List<DropDownListItem> Items = new List<DropDownListItem>();

                            // The 1110 entry is added before 1010, the same order as in the
                            // supervisor catalogue.
                            if (empresa.RangoCae111 > 0)
                            {
                                DropDownListItem conNC1110 = new DropDownListItem(1110, "e-Boleta de Entrada");
                                Items.Add(conNC1110);
                            }
                            if (empresa.RangoCae101 > 0)
                            {
                                DropDownListItem conNC1010 = new DropDownListItem(1010, "Recibo de pago en Plazo Fiscal");
                                Items.Add(conNC1010);
                            }
                            cfe.ChildItems = Items;
                            // The boleta group is appended after the transport group and before
                            // the resguardo group for this company.
                            tipoCFE.Add(cfe);
                        }

                        // The resguardo group appears if any base range that has a resguardo
                        // counterpart is set. Each child below is enabled by its base code's
                        // range, with 100 added to get the child's code.
                        if ((empresa.RangoCae111 > 0) || (empresa.RangoCae101 > 0) || (empresa.RangoCae181 > 0) || (empresa.RangoCae182 > 0) ||
                          (empresa.RangoCae121 > 0) || (empresa.RangoCae124 > 0) || (empresa.RangoCae141 > 0) || (empresa.RangoCae131 > 0) ||
                          (empresa.RangoCae151 > 0))
                        {

                            // Each base range in the outer condition maps to at least one child
                            // below (111 to 211, 101 to 201, 181 to 281, 182 to 282, 121 to 221,
                            // 124 to 224, 141 to 241, 131 to 231, 151 to 251), so the group is
                            // never empty. For example, a company with only 181 set gets this
                            // group holding just the 281 leaf.
                            cfe = new DropDownListItem(0, "e-Resguardo");
                            List<DropDownListItem> Items = new List<DropDownListItem>();

                            // 211 is shown from the 111 range, and its notes 212 and 213 from
                            // ranges 112 and 113. Resguardo codes have no ranges of their own.
                            if (empresa.RangoCae111 > 0)
                            {
                                // The note checks reuse ranges 112 and 113. A company with
                                // e-Cuenta credit note ranges therefore also sees the resguardo
                                // credit note 212.
                                DropDownListItem conNC211 = new DropDownListItem(211, "e-Resguardo");
                                if (empresa.RangoCae112 > 0 || empresa.RangoCae113 > 0)
                                {
                                    List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                    NCNDItems.Add(new DropDownListItem(211, "e-Resguardo"));
                                    if (empresa.RangoCae112 > 0)
                                    {
                                        DropDownListItem NCItem = new DropDownListItem(212, "Nota de Crédito");
                                        NCNDItems.Add(NCItem);
                                    }
                                    if (empresa.RangoCae113 > 0)
                                    {
                                        DropDownListItem NDItem = new DropDownListItem(213, "Nota de Débito");
                                        NCNDItems.Add(NDItem);
                                    }
                                    conNC211.ChildItems = NCNDItems;
                                }
                                Items.Add(conNC211);
                            }

                            // 201 and its notes come from ranges 101, 102 and 103, following the
                            // plus-100 rule.
                            if (empresa.RangoCae101 > 0)
                            {
                                // For example, RangoCae101 = 1, RangoCae102 = 0 and RangoCae103 =
                                // 9 give a 201 node with children 201 and 203.
                                DropDownListItem conNC201 = new DropDownListItem(201, "Liquidación de Crédito de IVA a Empresa de Transporte Nacional");
                                if (empresa.RangoCae102 > 0 || empresa.RangoCae103 > 0)
                                {
                                    List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                    NCNDItems.Add(new DropDownListItem(201, "Liquidación de Crédito de IVA a Empresa de Transporte Nacional"));
                                    if (empresa.RangoCae102 > 0)
                                    {
                                        DropDownListItem NCItem = new DropDownListItem(202, "Nota de Crédito en Liquidación de Crédito de IVA");
                                        NCNDItems.Add(NCItem);
                                    }
                                    if (empresa.RangoCae103 > 0)
                                    {
                                        DropDownListItem NDItem = new DropDownListItem(203, "Nota de Débito en Liquidación de Crédito de IVA");
                                        NCNDItems.Add(NDItem);
                                    }
                                    conNC201.ChildItems = NCNDItems;
                                }
                                // 201 follows 211 in the child list, which mirrors e-Ticket
                                // following e-Cuenta at the top level.
                                Items.Add(conNC201);
                            }
                            // Here 281 follows 181 and 282 follows 182. Neither gets a notes
                            // sublist.
                            if (empresa.RangoCae181 > 0)
                            {
                                // Each of these two leaves depends on a single remito range, so
                                // 281 and 282 can appear independently of each other.
                                DropDownListItem soloResg181 = new DropDownListItem(281, "Liquidación de compensación de IVA de Vehículos Pesados");
                                Items.Add(soloResg181);
                            }
                            if (empresa.RangoCae182 > 0)
                            {
                                DropDownListItem soloResg182 = new DropDownListItem(282, "Liquidación de Compensación de IVA de Vehículos Pesados en uso particular");
                                Items.Add(soloResg182);
                            }

                            // Here 221 follows 121 and its notes follow 122 and 123. The 224 leaf
                            // follows 124.
                            if (empresa.RangoCae121 > 0)
                            {
                                // 221 is built from the same three ranges as the inner 121 node of
                                // the e-Factura group, so both nodes get the same set of notes.
                                DropDownListItem conNC221 = new DropDownListItem(221, "Condonación de Deuda y Gastos Previos al Remate (Fiscos propietarios)");
                                if (empresa.RangoCae122 > 0 || empresa.RangoCae123 > 0)
                                {
                                    List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                    NCNDItems.Add(new DropDownListItem(221, "Condonación de Deuda y Gastos Previos al Remate (Fiscos propietarios)"));
                                    if (empresa.RangoCae122 > 0)
                                    {
                                        DropDownListItem NCItem = new DropDownListItem(222, "Nota de Crédito en Condonación de Deuda y Gastos Previos al Remate");
                                        NCNDItems.Add(NCItem);
                                    }
                                    if (empresa.RangoCae123 > 0)
                                    {
                                        DropDownListItem NDItem = new DropDownListItem(223, "Nota de Débito en Condonación de Deuda y Gastos Previos al Remate");
                                        NCNDItems.Add(NDItem);
                                    }
                                    conNC221.ChildItems = NCNDItems;
                                }
                                Items.Add(conNC221);
                            }
                            // 224 is checked separately from 221, just as 124 sits beside 121 in
                            // the e-Factura group.
                            if (empresa.RangoCae124 > 0)
                            {
                                DropDownListItem soloResg224 = new DropDownListItem(224, "Condonación de Deuda y Gastos Previos al Remate (Fiscos no propietarios)");
                                Items.Add(soloResg224);
                            }
                            // Here 251 follows 151 and its notes follow 152 and 153.
                            if (empresa.RangoCae151 > 0)
                            {
                                // The child order here (251, 241, 231) follows the supervisor
                                // catalogue rather than rising base codes.
                                DropDownListItem conNC251 = new DropDownListItem(251, "e-Resguardo de Exportación");
                                if (empresa.RangoCae152 > 0 || empresa.RangoCae153 > 0)
                                {
                                    List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                    NCNDItems.Add(new DropDownListItem(251, "e-Resguardo de Exportación"));
                                    if (empresa.RangoCae152 > 0)
                                    {
                                        DropDownListItem NCItem = new DropDownListItem(252, "Nota de Crédito en Resguardo de Exportación");
                                        NCNDItems.Add(NCItem);
                                    }
                                    if (empresa.RangoCae153 > 0)
                                    {
                                        DropDownListItem NDItem = new DropDownListItem(253, "Nota de Débito en Resguardo de Exportación");
                                        NCNDItems.Add(NDItem);
                                    }
                                    conNC251.ChildItems = NCNDItems;
                                }
                                Items.Add(conNC251);
                            }
                            // Here 241 follows 141 and its notes follow 142 and 143.
                            if (empresa.RangoCae141 > 0)
                            {
                                // 241 takes its notes from 142 and 143, so it carries the same set
                                // of notes as the 141 node in the transport group.
                                DropDownListItem conNC241 = new DropDownListItem(241, "Liquidación de Crédito de IVA a Empresa de Transporte Internacional");
                                if (empresa.RangoCae142 > 0 || empresa.RangoCae143 > 0)
                                {
                                    List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                    NCNDItems.Add(new DropDownListItem(241, "Liquidación de Crédito de IVA a Empresa de Transporte Internacional"));
                                    if (empresa.RangoCae142 > 0)
                                    {
                                        DropDownListItem NCItem = new DropDownListItem(242, "Nota de Crédito en Liquidación de Crédito de IVA");
                                        NCNDItems.Add(NCItem);
                                    }
                                    if (empresa.RangoCae143 > 0)
                                    {
                                        DropDownListItem NDItem = new DropDownListItem(243, "Nota de Débito en Liquidación de Crédito de IVA");
                                        NCNDItems.Add(NDItem);
                                    }
                                    conNC241.ChildItems = NCNDItems;

                                }
                                Items.Add(conNC241);
                            }
                            // Here 231 follows 131 and its notes follow 132 and 133.
                            if (empresa.RangoCae131 > 0)
                            {
                                // 231 is enabled by RangoCae131 through the plus-100 pairing, and
                                // its notes by 132 and 133.
                                DropDownListItem conNC231 = new DropDownListItem(231, "e-Remito Exportación");
                                if (empresa.RangoCae132 > 0 || empresa.RangoCae133 > 0)
                                {
                                    List<DropDownListItem> NCNDItems = new List<DropDownListItem>();
                                    NCNDItems.Add(new DropDownListItem(231, "e-Remito Exportación"));
                                    if (empresa.RangoCae132 > 0)
                                    {
                                        DropDownListItem NCItem = new DropDownListItem(232, "Nota de Crédito en e-Remito Exportación");
                                        NCNDItems.Add(NCItem);
                                    }
                                    if (empresa.RangoCae133 > 0)
                                    {
                                        DropDownListItem NDItem = new DropDownListItem(233, "Nota de Debito en e-Remito Exportación");
                                        NCNDItems.Add(NDItem);
                                    }
                                    conNC231.ChildItems = NCNDItems;

                                }
                                Items.Add(conNC231);
                            }
                            // The constancia group uses the same rule as the boleta group, with
                            // 2110 from 111 and 2010 from 101.
                            if ((empresa.RangoCae111 > 0) || (empresa.RangoCae101 > 0))
                            {
                                // This subgroup sits inside the resguardo block, so it also needs
                                // the outer condition to pass, which it always does when 111 or
                                // 101 is set.
                                DropDownListItem constancia = new DropDownListItem(0, "Constancia de Formulario de Primaria");
                                List<DropDownListItem> constanciaItems = new List<DropDownListItem>();
                                if (empresa.RangoCae111 > 0)
                                {
                                    DropDownListItem conNC2110 = new DropDownListItem(2110, "Constancia de Formulario de Primaria");
                                    constanciaItems.Add(conNC2110);
                                }

                                // 2010 is added after 2110, the same order as the boleta pair 1110
                                // and 1010.
                                if (empresa.RangoCae101 > 0)
                                {
                                    DropDownListItem conNC2010 = new DropDownListItem(2010, "Recibo de pago en Plazo Fiscal(by Contoso)");
                                    constanciaItems.Add(conNC2010);
                                }
                                // The condition matches the two inner checks, so this subgroup
                                // always has one or two children.
                                constancia.ChildItems = constanciaItems;
                                Items.Add(constancia);
                            }
                            cfe.ChildItems = Items;
                            // The resguardo group is the last node a company contributes. The next
                            // iteration starts again with e-Cuenta.
                            tipoCFE.Add(cfe);
                        }
                    }

                }

            }
            else
            {
                // For received documents the list is fixed. In debt mode, each family keeps its
                // base type and debit note and drops the credit notes. Remitos, the boleta,
                // contingency and 1010 are dropped as well.
                if (paraDeuda)
                {
                    // The debt variant drops 112. With paraDeuda set, the top level ends up as
                    // 111, 141 and the e-Factura group, three nodes in all.
                    cfe = new DropDownListItem(111, "e-Cuenta", new List<DropDownListItem>()
                    {
                        new DropDownListItem(111, "e-Cuenta"),
                        new DropDownListItem(113, "Nota de Débito")
                    });
                }
                else
                {
                    // Without debt mode the top level ends up as 111, 181, 182, 141, 1110 and the
                    // e-Factura group, six nodes in all.
                    cfe = new DropDownListItem(111, "e-Cuenta", new List<DropDownListItem>()
                    {
                        new DropDownListItem(111, "e-Cuenta"),
                        new DropDownListItem(112, "Nota de Crédito"),
                        new DropDownListItem(113, "Nota de Débito")
                    });
                }
                // e-Cuenta is the first top-level node in both modes.
                tipoCFE.Add(cfe);

                // Remitos are left out in debt mode.
                if (!paraDeuda)
                {
                    cfe = new DropDownListItem(181, "Remito Electrónico");
                    tipoCFE.Add(cfe);
                    cfe = new DropDownListItem(182, "Remito Electrónico Transporte");
                    tipoCFE.Add(cfe);
                }

                // Unlike the issued lists, the received list puts 141 at the top level instead of
                // inside a transport group, and it has no 151 export or resguardo entries.
                if (paraDeuda)
                {
                    cfe = new DropDownListItem(141, "e-Factura a Transportista", new List<DropDownListItem>()
                    {
                        new DropDownListItem(141, "e-Factura a Transportista"),
                        new DropDownListItem(143, "Nota de Débito")
                    });

                }
                else
                {
                    cfe = new DropDownListItem(141, "e-Factura a Transportista", new List<DropDownListItem>()
                    {
                        new DropDownListItem(141, "e-Factura a Transportista"),
                        new DropDownListItem(142, "Nota de Crédito"),
                        new DropDownListItem(143, "Nota de Débito")
                    });
                }
                // The 141 node is added in both modes. Only its credit note differs between them.
                tipoCFE.Add(cfe);

                if (!paraDeuda)
                {
                    // 1110 is a top-level leaf here and is not placed inside a boleta group.
                    cfe = new DropDownListItem(1110, "e-Boleta de Entrada");
                    tipoCFE.Add(cfe);
                }

                // The received e-Factura group also holds the e-Ticket and Residente families. The
                // code below reaches into this group by position, so the order of its Add calls
                // must not change.
                cfe = new DropDownListItem(0, "e-Factura", new List<DropDownListItem>()
                    {
                        new DropDownListItem(121, "e-Factura", new List<DropDownListItem>()
                        {
                              new DropDownListItem(121,"e-Factura")
                        })
                    });
                // ChildItems[0] is always the 121 node, because it is created inline above.
                if (!paraDeuda)
                {
                    // 122 is added before 123, so the note order stays base, credit, debit as in
                    // the other families.
                    cfe.ChildItems[0].ChildItems.Add(new DropDownListItem(122, "Nota de Crédito"));
                }
                // 123 is added in both modes, so the 121 node always ends with a debit note.
                cfe.ChildItems[0].ChildItems.Add(new DropDownListItem(123, "Nota de Débito"));
                // Adding 124 here shifts the later siblings by one position. The e-Ticket and
                // Residente indexes below depend on whether this Add ran.
                if (!paraDeuda)
                {
                    cfe.ChildItems.Add(new DropDownListItem(124, "Comprobante de Contigencia"));
                }
                if (paraDeuda)
                {
                    // In the received list e-Ticket sits inside the e-Factura group, while in the
                    // issued lists it is a top-level node. It is created with only its base child
                    // and then extended by index.
                    cfe.ChildItems.Add(new DropDownListItem(101, "e-Ticket", new List<DropDownListItem>()
                    {
                        new DropDownListItem(101, "e-Ticket")
                    }));
                    // In debt mode 124 is absent, so e-Ticket sits at index 1. Without debt mode,
                    // the children are 121, 124, then 101, so e-Ticket sits at index 2.
                    cfe.ChildItems[1].ChildItems.Add(new DropDownListItem(103, "Nota de Débito"));
                }
                else
                {
                    // The node is created with only its base child, and its notes are appended by
                    // index in the next two lines.
                    cfe.ChildItems.Add(new DropDownListItem(101, "e-Ticket", new List<DropDownListItem>()
                    {
                        new DropDownListItem(101, "e-Ticket")
                    }));
                    // Index 2 depends on 124 having been added just before. Both Adds run under
                    // the same !paraDeuda condition, so they stay in step.
                    cfe.ChildItems[2].ChildItems.Add(new DropDownListItem(102, "Nota de Crédito"));
                    cfe.ChildItems[2].ChildItems.Add(new DropDownListItem(103, "Nota de Débito"));

                }

                if (paraDeuda)
                {
                    cfe.ChildItems.Add(new DropDownListItem(131, "e-Factura a Residente", new List<DropDownListItem>()
                    {
                        new DropDownListItem(131, "e-Factura a Residente")
                    }));
                    // In debt mode the children are 121, 101, 131, so 131 sits at index 2.
                    cfe.ChildItems[2].ChildItems.Add(new DropDownListItem(133, "Nota de Débito"));
                }
                else
                {
                    // The 131 node is created with only its base child and extended through index
                    // 3 below.
                    cfe.ChildItems.Add(new DropDownListItem(131, "e-Factura a Residente", new List<DropDownListItem>()
                    {
                        new DropDownListItem(131, "e-Factura a Residente")
                    }));
                    // Without debt mode the children are 121, 124, 101, 131, so 131 sits at index
                    // 3.
                    cfe.ChildItems[3].ChildItems.Add(new DropDownListItem(132, "Nota de Crédito"));
                    // After this line the non-debt group holds 121, 124, 101 and 131, and each
                    // family has base, credit and debit children.
                    cfe.ChildItems[3].ChildItems.Add(new DropDownListItem(133, "Nota de Débito"));

                }


                // 1010 is appended last so it cannot disturb the index-based lookups above.
                if (!paraDeuda)
                {
                    // Final non-debt group: 121, 124, 101, 131, 1010. Final debt group: 121, 101,
                    // 131, where every family holds only its base and debit note.
                    cfe.ChildItems.Add(new DropDownListItem(1010, "Recibo de pago en Plazo Fiscal"));
                }



                // The e-Factura group is the last top-level node in both modes, and nothing is
                // appended after it.
                tipoCFE.Add(cfe);
            }


            // If a non-supervisor's company has no ranges greater than 0, or no company is found,
            // the list comes back empty instead of null.
            return tipoCFE;




        }



    }
}
