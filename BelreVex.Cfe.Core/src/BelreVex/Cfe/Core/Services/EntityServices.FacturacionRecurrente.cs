/*
 * Builds change descriptions for recurring billing templates and reads those templates through the
 * data layer. DescribeTemplateChanges compares an original and an updated template field by field
 * and returns a comma-separated summary. Each read method opens a transaction descriptor from
 * dalServices for the length of one call. The single-template read also fills every detail line
 * that references a product with that product's current catalog data, using the same descriptor.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Dgi;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.FacturacionRecurrente;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
	public partial class EntityServices
    {
        /// <summary>
        /// Returns "" when no compared field differs. Otherwise each difference adds "Label: old
        /// --&gt; new, ", so the text ends with a trailing ", ". Example: Nombre changing from "A"
        /// to "B", with nothing else changed, gives "Nombre: A --&gt; B, ".
        /// </summary>
        private string DescribeTemplateChanges(FacturacionRecurrentePlantilla orig, FacturacionRecurrentePlantilla actual)
        {
            string res = "";

            if (orig.Nombre != actual.Nombre)
                res += "Nombre: " + (orig.Nombre ?? "<null>") + " --> " + (actual.Nombre ?? "<null>") + ", ";
            // Shows the terminal codes of both cash registers instead of the raw ids, so each side
            // is looked up through Caja.Get.
            if (orig.IdCaja != actual.IdCaja)
                res += "IdCaja: " + Caja.Get(orig.IdCaja).CodigoTerminal + " --> " + Caja.Get(actual.IdCaja).CodigoTerminal + ", ";
            if (orig.TipoCfe != actual.TipoCfe)
                res += "TipoCfe: " + orig.TipoCfe + " --> " + actual.TipoCfe + ", ";
            if (orig.FormaPago != actual.FormaPago)
                res += "FormaPago: " + orig.FormaPago + " --> " + actual.FormaPago + ", ";
            if (orig.Moneda != actual.Moneda)
                res += "Moneda: " + orig.Moneda + " --> " + actual.Moneda + ", ";
            if (orig.InfoAdicionalDoc != actual.InfoAdicionalDoc)
                res += "InfoAdicionalDoc: " + (orig.InfoAdicionalDoc ?? "<null>") + " --> " + (actual.InfoAdicionalDoc ?? "<null>") + ", ";
            if (orig.CompraId != actual.CompraId)
                res += "CompraId: " + (orig.CompraId ?? "<null>") + " --> " + (actual.CompraId ?? "<null>") + ", ";
            if (orig.LugarDestEnt != actual.LugarDestEnt)
                res += "LugarDestEnt: " + (orig.LugarDestEnt ?? "<null>") + " --> " + (actual.LugarDestEnt ?? "<null>") + ", ";
            // Boolean flags report only the new value, as Si or No, and not the old one.
            if (orig.SecProf != actual.SecProf)
                res += "SecProf: " + (actual.SecProf ? "Si" : "No") + ", ";
            if (orig.MntBruto != actual.MntBruto)
                res += "MntBruto: " + (actual.MntBruto ? "Si" : "No") + ", ";
            // A null id prints "<null>". Otherwise the name is fetched, so a lookup runs only for
            // a side that has a value.
            if (orig.IdListaPrecios != actual.IdListaPrecios)
                res += "Nombre Lista de precios: " + (orig.IdListaPrecios == null ? "<null>" : ListaPrecios.Get(orig.IdListaPrecios.Value, false).Nombre) + " --> " + (actual.IdListaPrecios == null ? "<null>" : ListaPrecios.Get(actual.IdListaPrecios.Value, false).Nombre) + ", ";
            if (orig.IdAdendaPredefinida != actual.IdAdendaPredefinida)
                res += "Nombre Lista de precios: " + (orig.IdAdendaPredefinida == null ? "<null>" : AdendaPredefinida.Get(orig.IdAdendaPredefinida.Value).Nombre) + " --> " + (actual.IdAdendaPredefinida == null ? "<null>" : AdendaPredefinida.Get(actual.IdAdendaPredefinida.Value).Nombre) + ", ";
            if (orig.Adenda != actual.Adenda)
                res += "Adenda: " + (orig.Adenda ?? "<null>") + " --> " + (actual.Adenda ?? "<null>") + ", ";            
            if (orig.RedondeoAutomatico != actual.RedondeoAutomatico)
                res += "RedondeoAutomatico: " + (actual.RedondeoAutomatico ? "Si" : "No") + ", ";
            if (orig.TieneExportacionServicios != actual.TieneExportacionServicios)
                res += "TieneExportacionServicios: " + (actual.TieneExportacionServicios ? "Si" : "No") + ", ";
            if (orig.FechaComprobante != actual.FechaComprobante)
                res += "Fecha Comprobante: " + orig.FechaComprobante.ToString() + " --> " + actual.FechaComprobante.ToString() + ", ";
            if (orig.PeriodoDesde != actual.PeriodoDesde)
                res += "Periodo desde: " + (orig.PeriodoDesde == null ? "<null>" : orig.PeriodoDesde.Value.ToString()) + " --> " + (actual.PeriodoDesde == null ? "<null>" : actual.PeriodoDesde.Value.ToString()) + ", ";
            if (orig.PeriodoHasta != actual.PeriodoHasta)
                res += "Periodo hasta: " + (orig.PeriodoHasta == null ? "<null>" : orig.PeriodoHasta.Value.ToString()) + " --> " + (actual.PeriodoHasta == null ? "<null>" : actual.PeriodoHasta.Value.ToString()) + ", ";
            if (orig.FechaVencimiento != actual.FechaVencimiento)
                res += "Fecha vencimiento: " + (orig.FechaVencimiento == null ? "<null>" : orig.FechaVencimiento.Value.ToString()) + " --> " + (actual.FechaVencimiento == null ? "<null>" : actual.FechaVencimiento.Value.ToString()) + ", ";
            if (orig.Variables != actual.Variables)
                res += "Variables: " + (orig.Variables ?? "<null>") + " --> " + (actual.Variables ?? "<null>") + ", ";
            // Only line counts are compared, and the sign shows the direction. Example: 5 lines
            // before and 3 after gives "Cantidad de Líneas: -, ". If the original list is null and
            // the new one has lines, null > n is false in C#, so "+" is reported. Equal counts
            // with different content add nothing.
            if (orig.Detalle?.Count != actual.Detalle?.Count)
                res += "Cantidad de Líneas: " + ((orig.Detalle?.Count > actual.Detalle?.Count) ? "-" : "+") + ", ";
            if (orig.DscRcgGlobal?.Count != actual.DscRcgGlobal?.Count)
                res += "Cantidad de D/R Global: " + ((orig.DscRcgGlobal?.Count > actual.DscRcgGlobal?.Count) ? "-" : "+") + ", ";
            return res;
        }

        #region DbFacturaRecurrentePlantilla
        public List<FacturacionRecurrentePlantillaResumida> GetFacturacionRecurrentePlantillaByIdEmpresa(int idEmpresa)
        {
            // The descriptor is disposed when the using block exits, after the list is returned.
            using (var sec = this.dalServices.GetTransactionDescriptor())
            {
                return this.dalServices.GetFacturacionRecurrentePlantillaByIdEmpresa(sec, idEmpresa);
            }
        }
        public FacturacionRecurrentePlantilla GetFacturacionRecurrentePlantilla(int id)
        {
            using (var sec = this.dalServices.GetTransactionDescriptor())
            {
                var res = this.dalServices.GetFacturacionRecurrentePlantilla(sec, id);

                // A missing template returns null directly, and a template without details skips
                // the product lookup.
                if (res?.Detalle != null)
                {
                    foreach (var referencia in res.Detalle)
                    {
                        // Lines with no product id keep their stored values unchanged.
                        if (referencia.IdProducto != null)
                        {
                            // Reuses the same descriptor, so the product reads share the template
                            // read's transaction scope.
                            var producto = this.dalServices.GetProducto(sec, (int)referencia.IdProducto, false, false);
                            // Overwrites the stored line fields with the product's current values,
                            // price included, so the returned line reflects the catalog at read
                            // time.
                            referencia.Nombre = producto.Nombre;
                            referencia.Codigo = producto.Codigo1;
                            referencia.TipoCodigo = producto.TipoCodigo1;
                            referencia.Unidad = producto.UnidadMedida;
                            referencia.IndFact = producto.IndicadorFacturacion;
                            referencia.Precio = producto.PrecioUnitario;
                            // Prefixes the line's own text with the product's additional
                            // description. Example: "Anual" and "Enero" become "Anual - Enero".
                            referencia.Descripcion = producto.DescripcionAdicional + " - " + referencia.Descripcion;
                        }
                    }
                }

                return res;
            }
        }
        #endregion
    }
}
