/*
 * Bundles everything for one print-representation request into a single mutable object. Document
 * data and print options go in, and the generated bytes, images or exception come back out. A
 * reset event lets one thread wait on another.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.GeneracionRepresentacionImpresa;

namespace RenlaNor.Server
{
    public class ParametrosThreadPool
    {
        public string Adenda { get; set; }
        public string CodigoSeguridad { get; set; }
        public bool EsImpresionDeTest { get; set; }
        public FormatoRepresentacionImpresa FormatoPreferido { get; set; }
        public bool RechazadoPorDgi { get; set; }
        public string ResolucionDgi { get; set; }
        public string SitioPublicacion { get; set; }
        public string UrlPublicacionCfeDgi { get; set; }
        public string Xml { get; set; }
        public string RepImpresasDirectory { get; set; }
        public string[] Parametros { get; set; }
        /// <summary>
        /// Being nullable, this can tell "not set" (null) apart from an explicit zero.
        /// </summary>
        public int? FormateoDecimales { get; set; }
        public string CodigoComercio { get; set; }
        public bool LogoCentrado { get; set; }
        public string Formato { get; set; }
        /// <summary>
        /// Like the other int properties, this defaults to 0 when never assigned.
        /// </summary>
        public int DpiY { get; set; }
        public int DpiX { get; set; }
        /// <summary>
        /// Stays null until assigned, as do Retorno and Excepcion; nothing here allocates the list.
        /// </summary>
        public List<byte[]> RetornoImagen { get; set; }
        public int Copias { get; set; }
        public string Impresora { get; set; }
        public IGeneradorRepresentacionImpresa ProxyGeneradorRepresentacionImpresa { get; set; }
        public Exception Excepcion { get; set; }
        public byte[] Retorno { get; set; }
        /// <summary>
        /// Each instance gets its own event, created unsignaled, so WaitOne blocks until some code
        /// calls Set on it.
        /// </summary>
        public ManualResetEvent ManualResetEvent = new ManualResetEvent(false);
        public EstadoRequerimiento EstadoRequerimientoPool { get; set; }
    }
}
