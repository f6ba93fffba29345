// Client and data types of the vendor's licensing web service (an outside licence server), written
// from SystemServices' calls. Its endpoint name and address are hidden strings of SystemServices, so
// the licence requests stop there; no stand-in of this server is made (a licence server always
// refuses here).
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace BelreVex.Cfe.Core.ServiciosLicenciamientoUcfe
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ServiciosLicenciamientoUcfe")]
    public class DatosSolicitudNuevaLicencia
    {
        [DataMember] public string UsuarioDistribuidor { get; set; }
        [DataMember] public string ClaveDistribuidor { get; set; }
        [DataMember] public string NombreDelSolicitante { get; set; }
        [DataMember] public string DireccionCorreoSolicitante { get; set; }
        [DataMember] public string ListaRutsSolicitados { get; set; }
        [DataMember] public string Comentarios { get; set; }
        [DataMember] public string NombreDelLicenciatario { get; set; }
        [DataMember] public string IdentificadorInstalacion { get; set; }
        [DataMember] public string EntornoSolicitado { get; set; }
        [DataMember] public string DatosEmpresas { get; set; }
        [DataMember] public bool SolicitaEnvioPlataformasPago { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ServiciosLicenciamientoUcfe")]
    public class DatosSolicitudActualizacionLicencia
    {
        [DataMember] public string UsuarioDistribuidor { get; set; }
        [DataMember] public string ClaveDistribuidor { get; set; }
        [DataMember] public string NombreDelSolicitante { get; set; }
        [DataMember] public string DireccionCorreoSolicitante { get; set; }
        [DataMember] public string ListaRutsSolicitados { get; set; }
        [DataMember] public string Comentarios { get; set; }
        [DataMember] public string IdentificadorLicencia { get; set; }
        [DataMember] public string DatosEmpresas { get; set; }
        [DataMember] public bool SolicitaEnvioPlataformasPago { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ServiciosLicenciamientoUcfe")]
    public class DatosConsultaLicencia
    {
        [DataMember] public string IdentificadorLicencia { get; set; }
        [DataMember] public string ListaRutsSolicitados { get; set; }
        [DataMember] public string DatosEmpresas { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ServiciosLicenciamientoUcfe")]
    public class ResultadoSolicitudLicencia
    {
        [DataMember] public string Licencia { get; set; }
        [DataMember] public string Mensaje { get; set; }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ServiciosLicenciamientoUcfe")]
    public class DatosRegistroNuevaInvitacion
    {
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ServiciosLicenciamientoUcfe")]
    public class ResultadoInvitacionEmpresa
    {
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ServiciosLicenciamientoUcfe")]
    public class ResultadoSolicitud
    {
    }

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class ServiciosWebLicenciamientoUcfeClient : ClientBase<IServiciosWebLicenciamientoUcfe>
    {
        public ServiciosWebLicenciamientoUcfeClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public ResultadoSolicitudLicencia SolicitarLicencia(string tokenAcceso, DatosSolicitudNuevaLicencia datos)
        {
            return Channel.SolicitarLicencia(tokenAcceso, datos);
        }

        public ResultadoSolicitudLicencia ActualizarLicencia(string tokenAcceso, DatosSolicitudActualizacionLicencia datos)
        {
            return Channel.ActualizarLicencia(tokenAcceso, datos);
        }

        public ResultadoSolicitudLicencia ConsultarLicencia(string tokenAcceso, DatosConsultaLicencia datos)
        {
            return Channel.ConsultarLicencia(tokenAcceso, datos);
        }
    }
}
