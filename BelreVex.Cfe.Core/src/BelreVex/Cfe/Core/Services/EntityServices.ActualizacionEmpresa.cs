/*
 * Updates a company and keeps a second store, reached through the security services, in step for
 * the trade name. The stored company is read first and compared with the incoming entity. The
 * comparison stamps the enable and distributor-change dates, pushes the default DGI house code to
 * a lone branch, and records the date the marketplace integration started. The remote name change
 * is committed before the local transaction and is written back with the old name if the local
 * commit fails. After both commits, an audit entry is written that describes the changes against
 * the stored configurations.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;

using BelreVex.Cfe.Core.Services.Wcf;
using Trx.Logging;
using BelreVex.Cfe.Dal;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        public void UpdateEmpresa(Empresa entity, List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi,
                                                 List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor,
                                                 List<ParametroNotificador> parametrosNotificadorCfeRecibido,
                                                 List<ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado,
                                                 ConfiguracionValidadorTotales configuracionValidadorTotales,
                                                 ConfiguracionValidadorImpuestos configuracionValidadorImpuestos,
                                                 ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet,
                                                 ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido,
                                                 ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido,
                                                 ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido,
                                                 string idInstalacionUcfe)
        {
            ITransactionDescriptor descriptorUcfe = null;
            ITransactionDescriptor descriptorUcfeRevert = null;

            try
            {
                // The stored copy is the baseline for every "changed?" test below, so it must be
                // read before anything is written.
                var empresaActual = Empresa.Get(entity.Id);
                ConfiguracionValidadorTotales configuracionValidadorTotalesActual = null;
                ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibidoActual = null;
                ConfiguracionValidadorImpuestos configuracionValidadorImpuestosActual = null;
                ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibidoActual = null;
                ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetActual = null;
                ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibidoActual = null;

                // These stored validator configurations are only passed to DescribeChanges for the
                // audit text. A null argument leaves its stored copy null.
                if (configuracionValidadorTotales != null)
                    configuracionValidadorTotalesActual = ConfiguracionValidadorTotales.Get(configuracionValidadorTotales.Id);

                if (configuracionValidadorImpuestos != null)
                    configuracionValidadorImpuestosActual = ConfiguracionValidadorImpuestos.Get(configuracionValidadorImpuestos.Id);

                if (configuracionValidadorCabVsDet != null)
                    configuracionValidadorCabVsDetActual = ConfiguracionValidadorCabVsDet.Get(configuracionValidadorCabVsDet.Id);

                if (configuracionValidadorTotalesCfeRecibido != null)
                    configuracionValidadorTotalesCfeRecibidoActual = ConfiguracionValidadorTotales.Get(configuracionValidadorTotalesCfeRecibido.Id);

                if (configuracionValidadorImpuestosCfeRecibido != null)
                    configuracionValidadorImpuestosCfeRecibidoActual = ConfiguracionValidadorImpuestos.Get(configuracionValidadorImpuestosCfeRecibido.Id);

                if (configuracionValidadorCabVsDetCfeRecibido != null)
                    configuracionValidadorCabVsDetCfeRecibidoActual = ConfiguracionValidadorCabVsDet.Get(configuracionValidadorCabVsDetCfeRecibido.Id);

                // The RUT cannot be changed through this method; a different value aborts before
                // anything is written.
                if (empresaActual.Rut != entity.Rut)
                    throw new Exception(A.Resx.Recursos.msg_RutEmpresaInvalida);

                // A remote update is opened only when an installation id is given and the trade
                // name changed. It stays uncommitted until the local changes are ready.
                if (idInstalacionUcfe != null && empresaActual.NombreFantasia != entity.NombreFantasia)
                    descriptorUcfe = ServicesFactoryProvider.GetInstance().GetSecurityServices().UpdateEmpresaPorInstalacionUcfe(entity.Rut, idInstalacionUcfe, entity.NombreFantasia);

                // In a testing installation, a new non-empty certificate URI re-enables a disabled
                // company. This runs before the checks below, so the re-enable also gets a
                // FechaHabilitacion.
                if ((parametrosManager.EsInstalacionDeTesting() && !string.IsNullOrEmpty(entity.UriCertificado) && empresaActual.UriCertificado != entity.UriCertificado) && (empresaActual.Deshabilitada == true))
                {
                    entity.Deshabilitada = false;
                    entity.FechaDeshabilitacion = null;
                    entity.MotivoDeshabilitacion = null;
                }
                using (var descriptor = dalServices.GetTransactionDescriptor())
                {
                    // A null Deshabilitada counts as enabled, so only a stored true going to false
                    // or null stamps the enable date.
                    if ((empresaActual.Deshabilitada ?? false) && !(entity.Deshabilitada ?? false))
                    {
                        Logger.Debug("Empresa.Habilitar. El servicio de validación de firma se entera que una empresa esta habilitada" + entity.Id.ToString());
                        entity.FechaHabilitacion = DateTime.Now;
                    }

                    //Detecto si la empresa pasa de distribuidora a directa
                    if (empresaActual.IdDistribuidor != null && entity.IdDistribuidor == null)
                    {
                        Logger.Debug("Empresa.Habilitar. El servicio de validación de firma se entera que una empresa esta habilitada" + entity.Id.ToString() + ", antigu IdDistribuidor: " + empresaActual.IdDistribuidor.ToString());
                        entity.FechaHabilitacion = DateTime.Now;
                        entity.FechaCambioADistribuidor = null; //Limpio la fecha de cambio a distribuidora porque se está habilitando la empresa
                    }

                    //Detecto si la empresa pasa de directa a distribuidora
                    if (empresaActual.IdDistribuidor == null && entity.IdDistribuidor != null)
                    {
                        Logger.Debug("Empresa.CambioADistribuidor. El servicio de validación de firma se entera de que una empresa pasó de ser distribuidora a no-distribuidora. Id empresa: " + entity.Id.ToString() + ", nuevo IdDistribuidor: " + entity.IdDistribuidor.ToString());
                        entity.FechaCambioADistribuidor = DateTime.Now;
                    }
                    
                    // Every local write below shares this descriptor, so they commit or roll back
                    // together.
                    dalServices.UpdateEmpresa(descriptor, entity, parametrosNotificadorCfeEmitidoRechazadoDgi,
                                                                  parametrosNotificadorCfeEmitidoRechazadoReceptor,
                                                                  parametrosNotificadorCfeRecibido,
                                                                  parametrosNotificadorCfeRecibidoAnulado,
                                                                  configuracionValidadorTotales,
                                                                  configuracionValidadorImpuestos,
                                                                  configuracionValidadorCabVsDet,
                                                                  configuracionValidadorTotalesCfeRecibido,
                                                                  configuracionValidadorImpuestosCfeRecibido,
                                                                  configuracionValidadorCabVsDetCfeRecibido);

                    // Si cambió el código de casa por defecto,
                    // se busca si tiene una sola sucursal y se le carga
                    // ese código de casa a la sucursal.
                    if (empresaActual.CodigoCasaDgiPorDefecto != entity.CodigoCasaDgiPorDefecto)
                    {
                        var filtro = new SucursalesFilter()
                        {
                            IdEmpresa = entity.Id,
                            Deshabilitada = false
                        };

                        // The branch gets the new code only if exactly one enabled branch comes
                        // back. A company with several branches is left untouched.
                        var sucursales = dalServices.GetSucursalesWithFilterPage(
                            descriptor,
                            filtro,
                            2,
                            1
                            );
                        if (sucursales != null && sucursales.Count == 1)
                        {
                            var sucursal = sucursales[0];
                            sucursal.CodigoCasaDgi = entity.CodigoCasaDgiPorDefecto;
                            dalServices.UpdateSucursal(descriptor, sucursal);
                        }
                    }

                    //Si la emrpesa pasó a formar parte del programa de integración con Mercado Libre

                    if (!empresaActual.IntegracionConMercadoLibre && entity.IntegracionConMercadoLibre)
                    {
                        // The UTC timestamp is written only on the false-to-true transition.
                        // Re-saving an already integrated company keeps the first date.
                        ParametroNvDeEmpresa parametroAenviar = new ParametroNvDeEmpresa()
                        {
                            IdEmpresa = entity.Id,
                            Nombre = "FechaMercadoLibre",
                            Valor = DateTime.UtcNow.ToString("yyyy-MM-dd H:mm:ss")
                        };

                        // The parameter is inserted if absent and overwritten if present, so a
                        // company re-joining after leaving gets a fresh date.
                        if (dalServices.GetParametroNvDeEmpresa(descriptor, entity.Id, "FechaMercadoLibre") == null)
                        {
                            dalServices.InsertParametroNvDeEmpresa(descriptor, parametroAenviar);
                        }
                        else
                        {
                            dalServices.UpdateParametroNvDeEmpresa(descriptor, parametroAenviar);
                        }
                    }

                    // The remote change is committed first. If this commit throws, the local
                    // transaction is never committed and is discarded with the using block.
                    if (descriptorUcfe != null)
                        descriptorUcfe.Transaction.Commit();

                    try
                    {
                        descriptor.Transaction.Commit();
                    }
                    catch (Exception)
                    {
                        // If the local commit fails after the remote one succeeded, a new remote
                        // update restores the stored trade name and commits it before rethrowing.
                        if (descriptorUcfe != null)
                        {
                            descriptorUcfeRevert = ServicesFactoryProvider.GetInstance().GetSecurityServices().UpdateEmpresaPorInstalacionUcfe(entity.Rut, idInstalacionUcfe, empresaActual.NombreFantasia);
                            descriptorUcfeRevert.Transaction.Commit();
                        }

                        throw;
                    }
                }
                // The audit entry is written only after both commits succeed. Without a session
                // user, it is attributed to "TRX".
                var usuario = GetSessionUser();

                var usuarioLoginEnviado = usuario == null ? "TRX" : usuario.Login;

                var comentarios = $"Se modifico la empresa {entity.NombreFantasia}, {DescribeChanges(empresaActual, entity, configuracionValidadorTotales, configuracionValidadorImpuestos, configuracionValidadorCabVsDet, configuracionValidadorTotalesCfeRecibido, configuracionValidadorImpuestosCfeRecibido, configuracionValidadorCabVsDetCfeRecibido, configuracionValidadorTotalesActual, configuracionValidadorImpuestosActual, configuracionValidadorCabVsDetActual, configuracionValidadorTotalesCfeRecibidoActual, configuracionValidadorImpuestosCfeRecibidoActual, configuracionValidadorCabVsDetCfeRecibidoActual)}";

                // The trailing group is optional, so any comment containing one of the listed
                // phrases matches. For "TRX", a comment containing "No hubo cambios" therefore
                // writes no entry, while every other user always gets one.
                if (usuarioLoginEnviado != "TRX" || !Regex.IsMatch(comentarios, @"(Se agregaron|Se modificaron|Se deshabilitaron|No hubo cambios|Se eliminó).*(Parametro|Configuración)?"))
                {
                    var securityServices = ServicesFactoryProvider.GetInstance().GetSecurityServices();

                    var bitacoraUsuario = new BitacoraUsuario()
                    {
                        TipoEntrada = BitacoraUsuarioTiposEntrada.Modificacion,
                        Comentario = comentarios,
                        Usuario = usuarioLoginEnviado,
                        FechaEntrada = DateTime.Now,
                        RutEmpresa = entity.Rut,
                        TipoUsuario = usuario?.Tipo
                    };

                    securityServices.InsertBitacoraUsuario(bitacoraUsuario);

                }
            }
            finally
            {
                // The remote transactions are disposed on every path, success or exception.
                if (descriptorUcfe != null)
                    descriptorUcfe.Transaction.Dispose();

                if (descriptorUcfeRevert != null)
                    descriptorUcfeRevert.Transaction.Dispose();
            }
        }
    }
}
