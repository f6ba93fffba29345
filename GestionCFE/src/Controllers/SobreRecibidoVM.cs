/*
 * Wraps a received envelope entity in a flat object with public settable properties, filled by one
 * constructor that copies the entity's values field by field. The Bitacora list is the one
 * property the constructor leaves unset, so callers must assign it themselves. Three string
 * constants give two-letter delivery mode codes.
 */
using System;
using System.Collections.Generic;
using System.Web;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Controllers
{
    public class SobreRecibidoVM
    {
        /// <summary>
        /// Two-letter codes for the email, file transfer and web service delivery modes; nothing in
        /// this class reads them.
        /// </summary>
        public const string ModoDeEnvioEMail = "EM";
        public const string ModoDeEnvioFileTransfer = "FT";
        public const string ModoDeEnvioWebService = "WS";
        /// <summary>
        /// Copies each value from c as-is, with no conversion, so passing null throws a
        /// NullReferenceException on the first read.
        /// </summary>
        public SobreRecibidoVM(SobreRecibido c)
        {
            this.CantidadCfeProcesados = c.CantidadCfeProcesados;
            this.CantidadComprobantes = c.CantidadComprobantes;
            this.Estado = c.Estado;
            this.FechaHoraAlta = c.FechaHoraAlta;
            this.FechaHoraRespuestaCons = c.FechaHoraRespuestaCons;
            this.FechaHoraRespuestaSobre = c.FechaHoraRespuestaSobre;
            this.FechaHoraSobre = c.FechaHoraSobre;
            this.FileName = c.FileName;
            this.Id = c.Id;
            this.IdEmisor = c.IdEmisor;
            this.IdEmpresa = c.IdEmpresa;
            this.ModoDeRecepcion = c.ModoDeRecepcion;
            this.MotivosRechazo = c.MotivosRechazo;
            this.NombreArchivoEnvio = c.NombreArchivoEnvio;
            this.NombreArchivoPrimeraRespuesta = c.NombreArchivoPrimeraRespuesta;
            this.NombreArchivoSegundaRespuesta = c.NombreArchivoSegundaRespuesta;
            this.NombreFantasiaRucEmisor = c.NombreFantasiaRucEmisor;
            this.RucEmisor = c.RucEmisor;
            this.RutReceptor = c.RutReceptor;
            this.TieneArchivoEnvio = c.TieneArchivoEnvio;
            this.TieneArchivoPrimeraRespuesta = c.TieneArchivoPrimeraRespuesta;
            this.TieneArchivoSegundaRespuesta = c.TieneArchivoSegundaRespuesta;
            this.Token = c.Token;
            this.Xml = c.Xml;
            this.XmlRespuestaSobre = c.XmlRespuestaSobre;
            this.XmlSegundaRespuesta = c.XmlSegundaRespuesta;
        }

        public int CantidadCfeProcesados { get; set; }
        public int CantidadComprobantes { get; set; }
        public EstadoSobreRecibido Estado { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        /// <summary>
        /// Nullable, so a missing consultation response time stays null here rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? FechaHoraRespuestaCons { get; set; }
        public DateTime? FechaHoraRespuestaSobre { get; set; }
        public DateTime FechaHoraSobre { get; set; }
        public string FileName { get; set; }
        public long Id { get; set; }
        public long IdEmisor { get; set; }
        public int IdEmpresa { get; set; }
        public string ModoDeRecepcion { get; set; }
        /// <summary>
        /// Assigned by reference in the constructor, so adding or removing rejection reasons here
        /// also changes the entity's list.
        /// </summary>
        public List<MotivoRechazoSobreRecibido> MotivosRechazo { get; set; }
        public string NombreArchivoEnvio { get; set; }
        public string NombreArchivoPrimeraRespuesta { get; set; }
        public string NombreArchivoSegundaRespuesta { get; set; }
        public string NombreFantasiaRucEmisor { get; set; }
        public string RucEmisor { get; set; }
        public string RutReceptor { get; set; }
        public bool TieneArchivoEnvio { get; set; }
        public bool TieneArchivoPrimeraRespuesta { get; set; }
        public bool TieneArchivoSegundaRespuesta { get; set; }
        /// <summary>
        /// The array is shared with the source entity, not cloned, so writing into its bytes alters
        /// the entity's token too.
        /// </summary>
        public byte[] Token { get; set; }
        public string Xml { get; set; }
        public string XmlRespuestaSobre { get; set; }
        public string XmlSegundaRespuesta { get; set; }
        /// <summary>
        /// Not filled by the constructor; it stays null until a caller assigns the log entries.
        /// </summary>
        public List<BitacoraSobreRecibido> Bitacora { get; set; }
    }
}
