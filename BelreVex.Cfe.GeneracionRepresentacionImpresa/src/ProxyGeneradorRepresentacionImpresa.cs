/*
 * Exposes report generation, image rendering and printing across a remoting boundary by forwarding
 * each call unchanged to one inner GeneradorRepresentacionImpresa, created once in the constructor
 * and shared by all calls. Because it derives from MarshalByRefObject, callers in another
 * AppDomain get a proxy, and the lease override keeps the object alive indefinitely.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using Microsoft.Reporting.WinForms;
using BelreVex.Cfe.Common;


namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    /// <summary>
    /// Esta clase la uso solamente como Proxy para poder usarla via remoting
    /// </summary>
    public class ProxyGeneradorRepresentacionImpresa : MarshalByRefObject, IGeneradorRepresentacionImpresa
    {
        private readonly GeneradorRepresentacionImpresa _generadorRepresentacionImpresa;

        public void Timeout()
        {
             _generadorRepresentacionImpresa.Timeout();
        }

        public ProxyGeneradorRepresentacionImpresa(string instanceName, string configFile)
        {
            // The inner generator receives the instance name with "-AppDomain" appended, so its
            // name differs from the caller's.
            _generadorRepresentacionImpresa = new GeneradorRepresentacionImpresa(instanceName + "-AppDomain", configFile);
        }
        public void ReleaseReportViewerSandboxAppDomain()
        {
            // A throwaway LocalReport exists only to call ReleaseSandboxAppDomain on the
            // ReportViewer sandbox domain, then is disposed.
            var release = new LocalReport();
            release.ReleaseSandboxAppDomain();
            release.Dispose();
        }

        #region Implementation of IGeneradorRepresentacionImpresa


        public byte[] Generar(ParametrosBaseGenRepImpresa parametrosGeneracion, bool esImpresionDeTest = false)
        {
            return _generadorRepresentacionImpresa.Generar(parametrosGeneracion, esImpresionDeTest);
        }

        public List<byte[]> GenerarImagen(ParametrosBaseGenRepImpresa parametrosGeneracion,
            string formato,  int dpiX, int dpiY, bool esImpresionDeTest = false)
        {
            return _generadorRepresentacionImpresa.GenerarImagen(parametrosGeneracion, formato, dpiX, dpiY, esImpresionDeTest);

        }

        public void Imprimir(ParametrosBaseGenRepImpresa parametrosGeneracion, string impresora, int copias, bool esImpresionDeTest = false)
        {
            _generadorRepresentacionImpresa.Imprimir(parametrosGeneracion, impresora, copias, esImpresionDeTest);
        }

        #endregion


        public override object InitializeLifetimeService()
        {
            var lease = (ILease)base.InitializeLifetimeService();
            // Lease properties can only be changed while the lease is still Initial, and a zero
            // InitialLeaseTime gives an infinite lease.
            if (lease.CurrentState == LeaseState.Initial)
                lease.InitialLeaseTime = TimeSpan.Zero;
            return lease;
        }
    }
}
