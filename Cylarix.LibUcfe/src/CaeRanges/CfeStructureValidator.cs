/*
 * Checks a CFE's declared totals against sums rebuilt from its own fields, using tolerance
 * settings stored on the POS. ValidateTotales first compares the retention and perception rows in
 * the XML header with the entity's retained and fiscal-credit amounts. It then adds up the
 * tax-category amounts and checks them against MontoTotal and MontoTotalAPagar. Problems are
 * written to the shared StringBuilder. When the POS is set to reject, the first problem makes the
 * method return false; otherwise it returns true. GetParams must return a non-null parameter set
 * before any check runs.
 */
using System;
using System.Linq;
using System.Text;

using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;

using Dal = Cylarix.LibUcfe.Dal;


namespace CaeRanges
{
   /// <summary>
   /// Validador de importes de totales del CFE contra la totalización de los datos del item
   /// </summary>
   internal static class CfeStructureValidator
   {
      /// <summary>
      /// Builds the tolerance parameters from the POS. If any of the reject flag, the maximum
      /// deviation or its is-amount flag is missing, it returns null, which turns the whole
      /// validation off. ImporteSignificativo is copied even when it is null.
      /// </summary>
      private static ParametrosTotalesCfeValidator GetParams(Dal.Pos pos)
      {
          if (pos.ValidadorTotRechazar == null || pos.ValidadorTotMaximaDesviacion == null || pos.ValidadorTotMaximaDesviacionEsImporte == null)
              return null;

          ParametrosTotalesCfeValidator result = new BelreVex.Cfe.Common.Entities.ParametrosTotalesCfeValidator
          {
              ImporteSignificativo = pos.ValidadorTotImporteSignificativo,
              MaximaDesviacion = pos.ValidadorTotMaximaDesviacion.Value,
              MaximaDesviacionEsImporte = pos.ValidadorTotMaximaDesviacionEsImporte.Value,
              Rechazar = pos.ValidadorTotRechazar.Value,
          };

         return result;
      }


      /// <summary>
      /// Valida y setea los totales de acuerdo a la configuración en la POS
      /// </summary>
      /// <param name="documentoCFE">CFE Documento</param>
      /// <param name="entity">Entidad cfeEntity, que incluye los documentos</param>
      /// <param name="pos">POS del documento</param>
      /// <param name="messages">mensajes del proceso</param>
      public static bool ValidateTotales(BelreVex.Cfe.Common.Xml.Types.CFE documentoCFE, CfeBase entity, Dal.Pos pos, StringBuilder messages)
      {
          BelreVex.Cfe.Common.Entities.ParametrosTotalesCfeValidator validadorParm = GetParams(pos);

          // No configuration means nothing is checked and the CFE is accepted.
          if (validadorParm == null)
              return true;

          //
          //Sumatorias de las retenciones y percepciones (masivas y totales)
          //
          decimal MontoRetenidoOPercibido = 0;

          //Resguardo
          CFEDefTypeEResg resguardo = documentoCFE?.Item as CFEDefTypeEResg;

          // Sums ValRetPerc over every retention or perception row of a resguardo. The
          // null-conditional chain leaves the sum at zero when Item is another type or has no
          // header totals.
          if (resguardo?.Encabezado?.Totales?.RetencPercep != null && resguardo.Encabezado.Totales.RetencPercep.Length > 0)
          {
              foreach (Totales_ResgRetencPercep retencPercepRow in resguardo.Encabezado.Totales.RetencPercep)
              {
                  MontoRetenidoOPercibido += retencPercepRow.ValRetPerc;
              }
          }

          //Boleta
          CFEDefTypeEBoleta boleta = documentoCFE?.Item as CFEDefTypeEBoleta;

          // For a boleta, only rows whose CodRet does not start with "P" are added.
          if (boleta?.Encabezado?.Totales?.RetencPercep != null && boleta.Encabezado.Totales.RetencPercep.Length > 0)
          {
              foreach (Totales_BoletaRetencPercep retencPercepRow in boleta.Encabezado.Totales.RetencPercep)
              {
                  //Si codigo comienza con P significa percepción. Esta percepción no cuenta para boleta.
                  if (!retencPercepRow.CodRet.StartsWith("P"))
                  {
                      MontoRetenidoOPercibido += retencPercepRow.ValRetPerc;
                  }
              }
          }

          //Ticket
          CFEDefTypeETck ticket = documentoCFE?.Item as CFEDefTypeETck;

          // Each as-cast yields null unless Item is that type, so only the matching document's
          // rows are summed.
          if (ticket?.Encabezado?.Totales?.RetencPercep != null && ticket.Encabezado.Totales.RetencPercep.Length > 0)
          {
              foreach (TotalesRetencPercep retencPercepRow in ticket.Encabezado.Totales.RetencPercep)
              {
                  MontoRetenidoOPercibido += retencPercepRow.ValRetPerc;
              }
          }

          //Factura
          CFEDefTypeEFact factura = documentoCFE?.Item as CFEDefTypeEFact;

          if (factura?.Encabezado?.Totales?.RetencPercep != null && factura.Encabezado.Totales.RetencPercep.Length > 0)
          {
              foreach (TotalesRetencPercep retencPercepRow in factura.Encabezado.Totales.RetencPercep)
              {
                  MontoRetenidoOPercibido += retencPercepRow.ValRetPerc;
              }
          }

          decimal SumatoriaCalculada = 0;

          // Expected side of the comparison. A null retained amount or a null fiscal-credit amount
          // counts as zero; for example 150 retained plus null credits gives 150.
          SumatoriaCalculada = Convert.ToDecimal(entity.TotalMontoRetenido ?? 0) + Convert.ToDecimal(entity.TotalCreditosFiscales ?? 0);

          // The declared sum is rounded to two decimals away from zero, so 10.125 becomes 10.13
          // before the comparison.
          decimal SumaInformada = Math.Round(MontoRetenidoOPercibido, 2, MidpointRounding.AwayFromZero);

          // A deviation here ends the method at once, returning false when rejecting and true
          // otherwise. None of the total checks below run in either case.
          if (validadorParm.ImporteSeDesvia(SumatoriaCalculada, SumaInformada))
          {
              messages.AppendLine
                 (
                    string.Format("El total informado en Encabezado.Totales.TotMntRetenido difiere con la suma de los importes de las retenciones y/o percepciones incluidas en Encabezado.Totales.RetencPercep, según parámetros:{0}",
                       validadorParm)
                 );

              if (validadorParm.Rechazar)
                  return false;
              else
                  return true;
          }
          else if (resguardo != null)
          {
              //No chequear nada, ya que no se acumula
              return true;
          }


         // Rebuilds the CFE total from the ten category amounts, treating null as absent. For
         // example, 100 net at the basic rate plus 22 of basic-rate IVA plus 10 not taxed gives
         // 132.
         decimal calcMontoTotalCfe = 0;
         // Becomes true once any non-null category amount is non-zero, and then stays true.
         bool existenRubrosConMontos = false;

         //Tiene un representante (el primero) de cada tipo de rubro
         if (entity.MontoNoGravado != null)
         {
            // Direct assignment is correct only because this is the first category checked; the
            // later ones keep an earlier true.
            existenRubrosConMontos = (entity.MontoNoGravado.Value != 0);
            calcMontoTotalCfe += entity.MontoNoGravado.Value;
         }

         if (entity.MontoExportacionYAsimilados != null)
         {
            existenRubrosConMontos = existenRubrosConMontos ? true : (entity.MontoExportacionYAsimilados.Value != 0);
            calcMontoTotalCfe += entity.MontoExportacionYAsimilados.Value;
         }

         if (entity.MontoImpuestoPercibido != null)
         {
            existenRubrosConMontos = existenRubrosConMontos ? true : (entity.MontoImpuestoPercibido.Value != 0);
            calcMontoTotalCfe += entity.MontoImpuestoPercibido.Value;
         }

         if (entity.MontoIvaEnSuspenso != null)
         {
            existenRubrosConMontos = existenRubrosConMontos ? true : (entity.MontoIvaEnSuspenso.Value != 0);
            calcMontoTotalCfe += entity.MontoIvaEnSuspenso.Value;
         }

         if (entity.MontoNetoIvaTasaMinima != null)
         {
            existenRubrosConMontos = existenRubrosConMontos ? true : (entity.MontoNetoIvaTasaMinima.Value != 0);
            calcMontoTotalCfe += entity.MontoNetoIvaTasaMinima.Value;
         }

         if (entity.MontoNetoIvaTasaBasica != null)
         {
            existenRubrosConMontos = existenRubrosConMontos ? true : (entity.MontoNetoIvaTasaBasica.Value != 0);
            calcMontoTotalCfe += entity.MontoNetoIvaTasaBasica.Value;
         }

         if (entity.MontoNetoIvaOtraTasa != null)
         {
            existenRubrosConMontos = existenRubrosConMontos ? true : (entity.MontoNetoIvaOtraTasa.Value != 0);
            calcMontoTotalCfe += entity.MontoNetoIvaOtraTasa.Value;
         }

         if (entity.TotalIvaTasaMinima != null)
         {
            existenRubrosConMontos = existenRubrosConMontos ? true : (entity.TotalIvaTasaMinima.Value != 0);
            calcMontoTotalCfe += entity.TotalIvaTasaMinima.Value;
         }

         if (entity.TotalIvaTasaBasica != null)
         {
             existenRubrosConMontos = existenRubrosConMontos ? true : (entity.TotalIvaTasaBasica.Value != 0);
             calcMontoTotalCfe += entity.TotalIvaTasaBasica.Value;
         }

         if (entity.TotalIvaOtraTasa != null)
         {
            existenRubrosConMontos = existenRubrosConMontos ? true : (entity.TotalIvaOtraTasa.Value != 0);
            calcMontoTotalCfe += entity.TotalIvaOtraTasa.Value;
         }


         // The rates are compared as nullable values, so a rate on the CFE with none on the POS
         // counts as a mismatch. If the POS is not set to reject, the check only adds a message
         // and continues.
         if (entity.IvaTasaBasica != null && entity.IvaTasaBasica != pos.IvaTasaBasica)
         {
            messages.Append
               (
                  "IvaTasaBasica no es la configurado en el POS: " + pos.IvaTasaBasica
               );

            if (validadorParm.Rechazar)
               return false;
         }

         if (entity.IvaTasaMinima != null && entity.IvaTasaMinima != pos.IvaTasaMinima)
         {
            messages.Append
               (
                  "IvaTasaMinima no es la configurada en el POS: " + pos.IvaTasaMinima
               );

            if (validadorParm.Rechazar)
               return false;
         }



         // Without a declared MontoTotal there is nothing to compare. The CFE passes unless some
         // category amount is non-zero and rejection is on.
         if (entity.MontoTotal == null)
         {
            if (existenRubrosConMontos)
            {
               messages.Append
                  (
                     "MontoTotal is null pero hay importes informados en los rubros"
                  );

               if (validadorParm.Rechazar)
                  return false;
            }

            return true;
         }

         // Compares the declared MontoTotal with the rebuilt sum, using the POS tolerance.
         if (validadorParm.ImporteSeDesvia(entity.MontoTotal.Value, calcMontoTotalCfe))
         {
            messages.Append
               (
                  string.Format("Desviación en impuestos: CFE: {0}", validadorParm)
               );

            if (validadorParm.Rechazar)
               return false;
         }

         // A missing MontoTotalAPagar is reported only when category amounts exist. The method
         // then returns true unless it rejects, so the payable check below is skipped.
         if (entity.MontoTotalAPagar == null)
         {
            if (existenRubrosConMontos)
            {
               // Export remittances are allowed to have no amount payable even when category
               // amounts are present.
               CFEDefTypeERem_Exp entExportacion = documentoCFE?.Item as CFEDefTypeERem_Exp;

               if (entExportacion == null)
               {
                  messages.Append
                     (
                        "Desviación en impuestos exportación, se esperaba que MontoTotalAPagar informado"
                     );

                  if (validadorParm.Rechazar)
                     return false;
               }
            }

            return true;
         }

         // Expected payable amount: the rebuilt total plus non-billable amounts, adjusted by the
         // retained amount. For example, 132 + 5 + 10 retained gives 147, or 127 on a gross
         // boleta.
         decimal totalPagar = calcMontoTotalCfe;

         if (entity.MontoNoFacturable != null)
            totalPagar += entity.MontoNoFacturable.Value;


         if (entity.TotalMontoRetenido != null)
         {
            // On a boleta whose MntBruto is specified and equals Item1, retentions are subtracted;
            // on every other document they are added.
            if (boleta?.Encabezado?.IdDoc != null && boleta.Encabezado.IdDoc.MntBrutoSpecified && boleta.Encabezado.IdDoc.MntBruto == BelreVex.Cfe.Common.Xml.Types.IdDoc_BoletaMntBruto.Item1)
            {
               totalPagar -= entity.TotalMontoRetenido.Value;
            }
            else
            {
               totalPagar += entity.TotalMontoRetenido.Value;
            }
         }

         // When the declared payable is zero and the expected value is zero or negative, no
         // comparison is made.
         if (totalPagar > 0 || entity.MontoTotalAPagar.Value != 0)
         {
            if (validadorParm.ImporteSeDesvia(entity.MontoTotalAPagar.Value, totalPagar))
            {
               messages.Append
                  (
                     string.Format("Desviación en MontoTotalAPagar: {0}", validadorParm)
                  );

               if (validadorParm.Rechazar)
                  return false;
            }
         }

         return true;
      }



      /// <summary>
      /// Converts MontoTotalAPagar to UYU, then divides it by toUyu and checks whether the result
      /// is above CfeRules.GetDefaultThresholdAmount(). A missing amount counts as 0.
      /// </summary>
      private static bool CheckEsFacturacionEnUYU(CfeBase entity, decimal toUyu)
      {
         decimal totalAPagar = entity.MontoTotalAPagar ?? 0;

         if (entity.TipoMoneda != null && entity.TipoMoneda != "UYU")
         {
             // A foreign-currency document with no exchange rate returns true without reaching the
             // threshold test.
             if (entity.TipoCambio == null)
                return true;

            // For example, 100 in another currency at a rate of 40 becomes 4000.
            totalAPagar *= entity.TipoCambio.Value;
         }


         decimal divisor;

         // A zero toUyu gives a quotient of 0, which avoids a DivideByZeroException; the threshold
         // test then runs on that 0.
         if (toUyu == 0)
         {
            divisor = 0;
         }
         else
         {
            divisor = totalAPagar / toUyu;
         }

         return divisor > CfeRules.GetDefaultThresholdAmount();
      }

   }
}
