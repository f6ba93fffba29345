/*
 * Spanish text fragments for the change report of emission settings, plus the emission
 * controller's helpers: loading the comprobante the form starts from, turning stored codes into
 * display text, and telling whether a list of mandatory legend ids changed. Only CFC_Config_Empty
 * among the fragments is used by the helpers shown here.
 */
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using GestionCFE.GestionLib.Entities;
using Cylarix.GestionLib.Business;

namespace GestionCFE.Controllers
{
    /// <summary>Texts of the emission settings' audit line (ShowConfigsDiff): what changed, from what to what.</summary>
    internal static class Resource
    {
        /// <summary>
        /// Display text meaning there is no unit.
        /// </summary>
        public const string CFC_Cod_1 = "Sin unidad";
        /// <summary>
        /// This and CFC_Config_Negative are the yes and no texts of a switched setting.
        /// </summary>
        public const string CFC_Config_Affirmative = "Sí";
        /// <summary>
        /// Fragments starting "Cambió ... de " end in a space so the old value can follow directly,
        /// with CFC_Config_ChangeFromTo between old and new values and CFC_Config_ChangeEndLine
        /// closing the line.
        /// </summary>
        public const string CFC_Config_ChangeAdenda = "Cambió la adenda de ";
        /// <summary>
        /// Fragments that begin with a space are appended after a preceding word and end with a
        /// newline, so each reported change takes its own line.
        /// </summary>
        public const string CFC_Config_ChangeCamposAdicionales = " campos adicionales.\n";
        public const string CFC_Config_ChangeConsultarBcu = " consultar el tipo de cambio al BCU.\n";
        public const string CFC_Config_ChangeEndLine = ".\n";
        public const string CFC_Config_ChangeExportacionServicios = " exportación de servicios.\n";
        public const string CFC_Config_ChangeFormaPago = "Cambió la forma de pago de ";
        public const string CFC_Config_ChangeFromTo = " a ";
        public const string CFC_Config_ChangeIndFact = "Cambió el indicador de facturación de ";
        public const string CFC_Config_ChangeIvaTiempo = " IVA al día.\n";
        /// <summary>
        /// Complete lines for legends added to a group; the same five groups (adenda, CFE, client,
        /// product, issuer) also have changed and removed lines.
        /// </summary>
        public const string CFC_Config_ChangeLeyendaDeLaAdenda = "Se agregaron leyendas obligatorias de la adenda.\n";
        public const string CFC_Config_ChangeLeyendaDelCFE = "Se agregaron leyendas obligatorias del CFE.\n";
        public const string CFC_Config_ChangeLeyendaDelCliente = "Se agregaron leyendas obligatorias del cliente.\n";
        public const string CFC_Config_ChangeLeyendaDelProducto = "Se agregaron leyendas obligatorias del producto.\n";
        public const string CFC_Config_ChangeLeyendasDelEmisor = "Se agregaron leyendas obligatorias del emisor.\n";
        public const string CFC_Config_ChangeMntBruto = " montos brutos.\n";
        public const string CFC_Config_ChangeMoneda = "Cambió la moneda de ";
        public const string CFC_Config_ChangeNombreSucursalEnXml = " nombre de la sucursal en el XML.\n";
        public const string CFC_Config_ChangeReasignFechaLuegoEmitir = " reasignar la fecha luego de emitir.\n";
        public const string CFC_Config_ChangeRedondeo = " redondeo.\n";
        public const string CFC_Config_ChangeSucursal = "Cambió la sucursal de ";
        public const string CFC_Config_ChangeTerminal = "Cambió la terminal de ";
        public const string CFC_Config_ChangeTipoCfe = "Cambió el tipo de CFE de ";
        public const string CFC_Config_ChangeTipoCfeLuegoEmitir = "Cambió el tipo de CFE luego de emitir de ";
        public const string CFC_Config_ChangeUnidadMedida = "Cambió la unidad de medida de ";
        public const string CFC_Config_ChangeValue = "";
        public const string CFC_Config_ChangesLeyendasObliEnAdenda = "Cambiaron las leyendas obligatorias de la adenda.\n";
        public const string CFC_Config_ChangesLeyendasObliEnCFE = "Cambiaron las leyendas obligatorias del CFE.\n";
        public const string CFC_Config_ChangesLeyendasObliEnCliente = "Cambiaron las leyendas obligatorias del cliente.\n";
        public const string CFC_Config_ChangesLeyendasObliEnEmisor = "Cambiaron las leyendas obligatorias del emisor.\n";
        public const string CFC_Config_ChangesLeyendasObliEnProducto = "Cambiaron las leyendas obligatorias del producto.\n";
        /// <summary>
        /// Shown when a value is absent; GetTipoLuegoEmitirStr returns it for type 0.
        /// </summary>
        public const string CFC_Config_Empty = "(vacío)";
        public const string CFC_Config_Negative = "No";
        public const string CFC_Config_RemoveLeyendaDeLaAdenda = "Se quitaron las leyendas obligatorias de la adenda.\n";
        public const string CFC_Config_RemoveLeyendaDelCFE = "Se quitaron las leyendas obligatorias del CFE.\n";
        public const string CFC_Config_RemoveLeyendaDelCliente = "Se quitaron las leyendas obligatorias del cliente.\n";
        public const string CFC_Config_RemoveLeyendaDelProducto = "Se quitaron las leyendas obligatorias del producto.\n";
        public const string CFC_Config_RemoveLeyendasDelEmisor = "Se quitaron las leyendas obligatorias del emisor.\n";
    }

    // The helpers the emission screen's controller calls.
    public partial class CFCController
    {
        /// <summary>The comprobante the emission form starts from: a blank one (0), or the stored draft with that id.</summary>
        public Comprobante GetCFC(long id)
        {
            // Id 0 yields a new, empty Comprobante; any other id loads the stored record through
            // CfeAlmacenado.Get and hands it to CFEManager.CargarCFE.
            return id == 0 ? new Comprobante() : CFEManager.CargarCFE(id, CfeAlmacenado.Get(id, true));
        }

        private static string GetFormaPagoStr(int formaPago)
        {
            // Casting to the enum and calling ToString gives the member's name, or just the digits
            // when no member has that value.
            return ((FormaPago)formaPago).ToString();
        }

        private static string GetMonedaStr(int moneda)
        {
            // No lookup: the code's digits are the display text, so 2 becomes "2".
            return moneda.ToString();
        }

        /// <summary>The document type the form switches to after issuing; 0 keeps the same one.</summary>
        private static string GetTipoLuegoEmitirStr(int tipoCfe)
        {
            // 0 maps to "(vacío)"; any other value is cast to CfeTypes and described by XmlUtils.
            return tipoCfe == 0 ? Resource.CFC_Config_Empty : XmlUtils.DescripcionTipoCfe((CfeTypes)tipoCfe);
        }

        /// <summary>Whether a group of mandatory legends changed: the ids differ as sets (a null list is empty).</summary>
        private static bool CompareLeyendasObligatoriasChange(List<int> anteriores, List<int> nuevas)
        {
            // Null lists count as empty, and order and duplicates are ignored: [1, 2, 2] against
            // [2, 1] is no change, and null against an empty list is no change either.
            var a = new HashSet<int>(anteriores ?? new List<int>());
            return !a.SetEquals(nuevas ?? new List<int>());
        }
    }
}
