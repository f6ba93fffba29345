/*
 * Builds customer and supplier account-statement movements from electronic fiscal documents and
 * keeps month-end running balances for each account. A movement records the document's dates, a
 * text description, its currency, annulled and observed flags, and the total placed on the debit
 * or credit side. UpdateCustomerBalances and UpdateSupplierBalances start one month after the last
 * stored balance. For each month up to the target date, they add that month's sums from
 * SumCustomerMovements or SumSupplierMovements and insert a cumulative balance row. The debit and
 * credit totals carry forward from month to month, so each month's row depends on every row before
 * it.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        #region FIELDS

        private MovimientoCuentaCliente BuildCustomerAccountMovement(ITransactionDescriptor td, CfeBase cfe, bool esTicket = false)
        {
            // esCfe is true only when the object's string form equals the full CfeEmitido type
            // name; other document types use the non-CFE type description.
            bool esCfe = Convert.ToString(cfe) == "BelreVex.Cfe.Common.Entities.CfeEmitido";
            MovimientoCuentaCliente mov = new MovimientoCuentaCliente();
            mov.Fecha = cfe.FechaComprobante;
            mov.FechaVencimiento = cfe.FechaVencimiento;
            string strComienzo = "Cfe";
            string descripcionTipo = esCfe ? XmlUtils.DescripcionTipoCfe(cfe.TipoCfe, cobranza: cfe.Cobranza) : XmlUtils.DescripcionTipoCfne(cfe.TipoCfe);
            string sRef = "";
            // The reference suffix names the first referenced document and counts any further
            // ones. With CountRef 3 it ends in " +2 ". TipoCfePrimeraRef must have a value
            // whenever SeriePrimeraRef is set, because .Value is read unguarded.
            if (!string.IsNullOrEmpty(cfe.SeriePrimeraRef))
            {
                sRef = " - " + XmlUtils.DescripcionTipoCfe(cfe.TipoCfePrimeraRef.Value) + " " + cfe.SeriePrimeraRef.Trim() + cfe.NumeroPrimeraRef.ToString() + (cfe.CountRef > 1 ? " +" + (cfe.CountRef - 1).ToString() + " " : "");
            }
            // Yields text like "Cfe Nro.<Id> <type> <Serie> <Numero><suffix>". Here Serie is
            // inserted as is, with no "Ser." prefix.
            mov.Descripcion = string.Format("{0} Nro.{1} {2} {3} {4}{5}", strComienzo, cfe.Id, descripcionTipo, cfe.Serie, cfe.Numero, sRef);
            mov.IdEmpresa = cfe.IdEmpresa;
            mov.Moneda = cfe.TipoMoneda;
            mov.Anulado = cfe.Anulado;
            if (cfe.GetType() == typeof(CfeEmitido)) mov.Observado = ((CfeEmitido)cfe).ObservadoPorDgi;
            // A credit note reduces what the customer owes, so its total goes to the credit side
            // (Haber). Every other type goes to the debit side (Debe).
            if (XmlUtils.EsNotaCredito(cfe.TipoCfe))
            {
                mov.MontoHaber = cfe.MontoTotalAPagar;
            }
            else
            {
                mov.MontoDebe = cfe.MontoTotalAPagar;
            }
            return mov;
        }
        private MovimientoCuentaProveedor BuildSupplierAccountMovement(ITransactionDescriptor td, CfeBase cfe, bool esTicket = false)
        {
            // The prefix is "CfeR" for a CfeEmitido, "Ctd" for a CotEmitido and "Cfe" for anything
            // else. Each check compares the object's string form with a full type name.
            bool esCfe = Convert.ToString(cfe) == "BelreVex.Cfe.Common.Entities.CfeEmitido";
            string strComienzo = "Cfe";
            if (esCfe)
            {
                strComienzo = "CfeR";
            }
            else if (Convert.ToString(cfe) == "BelreVex.Cfe.Common.Entities.CotEmitido")
            {
                strComienzo = "Ctd";
            }
            MovimientoCuentaProveedor mov = new MovimientoCuentaProveedor();
            mov.Fecha = cfe.FechaComprobante;
            mov.FechaVencimiento = cfe.FechaVencimiento;
            // The description choice is the reverse of the customer case: CfeEmitido uses the
            // non-CFE description here.
            string descripcionTipo = esCfe ? XmlUtils.DescripcionTipoCfne(cfe.TipoCfe) : XmlUtils.DescripcionTipoCfe(cfe.TipoCfe, cobranza: cfe.Cobranza);
            string sRef = "";
            if (!string.IsNullOrEmpty(cfe.SeriePrimeraRef))
            {
                sRef = " - " + XmlUtils.DescripcionTipoCfe(cfe.TipoCfePrimeraRef.Value) + " " + cfe.SeriePrimeraRef.Trim() + cfe.NumeroPrimeraRef.ToString() + (cfe.CountRef > 1 ? " +" + (cfe.CountRef - 1).ToString() + " " : "");
            }
            // Serie appears only when non-empty, as "Ser.<serie> ". The number is NumeroCfne for a
            // CfeEmitido and the numeric Numero otherwise.
            mov.Descripcion = String.Format("{0} Nro.{1} {2} {3} {4}{5}",
                strComienzo,
                cfe.Id,
                descripcionTipo,
                (!string.IsNullOrEmpty(cfe.Serie) ? "Ser." + cfe.Serie.Trim() + " " : ""),
                (!esCfe ? cfe.Numero.ToString() : cfe.NumeroCfne),
                sRef);
            mov.IdEmpresa = cfe.IdEmpresa;
            mov.Moneda = cfe.TipoMoneda;
            // Any document that is not a CfeEmitido is cast to CfeRecibido and counts as annulled
            // when its status is Anulado. A cast of another type would throw.
            mov.Anulado = esCfe ? cfe.Anulado : ((CfeRecibido)cfe).Estado == EstadoCfeRecibido.Anulado;
            if (cfe.GetType() == typeof(CfeEmitido)) mov.Observado = ((CfeEmitido)cfe).ObservadoPorDgi;
            // The sides are mirrored from the customer case: a credit note goes to Debe and every
            // other document goes to Haber.
            if (XmlUtils.EsNotaCredito(cfe.TipoCfe))
            {
                mov.MontoDebe = cfe.MontoTotalAPagar;
            }
            else
            {
                mov.MontoHaber = cfe.MontoTotalAPagar;
            }
            // Only "Ctd" movements carry the commercial rejection and statement rejection flags,
            // read from the received-document status.
            if (strComienzo == "Ctd")
            {
                mov.RechazoComercial = ((CfeRecibido)cfe).Estado == EstadoCfeRecibido.Rechazado;
                mov.RechazoEstadoCuenta = ((CfeRecibido)cfe).RechazoEstadoCuenta;
            }
            return mov;
        }

        /// <summary>
        /// balanceAnterior holds the previous debit total, credit total and balance date. Null
        /// totals count as zero, and a missing tuple throws.
        /// </summary>
        private Tuple<decimal?, decimal?, DateTime> UpdateCustomerBalances(ITransactionDescriptor td, long idEmpresa, int moneda, string rut, Tuple<decimal?, decimal?, DateTime> balanceAnterior, DateTime HastaFecha)
        {
            var primeroDelMesHasta = new DateTime(HastaFecha.Year, HastaFecha.Month, 1);
            if (balanceAnterior == null)
            {
                throw new ApplicationException(string.Format("No existe balance actualizado de empresa: {0} Rut: {1}", idEmpresa, rut));
            }

            // Processing starts on the first day of the month after the stored balance date. For
            // example, if the stored balance closes month 3 and HastaFecha falls in month 6,
            // months 4, 5 and 6 each get one row.
            DateTime primeroDeMesDeDesde = new DateTime(balanceAnterior.Item3.AddMonths(1).Year, balanceAnterior.Item3.AddMonths(1).Month, 1);
            // This value is what gets returned when the loop never runs, because HastaFecha is not
            // past the stored balance's month. In that case, the unchanged totals come back dated
            // at the end of the following month, and no row is inserted.
            DateTime hastaDesde = new DateTime(primeroDeMesDeDesde.Year, primeroDeMesDeDesde.Month, DateTime.DaysInMonth(primeroDeMesDeDesde.Year, primeroDeMesDeDesde.Month));
            decimal montoDebe = balanceAnterior.Item1.GetValueOrDefault();
            decimal montoHaber = balanceAnterior.Item2.GetValueOrDefault();
            for (; primeroDeMesDeDesde <= primeroDelMesHasta; primeroDeMesDeDesde = primeroDeMesDeDesde.AddMonths(1))
            {
                // Each month's range runs from its first day to its last day, found as the first
                // day of the next month minus one day.
                var sumars = SumCustomerMovements(td, idEmpresa, moneda, rut, primeroDeMesDeDesde, primeroDeMesDeDesde.AddMonths(1).AddDays(-1));
                montoDebe += sumars.Item1;
                montoHaber += sumars.Item2;
                hastaDesde = new DateTime(primeroDeMesDeDesde.Year, primeroDeMesDeDesde.Month, DateTime.DaysInMonth(primeroDeMesDeDesde.Year, primeroDeMesDeDesde.Month));

                // The totals are cumulative, so each inserted row holds all movements up to that
                // month's end, not just that month's movements.
                dalServices.InsertBalanceCuentaCliente(td, idEmpresa, moneda, rut, montoDebe, montoHaber, hastaDesde);
            }//for

            return new Tuple<decimal?, decimal?, DateTime>(montoDebe, montoHaber, hastaDesde);
        }

        /// <summary>
        /// Works the same way as UpdateCustomerBalances, but sums supplier movements and writes
        /// supplier balance rows.
        /// </summary>
        private Tuple<decimal?, decimal?, DateTime> UpdateSupplierBalances(ITransactionDescriptor td, long idEmpresa, int moneda, string rut, Tuple<decimal?, decimal?, DateTime> balanceAnterior, DateTime HastaFecha)
        {
            var primeroDelMesHasta = new DateTime(HastaFecha.Year, HastaFecha.Month, 1);
            if (balanceAnterior == null)
            {
                throw new ApplicationException(string.Format("No existe balance actualizado de empresa: {0} Rut: {1}", idEmpresa, rut));
            }

            var primeroDeMesDeDesde = new DateTime(balanceAnterior.Item3.AddMonths(1).Year, balanceAnterior.Item3.AddMonths(1).Month, 1);
            var hastaDesde = new DateTime(primeroDeMesDeDesde.Year, primeroDeMesDeDesde.Month, DateTime.DaysInMonth(primeroDeMesDeDesde.Year, primeroDeMesDeDesde.Month));
            decimal montoDebe = balanceAnterior.Item1.GetValueOrDefault();
            decimal montoHaber = balanceAnterior.Item2.GetValueOrDefault();
            for (; primeroDeMesDeDesde <= primeroDelMesHasta; primeroDeMesDeDesde = primeroDeMesDeDesde.AddMonths(1))
            {
                var sumars = SumSupplierMovements(td, idEmpresa, moneda, rut, primeroDeMesDeDesde, primeroDeMesDeDesde.AddMonths(1).AddDays(-1));
                montoDebe += sumars.Item1;
                montoHaber += sumars.Item2;
                hastaDesde = new DateTime(primeroDeMesDeDesde.Year, primeroDeMesDeDesde.Month, DateTime.DaysInMonth(primeroDeMesDeDesde.Year, primeroDeMesDeDesde.Month));

                dalServices.InsertBalanceCuentaProveedor(td, idEmpresa, moneda, rut, montoDebe, montoHaber, hastaDesde);
            }//for

            return new Tuple<decimal?, decimal?, DateTime>(montoDebe, montoHaber, hastaDesde);
        }

        /// <summary>
        /// Adds up the debit and credit amounts of the customer's movements in the range. Null
        /// amounts count as zero.
        /// </summary>
        private Tuple<decimal, decimal> SumCustomerMovements(ITransactionDescriptor td, long userIdEmpresa, int moneda, string rut, DateTime desde, DateTime hasta)
        {
            decimal montoDebe = 0;
            decimal montoHaber = 0;
            List<MovimientoCuentaCliente> movimientos = GetClientAccountMovements(td, userIdEmpresa, rut, desde, hasta, null);
            foreach (var mov in movimientos)
            {
                // Annulled or observed movements add nothing. A null flag counts as false, so that
                // movement is included.
                if (!mov.Anulado.GetValueOrDefault() && !mov.Observado.GetValueOrDefault())
                {
                    montoDebe += mov.MontoDebe.GetValueOrDefault();
                    montoHaber += mov.MontoHaber.GetValueOrDefault();
                }
            }
            return new Tuple<decimal, decimal>(montoDebe, montoHaber);
        }
        /// <summary>
        /// The supplier counterpart of SumCustomerMovements, with the same exclusion of annulled or
        /// observed movements and the same zero for null amounts.
        /// </summary>
        private Tuple<decimal, decimal> SumSupplierMovements(ITransactionDescriptor td, long userIdEmpresa, int moneda, string rut, DateTime desde, DateTime hasta)
        {
            decimal montoDebe = 0;
            decimal montoHaber = 0;
            List<MovimientoCuentaProveedor> movimientos = GetSupplierAccountMovements(td, userIdEmpresa, rut, desde, hasta, null);
            foreach (var mov in movimientos)
            {
                if (!mov.Anulado.GetValueOrDefault() && !mov.Observado.GetValueOrDefault())
                {
                    montoDebe += mov.MontoDebe.GetValueOrDefault();
                    montoHaber += mov.MontoHaber.GetValueOrDefault();
                }
            }
            return new Tuple<decimal, decimal>(montoDebe, montoHaber);
        }

        #endregion

    }
}
