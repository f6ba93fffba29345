// Message, data and channel types of DGI's WS_eFactura_Consultas web service (an outside server),
// written from their callers (WS_eFactura_ConsultasSoapPortClient, DgiSubmissionService); the
// element names follow the DGI answers that 011's BelreVex.Cfe.Common.Dgi classes read.
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Core.DgiServiciosConsulta
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public interface WS_eFactura_ConsultasSoapPortChannel : WS_eFactura_ConsultasSoapPort, IClientChannel
    {
    }

    [GeneratedCode("System.Xml", "4.8.4084.0")]
    [XmlType(Namespace = "http://dgi.gub.uy")]
    public class CFEId
    {
        public short TipoCFE { get; set; }

        public string Serie { get; set; }

        public int Nro { get; set; }
    }

    [GeneratedCode("System.Xml", "4.8.4084.0")]
    [XmlType(Namespace = "http://dgi.gub.uy")]
    public class ConsultaRUCEmisores
    {
    }

    [GeneratedCode("System.Xml", "4.8.4084.0")]
    [XmlType(Namespace = "http://dgi.gub.uy")]
    public class DatosCFE
    {
        public short TipoCFE { get; set; }

        public string Serie { get; set; }

        public int Nro { get; set; }

        public string RucEmisor { get; set; }

        public string Estado { get; set; }

        public System.DateTime FechaHora { get; set; }

        public string Moneda { get; set; }

        public double TotalNeto { get; set; }

        public double TotalIVA { get; set; }

        public double MontoTotal { get; set; }

        public double TotalRetenido { get; set; }
    }

    [GeneratedCode("System.Xml", "4.8.4084.0")]
    [XmlType(Namespace = "http://dgi.gub.uy")]
    public class ACKConsultaCFERecibidos
    {
        [XmlArrayItem(IsNullable = false)]
        public DatosCFE[] ColeccionDatosCFE { get; set; }
    }

    [GeneratedCode("System.Xml", "4.8.4084.0")]
    [XmlType(Namespace = "http://dgi.gub.uy")]
    public class ACKConsultaEnviosCFE
    {
        [XmlArrayItem("DatosSobres", IsNullable = false)]
        public DatosSobre[] ColeccionDatosSobres { get; set; }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARCFERECIBIDOS", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARCFERECIBIDOSRequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ConsultaCFERecibidos Consultacferecibidos;

        public EFACCONSULTARCFERECIBIDOSRequest()
        {
        }

        public EFACCONSULTARCFERECIBIDOSRequest(ConsultaCFERecibidos Consultacferecibidos)
        {
            this.Consultacferecibidos = Consultacferecibidos;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARCFERECIBIDOSResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARCFERECIBIDOSResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ACKConsultaCFERecibidos Ackconsultacferecibidos;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARENVIOSCFE", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARENVIOSCFERequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public CFEId Cfeid;

        public EFACCONSULTARENVIOSCFERequest()
        {
        }

        public EFACCONSULTARENVIOSCFERequest(CFEId Cfeid)
        {
            this.Cfeid = Cfeid;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARENVIOSCFEResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARENVIOSCFEResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ACKConsultaEnviosCFE Ackconsultaenvioscfe;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARENVIOSREPORTE", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARENVIOSREPORTERequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ConsultaEnviosReporte Consultaenviosreporte;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARENVIOSREPORTEResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARENVIOSREPORTEResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ACKConsultaEnviosReporte Ackconsultaenviosreporte;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARENVIOSSOBRE", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARENVIOSSOBRERequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ConsultaEnviosSobre Consultaenviossobre;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARENVIOSSOBREResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARENVIOSSOBREResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ACKConsultaEnviosSobre Ackconsultaenviossobre;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARESTADOCFE", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARESTADOCFERequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public CFEId Cfeid;

        public EFACCONSULTARESTADOCFERequest()
        {
        }

        public EFACCONSULTARESTADOCFERequest(CFEId Cfeid)
        {
            this.Cfeid = Cfeid;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARESTADOCFEResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARESTADOCFEResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ACKConsultaEstadoCFE Ackconsultaestadocfe;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARRESPUESTAREPORTE", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARRESPUESTAREPORTERequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ConsultaRespuestaReporte Consultarespuestareporte;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARRESPUESTAREPORTEResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARRESPUESTAREPORTEResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public string Ackrepdiario;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARRUCEMISORES", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARRUCEMISORESRequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ConsultaRUCEmisores Consultarucemisores;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARRUCEMISORESResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARRUCEMISORESResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        [XmlArrayItem("RucEmisoresMail.RucEmisoresMailItem", IsNullable = false)]
        public RucEmisoresMailRucEmisoresMailItem[] Rucemisoresmail;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARRUCEMISORESTRANSICION", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARRUCEMISORESTRANSICIONRequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ConsultaRUCEmisores Consultarucemisores;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARRUCEMISORESTRANSICIONResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARRUCEMISORESTRANSICIONResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        [XmlArrayItem("RucEmisoresMail.RucEmisoresMailItem", IsNullable = false)]
        public RucEmisoresMailRucEmisoresMailItem[] Rucemisoresmail;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDO", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDORequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public ConsultaRUCEmisores Consultarucemisores;
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura_Consultas.EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDOResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARRUCEMISORESTRANSICIONCOMPRIMIDOResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public string Rucemisorestransicionmailcomprimido;
    }
}
