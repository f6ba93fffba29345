namespace BelreVex.Cfe.Core.ServiciosLicenciamientoUcfe {


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://services.vendor.example/", ConfigurationName="ServiciosLicenciamientoUcfe.IServiciosWebLicenciamientoUcfe")]
    public interface IServiciosWebLicenciamientoUcfe {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/SolicitarLicencia", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/SolicitarLicenciaResponse")]
        ResultadoSolicitudLicencia SolicitarLicencia(string tokenAcceso, DatosSolicitudNuevaLicencia datos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/SolicitarLicencia", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/SolicitarLicenciaResponse")]
        System.Threading.Tasks.Task<ResultadoSolicitudLicencia> SolicitarLicenciaAsync(string tokenAcceso, DatosSolicitudNuevaLicencia datos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ActualizarLicencia", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ActualizarLicenciaResponse")]
        ResultadoSolicitudLicencia ActualizarLicencia(string tokenAcceso, DatosSolicitudActualizacionLicencia datos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ActualizarLicencia", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ActualizarLicenciaResponse")]
        System.Threading.Tasks.Task<ResultadoSolicitudLicencia> ActualizarLicenciaAsync(string tokenAcceso, DatosSolicitudActualizacionLicencia datos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ConsultarLicencia", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ConsultarLicenciaResponse")]
        ResultadoSolicitudLicencia ConsultarLicencia(string tokenAcceso, DatosConsultaLicencia datos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ConsultarLicencia", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ConsultarLicenciaResponse")]
        System.Threading.Tasks.Task<ResultadoSolicitudLicencia> ConsultarLicenciaAsync(string tokenAcceso, DatosConsultaLicencia datos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/RegistrarNuevaInvitacion", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/RegistrarNuevaInvitacionResponse")]
        ResultadoInvitacionEmpresa RegistrarNuevaInvitacion(string tokenAcceso, DatosRegistroNuevaInvitacion datos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/RegistrarNuevaInvitacion", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/RegistrarNuevaInvitacionResponse")]
        System.Threading.Tasks.Task<ResultadoInvitacionEmpresa> RegistrarNuevaInvitacionAsync(string tokenAcceso, DatosRegistroNuevaInvitacion datos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/UtilizarInvitacionEmpresa", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/UtilizarInvitacionEmpresaResponse")]
        ResultadoInvitacionEmpresa UtilizarInvitacionEmpresa(string tokenAcceso, string tokenInvitacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/UtilizarInvitacionEmpresa", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/UtilizarInvitacionEmpresaResponse")]
        System.Threading.Tasks.Task<ResultadoInvitacionEmpresa> UtilizarInvitacionEmpresaAsync(string tokenAcceso, string tokenInvitacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ValidarTokenRegistroEmpresa", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ValidarTokenRegistroEmpresaResponse")]
        ResultadoInvitacionEmpresa ValidarTokenRegistroEmpresa(string tokenAcceso, string tokenInvitacion, DatosRegistroNuevaInvitacion datos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ValidarTokenRegistroEmpresa", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/ValidarTokenRegistroEmpresaResponse")]
        System.Threading.Tasks.Task<ResultadoInvitacionEmpresa> ValidarTokenRegistroEmpresaAsync(string tokenAcceso, string tokenInvitacion, DatosRegistroNuevaInvitacion datos);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/SolicitarRecibirBoletines", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/SolicitarRecibirBoletinesResponse")]
        ResultadoSolicitud SolicitarRecibirBoletines(string tokenAcceso, string usuarioMail, string rutEmpresa, bool deseaRecibir);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/SolicitarRecibirBoletines", ReplyAction="http://services.vendor.example/IServiciosWebLicenciamientoUcfe/SolicitarRecibirBoletinesResponse")]
        System.Threading.Tasks.Task<ResultadoSolicitud> SolicitarRecibirBoletinesAsync(string tokenAcceso, string usuarioMail, string rutEmpresa, bool deseaRecibir);
    }
}
