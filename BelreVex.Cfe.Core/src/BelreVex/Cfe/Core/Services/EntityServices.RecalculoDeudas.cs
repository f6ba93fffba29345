/*
 * Keeps the per-company tables of customer debt and supplier debt up to date, recalculating them
 * lazily before they are listed. Recalculation takes an exclusive per-company debt lock from a
 * shared lock manager and releases it in a finally block. Inside the lock it asks the data layer
 * which entities need recalculation, groups their ids by currency, and recalculates each currency
 * group in its own committed transaction. Initial calculation fills a table for the whole company
 * only when a one-row page comes back empty. The list methods build the set of entities to
 * recalculate from a date and group their currencies by entity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, Common.Services.IEntityServices
    {
        /// <summary>
        /// Takes the company debt lock around both the read and the recalculation, so two requests
        /// for the same company cannot recalculate at once. The read uses the caller's transaction,
        /// but each write uses a new transaction that is committed right away.
        /// </summary>
        public void recalcularClientes(ITransactionDescriptor td,DeudoresFilter filter, string login, string rutEmpresa)
        {
            PosErpProcessorRequestLockManager lockManager = PosErpProcessorRequestLockManager.GetInstance();
            object lock_context = lockManager.ObtenerAccesoExclusivoDeuda(filter.IdEmpresa.ToString());
            try
            {
                List<Deudor> deudores = dalServices.GetClientesARecalcular(td, filter, login, rutEmpresa);
                List<Tuple<string, List<long>>> gMoneda = new List<Tuple<string, List<long>>>();
                if (deudores != null)
                {
                    foreach (var r in deudores)
                    {
                        // Finds the existing group for this currency, or null. For example,
                        // customers (1,"UYU"), (2,"USD"), (3,"UYU") give [("UYU",[1,3]),
                        // ("USD",[2])], which leads to two CalcularDeudaCliente calls.
                        var current_group = gMoneda.Count == 0 ? null : gMoneda.Where((t) => t.Item1 == r.Moneda).Count() == 0 ? null : gMoneda.Where((t) => t.Item1 == r.Moneda).First();
                        if (current_group != null)
                        {
                            current_group.Item2.Add(r.IdCliente);
                        }
                        else
                        {
                            gMoneda.Add(new Tuple<string, List<long>>(r.Moneda, new List<long> { r.IdCliente }));
                        }
                    }
                }
                if (gMoneda.Count > 0)
                {
                    foreach (var g in gMoneda)
                    {
                        // One transaction per currency group, so a group that has already been
                        // committed stays committed if a later group throws.
                        using (ITransactionDescriptor td2 = dalServices.GetTransactionDescriptor(true))
                        {
                            dalServices.CalcularDeudaCliente(td2, filter.IdEmpresa, filter.PorVencimiento, g.Item1, g.Item2);
                            td2.Transaction.Commit();
                        }
                    }
                }
            }
            finally
            {
                // Releases the lock even when the read or a recalculation throws, so later
                // requests for the same company are not blocked.
                lockManager.LiberarAccesoExclusivo(lock_context);
            }
        }
        /// <summary>
        /// Fills the customer debt table for the whole company, passing null currency and ids, only
        /// when a page of size 1 comes back empty. The check and the calculation run under the same
        /// company lock, so two callers cannot both find the table empty and both fill it.
        /// </summary>
        public void CalculoInicialDeuda(int idEmpresa, bool porVencimiento)
        {
            PosErpProcessorRequestLockManager lockManager = PosErpProcessorRequestLockManager.GetInstance();
            object lock_context = lockManager.ObtenerAccesoExclusivoDeuda(idEmpresa.ToString());
            try
            {
                DeudoresFilter clifilter = new DeudoresFilter()
                {
                    IdEmpresa = idEmpresa,
                    PorVencimiento = porVencimiento
                };
                using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
                {
                    List<Deudor> deudores = dalServices.GetDeudoresWithFilterPage(dalServices.GetTransactionDescriptor(), clifilter, 1, 1, null, null);
                    bool noHayRegistros = deudores == null || deudores.Count == 0;
                    if (noHayRegistros)
                    {
                        using (ITransactionDescriptor td2 = dalServices.GetTransactionDescriptor(true))
                        {
                            Logger.Info("CalculoInicialDeuda porVencimiento:" + porVencimiento.ToString() + " idEmpresa:" + idEmpresa.ToString());
                            dalServices.CalcularDeudaCliente(td2, idEmpresa, porVencimiento, null, null);
                            td2.Transaction.Commit();
                        }
                    }
                }
            }
            finally
            {
                lockManager.LiberarAccesoExclusivo(lock_context);
            }
        }
        /// <summary>
        /// Same one-row emptiness check as the initial calculation but without the lock, so the
        /// answer can change before the caller acts on it.
        /// </summary>
        public bool TablaDeudoresVacia(int idEmpresa, bool porVencimiento)
        {
            DeudoresFilter clifilter = new DeudoresFilter()
            {
                IdEmpresa = idEmpresa,
                PorVencimiento = porVencimiento
            };
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                List<Common.Entities.Deudor> deudores = dalServices.GetDeudoresWithFilterPage(dalServices.GetTransactionDescriptor(), clifilter, 1, 1, null, null);
                return deudores == null || deudores.Count == 0;
            }
        }
        /// <summary>
        /// Builds the list of customers to recalculate from a date, each with the currencies
        /// involved. With an empty table every initialized customer is returned. Otherwise, a
        /// company parameter set to "1" selects the customers that the data layer reports for
        /// recalculation from a date; any other value takes the initialized customers and removes
        /// those that already have a recalculation.
        /// </summary>
        public List<Tuple<long, string, List<string>>> ObtenerListaDeudoresRecalcularFecha(DeudoresFilter filter, bool tablaVacia)
        {
            Usuario loggedUser = GetSessionUser();
            Dictionary<string, List<string>> alcance = null;
            Empresa em = null;
            if (loggedUser != null)
            {
                em = Empresa.Get(filter.IdEmpresa);
                alcance = ServicesFactoryProvider.GetInstance().GetSecurityServices().ObtenerAlcanceVisionDeudores(em.Rut, loggedUser.Login);
            }
            // The login narrows the query only when the security service returned a vision scope
            // for the session user; without a user, both login and RUT stay null.
            string login = alcance != null ? loggedUser.Login : null;
            string rutEmpresa = em != null ? em.Rut : null;
            List<Tuple<long, string,string>> lst = new List<Tuple<long, string,string>>();
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                if (tablaVacia)
                {
                    lst = dalServices.GetClientesInicializados(td,filter.IdEmpresa);
                }
                else
                {
                    // The parameter name depends on the mode, for example
                    // "CALCULO_gVencimiento_DESDECERO" when PorVencimiento is true and
                    // "CALCULO_gEmision_DESDECERO" otherwise.
                    ParametroNvDeEmpresa pdre = GetParametroNvDeEmpresa(filter.IdEmpresa, "CALCULO_g" + (filter.PorVencimiento ? "Vencimiento" : "Emision") + "_DESDECERO");
                    if (pdre != null && pdre.Valor == "1")
                    {
                        var lst_filtrosNuevos = dalServices.GetClientesARecalcularAPartirDe(td, filter, login, rutEmpresa);
                        if(lst_filtrosNuevos != null)
                        {
                            foreach (var r in lst_filtrosNuevos)
                            {
                                lst.Add(new Tuple<long, string,string>(r.IdCliente, r.RazonSocial,r.Moneda));
                            }
                        }
                    }
                    else
                    {
                        lst = dalServices.GetClientesInicializados(td,filter.IdEmpresa);
                        var conRecalculo = dalServices.GetClientesConRecalcularAPartirDe(td,filter.IdEmpresa, filter.PorVencimiento);
                        if (conRecalculo != null)
                        {
                            foreach (var c in conRecalculo)
                            {
                                // Tuple equality compares every component, so a row is removed
                                // only when id, name and currency all match; each call removes
                                // only the first such row.
                                lst.Remove(new Tuple<long, string,string>(c.Item1, c.Item2,c.Item3));
                            }
                        }
                    }                    
                }
            }
            // Groups rows by customer id, keeping the name from the first row. For example,
            // (7,"A","UYU") and (7,"A","USD") become (7,"A",["UYU","USD"]).
            List<Tuple<long, string, List<string>>> agrupados = new List<Tuple<long, string, List<string>>>();
            if (lst != null)
            {
                foreach (var r in lst)
                {
                    var grupo = agrupados.Find((a) => a.Item1 == r.Item1);
                    if (grupo != null)
                    {
                        grupo.Item3.Add(r.Item3);
                    }
                    else
                    {
                        grupo = new Tuple<long, string, List<string>>(r.Item1, r.Item2, new List<string>());
                        grupo.Item3.Add(r.Item3);
                        agrupados.Add(grupo);
                    }
                }
            }
            return agrupados;
        }
        #region Deuda por proveedores

        /// <summary>
        /// Recalculates pending supplier debt before reading the first page, so the page reflects
        /// it. The stopwatch covers the recalculation as well as the query, and a warning is logged
        /// when the total exceeds SlowCalculationSeconds.
        /// </summary>
        public List<ProveedorDeuda> GetProveedorDeudaWithFilterFirst(Common.Entities.ProveedorDeudaFilter filter, int pageSize, out int totalRows)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            Usuario loggedUser = GetSessionUser();
            Common.Entities.Empresa em = null;

            // The company, and with it the RUT filter, is resolved only when there is a session
            // user; otherwise the data layer gets a null RUT.
            if (loggedUser != null)
                em = Common.Entities.Empresa.Get(filter.IdEmpresa);
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                string rutEmpresa = em != null ? em.Rut : null;
                recalcularProveedores(td, filter, rutEmpresa);
                List<ProveedorDeuda> lst = dalServices.GetProveedorDeudaWithFilterFirst(td, filter, pageSize, rutEmpresa, out totalRows);
                sw.Stop();
                TimeSpan dbcallTime = sw.Elapsed;
                if (dbcallTime.TotalSeconds > SlowCalculationSeconds)
                {
                    Logger.Warn("GetProveedorDeudaWithFilterFirst(). Begin. Tiempo de llamada a dal deuda por receptor mayor a : " + SlowCalculationSeconds.ToString() +
                        " segundos . Delay:" + dbcallTime.TotalSeconds.ToString() + " estacion:" + em?.Id.ToString() + " rut:" + em?.Rut + " razon: " + em?.RazonSocial);
                }
                return lst;
            }
        }
        /// <summary>
        /// Same flow as the first-page method for a given page number; totalRows is not returned
        /// here.
        /// </summary>
        public List<ProveedorDeuda> GetProveedorDeudaWithFilterPage(Common.Entities.ProveedorDeudaFilter filter, int pageSize, int pageNumber)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            Usuario loggedUser = GetSessionUser();
            Common.Entities.Empresa em = null;

            if (loggedUser != null)
            {
                em = Common.Entities.Empresa.Get(filter.IdEmpresa);
            }
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                string rutEmpresa = em != null ? em.Rut : null;
                recalcularProveedores(td,filter, rutEmpresa);
                List<ProveedorDeuda> lst = dalServices.GetProveedorDeudaWithFilterPage(td,filter, pageSize, pageNumber, rutEmpresa);
                sw.Stop();
                TimeSpan dbcallTime = sw.Elapsed;
                if (dbcallTime.TotalSeconds > SlowCalculationSeconds)
                {
                    Logger.Warn("GetProveedorDeudaWithFilterPage. Begin. Tiempo de llamada a dal deuda por proveedores mayor a : " + SlowCalculationSeconds.ToString() +
                        " segundos . Delay:" + dbcallTime.TotalSeconds.ToString() + " estacion:" + em?.Id.ToString() + " rut:" + em?.Rut + " razon: " + em?.RazonSocial);
                }
                return lst;
            }
        }
        /// <summary>
        /// Supplier version of the customer recalculation. It groups supplier ids by currency under
        /// the company debt lock and commits one transaction per currency group; the caller's
        /// transaction is used only to read the suppliers to recalculate.
        /// </summary>
        public void recalcularProveedores(ITransactionDescriptor td,ProveedorDeudaFilter filter, string rutEmpresa)
        {
            PosErpProcessorRequestLockManager lockManager = PosErpProcessorRequestLockManager.GetInstance();
            object lock_context = lockManager.ObtenerAccesoExclusivoDeuda(filter.IdEmpresa.ToString());
            try
            {
                List<ProveedorDeuda> receptores = dalServices.GetProveedoresARecalcular(td,filter, rutEmpresa);
                List<Tuple<string, List<long>>> gMoneda = new List<Tuple<string, List<long>>>();
                if (receptores != null)
                {
                    foreach (var r in receptores)
                    {
                        // Example: suppliers (4,"USD") and (9,"USD") form a single group
                        // ("USD",[4,9]), which leads to one CalcularDeudaProveedor call.
                        var current_group = gMoneda.Count == 0 ? null : gMoneda.Where((t) => t.Item1 == r.Moneda).Count() == 0 ? null : gMoneda.Where((t) => t.Item1 == r.Moneda).First();
                        if (current_group != null)
                        {
                            current_group.Item2.Add(r.IdProveedor);
                        }
                        else
                        {
                            gMoneda.Add(new Tuple<string, List<long>>(r.Moneda, new List<long> { r.IdProveedor }));
                        }
                    }
                }
                if (gMoneda.Count > 0)
                {
                    foreach(var g in gMoneda)
                    {
                        using (ITransactionDescriptor td2 = dalServices.GetTransactionDescriptor( true))
                        {
                            dalServices.CalcularDeudaProveedor(td2, filter.IdEmpresa, filter.PorVencimiento, g.Item1, g.Item2);
                            td2.Transaction.Commit();
                        }
                    }
                }
            }
            finally
            {
                // Released in finally so that a failed recalculation does not leave the company's
                // debt lock held.
                lockManager.LiberarAccesoExclusivo(lock_context);
            }
        }
        #endregion
        #region FUNCIONES PARA CALCULAR Y ACTUALIZAR LAS TABLAS DE DEUDAS DE MANERA "LAZY" conforme se calcularon las listas
        /// <summary>
        /// Fills the supplier debt table for the whole company only when a one-row page comes back
        /// empty. It shares the customer-side lock key, so customer and supplier debt work for one
        /// company is serialized.
        /// </summary>
        public void CalculoInicialDeudaProveedor(int idEmpresa, bool porVencimiento)
        {
            PosErpProcessorRequestLockManager lockManager = PosErpProcessorRequestLockManager.GetInstance();
            object lock_context = lockManager.ObtenerAccesoExclusivoDeuda(idEmpresa.ToString());
            try
            {
                ProveedorDeudaFilter filter = new ProveedorDeudaFilter()
                {
                    IdEmpresa = idEmpresa,
                    PorVencimiento = porVencimiento
                };
                using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
                {
                    List<ProveedorDeuda> deudores = dalServices.GetProveedorDeudaWithFilterPage(dalServices.GetTransactionDescriptor(), filter, 1, 1, null);
                    bool noHayRegistros = deudores == null || deudores.Count == 0;
                    if (noHayRegistros)
                    {
                        using (ITransactionDescriptor td2 = dalServices.GetTransactionDescriptor(true))
                        {
                            Logger.Info("CalculoInicialDeuda porVencimiento:" + porVencimiento.ToString() + " idEmpresa:" + idEmpresa.ToString());
                            dalServices.CalcularDeudaProveedor(td2, idEmpresa, porVencimiento, null, null);
                            td2.Transaction.Commit();
                        }
                    }
                }
            }
            finally
            {
                lockManager.LiberarAccesoExclusivo(lock_context);
            }
        }
        /// <summary>
        /// Lock-free emptiness check of the supplier debt table, based on a page of size 1.
        /// </summary>
        public bool TablaProveedorDeudaVacia(int idEmpresa, bool porVencimiento)
        {
            ProveedorDeudaFilter filter = new ProveedorDeudaFilter()
            {
                IdEmpresa = idEmpresa,
                PorVencimiento = porVencimiento
            };
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                List<ProveedorDeuda> deudores = dalServices.GetProveedorDeudaWithFilterPage(dalServices.GetTransactionDescriptor(), filter, 1, 1, null);
                return deudores == null || deudores.Count == 0;
            }
        }
        /// <summary>
        /// Supplier counterpart of the customer list. The mode parameter is named
        /// "CALCULO_pDeudaVencimiento_DESDECERO" or "CALCULO_pDeudaEmision_DESDECERO", and only the
        /// company RUT, with no user scope, filters the query.
        /// </summary>
        public List<Tuple<long, string, List<string>>> ObtenerListaProveedorDeudaRecalcularFecha(ProveedorDeudaFilter filter, bool tablaVacia)
        {
            Usuario loggedUser = GetSessionUser();
            Empresa em = null;
            if (loggedUser != null)
            {
                em = Empresa.Get(filter.IdEmpresa);
            }
            string rutEmpresa = em != null ? em.Rut : null;
            List<Tuple<long, string, string>> lst = new List<Tuple<long, string, string>>();
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                if (tablaVacia)
                {
                    lst = dalServices.GetProveedoresInicializados(td, filter.IdEmpresa);
                }
                else
                {
                    ParametroNvDeEmpresa pdre = GetParametroNvDeEmpresa(filter.IdEmpresa, "CALCULO_pDeuda" + (filter.PorVencimiento ? "Vencimiento" : "Emision") + "_DESDECERO");
                    if (pdre != null && pdre.Valor == "1")
                    {
                        var lst_filtrosNuevos = dalServices.GetProveedorDeudaARecalcularAPartirDe(td, filter, rutEmpresa);
                        if (lst_filtrosNuevos != null)
                        {
                            foreach (var r in lst_filtrosNuevos)
                            {
                                lst.Add(new Tuple<long, string, string>(r.IdProveedor, r.RazonSocial, r.Moneda));
                            }
                        }
                    }
                    else
                    {
                        lst = dalServices.GetProveedoresInicializados(td,filter.IdEmpresa);
                        var conRecalculo = dalServices.GetProveedorDeudaConRecalcularAPartirDe(td, filter.IdEmpresa, filter.PorVencimiento);
                        if (conRecalculo != null)
                        {
                            foreach (var c in conRecalculo)
                            {
                                // Removes the first initialized row equal in id, name and currency
                                // to one that already has a recalculation.
                                lst.Remove(new Tuple<long, string, string>(c.Item1, c.Item2,c.Item3));
                            }
                        }
                    }

                }
            }
            // Agrupar por proveedor el listado de moneda para cada cliente
            List<Tuple<long, string, List<string>>> agrupados = new List<Tuple<long, string, List<string>>>();
            // Merges rows with the same supplier id into one entry holding all their currencies,
            // named after the first row seen.
            if (lst != null)
            {
                foreach (var r in lst)
                {
                    var grupo = agrupados.Find((a) => a.Item1 == r.Item1);
                    if (grupo != null)
                    {
                        grupo.Item3.Add(r.Item3);
                    }
                    else
                    {
                        grupo = new Tuple<long, string, List<string>>(r.Item1, r.Item2, new List<string>());
                        grupo.Item3.Add(r.Item3);
                        agrupados.Add(grupo);
                    }
                }
            }
            return agrupados;
        }
        #endregion
    }
}
