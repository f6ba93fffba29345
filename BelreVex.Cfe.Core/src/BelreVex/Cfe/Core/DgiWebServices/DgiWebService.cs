using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace BelreVex.Cfe.Core.DgiWebServices
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura.EFACCONSULTARESTADOENVIO", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARESTADOENVIORequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Datain;

        public EFACCONSULTARESTADOENVIORequest()
        {
        }

        public EFACCONSULTARESTADOENVIORequest(Data Datain)
        {
            this.Datain = Datain;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura.EFACCONSULTARESTADOENVIOResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACCONSULTARESTADOENVIOResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Dataout;

        public EFACCONSULTARESTADOENVIOResponse()
        {
        }

        public EFACCONSULTARESTADOENVIOResponse(Data Dataout)
        {
            this.Dataout = Dataout;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura.EFACRECEPCIONREPORTE", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACRECEPCIONREPORTERequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Datain;

        public EFACRECEPCIONREPORTERequest()
        {
        }

        public EFACRECEPCIONREPORTERequest(Data Datain)
        {
            this.Datain = Datain;
        }
    }
    
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura.EFACRECEPCIONREPORTEResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACRECEPCIONREPORTEResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Dataout;

        public EFACRECEPCIONREPORTEResponse()
        {
        }

        public EFACRECEPCIONREPORTEResponse(Data Dataout)
        {
            this.Dataout = Dataout;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura.EFACRECEPCIONSOBRE", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACRECEPCIONSOBRERequest
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Datain;

        public EFACRECEPCIONSOBRERequest()
        {
        }

        public EFACRECEPCIONSOBRERequest(Data Datain)
        {
            this.Datain = Datain;
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "WS_eFactura.EFACRECEPCIONSOBREResponse", WrapperNamespace = "http://dgi.gub.uy", IsWrapped = true)]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class EFACRECEPCIONSOBREResponse
    {
        [MessageBodyMember(Namespace = "http://dgi.gub.uy", Order = 0)]
        public Data Dataout;

        public EFACRECEPCIONSOBREResponse()
        {
        }

        public EFACRECEPCIONSOBREResponse(Data Dataout)
        {
            this.Dataout = Dataout;
        }
    }
}
