/*
 * Identifies a mail category by an integer code and carries its sending settings: the number of
 * sends, the interval between sends and a description. The public constants name known codes, and
 * two constructors build an instance with or without a code. Equality and the hash code rest only
 * on Categoria, so two instances with the same code compare equal whatever their other values are.
 * Loading goes through static helpers that hand the request to EntityBase.EntityServices.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class CategoriaMail : EntityBase
    {
        /// <summary>
        /// Codes are plain ints, so any of these constants can be passed to the int constructor or
        /// to Get.
        /// </summary>
        public const int CajaNoSeReporta = 1;
        public const int CajaRetomaReporteHabitual = 2;
        public const int ReporteRechazadoPorDgi = 3;
        public const int ReporteAceptadoPorDgi = 4;
        public const int CfeDuplicado = 5;
        public const int CfeConFirmaInvalida = 6;
        public const int CfeConEstructuraInvalida = 7;
        public const int CfeRechazadoPorDgi = 8;
        public const int CfeQueNoPasaControlesDeValidadores = 9;
        public const int CfeObservadoPorValidadores = 10;
        public const int SobreRechazadoPorDgi = 11;
        public const int EnvioPdfReceptor = 12;
        public const int CfeConRutEmisorIncorrecto = 13;
        public const int ErrorInternoUcfe = 14;
        public const int NotificarEnsobradoPorAltaDeEmisor = 15;
        public const int SobreRechazadoPorReceptor = 16;
        public const int CfeRechazadoPorReceptor = 17;
        public const int ReporteEstado = 18;
        public const int SobreQuedoEnEstadoError = 19;
        public const int EjecucionExitosaProcesoActualizacionSegundoPlano = 20;
        public const int EjecucionconErrorProcesoActualizacionSegundoPlano = 21;
        public const int EnvioPdfDeCfeRecibido = 22;
        public const int EjecucionExitosaProcesoActualizacionAutoEmisores = 23;
        public const int EnvioEstadoDeCuentaCliente = 24;
        public const int CfeCaducadoPlataformaPagos = 25;
        public const int CfeVencidoPlataformaPagos = 26;
        public const int VencimientoProximoPostulacion = 27;
        public const int VencimientoProximoHomologacion = 28;
        public const int VencimientoProximoTransicion = 29;
        public const int ProcesoHomologacion = 30;
        public const int FaltaResolucionDgi = 32;
        public const int GeneracionRecurrente = 33;
        public const int EnvioRecurrente = 34;
        public const int ExportacionDeuda = 34;

        public CategoriaMail()
        {
        }

        /// <summary>
        /// Sets only Categoria; the counts stay 0 and Descripcion stays null until they are
        /// assigned.
        /// </summary>
        public CategoriaMail(int categoria)
        {
            this.Categoria = categoria;
        }

        public int Categoria { get; set; }
        public int CantidadDeEnvios { get; set; }
        public int IntervaloEntreEnvios { get; set; }
        public string Descripcion { get; set; }

        /// <summary>
        /// Returns false for null and true for the same reference, and otherwise compares codes
        /// only; for example, code 5 against code 5 is equal even if CantidadDeEnvios differs.
        /// </summary>
        public bool Equals(CategoriaMail other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return other.Categoria == this.Categoria;
        }

        /// <summary>
        /// Uses the code itself as the hash, so category 8 hashes to 8, which matches the code-only
        /// comparison in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Categoria;
        }

        /// <summary>
        /// Fetching is handed entirely to EntityBase.EntityServices, and nothing here caches or
        /// checks the code.
        /// </summary>
        public static CategoriaMail Get(int categoria)
        {
            return EntityBase.EntityServices.GetCategoriaMail(categoria);
        }

        public static List<CategoriaMail> GetAll()
        { 
            return EntityBase.EntityServices.GetAllCategoriaMail(); 
        }

    }   
}
