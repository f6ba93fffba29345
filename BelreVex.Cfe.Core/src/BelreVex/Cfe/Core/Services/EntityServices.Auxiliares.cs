using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Dal;
using Trx.Logging;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Private helpers that the other EntityServices pieces call and none of them holds.
    /// </summary>
    public partial class EntityServices
    {
        /// <summary>
        /// Reads a stored CFE XML with the given serializer.
        /// </summary>
        private static CFE Deserializar(string xml, XmlSerializer serializer)
        {
            using (var reader = new StringReader(xml))
                return (CFE)serializer.Deserialize(reader);
        }

        /// <summary>
        /// The documents that comprobante references, read from its stored references: issued
        /// ones for an issued CFE, received ones otherwise. esCfe says whether the references are
        /// stored under the CFE (true) or, for a received non-electronic document, under the CFNE
        /// type; the other two flags are passed on as getXml and getAdenda. References whose
        /// document is not found are left out.
        /// </summary>
        private List<CfeBase> GetCfeReferenciados(ITransactionDescriptor td, CfeBase comprobante, bool esCfe, bool getXml, bool getAdenda)
        {
            bool emitido = comprobante is CfeEmitido;
            var tipo = emitido ? TipoReferencia.CfeEmitido : esCfe ? TipoReferencia.CfeRecibido : TipoReferencia.CfneRecibido;
            var referencias = dalServices.GetReferencias(td, comprobante.Id, tipo) ?? new List<ReferenciaCfe>();
            return referencias
                .Select(r => emitido ? (CfeBase)dalServices.GetCfeEmitido(td, r.IdComprobante, getAdenda, getXml) : dalServices.GetCfeRecibido(td, r.IdComprobante, getAdenda, getXml))
                .Where(c => c != null).ToList();
        }

        /// <summary>
        /// Audit text of a branch edit, in the form of the register's: "Name: old -> new | " per
        /// changed field, empty when nothing changed.
        /// </summary>
        private string DescribeChanges(Sucursal antes, Sucursal despues)
        {
            string cambios = "";
            if (antes.Name != despues.Name) cambios += "Nombre: " + antes.Name + " -> " + despues.Name + " | ";
            if (antes.CodigoComercio != despues.CodigoComercio) cambios += "CodigoComercio: " + antes.CodigoComercio + " -> " + despues.CodigoComercio + " | ";
            if (antes.CodigoCasaDgi != despues.CodigoCasaDgi) cambios += "CodigoCasaDgi: " + antes.CodigoCasaDgi + " -> " + despues.CodigoCasaDgi + " | ";
            if (antes.Direccion != despues.Direccion) cambios += "Direccion: " + antes.Direccion + " -> " + despues.Direccion + " | ";
            if (antes.Ciudad != despues.Ciudad) cambios += "Ciudad: " + antes.Ciudad + " -> " + despues.Ciudad + " | ";
            if (antes.Departamento != despues.Departamento) cambios += "Departamento: " + antes.Departamento + " -> " + despues.Departamento + " | ";
            if (antes.Telefono1 != despues.Telefono1) cambios += "Telefono1: " + antes.Telefono1 + " -> " + despues.Telefono1 + " | ";
            if (antes.Telefono2 != despues.Telefono2) cambios += "Telefono2: " + antes.Telefono2 + " -> " + despues.Telefono2 + " | ";
            if (antes.Email != despues.Email) cambios += "Email: " + antes.Email + " -> " + despues.Email + " | ";
            if (antes.Deshabilitada != despues.Deshabilitada) cambios += "Deshabilitada: " + (despues.Deshabilitada == true ? "Si" : "No") + " | ";
            if (antes.UriCertificado != despues.UriCertificado) cambios += "UriCertificado: " + antes.UriCertificado + " -> " + despues.UriCertificado + " | ";
            if (antes.UriCertificadoAlternativo != despues.UriCertificadoAlternativo) cambios += "UriCertificadoAlternativo: " + antes.UriCertificadoAlternativo + " -> " + despues.UriCertificadoAlternativo + " | ";
            if (antes.PostprocesadoresCfe != despues.PostprocesadoresCfe) cambios += "PostprocesadoresCfe: " + antes.PostprocesadoresCfe + " -> " + despues.PostprocesadoresCfe + " | ";
            return cambios;
        }

        /// <summary>
        /// Audit text of a validator's settings: the new values, then the previous ones.
        /// </summary>
        private static string DescribirValidador(bool habilitado, bool rechazar, decimal maximaDesviacion, bool maximaDesviacionEsImporte, decimal? importeSignificativo,
            bool habilitadoAnt, bool rechazarAnt, decimal maximaDesviacionAnt, bool maximaDesviacionEsImporteAnt, decimal? importeSignificativoAnt)
        {
            Func<bool, bool, decimal, bool, decimal?, string> texto = (h, r, m, esImporte, imp) =>
                "habilitado: " + (h ? "Sí" : "No") + ", rechazar: " + (r ? "Sí" : "No") + ", máxima desviación: " + m + (esImporte ? " (importe)" : " (%)") + ", importe significativo: " + (imp?.ToString() ?? "--");
            return "de \"" + texto(habilitadoAnt, rechazarAnt, maximaDesviacionAnt, maximaDesviacionEsImporteAnt, importeSignificativoAnt) + "\" a \"" + texto(habilitado, rechazar, maximaDesviacion, maximaDesviacionEsImporte, importeSignificativo) + "\"; ";
        }

        private static string SistemaLiteralEAString(EsLiteralE valor)
        {
            return valor == EsLiteralE.Si ? "Sí" : valor == EsLiteralE.AmbosRegimenes ? "Ambos regímenes" : "No";
        }

        private static string FrecuenciaEnvioResumenEmpresaAString(FrecuenciaCorreoResumen valor)
        {
            switch (valor)
            {
                case FrecuenciaCorreoResumen.TodosLosDias: return "Todos los días";
                case FrecuenciaCorreoResumen.Semanal: return "Semanal";
                case FrecuenciaCorreoResumen.Mensual: return "Mensual";
                default: return "Ante alertas";
            }
        }

        /// <summary>
        /// Audit text of a customer edit: "Campo: anterior -> nuevo | " per changed field.
        /// </summary>
        private static string BitacoraDiff(Cliente antes, Cliente despues)
        {
            if (antes == null) return "";
            string cambios = "";
            foreach (var p in typeof(Cliente).GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && (p.PropertyType.IsValueType || p.PropertyType == typeof(string))))
            {
                object a = p.GetValue(antes), d = p.GetValue(despues);
                if (!Equals(a, d)) cambios += p.Name + ": " + a + " -> " + d + " | ";
            }
            return cambios;
        }

        /// <summary>
        /// Customer counterpart of ApplyCreditToProveedorAccount (EntityServices.SaldosInicialesCuenta.cs): spends
        /// montoRestar against the debe side of the customer's movements dated exactly
        /// dateComputed, and records what is left as a new, already settled debe movement.
        /// </summary>
        private void GenerarCobroUnicoRelacionado(ITransactionDescriptor td, CfeBase cfeBase, Cliente cli, DateTime dateComputed, decimal montoRestar)
        {
            var movimientos = dalServices.GetMovimientosCliente(td, cli.Id, cfeBase.TipoMoneda, dateComputed, dateComputed);
            if (movimientos != null)
            {
                foreach (var movimiento in movimientos)
                {
                    var saldado = dalServices.GetSaldo(td, movimiento.Id, TipoReferencia.MovimientoCuentaCliente)?.Item2 ?? 0;
                    var pendiente = movimiento.MontoDebe.GetValueOrDefault() - saldado;
                    var aplicar = montoRestar > pendiente ? pendiente : montoRestar;
                    if (aplicar != 0)
                    {
                        dalServices.UpdateSaldo(td, movimiento.Id, aplicar + saldado == movimiento.MontoDebe, aplicar + saldado, TipoReferencia.MovimientoCuentaCliente);
                        montoRestar -= aplicar;
                    }
                }
            }
            if (montoRestar > 0)
            {
                var tipoComprobante = cfeBase.GetType() == typeof(CfeEmitido) ? StringTable.GetString(276969) : cfeBase.GetType() == typeof(CfeRecibido) ? StringTable.GetString(276910) : StringTable.GetString(276821);
                InsertMovimientoCuentaCliente(new MovimientoCuentaCliente
                {
                    Anulado = false,
                    Descripcion = StringTable.GetString(277010) + tipoComprobante + (cfeBase.Serie != null ? cfeBase.Serie + StringTable.GetString(6691) : "") + (cfeBase.Numero == 0 ? cfeBase.NumeroCfne : cfeBase.Numero.ToString()),
                    Fecha = dateComputed,
                    IdCliente = cli.Id,
                    IdEmpresa = cli.IdEmpresa,
                    Moneda = cfeBase.TipoMoneda,
                    MontoHaber = 0,
                    MontoSaldado = montoRestar,
                    MontoDebe = montoRestar
                }, td);
            }
        }

        /// <summary>
        /// Movement counterpart of the CfeEmitido branch of its caller (EntityServices.SaldoAFavor.cs): pays
        /// the customer movement from the credit balance and returns its part of the audit text.
        /// </summary>
        private string PagarMovimientoConSaldoACuentaCliente(int idMovimiento, Cliente cliente, string moneda, decimal monto, string comentario, ITransactionDescriptor td)
        {
            PagarComprobanteConSaldoACuentaCliente(idMovimiento, TipoReferencia.MovimientoCuentaCliente, monto, comentario, td);
            var movimiento = dalServices.GetMovimientoCuentaCliente(td, idMovimiento);
            return String.Concat(Strings.And, movimiento.Descripcion, movimiento.Fecha.HasValue ? String.Format(Strings.YiSe, movimiento.Fecha.Value) : "");
        }

        /// <summary>
        /// Records which supplier movements funded a use of the credit balance: montoUsado is
        /// taken from the funding rows in order (each row's Monto is lowered by what it gives) and
        /// each part is linked to the document that used it.
        /// </summary>
        private void InsertarRelacionMontoUsadosSaldoAFavor(ITransactionDescriptor td, decimal montoUsado, List<MovimientoPorComprobanteProv> movimientosConSaldo, long idComprobante, TipoReferencia tipo)
        {
            foreach (var origen in movimientosConSaldo)
            {
                var aplicar = Math.Min(origen.Monto, montoUsado);
                if (aplicar <= 0) continue;
                dalServices.InsertMovimientoPorComprobanteProv(td, new MovimientoPorComprobanteProv
                {
                    IdReferencia = origen.IdReferencia,
                    TipoReferencia = origen.TipoReferencia,
                    IdComprobante = idComprobante,
                    TipoReferenciado = tipo,
                    Monto = aplicar,
                    CreadoAlUtilizarSaldoAFavor = true,
                    Fecha = DateTime.Now
                });
                origen.Monto -= aplicar;
                montoUsado -= aplicar;
            }
        }

        /// <summary>
        /// The in-transaction forms of InsertReciboProveedor, InsertResguardoEmitido and
        /// InsertResguardoRecibido: the data layer records the document with its references.
        /// </summary>
        private void RegistrarReciboProveedor(ITransactionDescriptor td, ReciboProveedor recibo, string usuario, string comentario)
        {
            dalServices.InsertReciboProveedor(td, recibo);
        }

        private int DigitacionReciboProveedor(ITransactionDescriptor td, ReciboProveedor recibo, string usuario, string comentario)
        {
            dalServices.InsertReciboProveedor(td, recibo);
            return recibo.Id;
        }

        private void ConfirmarResguardoEmitido(ITransactionDescriptor td, ResguardoEmitido resguardo)
        {
            dalServices.InsertResguardoEmitido(td, resguardo);
        }

        private void AltaSaldoInicialResguardo(ITransactionDescriptor td, ResguardoRecibido resguardo)
        {
            dalServices.InsertResguardoRecibido(td, resguardo);
        }

        /// <summary>
        /// Adds monto to the amount paid of a received document (its saldo row, created when
        /// missing); the document is fully paid when that reaches MontoTotalAPagar.
        /// </summary>
        private void UpdateMontoCobradoCfeProv(ITransactionDescriptor td, CfeBase comprobante, decimal monto, TipoReferencia tipo)
        {
            var saldo = dalServices.GetSaldoProv(td, comprobante.Id, tipo);
            decimal cobrado = (saldo?.Item2 ?? 0) + monto;
            bool totalmenteSaldado = cobrado == comprobante.MontoTotalAPagar;
            if (saldo == null)
                dalServices.InsertSaldoProv(td, comprobante.Id, totalmenteSaldado, cobrado, tipo);
            else
                dalServices.UpdateSaldoProv(td, comprobante.Id, totalmenteSaldado, cobrado, tipo);
        }

        /// <summary>
        /// Background job of ExportarCfeEmitidoExcelConDetalle (EntityServices.AnulacionYExportacionCfeEmitido.cs): its thread
        /// runs GenerarExportacionExcelCfeEmitido on what the caller gathered.
        /// </summary>
        private sealed class EmitidoExcelExport
        {
            public EntityServices Owner;
            public CfeEmitidoFilter Filter;
            public CfeEmitidosColumnasReporte Columnas;
            public int Option;
            public string Destino;
            public ITransactionDescriptor Transaction;
            public List<CfeEmitido> Emitidos;
            public ExportacionCfe Exportacion;

            public void RunEmitidoExcelExport()
            {
                Owner.GenerarExportacionExcelCfeEmitido(Transaction, Emitidos, Exportacion, Filter, Columnas, Option, Destino);
            }
        }

        /// <summary>
        /// Inserts an issued CFE inside the caller's transaction unless it is already stored:
        /// returns its new id, or -1 when it existed. Enveloping stays with the caller, which
        /// holds the enveloping parameters.
        /// </summary>
        internal long InsertCfeEmitidoIfNotExistsWithTd(ITransactionDescriptor td, CfeEmitido cfe, EnvelopingParameters dgiParameters, bool reportarADgi)
        {
            long id = dalServices.InsertCfeEmitidoIfNotExists(td, cfe);
            if (id != -1)
                cfe.Id = id;
            return id;
        }

        /// <summary>
        /// Stores cfe as a new version of the issued CFE already stored under the same company,
        /// type, series and number, and returns it with its new id.
        /// </summary>
        internal CfeEmitido VersionarCFE(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, string serie, int numero, CfeEmitido cfe, EnvelopingParameters dgiParameters, bool reportarADgi)
        {
            var original = dalServices.GetCfeEmitidoByEmpresaTipoSerieYNumero(td, idEmpresa, tipoCfe, serie, numero, false, false);
            if (original == null)
                throw new ApplicationException($"No existe el CFE {tipoCfe} {serie}-{numero} a versionar.");
            cfe.Id = original.Id;
            cfe.Id = dalServices.InsertCfeEmitidoIfNotExists(td, cfe, true, true);
            return cfe;
        }

        internal void InsertarTransaccionTarjeta(ITransactionDescriptor td, TransaccionTarjeta transaccion, Sucursal sucursal)
        {
            transaccion.Id = dalServices.InsertTransaccionTarjeta(td, transaccion);
        }

        /// <summary>
        /// First and second replies to an envelope, as the local connector hands them over (file
        /// name and XML).
        /// </summary>
        internal ResultadoProcesamientoRtaSobre ProcesarRtaSobre(string nombreArchivo, string xml)
        {
            using (var reader = new StringReader(xml))
                return InsertarRespuestaDeSobreRecibido(reader, nombreArchivo, null, DateTime.Now.Ticks, "Local", Logger, null);
        }

        internal ResultadoProcesamientoSdaRtaSobre ProcesarSdaRtaSobre(string nombreArchivo, string xml)
        {
            using (var reader = new StringReader(xml))
                return RecibirSdaRtaSobre(reader, nombreArchivo, null, DateTime.Now.Ticks, "Local", Logger, null);
        }

        /// <summary>
        /// Downloads the text at url with a GET, waiting at most timeoutMs.
        /// </summary>
        private static string ConsultarUrlPorGet(string url, int timeoutMs)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Timeout = timeoutMs;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }

    /// <summary>Names of system parameters read by EntityServices.</summary>
    internal static class ParametrosNvEnum
    {
        internal const string PoliticaSeguridadMinima = "PoliticaSeguridadMinima";
    }

    internal static class ConstantesSistema
    {
        /// <summary>System parameter holding the PFE platform's URL (the one 013 seeds).</summary>
        internal const string K_URL_PFE = "UrlWebServicePfe";
    }

    internal static class UbiTools
    {
        /// <summary>How company parameters store true (they are read as "1").</summary>
        internal const string ValueOfBoolTrue = "1";
    }

    internal static class TipoDocumentoUgd
    {
        /// <summary>DGI document type of a RUT.</summary>
        internal const int RUC = 2;
    }

    internal static class TablaCuentasIdProveedores
    {
        /// <summary>Suffix of the supplier-debt lock key, so it differs from the customer one.</summary>
        internal const string TABLE_NAME = "CuentasIdProveedores";
    }
}
