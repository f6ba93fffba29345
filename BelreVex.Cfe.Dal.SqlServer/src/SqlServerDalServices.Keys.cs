/*
 * Defines value-equality keys for grouping CFE totals: one by day and CFE type, and one by
 * receiver and CFE type. It also adds CachedDelegates' selector fields over
 * ComprobanteTotalesFechaComprobante rows. Each key stores its parts in get-only properties set by
 * the constructor and compares them part by part with default equality. It hashes through a Tuple
 * of the same parts, so two keys built from equal values fall into one dictionary entry and one
 * group. Keys with different generic arguments never compare equal.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices
    {
        private sealed partial class CachedDelegates
        {
            // The selectors BuildTotals fills on first use.
            internal Func<ComprobanteTotalesFechaComprobante, int> CantidadSelector;
            /// <summary>
            /// Like any reference field, each selector stays null until something assigns it.
            /// </summary>
            internal Func<ComprobanteTotalesFechaComprobante, decimal> MontoNoGravadoSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> MontoExportacionYAsimiladosSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> MontoImpuestoPercibidoSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> MontoIvaEnSuspensoSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> MontoNetoIvaTasaMinimaSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> MontoNetoIvaTasaBasicaSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> MontoNetoIvaOtraTasaSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> TotalIvaTasaMinimaSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> TotalIvaTasaBasicaSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> TotalIvaOtraTasaSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> MontoTotalSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> TotalMontoRetenidoSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> MontoNoFacturableSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> MontoTotalAPagarSelector;
            internal Func<ComprobanteTotalesFechaComprobante, decimal> TotalCreditosFiscalesSelector;
        }
    }

    /// <summary>
    /// Grouping key of day totals: year, month, day and CFE type, equal when all four are.
    /// </summary>
    internal sealed class DateCfeKey<TYear, TMes, TDia, TTipoCfe>
    {
        /// <summary>
        /// The properties are get-only, so a key cannot change after construction and its hash
        /// stays valid while it sits in a dictionary.
        /// </summary>
        public DateCfeKey(TYear year, TMes mes, TDia dia, TTipoCfe tipoCfe)
        {
            Year = year;
            Mes = mes;
            Dia = dia;
            TipoCfe = tipoCfe;
        }

        public TYear Year { get; }
        public TMes Mes { get; }
        public TDia Dia { get; }
        public TTipoCfe TipoCfe { get; }

        public override bool Equals(object obj)
        {
            // The as cast yields null for a null argument, another type, or this key with
            // different type arguments, and each of those cases returns false.
            var other = obj as DateCfeKey<TYear, TMes, TDia, TTipoCfe>;
            return other != null
                && EqualityComparer<TYear>.Default.Equals(Year, other.Year)
                && EqualityComparer<TMes>.Default.Equals(Mes, other.Mes)
                && EqualityComparer<TDia>.Default.Equals(Dia, other.Dia)
                && EqualityComparer<TTipoCfe>.Default.Equals(TipoCfe, other.TipoCfe);
        }

        public override int GetHashCode()
        {
            // Tuple hashes each part with its default comparer, which matches Equals. Keys (2024,
            // 3, 15, 111) built twice are equal and hash alike, so they form one group, and null
            // parts are allowed.
            return Tuple.Create(Year, Mes, Dia, TipoCfe).GetHashCode();
        }
    }

    /// <summary>
    /// Grouping key of totals by principal: currency, document type and number, business name
    /// and CFE type, equal when all five are.
    /// </summary>
    internal sealed class ReceiverCfeKey<TMoneda, TTipoDoc, TDoc, TRazonSocial, TTipoCfe>
    {
        public ReceiverCfeKey(TMoneda tipoMoneda, TTipoDoc tipoDoc, TDoc doc, TRazonSocial razonSocial, TTipoCfe tipoCfe)
        {
            TipoMoneda = tipoMoneda;
            TipoDoc = tipoDoc;
            Doc = doc;
            RazonSocial = razonSocial;
            TipoCfe = tipoCfe;
        }

        public TMoneda TipoMoneda { get; }
        public TTipoDoc TipoDoc { get; }
        public TDoc Doc { get; }
        public TRazonSocial RazonSocial { get; }
        public TTipoCfe TipoCfe { get; }

        public override bool Equals(object obj)
        {
            var other = obj as ReceiverCfeKey<TMoneda, TTipoDoc, TDoc, TRazonSocial, TTipoCfe>;
            // Tuple equality compares part by part with each type's default equality, giving the
            // same result as DateCfeKey's explicit checks. A null RazonSocial equals only another
            // null.
            return other != null && Tuple.Create(TipoMoneda, TipoDoc, Doc, RazonSocial, TipoCfe)
                .Equals(Tuple.Create(other.TipoMoneda, other.TipoDoc, other.Doc, other.RazonSocial, other.TipoCfe));
        }

        public override int GetHashCode()
        {
            // The hash comes from the same five parts Equals compares, so equal keys always hash
            // alike.
            return Tuple.Create(TipoMoneda, TipoDoc, Doc, RazonSocial, TipoCfe).GetHashCode();
        }
    }
}
