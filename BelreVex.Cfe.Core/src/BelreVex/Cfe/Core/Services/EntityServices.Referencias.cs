/*
 * Reads the references that a CFE document's XML makes to other documents and stores each one.
 * When the referenced document can be found, it also stores a reverse reference on that document.
 * InsertReferencias parses comprobante.Xml and picks a root child element by document type. It
 * then walks the nested reference entries and writes rows through dalServices using the caller's
 * transaction descriptor td. Only entries without a reason element are stored.
 */
using System;
using System.ServiceModel;
using System.Xml.Linq;

using Trx.Exceptions;

using BelreVex.Cfe;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
	using Lang = global::Resources.Services.EntityServices;

	public partial class EntityServices : BaseServices, IEntityServices
	{
		public void InsertReferencias(ITransactionDescriptor td,CfeBase comprobante, TipoReferencia tipoReferencia)
		{
			// A null Xml stores nothing and raises no exception.
			if (comprobante.Xml != null)
			{
				var document = XDocument.Parse(comprobante.Xml);
				// Thrown when the parsed document has no root element.
				if (document.Root == null) throw new BugException();
				var ns = document.Root.GetDefaultNamespace();

				string tagElem = string.Empty;
				// Each group of related types, including their contingency, export and credit or
				// debit note variants, maps to one element name from Lang. That name is looked up
				// under the root.
				switch (comprobante.TipoCfe)
				{
					case CfeTypes.ETicket:
					case CfeTypes.NotaCreditoETicket:
					case CfeTypes.NotaDebitoETicket:
					case CfeTypes.ETicketContingencia:
					case CfeTypes.NotaCreditoETicketContingencia:
					case CfeTypes.NotaDebitoETicketContingencia:
					case CfeTypes.ETicketExportacion:
					case CfeTypes.ETicketNotaCreditoExportacion:
					case CfeTypes.ETicketNotaDebitoExportacion:
					case CfeTypes.ETicketExportacionContingencia:
					case CfeTypes.ETicketNotaCreditoExportacionContingencia:
					case CfeTypes.ETicketNotaDebitoExportacionContingencia:
						tagElem = Lang.eTicket;
						break;

					case CfeTypes.EFactura:
					case CfeTypes.NotaCreditoEFactura:
					case CfeTypes.NotaDebitoEFactura:
					case CfeTypes.EFacturaContingencia:
					case CfeTypes.NotaCreditoEFacturaContingencia:
					case CfeTypes.NotaDebitoEFacturaContingencia:
					case CfeTypes.EFacturaExp:
					case CfeTypes.NotaCreditoEFacturaExp:
					case CfeTypes.NotaDebitoEFacturaExp:
					case CfeTypes.EFacturaExpContingencia:
					case CfeTypes.NotaCreditoEFacturaExpContingencia:
					case CfeTypes.NotaDebitoEFacturaExpContingencia:
						tagElem = Lang.eFactura;
						break;

					case CfeTypes.ETicketCompra:
					case CfeTypes.ETicketNotaCreditoCompra:
					case CfeTypes.ETicketNotaDebitoCompra:
					case CfeTypes.ETicketCompraContingencia:
					case CfeTypes.ETicketNotaCreditoCompraContingencia:
					case CfeTypes.ETicketNotaDebitoCompraContingencia:
						tagElem = Lang.eTicketCompra;
						break;

					case CfeTypes.EFacturaCompra:
					case CfeTypes.EFacturaNotaCreditoCompra:
					case CfeTypes.EFacturaNotaDebitoCompra:
					case CfeTypes.EFacturaCompraContingencia:
					case CfeTypes.EFacturaNotaCreditoCompraContingencia:
					case CfeTypes.EFacturaNotaDebitoCompraContingencia:
						tagElem = Lang.eFacturaCompra;
						break;

					case CfeTypes.EFacturaEntreEmpresasSarlaft:
					case CfeTypes.EFacturaEntreEmpresasSarlaftContingencia:
						tagElem = Lang.eFacturaEntreEmpresasSarlaft;
						break;

					case CfeTypes.ETicketEntreEmpresasSarlaft:
					case CfeTypes.ETicketEntreEmpresasSarlaftContingencia:
						tagElem = Lang.eTicketEntreEmpresasSarlaft;
						break;

					case CfeTypes.ETicketComprobanteAfectacion:
					case CfeTypes.ETicketComprobanteAfectacionContingencia:
						tagElem = Lang.eTicketComprobanteAfectacion;
						break;
				}
				var el = document.Root.Element(ns + tagElem);

				// If the document has no element for its type, nothing is stored.
				if (el == null) return;

				el = el.Element(ns + Lang.comprobantesCfeReferenciados);

				if (el != null)
				{
					// The container and its entries share the name comprobantesCfeReferenciados,
					// so each entry is a same-named child of the container.
					foreach (var e in el.Elements(ns + Lang.comprobantesCfeReferenciados))
					{
						// An entry that has a motivoReferenciado element is skipped entirely.
						if (e.Element(ns + Lang.motivoReferenciado) == null)
						{
							var te = e.Element(ns + Lang.tipoCfeReferenciado);
							// An entry without a type, series or number element is skipped
							// silently, and nothing is stored for it.
							if (te == null)
							{
								continue;
							}

							// A non-numeric value makes int.Parse throw. Rows inserted for earlier
							// entries stay in td.
							var tipo = (CfeTypes)int.Parse(te.Value);

							te = e.Element(ns + Lang.serieCfeReferenciado);
							if (te == null)
							{
								continue;
							}

							var serie = te.Value;

							te = e.Element(ns + Lang.nroCfeReferenciado);
							if (te == null)
							{
								continue;
							}

							var numero = int.Parse(te.Value);

							te = e.Element(ns + Lang.fechaCfeReferenciado);
							// The date is optional. DateTime.Parse reads it with the current
							// culture.
							var fecha = te != null ? (DateTime?)DateTime.Parse(te.Value) : null;

							// The forward row is stored under the current document's Id.
							this.dalServices.InsertReferencia(
								td,
								new ReferenciaCfe
								{
									IdComprobante = comprobante.Id,
									Numero = numero,
									Serie = serie,
									TipoCfe = tipo,
									Fecha = fecha
								}, tipoReferencia);

							CfeBase comp = null;
							// For Referencia, the lookup searches issued documents of the same
							// company. For Cobranza, it searches received documents, which
							// requires comprobante to be a CfeRecibido because the cast throws
							// otherwise. Any other value leaves comp null.
							if (tipoReferencia == TipoReferencia.Referencia)
								comp = this.dalServices.GetCfeEmitidoByEmpresaTipoSerieYNumero(
								td,
								comprobante.IdEmpresa, tipo, serie, numero,
								false, false, false);
							else if (tipoReferencia == TipoReferencia.Cobranza)
								comp = this.dalServices.GetCfeRecibidoByTipoSerieNumero(
									td, comprobante.IdEmpresa, ((CfeRecibido)comprobante).RucEmisor, tipo, serie,
									numero,
									false, false, false);

							// The reverse row stores the current document's number, series, type,
							// date and Cobranza value under the found document's Id, using the
							// same tipoReferencia.
							if (comp != null)
							{
								// Si tengo el comprobante que se hace referencia, hago la asociación inversa
								this.dalServices.InsertReferencia(
									td,
									new ReferenciaCfe
									{
										IdComprobante = comp.Id,
										Numero = comprobante.Numero,
										Serie = comprobante.Serie,
										TipoCfe = comprobante.TipoCfe,
										Fecha = comprobante.FechaComprobante,
										Cobranza = comprobante.Cobranza
									}, tipoReferencia);
							}
						}
					}
				}
			}
		}
	}
}
