/*
 * Saves manually entered received CFN-E documents and keeps each user's saved layout as a user
 * parameter. GuardarCFNE inserts a new record when the Comprobante Id is 0, or loads and updates
 * the existing one. In both cases CargarDatosDocumento copies the header amounts, party and
 * currency data, and builds the document XML through CfeFactory. After saving, the XML and addenda
 * are placed in the session under "LastCFESent". StoreLayout and ReadLayout share LayoutParamName.
 * Errors are logged through Logger; GuardarCFNE rethrows, while the other methods return a
 * fallback value.
 */
using GestionCFE.GestionLib.Entities;
using GestionCFE.Models;
using Cylarix.GestionLib.Business;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Inbox;
using Cylarix.GestionUcfe.Logging;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;

namespace GestionCFE.GestionLib.Business
{
    public class CfneManager
    {
        /// <summary>
        /// StoreLayout and ReadLayout must use this same name, or a saved layout cannot be read
        /// back.
        /// </summary>
        private const string LayoutParamName = "cfne_layout";

        public CfneManager()
        {
        }

        public static List<BelreVex.Cfe.Common.Entities.CfneRecibido> ListCfneRecibido(CfneRecibidoFiltro filtroVM)
        {
            try
            {
                DateTime dateBegin = DateTime.MinValue;
                // Only exact yyyy-MM-dd text in invariant culture parses. Any other form, such as
                // day/month/year, leaves dateBegin at MinValue and isDateBegin false.
                bool isDateBegin = DateTime.TryParseExact(filtroVM.DateBegin, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateBegin);
                DateTime dateEnd = DateTime.MinValue;
                bool isDateEnd = DateTime.TryParseExact(filtroVM.DateEnd, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateEnd);

                // The cast gives null when the session has no IdEmpresa entry. A missing
                // HttpContext or a non-int value throws, and the catch below handles it.
                var idEmpresa = (int?)HttpContext.Current.Session["IdEmpresa"];
                return null;
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into an empty list, so callers never see it.
                Logger.Instance.Log(LogType.Error, "ListCfneRecibido: Error al listar CFN-E.", ex);
                return new List<BelreVex.Cfe.Common.Entities.CfneRecibido>();
            }
        }

        public static void StoreLayout(string userName, string layout)
        {
            try
            {
                // Null here means the user has no layout stored yet.
                BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario param = BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario.Get(userName, LayoutParamName);
                if (param == null)
                {
                    param = new BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario()
                    {
                        Login = userName,
                        Nombre = LayoutParamName,
                        Valor = layout
                    };
                    // Later saves find this row and take the update branch instead of inserting
                    // another.
                    param.Insert();
                }
                else
                {
                    param.Valor = layout;
                    param.Update();
                }
            }
            catch (Exception e)
            {
                // Failures are only logged, so the caller cannot tell that the layout was not
                // stored.
                Logger.Instance.Log(LogType.Error, "StoreLayout: Error al grabar el layout.", e);
            }
        }

        public static string ReadLayout(string userName)
        {
            try
            {
                BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario param = BelreVex.Cfe.Common.Entities.ParametroNvDeUsuario.Get(userName, LayoutParamName);
                // A missing parameter and an error (see the catch) both yield an empty string.
                return param != null ? param.Valor : string.Empty;
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogType.Error, "ReadLayout: Error al obtener el layout.", e);
                return string.Empty;
            }
        }

        public static long GuardarCFNE(Comprobante cfne)
        {
            BelreVex.Cfe.Common.Entities.CfneRecibido adoc;
            try
            {
                // An Id of 0 marks a document that has not been stored yet.
                if (cfne.Id == 0)
                {
                    adoc = new BelreVex.Cfe.Common.Entities.CfneRecibido();
                    CargarDatosDocumento(adoc, cfne);
                    // The state is set only on insert; the update branch keeps whatever state is
                    // stored.
                    adoc.Estado = EstadoCfneRecibido.IngresoManual;
                    adoc.Insert();
                }
                else
                {
                    // If Get returns null, CargarDatosDocumento throws, and the catch logs and
                    // rethrows it.
                    adoc = BelreVex.Cfe.Common.Entities.CfneRecibido.Get(cfne.Id, false);
                    CargarDatosDocumento(adoc, cfne);
                    adoc.Update();
                }

                // Holds the XML and addenda just saved, wrapped as RespuestaDeUcfe, for code that
                // reads "LastCFESent" in the same session.
                HttpContext.Current.Session["LastCFESent"] = new RespuestaDeUcfe
                {
                    XmlCfeFirmado = adoc.Xml,
                    Adenda = adoc.Adenda
                };

                return adoc.Id;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogType.Error, "GuardarCFNE: Error al guardar CFN-E.", ex);
                // Unlike the other methods, the error reaches the caller after being logged.
                throw ex;
            }
        }

        private static void CargarDatosDocumento(BelreVex.Cfe.Common.Entities.CfneRecibido adoc, Comprobante cfne)
        {
            // Only the date part is kept; any time of day is dropped.
            adoc.FechaComprobante = new DateTime(cfne.CfeBaseLocal.FechaComprobante.Year, cfne.CfeBaseLocal.FechaComprobante.Month, cfne.CfeBaseLocal.FechaComprobante.Day);
            adoc.IdEmpresa = cfne.CfeBaseLocal.idEmpresa;
            // Nullable amounts are stored as 0 when absent.
            adoc.MontoNetoIvaTasaBasica = cfne.CfeBaseLocal.MontoNetoIvaTasaBasica ?? 0;
            adoc.MontoNetoIvaTasaMinima = cfne.CfeBaseLocal.MontoNetoIvaTasaMinima ?? 0;
            adoc.MontoNoFacturable = cfne.CfeBaseLocal.MontoNoFacturable ?? 0;
            adoc.MontoTotal = cfne.CfeBaseLocal.MontoTotal;
            adoc.MontoTotalAPagar = cfne.CfeBaseLocal.TotalMontoPagar;
            // For EResguardo, FormaPago is not touched: a new record keeps the default and an
            // updated record keeps its previous value.
            if (cfne.tipoCfe != (int)CfeTypes.EResguardo)
                adoc.FormaPago = (FormaPago)cfne.CfeBaseLocal.formaPago;
            adoc.NumeroCfne = cfne.NumeroCfne;
            adoc.Serie = cfne.Serie;
            // The input's receptor document, type and name are stored as the issuer fields of the
            // received record.
            adoc.DocEmisor = cfne.DocumentoReceptor;
            adoc.TipoDocEmisor = cfne.CfeBaseLocal.TipoDocRecep;
            adoc.RazonSocial = cfne.CfeBaseLocal.RznSocRecep;
            adoc.TipoCfe = (CfeTypes)cfne.tipoCfe;
            // Stores the enum name, which the next line compares with MONEDA_DEFECTO.
            adoc.TipoMoneda = ((TipMonType)cfne.CfeBaseLocal.moneda).ToString();
            // The rate is copied only for a non-default currency with a non-null, nonzero rate.
            // Otherwise TipoCambio keeps its current value.
            if (adoc.TipoMoneda != GestionCFE.Utils.Constantes.MONEDA_DEFECTO && cfne.CfeBaseLocal.TipoCambio != null && cfne.CfeBaseLocal.TipoCambio != 0)
                adoc.TipoCambio = cfne.CfeBaseLocal.TipoCambio.Value;
            adoc.TotalIvaTasaBasica = cfne.CfeBaseLocal.TotalIvaTasaBasica ?? 0;
            adoc.TotalIvaTasaMinima = cfne.CfeBaseLocal.TotalIvaTasaMinima ?? 0;
            adoc.MontoNoGravado = cfne.CfeBaseLocal.MontoNoGravado ?? 0;
            adoc.TotalMontoRetenido = cfne.CfeBaseLocal.TotalMontoRetenido ?? 0;
            adoc.Adenda = cfne.CfeBaseLocal.AdendaCompuesta;
            // The XML is built from the whole Comprobante, so it can hold data beyond the header
            // fields copied above.
            var doc = CfeFactory.CrearCfe(cfne, true);
            adoc.Xml = doc.ToXml();
            // The due date is optional; when it is null, the stored value is left unchanged.
            if (cfne.CfeBaseLocal.fechaVencimiento != null)
                adoc.FechaVencimiento = new DateTime(cfne.CfeBaseLocal.fechaVencimiento.Value.Year, cfne.CfeBaseLocal.fechaVencimiento.Value.Month, cfne.CfeBaseLocal.fechaVencimiento.Value.Day);
        }

        public static CfneVM CargarCFNE(int idCfne)
        {
            try
            {
                BelreVex.Cfe.Common.Entities.CfneRecibido cfneRecibido = BelreVex.Cfe.Common.Entities.CfneRecibido.Get(idCfne, false);
                if (cfneRecibido != null)
                {
                    // The lists are set to empty rather than null, so callers can iterate them
                    // safely.
                    CfneVM cfne = new CfneVM();
                    if (cfne.LineasDetalle == null)
                        cfne.LineasDetalle = new List<Lineasdetalle>();
                    if (cfne.descuentosRecargos == null)
                        cfne.descuentosRecargos = new List<object>();
                    return cfne;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // A failed load and a record that is not found both reach the caller as null.
                Logger.Instance.Log(LogType.Error, "CargarCFNE: Error al obtener CFN-E.", ex);
                return null;
            }
        }

    }
}
