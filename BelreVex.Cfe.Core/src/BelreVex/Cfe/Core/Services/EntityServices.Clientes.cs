/*
 * Applies business rules to client records and checks user security policies against a system
 * minimum, on top of the data layer in dalServices. The policy check loads the system policy,
 * whose id is held in a system parameter, and throws ApplicationException at the first rule the
 * proposed policy breaks. Client inserts and updates run in a transaction that is committed before
 * an audit entry is written through the security services. A failure in that logging therefore
 * does not undo the data change. An update reads the stored client inside the same transaction, so
 * it can reject changes to protected fields and log a diff of old and new values.
 */
namespace BelreVex.Cfe.Core.Services
{
    using System;
    using Common.Entities;
    using Common;
    using Common.Services;
    using Dal;

    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// When no minimum policy is configured, every proposed policy is accepted. Otherwise rules
        /// are checked in the order below, and only the first failure is reported.
        /// </summary>
        public void CompararContraPoliticaSeguridadMinima(PoliticaSeguridadUsuario politicaSeguridadUsuario)
        {
            var parenv = GetParametroNvDeSistema(ParametrosNvEnum.PoliticaSeguridadMinima);

            // No debe permitir cargar politicas más laxas que las del sistema.
            if (parenv == null) return;

            // int.Parse throws if the parameter value is null or not an integer. A parameter that
            // names no existing policy ends in BugException.
            var politicaDeSistema = PoliticaSeguridadUsuario.Get(int.Parse(parenv.Valor));
            if (politicaDeSistema == null) throw new Trx.Exceptions.BugException();

            // The composition and history counts that follow are lower bounds, and a value equal
            // to the system's passes. For example, with a system length of 8, a user length of 7
            // throws and 8 passes.
            if (politicaSeguridadUsuario.LargoMinimoClave < politicaDeSistema.LargoMinimoClave)
                throw new ApplicationException(string.Format("El largo mínimo de la clave no puede ser inferior a {0}", politicaDeSistema.LargoMinimoClave));

            if (politicaSeguridadUsuario.CantMinimaLetrasClave < politicaDeSistema.CantMinimaLetrasClave)
                throw new ApplicationException(string.Format("La cantidad mínima de letras en la clave no puede ser inferior a {0}", politicaDeSistema.CantMinimaLetrasClave));

            if (politicaSeguridadUsuario.CantMinimaMinuscClave < politicaDeSistema.CantMinimaMinuscClave)
                throw new ApplicationException(string.Format("La cantidad mínima de minúsculas en la clave no puede ser inferior a {0}", politicaDeSistema.CantMinimaMinuscClave));

            if (politicaSeguridadUsuario.CantMinimaMayusClave < politicaDeSistema.CantMinimaMayusClave)
                throw new ApplicationException(string.Format("La cantidad mínima de mayúsculas en la clave no puede ser inferior a {0}", politicaDeSistema.CantMinimaMayusClave));

            if (politicaSeguridadUsuario.CantMinimaDigitosClave < politicaDeSistema.CantMinimaDigitosClave)
                throw new ApplicationException(string.Format("La cantidad mínima de digitos en la clave no puede ser inferior a {0}", politicaDeSistema.CantMinimaDigitosClave));

            if (politicaSeguridadUsuario.CantMinimaSimbolosClave < politicaDeSistema.CantMinimaSimbolosClave)
                throw new ApplicationException(string.Format("La cantidad mínima de símbolos en la clave no puede ser inferior a {0}", politicaDeSistema.CantMinimaSimbolosClave));

            if (politicaSeguridadUsuario.CantidadHistorialClaves < politicaDeSistema.CantidadHistorialClaves)
                throw new ApplicationException(string.Format("La cantidad mínima de historial de claves no puede ser inferior a {0}", politicaDeSistema.CantidadHistorialClaves));

            // Expiry days are an upper bound instead, so a user policy may expire passwords sooner
            // but not later.
            if (politicaSeguridadUsuario.DiasVencimientoClave > politicaDeSistema.DiasVencimientoClave)
                throw new ApplicationException(string.Format("La cantidad de días de vencimiento de la clave no puede ser superior a {0}", politicaDeSistema.DiasVencimientoClave));

            // A system lockout threshold of 0 disables both lockout checks. When it is positive,
            // the user value must fall within 1 and that threshold. With a system value of 5, a
            // user value of 6 fails here, 0 fails in the next check, and 3 passes.
            if (politicaDeSistema.CantidadErroresParaBloqueo > 0 && politicaSeguridadUsuario.CantidadErroresParaBloqueo > politicaDeSistema.CantidadErroresParaBloqueo)
                throw new ApplicationException(string.Format("La cantidad de intentos fallidos no puede ser superior a {0}", politicaDeSistema.CantidadErroresParaBloqueo));

            if (politicaDeSistema.CantidadErroresParaBloqueo > 0 && politicaSeguridadUsuario.CantidadErroresParaBloqueo == 0)
                throw new ApplicationException(string.Format("La cantidad de intentos fallidos no puede ser mayor a {0}", politicaDeSistema.CantidadErroresParaBloqueo));

            if (politicaSeguridadUsuario.DuracionBloqueoEnMinutos < politicaDeSistema.DuracionBloqueoEnMinutos)
                throw new ApplicationException(string.Format("La cantidad mínima de minutos de duración del bloqueo no puede ser inferior a {0}", politicaDeSistema.DuracionBloqueoEnMinutos));

            // A flag that is true in the system policy forces it to be true in the user policy.
            // When the system flag is false, the user policy is free to choose.
            if (politicaDeSistema.RequiereAutDobleFactor && !politicaSeguridadUsuario.RequiereAutDobleFactor)
                throw new ApplicationException("El usuario requiere autenticación de doble factor");

            if (politicaDeSistema.VerificarDatos && !politicaSeguridadUsuario.VerificarDatos)
                throw new ApplicationException("El usuario requiere verificación periódica de datos");

            // This applies only when the system requires verification and has a day limit. The
            // user policy must then set a limit no greater than the system's. With a system limit
            // of 30, a user value of null or 45 fails and 30 passes.
            if (politicaDeSistema.VerificarDatos && politicaDeSistema.DiasVerificacionDatos.HasValue && (!politicaSeguridadUsuario.DiasVerificacionDatos.HasValue || politicaSeguridadUsuario.DiasVerificacionDatos.Value > politicaDeSistema.DiasVerificacionDatos.Value))
                throw new ApplicationException(string.Format("La cantidad de días de vencimiento de la verificación de datos no puede ser superior a {0}", politicaDeSistema.DiasVerificacionDatos));
        }

        public Cliente GetCliente(long id, bool cargarDatosAdicionales = false)
        {
            // The descriptor is opened with false and disposed after the read, with nothing
            // committed.
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetCliente(td, id, cargarDatosAdicionales);
            }
        }

        /// <summary>
        /// The returned Id is read after InsertCliente runs, so it is whatever the data layer
        /// leaves in entity.Id.
        /// </summary>
        public long InsertCliente(Cliente entity)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {
                dalServices.InsertCliente(td, entity);
                // The commit happens before logging, so the audit entry below is written outside
                // this transaction.
                td.Transaction.Commit();
            }

            var u = GetSessionUser();

            var tipoCliente = entity.Tipo == TipoCliente.Empresa ? "EMPRESA" : "PERSONA";
            // Without a session user, the entry is attributed to Usuario.USR_ADMIN, and RutEmpresa
            // and TipoUsuario stay null.
            var usrLogging = u == null ? Usuario.USR_ADMIN : u.Login;
            var comentario = string.Format("INGRESO {0} {1} NRO: {2} RAZON SOCIAL: {3}", GetTipoClienteDescription(entity), tipoCliente, entity.Id, entity.RazonSocial);
            var securitySvs = global::BelreVex.Cfe.Common.Services.ServicesFactoryProvider.GetInstance().GetSecurityServices();
            var bitacora = new BitacoraUsuario { TipoEntrada = BitacoraUsuarioTiposEntrada.AdministracionSistema, Comentario = comentario, Usuario = usrLogging };
            bitacora.FechaEntrada = DateTime.Now;
            bitacora.RutEmpresa = u?.RutEmpresa;
            bitacora.TipoUsuario = u?.Tipo;
            securitySvs.InsertBitacoraUsuario(bitacora);

            return entity.Id;
        }

        public void UpdateCliente(Cliente entity)
        {
            Cliente cliente;
            using (var td = dalServices.GetTransactionDescriptor())
            {
                // The stored client is loaded with its additional data and kept after the block,
                // so BitacoraDiff can compare it with the incoming entity.
                cliente = dalServices.GetCliente(td, entity.Id, true);

                // chequeos
                if (cliente.TipoDocumento != entity.TipoDocumento || cliente.NroDocumento != entity.NroDocumento
                    || (cliente.LlevaCuentaCorriente == true && cliente.LlevaCuentaCorriente != entity.LlevaCuentaCorriente)
                    || (cliente.LlevaCuentaCorrienteProveedor == true && cliente.LlevaCuentaCorrienteProveedor != entity.LlevaCuentaCorrienteProveedor))
                {
                    // Document type and number can never change. Each current-account flag may go
                    // from false to true, but once it is stored as true it cannot be cleared.
                    // Throwing here disposes the descriptor without a commit.
                    throw new ApplicationException("No se pueden modificar los datos principales del cliente (tipo de documento, documento, llevar cuenta corriente).");
                }

                dalServices.UpdateCliente(td, entity);
                td.Transaction.Commit();
            }

            var u = GetSessionUser();
            var tipoCliente = entity.Tipo == TipoCliente.Empresa ? "EMPRESA" : "PERSONA";
            var usrLogging = u == null ? Usuario.USR_ADMIN : u.Login;
            // The update entry appends the field diff of the stored and new client after a "|".
            var comentario = string.Format("MODIFICACION {0} {1} NRO: {2} RAZON SOCIAL: {3} | {4}", GetTipoClienteDescription(entity), tipoCliente, entity.Id, entity.RazonSocial, BitacoraDiff(cliente, entity));
            global::BelreVex.Cfe.Common.Services.ServicesFactoryProvider.GetInstance().GetSecurityServices().InsertBitacoraUsuario(new BitacoraUsuario { TipoEntrada = BitacoraUsuarioTiposEntrada.AdministracionSistema, Comentario = comentario, Usuario = usrLogging, FechaEntrada = DateTime.Now, RutEmpresa = u?.RutEmpresa, TipoUsuario = u?.Tipo });
        }

        private string GetTipoClienteDescription(Cliente c)
        {
            // Vacio maps to "RUT", CNoResidente maps to "C. NO RESIDENTE", and any other Tipo maps
            // to "C. RESIDENTE".
            return c.Tipo == TipoCliente.Vacio ? "RUT" : (c.Tipo == TipoCliente.CNoResidente ? "C. NO RESIDENTE" : "C. RESIDENTE");
        }
    }
}
