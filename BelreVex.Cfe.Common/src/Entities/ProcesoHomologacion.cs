/*
 * Holds one company's certification process as a serializable record of dates, state, credentials
 * and flags for the receipt types it covers. Every static method hands its arguments unchanged to
 * a matching EntityServices call and returns that call's result, so loading, state changes and
 * queries all live there. Update sends the current instance's values back through the same
 * service. DescripcionComprobantes is the only logic computed here, building a readable list from
 * the boolean flags.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Transactions;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ProcesoHomologacion : EntityBase
    {
		#region Propiedades

		[DataMember]
        public int Id { get; set; }

		[DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public DateTime? FechaPostulacion { get; set; }

        [DataMember]
        public DateTime? FechaPostulacionEfectiva { get; set; }

        [DataMember]
        public DateTime? FechaHomologacion { get; set; }

        [DataMember]
        public DateTime? FechaHomologacionPlanificada { get; set; }

        [DataMember]
        public DateTime? FechaEmisorElectronico { get; set; }
        [DataMember]
        public DateTime? FechaDeclaracionDeCumplimiento { get; set; }

        [DataMember]
        public EstadoProcesoHomologacion Estado { get; set; }

        [DataMember]
        public string UsuarioDgi { get; set; }

        [DataMember]
        public string PasswordDgi { get; set; }

        /// <summary>
        /// Kept alongside PasswordDgi; the Get and GetById overloads take a decryptPassword flag
        /// that is forwarded to the service.
        /// </summary>
        [DataMember]
        public string PlainPasswordDgi { get; set; }

		[DataMember]
        public string UrlPruebas { get; set; }

		[DataMember]
        public bool SetBasico { get; set; }

		[DataMember]
        public bool Exportacion { get; set; }

		[DataMember]
        public bool Remito { get; set; }

		[DataMember]
        public bool Resguardo { get; set; }

		[DataMember]
        public bool CuentaAjena { get; set; }

		[DataMember]
        public bool Boleta { get; set; }

		[DataMember]
        public bool Oculto { get; set; }

		[DataMember]
        public bool EsProveedorResponsable { get; set; }
        
        /// <summary>
        /// Can be used as a filter by GetParaAlertas when its importaFechaEnvioSiguienteAlerta
        /// argument is true, as that argument is passed to the service.
        /// </summary>
        [DataMember]
        public DateTime? FechaSiguienteEnvioAlerta { get; set; }

        #endregion

		#region Métodos

		#region Constructors

		public ProcesoHomologacion() { }

		#endregion

        #region Public

        /// <summary>
        /// Starts a process from the company id, application date, receipt-type flags and
        /// credentials, and returns the entity the service builds; nothing is validated before the
        /// call.
        /// </summary>
        public static ProcesoHomologacion IniciarProceso(int idEmpresa, DateTime fechaPostulacion, bool setBasico, bool exportacion, bool remito, bool resguardo, bool cuentaAjena, bool boleta, string usuario, string password, bool esProveedorResponsable)
        {
            return EntityServices.IniciarProcesoHomologacion(idEmpresa, fechaPostulacion, setBasico, exportacion, remito, resguardo, cuentaAjena, boleta, usuario, password, esProveedorResponsable);
        }
        public static List<ProcesoHomologacion> Get(int idEmpresa, bool decryptPassword)
        {
            return EntityServices.GetProcesosHomologacion(idEmpresa, decryptPassword);
        }
        public static ProcesoHomologacion GetById(int id, bool decryptPassword)
        {
            return EntityServices.GetProcesoHomologacion(id, decryptPassword);
        }
        /// <summary>
        /// The only transition besides ModificarDatosPostulacion that takes new credentials, so the
        /// user and password reach the service with the state change.
        /// </summary>
        public static ProcesoHomologacion PasarAPostulacion2(int idProceso, string usuario, string password)
        {
            return EntityServices.PasarProcesoHomologacionAPostulacion2(idProceso, usuario, password);
        }
        public static ProcesoHomologacion PasarACertificadoDigital(int idProceso)
        {
            return EntityServices.PasarProcesoHomologacionACertificadoDigital(idProceso);
        }
        /// <summary>
        /// Sets the same receipt-type flags as IniciarProceso but takes no esProveedorResponsable
        /// value, so that flag cannot be changed through this call.
        /// </summary>
        public static ProcesoHomologacion ModificarDatosPostulacion(int idProceso, string usuario, string password, DateTime fechaPostulacionEfectiva, DateTime fechaHomologacionPlanificada, bool setBasico, bool exportacion, bool remito, bool resguardo, bool cuentaAjena, bool boleta)
        {
            return EntityServices.ModificarDatosPostulacion(idProceso, usuario, password, fechaPostulacionEfectiva, fechaHomologacionPlanificada, setBasico, exportacion, remito, resguardo, cuentaAjena, boleta);
        }
        public static ProcesoHomologacion PasarAPruebas(int idProceso, string urlPruebas)
        {
            return EntityServices.PasarProcesoHomologacionAPruebas(idProceso, urlPruebas);
        }
        public static ProcesoHomologacion PasarAHomologacion1(int idProceso)
        {
            return EntityServices.PasarProcesoHomologacionAHomologacion1(idProceso);
        }
        public static ProcesoHomologacion PasarAHomologacion2(int idProceso)
        {
            return EntityServices.PasarProcesoHomologacionAHomologacion2(idProceso);
        }
        public static ProcesoHomologacion PasarAEmisor1(int idProceso, DateTime fechaDeclaracionCumplimiento)
        {
            return EntityServices.PasarProcesoHomologacionAEmisor1(idProceso, fechaDeclaracionCumplimiento);
        }
        public static ProcesoHomologacion Cancelar(int idProceso)
        {
            return EntityServices.CancelarProcesoHomologacion(idProceso);
        }
        /// <summary>
        /// Every filter is forwarded as given, including nulls, so how a missing date or day count
        /// narrows the list depends entirely on the service.
        /// </summary>
        public static List<ProcesoHomologacion> GetParaAlertas(EstadoProcesoHomologacion[] estados, DateTime? fechaPostulacion, DateTime? fechaHomologacion, DateTime? fechaProduccion, int? diasSinDeclaracionCumplimiento, bool importaFechaEnvioSiguienteAlerta)
        {
            return EntityServices.GetProcesosHomologacionParaAlertas(estados, fechaPostulacion, fechaHomologacion, fechaProduccion, diasSinDeclaracionCumplimiento, importaFechaEnvioSiguienteAlerta);
        }
        public static List<ProcesoHomologacion> GetByEstados(EstadoProcesoHomologacion[] estados)
        {
            return EntityServices.GetProcesosHomologacionByEstados(estados);
        }
        /// <summary>
        /// Unlike the transitions, this is an instance call that writes back every property of this
        /// object and returns nothing.
        /// </summary>
        public void Update()
        {
            EntityServices.UpdateProcesoHomologacion(this);
        }
        /// <summary>
        /// Paired with VolverAMostrar; both go by process id and return the reloaded entity rather
        /// than changing this instance's Oculto flag.
        /// </summary>
        public static ProcesoHomologacion PasarAOculto(int idProceso)
        {
            return EntityServices.PasarProcesoHomologacionAOculto(idProceso);
        }
        public static ProcesoHomologacion VolverAMostrar(int idProceso)
        {
            return EntityServices.VolverAMostrarProcesoHomologacion(idProceso);
        }

        /// <summary>
        /// Each selected type is appended with a trailing ", " in a fixed order, with Boleta before
        /// CuentaAjena. With SetBasico and Remito true, res becomes "e-Ticket, e-Remito, " before
        /// trimming.
        /// </summary>
        public string DescripcionComprobantes()
        {
            string res = "";
            if (SetBasico) res += "e-Ticket, ";
            if (Exportacion) res += "e-Ticket de Exportación, ";
            if (Remito) res += "e-Remito, ";
            if (Resguardo) res += "e-Resguardo, ";
            if (Boleta) res += "Boleta Electrónica, ";
            if (CuentaAjena) res += "Cuenta Ajena, ";
            // With no flag set res is still empty, and trimming two characters would fail, so the
            // empty string is returned as is.
            if (res.Length < 2) return res;
            // Drops the last ", ", turning "e-Ticket, e-Remito, " into "e-Ticket, e-Remito".
            return res.Substring(0, res.Length - 2);
        }

		#endregion

		#endregion
	}
}
