/*
 * Builds a view model for user screens and the users report by copying the fields of an existing
 * Usuario, then adding edit rights gated by a feature authorization, a company summary string and
 * an observations text built from the block and two-factor flags. The copying constructor reads
 * the source user once and fills everything in a fixed order; the parameterless constructor only
 * enables editing. The alcance, instance and company string properties are not set by either
 * constructor.
 */
namespace GestionCFE.Utils
{
    using System.Runtime.Serialization;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Entities;

    public class UsuarioVM : Usuario
    {

        /// <summary>
        /// Nueva clave que se le asignará al usuario
        /// </summary>
        public string nuevaContra { get; set; }

        /// <summary>
        /// Este atributo se utiliza para llenar el reporte de Usuarios
        /// </summary>
        public string ObservacionesHtml { get; set; }

        [DataMember]
        public string AlcanceEtiquetas { get; set; }

        [DataMember]
        public string AlcanceSucursales { get; set; }

        [DataMember]
        public string Instances { get; set; }

        [DataMember]
        public string Empresas { get; set; }

        public string EmpresasOtrasInstalaciones { get; set; }

        public string InstalacionesNoPermitidas { get; set; }
        public string EmpresasString { get; set; }


        [DataMember]
        public PoliticaSeguridadUsuario PoliticaSeguridadUsuarioEfectiva { get; set; }


        /// <summary>
        /// Constructor a partir de usuario
        /// </summary>
        /// <param name="u"></param>
        public UsuarioVM(Usuario u)
            : base()
        {
            this.Login = u.Login;
            this.RutEmpresa = u.RutEmpresa;
            this.Nombres = u.Nombres;
            this.Apellidos = u.Apellidos;
            this.Email = u.Email;
            this.FechaUltimoIngreso = u.FechaUltimoIngreso;
            // Edit rights need both the authorization check for FEATURE_USUARIO_CLAVE_ADMIN and
            // the source user's own flag; when the feature is not authorized the result is false
            // whatever u.PermiteEdicion holds.
            this.PermiteEdicion = (Autorizador.autorizarFeatureUsuario(Features.FEATURE_USUARIO_CLAVE_ADMIN) && u.PermiteEdicion ? true : false); // true solo si estoy visualizando uno que puede ser editado
            this.ErrorPermiteEdicion = u.ErrorPermiteEdicion;
            this.CuentaValidada = u.CuentaValidada;
            this.PuedeLoguearseConMail = u.PuedeLoguearseConMail;
            this.RecibirBoletines = u.RecibirBoletines;

            // Administrators get no company name or summary, so both stay null for them. For the
            // rest the summary names one company and counts the others: with NombreFantasiaEmpresa
            // "Norte" and CantidadEmpresas 3 it reads "Norte y 2 más", while with one or zero
            // companies it is just the name.
            if (u.Tipo != TipoUsuario.UsuarioAdministrador)
            {
                this.NombreFantasiaEmpresa = u.NombreFantasiaEmpresa;
                this.EmpresasString = u.NombreFantasiaEmpresa;
                if (u.CantidadEmpresas > 1)
                {
                    this.EmpresasString += " y " + (u.CantidadEmpresas - 1) + " más";
                }
            }

            this.Tipo = u.Tipo;
            this.Permisos = u.Permisos;
            this.Bloqueado = u.Bloqueado;
            this.AutDobleFactHabilitado = u.AutDobleFactHabilitado; //en las industrias llega NULL
            this.ContadorFallosLogin = u.ContadorFallosLogin;
            this.BloqueadoHastaPorFallos = u.BloqueadoHastaPorFallos;

            // The effective security policy is computed by the source user's method rather than
            // copied from a field.
            PoliticaSeguridadUsuarioEfectiva = u.ObtenerPoliticaSeguridadUsuarioEfectiva();
            this.BloqueadoPorExcesosIntentoLogin = u.BloqueadoPorExcesosIntentoLogin;
            this.BloqueadoPorNoHabilitarDobleFactor = u.BloqueadoPorNoHabilitarDobleFactor;
            this.RequiereCambioClave = u.RequiereCambioClave;
            this.AccesoAppMovil = u.AccesoAppMovil;
            this.CreaAdminSistema = u.CreaAdminSistema;

            // Each applicable block or two-factor state appends one sentence to ObservacionesHtml
            // in this order, starting from null; a user with none of these flags set keeps a null
            // value.
            if (u.Bloqueado)
                ObservacionesHtml += "El usuario " + this.Login + " se encuentra bloqueado por el Administrador del sistema.";

            if (u.BloqueadoPorExcesosIntentoLogin)
                ObservacionesHtml += "El usuario " + this.Login + " se encuentra bloqueado por excesos de intentos de ingreso erroneos.";

            if (u.BloqueadoPorNoHabilitarDobleFactor)
                ObservacionesHtml += "El usuario " + this.Login + " se encuentra pendiente de habilitar autenticación por doble factor.";

            // AutDobleFactHabilitado is nullable, so a null value counts as not enabled and adds
            // no sentence.
            if (u.AutDobleFactHabilitado.HasValue && u.AutDobleFactHabilitado.Value)
                ObservacionesHtml += "El usuario " + this.Login + " tiene habilitada la autenticación por doble factor.";

        }

        /// <summary>
        /// Unlike the copying constructor, editing is enabled here without any feature
        /// authorization check.
        /// </summary>
        public UsuarioVM()
            : base()
        {
            PermiteEdicion = true;
        }

    }
}
