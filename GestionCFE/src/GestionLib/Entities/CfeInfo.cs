/*
 * Plain holder of settable properties with no logic: identity, creation and last-update users and
 * times, series, number, type, title, state and branch data. Unset fields keep the language
 * defaults (null, zero, false).
 */
namespace GestionCFE.GestionLib.Entities
{
    using System;

    public class CfeInfo
    {
        public long Id { get; set; }
        public string UsuarioUltimaActualizacion { get; set; }
        public DateTime FechaUltimaActualizacion { get; set; }
        public DateTime FechaCreacion { get; set; }
        public string UsuarioCreacion { get; set; }
        public string Serie { get; set; }
        public int Numero { get; set; }
        public int TipoCfe { get; set; }
        public string Titulo { get; set; }
        public bool Eliminado { get; set; }
        public string Estado { get; set; }
        public string VersionModelo { get; set; }
        /// <summary>
        /// Stored apart from Serie and Numero; nothing here sets or checks it against them.
        /// </summary>
        public bool TieneSerieYNumero { get; set; }
        public string CodigoComercio { get; set; }
        public string NombreSucursal { get; set; }
    }
}
