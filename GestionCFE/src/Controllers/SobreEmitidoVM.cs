/*
 * A view model that copies a SobreEmitido entity's values into settable members for display, and
 * builds a checkbox HTML string from them. All work happens in the constructor. It reads the
 * entity once, then formats the markup from the values it just copied. Any member the constructor
 * does not assign, Bitacora and Encolado, keeps its default until the caller sets it.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;


namespace GestionCFE.Controllers
{
    public class SobreEmitidoVM
    {
        /// <summary>
        /// These two-letter codes name the send modes, but ModoDeEnvio is copied from the entity
        /// unchanged and nothing here compares it with them.
        /// </summary>
        public const string ModoDeEnvioEMail = "EM";
        public const string ModoDeEnvioWebService = "WS";
        public const string ModoDeEnvioFileTransfer = "FT";

        public int CantidadComprobantes { get; set; }
        public int? CantidadDeEnviosConsulta { get; set; }
        public int? CantidadDeEnviosSobre { get; set; }
        public string ErrorPrimerEnvio { get; set; }
        public bool EsEnvioADgi { get; set; }
        public EstadoSobreEmitido Estado { get; set; }
        public DateTime? FechaHoraEnvioCons { get; set; }
        public DateTime? FechaHoraEnvioSobre { get; set; }
        public DateTime? FechaHoraPrimerEnvio { get; set; }
        public DateTime? FechaHoraRespuestaCons { get; set; }
        public DateTime? FechaHoraRespuestaSobre { get; set; }
        public DateTime FechaHoraSobre { get; set; }
        public DateTime? FechaReintentoEnvio { get; set; }
        public long Id { get; set; }
        public int IdEmpresa { get; set; }
        public long? IdReceptor { get; set; }
        public long? IdSobreEmitidoContraparte { get; set; }
        public string ModoDeEnvio { get; set; }
        /// <summary>
        /// The constructor assigns the entity's list reference, so adding or removing motives
        /// through either object changes the same list.
        /// </summary>
        public List<MotivoRechazoSobreEmitido> MotivosRechazo { get; set; }
        public string NombreArchivoEnvio { get; set; }
        public string NombreArchivoPrimeraRespuesta { get; set; }
        public string NombreArchivoSegundaRespuesta { get; set; }
        public string RucEmisor { get; set; }
        public string RutReceptor { get; set; }
        public bool TieneArchivoEnvio { get; set; }
        public bool TieneArchivoPrimeraRespuesta { get; set; }
        public bool TieneArchivoSegundaRespuesta { get; set; }
        /// <summary>
        /// The array reference is shared with the entity, so writing into its bytes also changes
        /// the entity's token.
        /// </summary>
        public byte[] Token { get; set; }
        public string Xml { get; set; }
        public string XmlOErrorRespuestaSobre { get; set; }
        public string XmlOErrorSegundaRespuesta { get; set; }
        /// <summary>
        /// The constructor never sets this, so it stays null unless the caller assigns it.
        /// </summary>
        public List<BitacoraSobreEmitido> Bitacora { get; set; }

        /// <summary>
        /// This is a public field rather than a property, and it is left at false because the
        /// constructor never sets it.
        /// </summary>
        public bool Encolado;
        public string InputCheckBox { get; set; }
        public string DescripcionEstado;

        /// <summary>
        /// Passing a null entity throws a NullReferenceException at the first member read.
        /// </summary>
        public SobreEmitidoVM(SobreEmitido c)
        {
            this.CantidadComprobantes = c.CantidadComprobantes;
            this.CantidadDeEnviosConsulta = c.CantidadDeEnviosConsulta;
            this.CantidadDeEnviosSobre = c.CantidadDeEnviosSobre;
            this.ErrorPrimerEnvio = c.ErrorPrimerEnvio;
            this.EsEnvioADgi = c.EsEnvioADgi;
            this.Estado = c.Estado;
            this.FechaHoraEnvioCons = c.FechaHoraEnvioCons;
            this.FechaHoraEnvioSobre = c.FechaHoraEnvioSobre;
            this.FechaHoraPrimerEnvio = c.FechaHoraPrimerEnvio;
            this.FechaHoraRespuestaCons = c.FechaHoraRespuestaCons;
            this.FechaHoraRespuestaSobre = c.FechaHoraRespuestaSobre;
            this.FechaHoraSobre = c.FechaHoraSobre;
            this.FechaReintentoEnvio = c.FechaReintentoEnvio;
            this.Id = c.Id;
            this.IdEmpresa = c.IdEmpresa;
            this.IdReceptor = c.IdReceptor;
            this.IdSobreEmitidoContraparte = c.IdSobreEmitidoContraparte;
            this.ModoDeEnvio = c.ModoDeEnvio;
            this.MotivosRechazo = c.MotivosRechazo;
            this.NombreArchivoEnvio = c.NombreArchivoEnvio;
            this.NombreArchivoPrimeraRespuesta = c.NombreArchivoPrimeraRespuesta;
            this.NombreArchivoSegundaRespuesta = c.NombreArchivoSegundaRespuesta;
            this.RucEmisor = c.RucEmisor;
            this.RutReceptor = c.RutReceptor;
            this.TieneArchivoEnvio = c.TieneArchivoEnvio;
            this.TieneArchivoPrimeraRespuesta = c.TieneArchivoPrimeraRespuesta;
            this.TieneArchivoSegundaRespuesta = c.TieneArchivoSegundaRespuesta;
            this.Token = c.Token;
            this.Xml = c.Xml;
            this.XmlOErrorRespuestaSobre = c.XmlOErrorRespuestaSobre;
            this.XmlOErrorSegundaRespuesta = c.XmlOErrorSegundaRespuesta;
            this.DescripcionEstado = c.DescripcionEstado;

            // The markup is built once, so changing Id, Estado or EsEnvioADgi later leaves it out
            // of date. Estado is written as its integer value, and the bool is written as True or
            // False. For example, Id 42, Estado with value 3 and true give <input type='checkbox'
            // idsobre='42' estado=3 esenviondgi='True' >.
            this.InputCheckBox = string.Format(@"<input type='checkbox' idsobre='{0}' estado={1} esenviondgi='{2}' >", this.Id, (int)this.Estado, this.EsEnvioADgi);
        }
    }
}
