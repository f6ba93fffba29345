/*
 * Checks that the IVA amounts declared on a CFE match its net amounts multiplied by the minimum
 * and basic IVA rates, within the tolerance configured on the POS. Validate handles the minimum
 * rate first and then the basic rate, appending problems to the shared StringBuilder and returning
 * false at the first problem when rejection is on.
 */
using System;
using System.Linq;
using System.Text;

using CaeRanges;

using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Common;

namespace Cylarix.LibUcfe.Validation
{
   /// <summary>
   /// Validador de impuestos en CFEs
   /// </summary>
   public static class ImpuestosCfeValidator
   {
      /// <summary>
      /// Returns null unless the reject flag, the maximum deviation and its is-amount flag are all
      /// set on the POS. A null result makes Validate accept the CFE.
      /// </summary>
      private static ParametrosImpuestosCfeValidator GetParams(Dal.Pos pos)
      {
          if (pos.ValidadorImpRechazar == null || pos.ValidadorImpMaximaDesviacion == null || pos.ValidadorImpMaximaDesviacionEsImporte == null)
              return null;

          ParametrosImpuestosCfeValidator result = new ParametrosImpuestosCfeValidator
          {
              ImporteSignificativo = pos.ValidadorImpImporteSignificativo,
              MaximaDesviacion = pos.ValidadorImpMaximaDesviacion.Value,
              MaximaDesviacionEsImporte = pos.ValidadorImpMaximaDesviacionEsImporte.Value,
              Rechazar = pos.ValidadorImpRechazar.Value,
          };

         return result;
      }

      /// <summary>
      /// Missing net or IVA amounts count as zero, so a CFE with no minimum-rate lines expects 0
      /// IVA and passes when 0 is declared.
      /// </summary>
      public static bool Validate(CfeBase cfeEntity, Dal.Pos pos, StringBuilder messages)
      {
         // Solo se chequea todo si está configurado
         decimal importeNetoTasaMinima = 0;
         decimal importeIvaTasaMinima = 0;

         if (cfeEntity.MontoNetoIvaTasaMinima != null)
            importeNetoTasaMinima += cfeEntity.MontoNetoIvaTasaMinima.Value;

         if (cfeEntity.TotalIvaTasaMinima != null)
            importeIvaTasaMinima += cfeEntity.TotalIvaTasaMinima.Value;

         ParametrosImpuestosCfeValidator validadorParm = GetParams(pos);

         // The configuration check comes before the rate checks, so a CFE with no rates is only an
         // error when validation is configured.
         if (validadorParm == null)
            return true;

         // The rate is needed to compute the expected IVA. A null rate throws instead of adding a
         // message.
         if (cfeEntity.IvaTasaMinima == null)
            throw new Trx.Exceptions.BugException("IvaTasaMinima is null");

         // A POS without a configured rate skips this comparison. The computation below always
         // uses the CFE's own rate.
         if (pos.IvaTasaMinima != null && pos.IvaTasaMinima != cfeEntity.IvaTasaMinima)
         {
            messages.Append
               (
                  string.Format("IvaTasaMinima del CFE ({0})"
                    , cfeEntity.IvaTasaMinima)
                  + string.Format(" no es la configurada en el POS ({0})"
                    , pos.IvaTasaMinima)
               );

            if (validadorParm.Rechazar)
               return false;
         }

         // The rate is given as a percentage. With a net of 33.35 at 10, the expected IVA is
         // 3.335, which rounds to 3.34 away from zero.
         decimal calculoTasaMinima = cfeEntity.IvaTasaMinima.Value / 100;
         decimal libreImp = importeNetoTasaMinima * calculoTasaMinima;
         decimal libreImpRnd = Math.Round(libreImp, 2, MidpointRounding.AwayFromZero);

         // The declared IVA is compared with the rounded expected value using the POS tolerance.
         if (validadorParm.ImporteSeDesvia(importeIvaTasaMinima, libreImpRnd))
         {
            messages.Append
               (
                  string.Format("Desviación en impuestos al calcular Iva tasa mínima: CFE: {0}",
                     validadorParm)
               );

            if (validadorParm.Rechazar)
               return false;
         }

         decimal importeNetoTasaBasica = 0;
         decimal importeIvaTasaBasica = 0;

         if (cfeEntity.MontoNetoIvaTasaBasica != null)
            importeNetoTasaBasica += cfeEntity.MontoNetoIvaTasaBasica.Value;

         if (cfeEntity.TotalIvaTasaBasica != null)
            importeIvaTasaBasica += cfeEntity.TotalIvaTasaBasica.Value;

         if (cfeEntity.IvaTasaBasica == null)
            throw new Trx.Exceptions.BugException("IvaTasaBasica is null");

         if (pos.IvaTasaBasica != null && pos.IvaTasaBasica != cfeEntity.IvaTasaBasica)
         {
            messages.Append
               (
                  string.Format("IvaTasaBasica del CFE ({0})"
                    , cfeEntity.IvaTasaBasica)
                  + string.Format(" no es la configurada en el POS ({0})"
                    , pos.IvaTasaBasica)
               );

            if (validadorParm.Rechazar)
               return false;
         }

         // The same variables are reused for the basic rate. With a net of 100.25 at 22, 22.055
         // rounds to 22.06.
         calculoTasaMinima = cfeEntity.IvaTasaBasica.Value / 100;
         libreImp = importeNetoTasaBasica * calculoTasaMinima;
         libreImpRnd = Math.Round(libreImp, 2, MidpointRounding.AwayFromZero);

         if (validadorParm.ImporteSeDesvia(importeIvaTasaBasica, libreImpRnd))
         {
            messages.Append
               (
                  string.Format("Desviación en impuestos al calcular Iva tasa mínima: CFE: {0}",
                     validadorParm)
               );

            if (validadorParm.Rechazar)
               return false;
         }

         return true;
      }

   }
}
