/*
 * Turns received CFEs, customer receipts, received and issued reserves, and supplier receipts into
 * customer or supplier account movements. BuildAccountMovements is the only method here that
 * combines lists; it feeds each item to a per-kind converter and keeps the non-null results. Each
 * converter copies date, owner ids, currency, amount and the annulled flag, and composes a
 * readable description. That description can end with a suffix naming the first referenced
 * document and how many other references there are. The reserve converters write that suffix back
 * into the source object's Descripcion.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Runtime.Caching;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Dal.SqlServer;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Output order is fixed: every movement from cfesRecibidos first, then receipts, then
        /// received reserves, each in list order. A null list is skipped rather than throwing, so
        /// all three null yields an empty list.
        /// </summary>
        private List<MovimientoCuentaCliente> BuildAccountMovements(global::BelreVex.Cfe.Common.ITransactionDescriptor td, List<global::BelreVex.Cfe.Common.Entities.Recibo> cfesRecobidosRecibo, List<global::BelreVex.Cfe.Common.Entities.ResguardoRecibido> resguardosRecibidos, List<CfeBase> cfesRecibidos)
        {
            List<MovimientoCuentaCliente> retValue = new List<MovimientoCuentaCliente>();
            if (cfesRecibidos != null)
            {
                foreach (CfeBase cfe in cfesRecibidos)
                {
                    MovimientoCuentaCliente m = BuildCustomerAccountMovement(td, cfe, false);
                    // Null movements are dropped, so the result can be shorter than the combined
                    // inputs.
                    if (m != null) retValue.Add(m);
                }
            }
            if (cfesRecobidosRecibo != null)
            {
                foreach (global::BelreVex.Cfe.Common.Entities.Recibo r in cfesRecobidosRecibo)
                {
                    MovimientoCuentaCliente m = CreateCustomerMovementFromReceipt(td, r);
                    if (m != null) retValue.Add(m);
                }
            }
            if (resguardosRecibidos != null)
            {
                foreach (global::BelreVex.Cfe.Common.Entities.ResguardoRecibido r in resguardosRecibidos)
                {
                    MovimientoCuentaCliente m = CreateCustomerMovementFromReceivedReserve(td, r);
                    if (m != null) retValue.Add(m);
                }
            }
            return retValue;
        }

        /// <summary>
        /// Converts an issued reserve into a supplier movement booked on the debit side
        /// (MontoDebe).
        /// </summary>
        private global::BelreVex.Cfe.Common.Entities.MovimientoCuentaProveedor CreateSupplierMovementFromIssuedReserve(global::BelreVex.Cfe.Common.ITransactionDescriptor td, global::BelreVex.Cfe.Common.Entities.ResguardoEmitido r)
        {

            MovimientoCuentaProveedor m = new MovimientoCuentaProveedor();
            {
                m = new MovimientoCuentaProveedor();
                m.Fecha = r.Fecha;
                // Defaulting to "" lets the concatenations below run on a null description. The
                // reference suffix is then assigned back to r.Descripcion, so the caller's object
                // is changed too.
                if (r.Descripcion == null) r.Descripcion = "";

                // A CFE reference takes priority and a CFNE reference is used only when there is
                // no CFE series. When the series is set, the matching type must have a value or
                // .Value throws. With CountRef 3, the suffix gains "+2 Otras referencias"; with 1
                // or less it gains nothing.
                if (!string.IsNullOrEmpty(r.SeriePrimeraRefCfe))
                {
                    r.Descripcion = r.Descripcion +
                                    " Ref.: " + XmlUtils.DescripcionTipoCfe(r.TipoCfePrimeraRefCfe.Value, true) + " Serie: " + r.SeriePrimeraRefCfe.Trim() + " Numero: " + r.NumeroPrimeraRefCfe.ToString() +
                                    (r.CountRef > 1 ? "+" + (r.CountRef - 1).ToString() + " Otras referencias" : "") +
                                    "   ";
                }
                else if (!string.IsNullOrEmpty(r.SeriePrimeraRefCfne))
                {
                    r.Descripcion = r.Descripcion +
                                    " Ref.: " + XmlUtils.DescripcionTipoCfne(r.TipoCfePrimeraRefCfne.Value, true) + " Serie: " + (string.IsNullOrEmpty(r.SeriePrimeraRefCfne) ? "" : r.SeriePrimeraRefCfne.Trim() + ") Número: " + r.NumeroPrimeraRefCfne) +
                                    (r.CountRef > 1 ? "+" + (r.CountRef - 1).ToString() + " Otras referencias" : "") +
                                    "   ";
                }

                // The already extended r.Descripcion goes last, after the reserve's own id, series
                // and number.
                m.Descripcion = string.Format("Resguardo Emitido Id:{0} Serie:{1} Nro:{2} {3}", r.Id, r.Serie, r.Numero, r.Descripcion);
                m.IdProveedor = r.IdProveedor;
                m.IdEmpresa = r.IdEmpresa;
                m.Moneda = r.Moneda;
                m.MontoDebe = r.Monto;
                m.Anulado = r.Anulado;
            }

            return m;
        }

        /// <summary>
        /// Converts a received reserve into a customer movement booked on the credit side
        /// (MontoHaber). It follows the same description steps as the issued-reserve converter but
        /// has only a CFE reference.
        /// </summary>
        private global::BelreVex.Cfe.Common.Entities.MovimientoCuentaCliente CreateCustomerMovementFromReceivedReserve(global::BelreVex.Cfe.Common.ITransactionDescriptor td, global::BelreVex.Cfe.Common.Entities.ResguardoRecibido r)
        {

            MovimientoCuentaCliente m = new MovimientoCuentaCliente();
            {
                m = new MovimientoCuentaCliente();
                m.Fecha = r.Fecha;
                // As with issued reserves, the suffix built below is stored back into
                // r.Descripcion.
                if (r.Descripcion == null) r.Descripcion = "";

                if (!string.IsNullOrEmpty(r.SeriePrimeraRef))
                {
                    r.Descripcion = r.Descripcion +
                                    " Ref.: " + XmlUtils.DescripcionTipoCfe(r.TipoCfePrimeraRef.Value, true) + " Serie: " + (!string.IsNullOrEmpty(r.SeriePrimeraRef) ? r.SeriePrimeraRef.Trim() + ") Número: " : "" ) + r.NumeroPrimeraRef.ToString() +
                                    (r.CountRef  > 1 ? "+" + (r.CountRef -1).ToString() + " Otras referencias" : "") +
                                    "   ";
                }

                m.Descripcion = string.Format("Resguardo Recibido Id:{0} Serie:{1} Nro:{2} {3}", r.Id, r.Serie, r.Numero, r.Descripcion);
                m.IdCliente = r.IdCliente;
                m.IdEmpresa = r.IdEmpresa;
                m.Moneda = r.Moneda;
                m.MontoHaber = r.Monto;
                m.Anulado = r.Anulado;
            }

            return m;
        }


        /// <summary>
        /// Builds a customer credit movement (MontoHaber) from a receipt. Unlike the reserve
        /// converters, it puts the text into a local string and leaves r.Descripcion unchanged.
        /// </summary>
        private global::BelreVex.Cfe.Common.Entities.MovimientoCuentaCliente CreateCustomerMovementFromReceipt(global::BelreVex.Cfe.Common.ITransactionDescriptor td, global::BelreVex.Cfe.Common.Entities.Recibo r)
        {
            string s;

            MovimientoCuentaCliente m = new MovimientoCuentaCliente();
            m.Fecha = r.Fecha;
            // The first matching case wins. A non-zero IdCfeCobranza gives the collection series
            // and number. Otherwise a Numero other than 0 and -1 gives "Nro:". A Numero of -1
            // gives "Proveedor:", and Numero 0 gives the bare description. Example: IdCfeCobranza
            // null, Numero 15, Descripcion "x" gives "Nro:15  : x".
            if (r.IdCfeCobranza != null && r.IdCfeCobranza != 0)
                s = string.Format("Cobranza Serie:{0} Nro:{1} {2}", r.SerieCob, r.NumeroCob, r.Descripcion == null ? "" : " : " + r.Descripcion);
            else if (r.Numero != 0 && r.Numero != -1)
                s = string.Format("Nro:{0} {1}", r.Numero, r.Descripcion == null ? "" : " : " + r.Descripcion);
            else if (r.Numero == -1)
                s = string.Format("Proveedor: {0}", r.Descripcion == null ? "" : " : " + r.Descripcion);
            else
                s = string.Format("{0}", r.Descripcion);

            // This adds the same reference suffix as the reserve converters, with the same
            // requirement that TipoCfePrimeraRef has a value whenever SeriePrimeraRef is
            // non-empty.
            if (!string.IsNullOrEmpty(r.SeriePrimeraRef))
            {
                s = s +
                                " Ref.: " + XmlUtils.DescripcionTipoCfe(r.TipoCfePrimeraRef.Value, true) + " Serie: " + (!string.IsNullOrEmpty(r.SeriePrimeraRef) ? r.SeriePrimeraRef.Trim() + " : " : "") + r.NumeroPrimeraRef.ToString() +
                                (r.CountRef > 1 ? "+" + (r.CountRef - 1).ToString() + " Otras referencias" : "") +
                                "   ";
            }

            // Continuing the example with Id 7: "Recibo Id:7 Nro:Nro:15  : x", since s already
            // carries its own prefix.
            m.Descripcion = string.Format("Recibo Id:{0} Nro:{1}",r.Id, s);
            m.IdCliente = r.IdCliente;
            m.IdEmpresa = r.IdEmpresa;
            m.Moneda = r.Moneda;
            m.MontoHaber = r.Monto;
            m.Anulado = r.Anulado;
            // IdCorregido is copied only by the two receipt converters; the reserve converters
            // leave it unset.
            m.IdCorregido = r.IdCorregido;

            return m;
        }

        /// <summary>
        /// Mirrors the customer receipt converter for supplier receipts, using the same case order
        /// and suffix. It fills IdProveedor instead of IdCliente.
        /// </summary>
        private global::BelreVex.Cfe.Common.Entities.MovimientoCuentaProveedor CreateSupplierMovementFromReceipt(global::BelreVex.Cfe.Common.ITransactionDescriptor td, global::BelreVex.Cfe.Common.Entities.ReciboProveedor r)
        {
            string s;

            MovimientoCuentaProveedor m = new MovimientoCuentaProveedor();
            m.Fecha = r.Fecha;
            if (r.IdCfeCobranza != null && r.IdCfeCobranza != 0)
                s = string.Format("Cobranza Serie:{0} Nro:{1} {2}", r.SerieCob, r.NumeroCob, r.Descripcion == null ? "" : " : " + r.Descripcion);
            else if (r.Numero != 0 && r.Numero != -1)
                s = string.Format("Nro:{0} {1}", r.Numero, r.Descripcion == null ? "" : " : " + r.Descripcion);
            else if (r.Numero == -1)
                s = string.Format("Proveedor: {0}", r.Descripcion == null ? "" : " : " + r.Descripcion);
            else
                s = string.Format("{0}", r.Descripcion);

            if (!string.IsNullOrEmpty(r.SeriePrimeraRef))
            {
                s = s +
                                " Ref.: " + XmlUtils.DescripcionTipoCfe(r.TipoCfePrimeraRef.Value, true) + " Serie: " + (!string.IsNullOrEmpty(r.SeriePrimeraRef) ? r.SeriePrimeraRef.Trim() + " : " : "") + r.NumeroPrimeraRef.ToString()+
                                (r.CountRef > 1 ? "+" + (r.CountRef - 1).ToString() + " Otras referencias" : "") +
                                "   ";
            }

            m.Descripcion = string.Format("Recibo Id:{0} Nro:{1}", r.Id, s);
            m.IdProveedor = r.IdProveedor;
            m.IdEmpresa = r.IdEmpresa;
            m.Moneda = r.Moneda;
            // Supplier receipts are booked as debit (MontoDebe), where customer receipts go to
            // MontoHaber.
            m.MontoDebe = r.Monto;
            m.Anulado = r.Anulado;
            m.IdCorregido = r.IdCorregido;

            return m;
        }
    }
}
