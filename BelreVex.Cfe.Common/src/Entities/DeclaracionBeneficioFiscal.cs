/*
 * Holds a user's signed declaration about a tax benefit, shaped for two serializers at once.
 * Data-contract serialization sees the DataMember properties: the strings, the nullable dates, the
 * bool and the nullable enum. XmlSerializer ignores the nullable and bool members and uses public
 * non-nullable surrogate properties with fixed element names instead. Each surrogate for a
 * nullable value is paired with a ShouldSerialize method that omits the element when the value is
 * null. Reading XML back goes through the surrogate setters, which write into the nullable
 * properties, so an element absent from the XML leaves its value null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Data.SqlClient;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class DeclaracionBeneficioFiscal
    {
        /// <summary>
        /// Fields start as null or false, and nothing in the class validates them.
        /// </summary>
        private string _NombreDeUsuario;
        private string _NombreCompleto;
        private string _RutEmpresa;
        private string _RazonSocial;
        private DateTime? _FechaInicioActividad;
        private DateTime? _FechaCierreEjercicioContable;
        private DateTime? _FechaEntregaFormaBeneficioFiscal;
        private bool _AdihereBeneficioFiscal;
        private OpcionBeneficioFiscalEnum? _OpcionBeneficioFiscal;

        [DataMember]
        [XmlElement("SUSCRIPCION_NOMBREDEUSUARIOQUEFIRMO")]
        public string NombreDeUsuario
        {
            [DebuggerStepThrough]
            get
            {
                return this._NombreDeUsuario;
            }
            [DebuggerStepThrough]
            set
            {
                this._NombreDeUsuario = value;
            }
        }

        [DataMember]
        [XmlElement("SUSCRIPCION_NOMBRECOMPLETODEUSUARIOQUEFIRMO")]
        public string NombreCompleto
        {
            [DebuggerStepThrough]
            get
            {
                return this._NombreCompleto;
            }
            [DebuggerStepThrough]
            set
            {
                this._NombreCompleto = value;
            }
        }

        [DataMember]
        [XmlElement("SUSCRIPCION_RUTEMPRESA")]
        public string RutEmpresa
        {
            [DebuggerStepThrough]
            get
            {
                return this._RutEmpresa;
            }
            [DebuggerStepThrough]
            set
            {
                this._RutEmpresa = value;
            }
        }

        [XmlElement("SUSCRIPCION_RAZONSOCIAL")]
        [DataMember]
        public string RazonSocial
        {
            [DebuggerStepThrough]
            get
            {
                return this._RazonSocial;
            }
            [DebuggerStepThrough]
            set
            {
                this._RazonSocial = value;
            }
        }
        
        /// <summary>
        /// Hidden from XmlSerializer so that a null date is never written as a real date.
        /// FechaInicioActividadSerializable carries it in XML instead.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public DateTime? FechaInicioActividad
        {
            get
            {
                return this._FechaInicioActividad;
            }
            set
            {
                this._FechaInicioActividad = value;
            }
        }

        /// <summary>
        /// When the date is null, the getter yields DateTime.MinValue, but that value is never
        /// written because the ShouldSerialize method returns false. Assigning any DateTime makes
        /// the nullable property HasValue true.
        /// </summary>
        [XmlElement("SUSCRIPCION_BENEFICIOFISCALINICIOACTIVIDADES")]
        public DateTime FechaInicioActividadSerializable {
            get
            {
                return FechaInicioActividad.GetValueOrDefault();
            }
            set
            {
                FechaInicioActividad = value;
            }
        }

        /// <summary>
        /// XmlSerializer looks for a public bool method named ShouldSerialize plus the property
        /// name to decide whether to emit that element. Renaming either member breaks the pairing,
        /// and the element is then always written.
        /// </summary>
        public bool ShouldSerializeFechaInicioActividadSerializable() { return FechaInicioActividad.HasValue; }

        [DataMember]
        [XmlIgnore]
        public DateTime? FechaCierreEjercicioContable
        {
            get
            {
                return this._FechaCierreEjercicioContable;
            }
            set
            {
                this._FechaCierreEjercicioContable = value;
            }
        }

        /// <summary>
        /// Uses the same surrogate pattern as the start date: a null closing date produces no
        /// element, not a MinValue date.
        /// </summary>
        [XmlElement("SUSCRIPCION_BENEFICIOFISCALCIERREEJERCICIO")]
        public DateTime FechaCierreEjercicioContableSerializable
        {
            get
            {
                return FechaCierreEjercicioContable.GetValueOrDefault();
            }
            set
            {
                FechaCierreEjercicioContable = value;
            }
        }

        public bool ShouldSerializeFechaCierreEjercicioContableSerializable() { return FechaCierreEjercicioContable.HasValue; }

        [DataMember]
        [XmlIgnore]
        public DateTime? FechaEntregaFormaBeneficioFiscal
        {
            get
            {
                return this._FechaEntregaFormaBeneficioFiscal;
            }
            set
            {
                this._FechaEntregaFormaBeneficioFiscal = value;
            }
        }

        /// <summary>
        /// A null delivery date is skipped the same way, through
        /// ShouldSerializeFechaEntregaFormaBeneficioFiscalSerializable.
        /// </summary>
        [XmlElement("SUSCRIPCION_FECHAENTREGAFORMBENEFICIOFISCAL")]
        public DateTime FechaEntregaFormaBeneficioFiscalSerializable
        {
            get
            {
                return FechaEntregaFormaBeneficioFiscal.GetValueOrDefault();
            }
            set
            {
                FechaEntregaFormaBeneficioFiscal = value;
            }
        }

        public bool ShouldSerializeFechaEntregaFormaBeneficioFiscalSerializable() { return FechaEntregaFormaBeneficioFiscal.HasValue; }

        /// <summary>
        /// Sent as text in XML through AdihereBeneficioFiscalTexto, while data-contract
        /// serialization uses the bool directly.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public bool AdihereBeneficioFiscal
        {
            [DebuggerStepThrough]
            get
            {
                return this._AdihereBeneficioFiscal;
            }
            [DebuggerStepThrough]
            set
            {
                this._AdihereBeneficioFiscal = value;
            }
        }

        /// <summary>
        /// Has no ShouldSerialize method, so this element is always written. A flag that was never
        /// set comes out as No.
        /// </summary>
        [XmlElement("SUSCRIPCION_ADHIEREBENEFICIOFISCAL")]
        public string AdihereBeneficioFiscalTexto
        {
            get
            {
                // true is written as Sí and false as No.
                return AdihereBeneficioFiscal ? "Sí" : "No";
            }
            set
            {
                // The comparison is exact and case-sensitive. Only Sí sets true; values such as
                // Si, sí or SÍ, and null, all set false.
                AdihereBeneficioFiscal = value == "Sí";
            }
        }

        [DataMember]
        [XmlIgnore]
        public OpcionBeneficioFiscalEnum? OpcionBeneficioFiscal
        {
            get
            {
                return this._OpcionBeneficioFiscal;
            }
            set
            {
                this._OpcionBeneficioFiscal = value;
            }
        }

        /// <summary>
        /// A null option reads as the enum's zero value, but
        /// ShouldSerializeOpcionBeneficioFiscalSerializable suppresses it. Once the element is read
        /// back, the option is non-null even when it holds that zero value.
        /// </summary>
        [XmlElement("SUSCRIPCION_OPCIONBENEFICIOFICAL")]
        public OpcionBeneficioFiscalEnum OpcionBeneficioFiscalSerializable
        {
            get
            {
                return OpcionBeneficioFiscal.GetValueOrDefault();
            }
            set
            {
                OpcionBeneficioFiscal = value;
            }
        }

        public bool ShouldSerializeOpcionBeneficioFiscalSerializable() { return OpcionBeneficioFiscal.HasValue; }
    }
}
