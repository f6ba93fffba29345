/*
 * Groups a distributor's mail address and name with ten separately settable StringBuilder buffers
 * and a list of Empresa objects. It has no logic of its own, so callers must create and fill every
 * buffer and the list, and any left unset stay null.
 */
using System.Collections.Generic;
using System.Text;

namespace BelreVex.Cfe.Common.Entities
{
    public class InformacionCorreoParaDistribuidor
    {
        public string DireccionCorreoDistribuidor { get; set; }
        public string NombreDistribuidor { get; set; }
        /// <summary>
        /// The buffers are mutable and shared by reference, so any code holding this object can
        /// keep appending to them.
        /// </summary>
        public StringBuilder CorreoSistemaAlarmas { get; set; }
        public StringBuilder CorreoSistemaDeshabilitadas { get; set; }
        public StringBuilder CorreoSistemaSinProblemas { get; set; }
        public StringBuilder CorreoSistemaAunNoEmisores { get; set; }
        public StringBuilder CorreoSistemaValidadoresDeshabilitados { get; set; }
        public StringBuilder CorreoSistemaErroresBitacoraRecepcion { get; set; }
        public StringBuilder CorreoSistemaCfePendientesAceptacionCom { get; set; }
        public StringBuilder CorreoSistemaSobresPendientesConEmisores { get; set; }
        public StringBuilder CorreoSistemaCertificados { get; set; }
        public StringBuilder CorreoSistemaPeriodoTransicion { get; set; }
        public List<Empresa> Empresas { get; set; }
    }
}
