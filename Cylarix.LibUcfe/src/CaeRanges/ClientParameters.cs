using System;

namespace CaeRanges
{
    /// <summary>
    /// The parameters that the UCFE server last sent this client (SystemInfoRequest copies them
    /// here), shared by the validators and the pending CFE processor.
    /// </summary>
    internal class ClientParameters
    {
        private static readonly ClientParameters instance = new ClientParameters();

        public static ClientParameters GetInstance() => instance;

        public static ClientParameters Instance() => instance;

        /// <summary>The parameters that give the amount in indexed units above which a CFE goes to DGI.</summary>
        public static ClientParameters ObtenerValorUiMps() => instance;

        public bool EsUcfeTest { get; set; }
        public DateTime? FechaBajaEmisorReceptor { get; set; }
        public bool TieneControlesReceptor { get; set; }
        public decimal? MontoEnUiParaEnviarDgi { get; set; }
        public decimal? MontoEnUiParaEnviarDgiNuevo { get; set; }
        public DateTime? FechaMontoEnUiParaEnviarDgiNuevo { get; set; }

        /// <summary>
        /// The amount in indexed units above which a CFE of the given date goes to DGI: the new
        /// amount from its date on, the current one before.
        /// </summary>
        public decimal? ObtenerValorUi(DateTime fecha) =>
            FechaMontoEnUiParaEnviarDgiNuevo.HasValue && fecha >= FechaMontoEnUiParaEnviarDgiNuevo.Value ? MontoEnUiParaEnviarDgiNuevo : MontoEnUiParaEnviarDgi;

        /// <summary>From this date on the checks of DGI format 25 apply.</summary>
        public DateTime? FechaFormato25 { get; set; }

        /// <summary>The company's last date for removing the fields that format 25 added.</summary>
        public DateTime? FechaFormato25Empresa { get; set; }

        /// <summary>Whether the checks of format 25 are in force.</summary>
        public bool HasMexico() => FechaFormato25.HasValue && DateTime.Now >= FechaFormato25.Value;

        /// <summary>Whether DGI accepts the amounts of the references (a field of format 25).</summary>
        public bool AcceptsReferenceAmounts() => HasMexico();

        /// <summary>Whether the amounts of the references are kept: once the company's date for removing them has passed.</summary>
        public bool KeepsReferenceAmounts() => FechaFormato25Empresa.HasValue && DateTime.Now > FechaFormato25Empresa.Value;
    }
}
