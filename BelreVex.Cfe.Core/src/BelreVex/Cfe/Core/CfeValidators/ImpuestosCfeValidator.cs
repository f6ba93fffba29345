/*
 * Checks that the VAT totals stored on a CFE entity agree with its net amounts multiplied by the
 * minimum and the basic rate. The short Validate overload passes ParametrosPorDefecto to the full
 * one. In the parameters, ImporteSeDesvia decides whether a declared total strays too far from the
 * computed one, and Rechazar decides whether that fails validation or only leaves a message. The
 * minimum rate is checked before the basic rate.
 */
using System;
using System.Text;

using BelreVex.Cfe.Common;

using BelreVex.Cfe.Common.Xml;

using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core.CfeValidators
{
    public class ImpuestosCfeValidator : ICfeValidator
    {
        public ImpuestosCfeValidator()
        {
            // The defaults are created here, so the short overload can be used without any setup.
            ParametrosPorDefecto = new ParametrosImpuestosCfeValidator();
        }

        /// <summary>
        /// Parámetros por defecto que se aplican cuando se valida
        /// sin indicar otros parámetros.
        /// </summary>
        public ParametrosImpuestosCfeValidator ParametrosPorDefecto { get; set; }

        public bool Validate(Empresa empresa, Sucursal sucursal, Caja caja, CfeBase cfeEntity, CFE cfe, string xml, StringBuilder messages)
        {
            return Validate(empresa, sucursal, caja, cfeEntity, cfe, xml, messages, ParametrosPorDefecto);
        }

        public bool Validate(Empresa empresa, Sucursal sucursal, Caja caja, CfeBase cfeEntity, CFE cfe, string xml, StringBuilder messages, ParametrosImpuestosCfeValidator parametros)
        {
            // Primero validamos cada tasa en particular

            var montoNetoIvaTasaMinima = (decimal)0;
            // Missing net or total amounts count as zero, so a CFE with no minimum-rate lines
            // expects a total of 0.
            if (cfeEntity.MontoNetoIvaTasaMinima.HasValue)
                montoNetoIvaTasaMinima += (decimal)cfeEntity.MontoNetoIvaTasaMinima.Value;
            var totalIvaTasaMinima = (decimal)0;
            if (cfeEntity.TotalIvaTasaMinima.HasValue)
                totalIvaTasaMinima += (decimal)cfeEntity.TotalIvaTasaMinima.Value;
            // A null rate throws instead of appending a message, because no expected tax can be
            // computed without it.
            if (cfeEntity.IvaTasaMinima == null)
                throw new Trx.Exceptions.BugException(@"El objeto CfeEmitido tiene la propiedad IvaTasaMinima en nulo");
            // Rates are stored as percentages. A rate of 10 on a net of 123.45 gives 12.345, which
            // is rounded half away from zero to 12.35 and then compared with the declared total.
            var ivaTasaMinima = (decimal)cfeEntity.IvaTasaMinima.Value / (decimal)100;
            var importeIva = montoNetoIvaTasaMinima * ivaTasaMinima;
            var diffIvaEntero = Math.Round(importeIva, 2, MidpointRounding.AwayFromZero);
            if (parametros.ImporteSeDesvia(totalIvaTasaMinima, diffIvaEntero))
            {
                // When Rechazar is false, the message is kept and checking goes on, so one call
                // can append messages for both rates and still return true.
                messages.Append(string.Format("La validación de impuestos para tasa mínima falló: {0}", parametros));
                if (parametros.Rechazar)
                    return false;
            }

            // The basic rate goes through the same steps and reuses importeIva and diffIvaEntero.
            var montoNetoIvaTasaBasica = (decimal)0;
            if (cfeEntity.MontoNetoIvaTasaBasica.HasValue)
                montoNetoIvaTasaBasica += cfeEntity.MontoNetoIvaTasaBasica.Value;
            var totalIvaTasaBasica = (decimal)0;
            if (cfeEntity.TotalIvaTasaBasica.HasValue)
                totalIvaTasaBasica += cfeEntity.TotalIvaTasaBasica.Value;
            if (cfeEntity.IvaTasaBasica == null)
                throw new Trx.Exceptions.BugException(@"El objeto CfeEmitido tiene la propiedad IvaTasaBasica en nulo");
            var ivaTasaBasica = (decimal)cfeEntity.IvaTasaBasica.Value / (decimal)100;
            importeIva = montoNetoIvaTasaBasica * ivaTasaBasica;
            diffIvaEntero = Math.Round(importeIva, 2, MidpointRounding.AwayFromZero);
            if (parametros.ImporteSeDesvia(totalIvaTasaBasica, diffIvaEntero))
            {
                messages.Append(string.Format("La validación de impuestos para tasa básica falló: {0}", parametros));
                if (parametros.Rechazar)
                    return false;
            }
            return true;
        }
    }
}
