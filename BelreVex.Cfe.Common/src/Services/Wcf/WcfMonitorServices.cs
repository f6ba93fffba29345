/*
 * Implements IMonitorServices on the client side. The constructor hands a channel factory to
 * WcfBaseServices, and each monitoring operation is forwarded unchanged to a channel of the same
 * contract using the same sequence: CreateChannel, call, Abort plus rethrow on failure, Close in
 * finally. Several queries come in pairs, one without arguments and one taking idEmpresa. Apart
 * from return values, only the ref parameters of ValidarParametrosByEmpresa carry data back to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BelreVex.Cfe.Common.Cache;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Monitor;

namespace BelreVex.Cfe.Common.Services.Wcf
{
    public class WcfMonitorServices : WcfBaseServices<IMonitorServices>, IMonitorServices
    {
        /// <summary>
        /// The factory goes straight to the base constructor. This class declares no fields of its
        /// own, so every method depends only on the inherited channel helpers.
        /// </summary>
        public WcfMonitorServices(ChannelFactory<IMonitorServices> channelFactory)
            : base(channelFactory)
        {

        }

        public CantidadSobresEmitidosEncolados CantidadSobresEmitidosADgiEncolados()
        {
            // CreateChannel is called before the try block. If it fails, the exception propagates
            // without Abort or Close being invoked.
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.CantidadSobresEmitidosADgiEncolados();
            }
            catch
            {
                // Aborts the channel and rethrows the original exception unchanged, with its stack
                // trace preserved. Close in the finally block still runs afterwards.
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// The per-company form of the call above. idEmpresa is forwarded unchanged and not checked
        /// locally.
        /// </summary>
        public CantidadSobresEmitidosEncolados CantidadSobresEmitidosADgiEncoladosByEmpresa(int idEmpresa)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.CantidadSobresEmitidosADgiEncoladosByEmpresa(idEmpresa);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public CantidadSobresEmitidosEncolados CantidadSobresEmitidosAEmisoresEncolados()
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.CantidadSobresEmitidosAEmisoresEncolados();
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }


        public CantidadSobresEmitidosEncolados CantidadSobresEmitidosAEmisoresEncoladosByEmpresa(int idEmpresa)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.CantidadSobresEmitidosAEmisoresEncoladosByEmpresa(idEmpresa);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Takes no date argument, so this client does not decide which day is reported.
        /// </summary>
        public MonitorResult ReporteDelDiaAnterior()
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ReporteDelDiaAnterior();
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public MonitorResult ReporteDelDiaAnteriorByEmpresa(int idEmpresa)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ReporteDelDiaAnteriorByEmpresa(idEmpresa);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public EstadoParametrosSistema ValidarParametros()
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ValidarParametros();
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// empresa, cajas and vencimientoCertificado are passed by ref to the channel call, so
        /// whatever values that call assigns become visible to the caller. The optional flag
        /// defaults to false and is always forwarded explicitly.
        /// </summary>
        public EstadoParametrosSistema ValidarParametrosByEmpresa(int idEmpresa, ref Empresa empresa,
            ref List<CajaResumido> cajas, ref DateTime? vencimientoCertificado, bool deshabilitarEmpresaPorCertificadoVencidoONulo = false)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ValidarParametrosByEmpresa(idEmpresa, ref empresa, ref cajas, ref vencimientoCertificado,
                    deshabilitarEmpresaPorCertificadoVencidoONulo);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Its three parameters match the types of the ref parameters of
        /// ValidarParametrosByEmpresa, so values filled in by that call can be passed here. They
        /// are sent by value, so nothing flows back through them.
        /// </summary>
        public EstadoParametrosSistema ValidarParametrosCajaByEmpresa(Empresa empresa, List<CajaResumido> cajas, DateTime? vencimientoCertificado)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ValidarParametrosCajaByEmpresa(empresa, cajas, vencimientoCertificado);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// This method and its per-company form each return a CantidadAlarmasGeneradas object
        /// straight from the channel.
        /// </summary>
        public CantidadAlarmasGeneradas CantidadAlarmasGeneradas()
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.CantidadAlarmasGeneradas();
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public CantidadAlarmasGeneradas CantidadAlarmasGeneradasByEmpresa(int idEmpresa)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.CantidadAlarmasGeneradasByEmpresa(idEmpresa);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public ResumenActividadDelSistema ActividadDelSistema()
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ActividadDelSistema();
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public ResumenActividadDelSistema ActividadDelSistemaByEmpresa(int idEmpresa)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ActividadDelSistemaByEmpresa(idEmpresa);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        public EstadoSituacionEmpresa ObtenerEstadoSituacionEmpresa(int idEmpresa)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ObtenerEstadoSituacionEmpresa(idEmpresa);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Returns the list produced by the channel for the given company unchanged.
        /// </summary>
        public List<EstadoCajaLibUcfe> ObtenerEstadoDePuntosDeEmisionConLibUcfe(int idEmpresa)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ObtenerEstadoDePuntosDeEmisionConLibUcfe(idEmpresa);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Reads the minute threshold remotely on every call. The value is not cached here, so a
        /// change made through the setter below is picked up on the next read.
        /// </summary>
        public int ObtenerCantidadMinutosSinReportarTerminalReporteEstado()
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ObtenerCantidadMinutosSinReportarTerminalReporteEstado();
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Forwards cantidadMinutos with no local range check, so zero or negative values reach the
        /// remote side as given.
        /// </summary>
        public void ActualizarCantidadMinutosSinReportarTerminalReporteEstado(int cantidadMinutos)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                channel.ActualizarCantidadMinutosSinReportarTerminalReporteEstado(cantidadMinutos);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Getter for a "disable" flag: true means monitoring is disabled.
        /// </summary>
        public bool ObtenerDeshabilitarMonitoreoDisponibilidadCaeReporteEstado()
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                return channel.ObtenerDeshabilitarMonitoreoDisponibilidadCaeReporteEstado();
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }

        /// <summary>
        /// Pair of the getter above: passing true for deshabilitar disables the monitoring, and
        /// false enables it.
        /// </summary>
        public void ActualizarMonitoreoDisponibilidadCaeReporteEstado(bool deshabilitar)
        {
            IMonitorServices channel = CreateChannel();
            try
            {
                channel.ActualizarMonitoreoDisponibilidadCaeReporteEstado(deshabilitar);
            }
            catch
            {
                Abort(channel);
                throw;
            }
            finally
            {
                Close(channel);
            }
        }
    }
}
