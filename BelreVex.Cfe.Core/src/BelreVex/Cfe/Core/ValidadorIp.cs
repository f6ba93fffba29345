/*
 * Tracks failed access attempts per IP in HybridCache and blocks an IP for SegundosBloqueo seconds
 * once CantidadIntentos failures fall within SegundosPeriodo seconds. RegistrarFalloDeAccesoIp
 * keeps a list of failure times per IP and, when the threshold is hit, stores the request in a
 * shared dictionary of blocked IPs. EstaBloqueadaIp and ObtenerIpBloqueadas read that dictionary,
 * treating an entry as active while its FechaCreacion plus SegundosBloqueo is later than now.
 * DesbloquearIp clears both stores for one IP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core
{
    public class ValidadorIp
    {
        /// <summary>
        /// The count is a number of failures; the block length and the counting window are both in
        /// seconds.
        /// </summary>
        public ValidadorIp(int cantidadIntentos, int segundosBloqueo, int segundosPeriodo)
        {
            this.CantidadIntentos = cantidadIntentos;
            this.SegundosBloqueo = segundosBloqueo;
            this.SegundosPeriodo = segundosPeriodo;
        }
        /// <summary>
        /// Both locks are static, so every instance shares them even though the limits belong to
        /// each instance; no method holds both locks at once.
        /// </summary>
        private static Object lockAccesos = new Object(); //Para sincronizar el acceso a la lista de accesos por ip
        private static Object lockIpsBloqueadas = new Object(); //Para sincronizar el acceso a las ips bloqueadas
        private int CantidadIntentos { get; set; }
        private int SegundosBloqueo { get; set; }
        private int SegundosPeriodo { get; set; }

        public void RegistrarFalloDeAccesoIp(RequestParameters request)
        {
            var administradorCache = HybridCache.GetInstance();
            var ahora = DateTime.Now;
            List<DateTime> listaAccesosParaIp = null;
            // Reading, appending and writing back happen under one lock, so two concurrent
            // failures for the same IP cannot overwrite each other's entry.
            lock (lockAccesos)
            {
                listaAccesosParaIp = administradorCache.GetDateList(request.Ip, this.SegundosPeriodo);
                if (listaAccesosParaIp is null)
                {
                    listaAccesosParaIp = new List<DateTime>();
                }
                listaAccesosParaIp.Add(ahora);
                administradorCache.SetDateList(listaAccesosParaIp, request.Ip, this.SegundosPeriodo);
            }

            if (listaAccesosParaIp != null)
            {
                int cantidad = 0;
                // Walks from newest to oldest, counting failures younger than SegundosPeriodo. For
                // example, with CantidadIntentos 3 and SegundosPeriodo 60, failures at 0 s, 10 s
                // and 20 s reach a count of 3 on the third call, which blocks the IP.
                for (int i = (int)(listaAccesosParaIp.Count - 1); i >= 0; i--)
                {
                    // Calcula la diferencia entre la fecha actual y la fecha en la lista
                    if ((ahora.Subtract(listaAccesosParaIp[i]).TotalSeconds < this.SegundosPeriodo))
                        cantidad++;
                    if (cantidad >= this.CantidadIntentos)
                    {
                        lock (lockIpsBloqueadas)
                        {
                            var ipBloqueadas = administradorCache.GetRequestParameters();
                            if (ipBloqueadas is null)
                                ipBloqueadas = new Dictionary<string, RequestParameters>();
                            // The stored request is kept until its block ends, and its FechaCreacion
                            // sets when the block ends.
                            if (!ipBloqueadas.ContainsKey(request.Ip) || ipBloqueadas[request.Ip].FechaCreacion.AddSeconds(this.SegundosBloqueo) <= ahora)
                                ipBloqueadas[request.Ip] = request;
                            // The whole dictionary is written back even when an active entry was
                            // kept, so a failure during a block never moves the end of that block.
                            administradorCache.SetRequestParameters(ipBloqueadas, this.SegundosBloqueo);
                        }
                    }
                }
            }
        }


        public bool EstaBloqueadaIp(string ip)

        {
            var administradorCache = HybridCache.GetInstance();

            // Se obtienen las ips y su ultimo intento de acceso. 
            var ipBloqueadas = administradorCache.GetRequestParameters();
            var ahora = DateTime.Now;
            // An expired entry can stay in the dictionary, but it reads as not blocked here.
            var bloqueada = ipBloqueadas != null && ipBloqueadas.ContainsKey(ip) ? ipBloqueadas[ip].FechaCreacion.AddSeconds(this.SegundosBloqueo) > ahora : false;
            return true ? bloqueada : false;

        }

        /// <summary>
        /// Removing both the block and the failure history means the next failure for this IP
        /// starts counting from one.
        /// </summary>
        public void DesbloquearIp(string ip)
        {
            var administradorCache = HybridCache.GetInstance();
            lock (lockIpsBloqueadas)
            {
                var ipBloqueadas = administradorCache.GetRequestParameters();
                if ((ipBloqueadas != null) && ipBloqueadas.ContainsKey(ip))
                {
                    ipBloqueadas.Remove(ip);
                    administradorCache.SetRequestParameters(ipBloqueadas, this.SegundosBloqueo);
                }
            }
            lock (lockAccesos)
            {
                administradorCache.RemoveDateList(ip);
            }
        }

        public List<RequestParameters> ObtenerIpBloqueadas()
        {
            var administradorCache = HybridCache.GetInstance();
            var ipBloqueadas = administradorCache.GetRequestParameters();
            // Callers get an empty list, not null, when nothing is blocked.
            var listaDevolver = new List<RequestParameters>();
            if ((ipBloqueadas != null) && (ipBloqueadas.Count > 0))
            {
                var ahora = DateTime.Now;
                List<RequestParameters> listaFechasBloqueadas = ipBloqueadas.Where(c => c.Value.FechaCreacion.AddSeconds(this.SegundosBloqueo) > ahora).Select(c => c.Value).ToList();

                foreach (var valor in listaFechasBloqueadas)
                {
                    // For example, a FechaCreacion of 10:00:00 with SegundosBloqueo 300 gives a
                    // BloqueadoHasta of 10:05:00.
                    valor.BloqueadoHasta = valor.FechaCreacion.AddSeconds(this.SegundosBloqueo);
                    listaDevolver.Add(valor);
                }
            }
            return listaDevolver;

        }
    }
}
