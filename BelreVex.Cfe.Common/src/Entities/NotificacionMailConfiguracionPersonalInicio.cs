/*
 * Holds one on/off flag per notification event, and can move that set of flags to and from an XML
 * string or through data-contract serialization. EventosHabilitadosAsString turns the enabled
 * flags into one comma-separated list of titles, and TieneTodasLasCategoriasHabilitadas reports
 * whether every flag is on. Both methods test the same 13 flags in the order the properties are
 * declared. A new flag therefore has to be added to each method, or it will be left out of the
 * list and ignored by the all-enabled check.
 */
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class NotificacionMailConfiguracionPersonalInicio
    {
        #region constructores

        /// <summary>
        /// The public parameterless constructor is required by XmlSerializer in Deserialize; every
        /// flag starts false.
        /// </summary>
        public NotificacionMailConfiguracionPersonalInicio()
        {
        }
        #endregion

        /// <summary>
        /// Each flag carries both XmlElement and DataMember so the same object works with
        /// XmlSerializer and with data-contract serialization; an element missing from the XML
        /// leaves its flag false.
        /// </summary>
        [XmlElement]
        [DataMember]
        public bool VerReporteRechazadoPorDgi { get; set; }

        [DataMember]
        [XmlElement]
        public bool VerCfeDuplicado { get; set; }

        [XmlElement]
        [DataMember]
        public bool VerCfeConFirmaInvalida { get; set; }

        [DataMember]
        [XmlElement]
        public bool VerCfeConEstructuraInvalida { get; set; }

        [DataMember]
        [XmlElement]
        public bool VerCfeRechazadoPorDgi { get; set; }

        [XmlElement]
        [DataMember]
        public bool VerCfeQueNoPasaControlesDeValidadores { get; set; }

        [XmlElement]
        [DataMember]
        public bool VerCfeObservadoPorValidadores { get; set; }

        [DataMember]
        [XmlElement]
        public bool VerSobreRechazadoPorDgi { get; set; }

        [DataMember]
        [XmlElement]
        public bool VerCfeConRutEmisorIncorrecto { get; set; }

        [XmlElement]
        [DataMember]
        public bool VerSobreRechazadoPorReceptor { get; set; }

        [DataMember]
        [XmlElement]
        public bool VerCfeRechazadoPorReceptor { get; set; }

        [XmlElement]
        [DataMember]
        public bool VerSobreQuedoEnEstadoError { get; set; }

        [DataMember]
        [XmlElement]
        public bool VerEjecucionconErrorProcesoActualizacionSegundoPlano { get; set; }

        #region metodos

        /// <summary>
        /// A null xml makes the StringReader constructor throw ArgumentNullException, and malformed
        /// XML surfaces as the serializer's InvalidOperationException; a valid document returns a
        /// new instance with the flags it names.
        /// </summary>
        public static NotificacionMailConfiguracionPersonalInicio Deserialize(string xml)
        {
            XmlSerializer ser = new XmlSerializer(typeof(NotificacionMailConfiguracionPersonalInicio));
            using (StringReader rdr = new StringReader(xml))
            {
                return (NotificacionMailConfiguracionPersonalInicio)ser.Deserialize(rdr);
            }
        }

        /// <summary>
        /// Writes through a StringWriter, whose encoding is UTF-16, so the XML declaration in the
        /// returned string says utf-16 even though it is just a .NET string; Deserialize reads this
        /// output back.
        /// </summary>
        public string Serialize()
        {
            XmlSerializer ser = new XmlSerializer(typeof(NotificacionMailConfiguracionPersonalInicio));
            StringBuilder sb = new StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                ser.Serialize(sw, this);
                return sb.ToString();
            }
        }

        public string EventosHabilitadosAsString()
        {
            // habilitado records whether any title has been appended yet, so ", " is written only
            // between titles and never before the first one.
            bool habilitado = false;
            StringBuilder sb = new StringBuilder();

            // The first flag needs no separator check because nothing can precede it.
            if (VerReporteRechazadoPorDgi)
            {
                sb.Append(StringsHandlerLogica.Evento_ReporteRechazadoPorDgi_TituloRecepcion);
                habilitado = true;
            }

            // The titles follow this fixed sequence of checks, not the order in which flags were
            // set. For example, with only VerCfeDuplicado and VerSobreRechazadoPorDgi on, the
            // result is the duplicate title, then ", ", then the envelope-rejected title.
            if (this.VerCfeDuplicado)
            {
                if (habilitado)
                    sb.Append(", ");

                sb.Append(StringsHandlerLogica.Evento_CFEDuplicado_Titulo);
                habilitado = true;
            }

            if (this.VerCfeConFirmaInvalida)
            {
                if (habilitado)
                    sb.Append(", ");

                sb.Append(StringsHandlerLogica.Evento_CFEConFirmaInvalida_Titulo);
                habilitado = true;
            }

            if (this.VerCfeConEstructuraInvalida)
            {
                if (habilitado)
                {
                    sb.Append(", ");
                }

                sb.Append(StringsHandlerLogica.Evento_CFEConEstructuraInvalida_Titulo);
                habilitado = true;
            }

            if (this.VerCfeRechazadoPorDgi)
            {
                if (habilitado)
                {
                    sb.Append(", ");
                }
                sb.Append(StringsHandlerLogica.Evento_CFERechazadoPorDGI_Titulo);
                habilitado = true;
            }

            if (this.VerCfeQueNoPasaControlesDeValidadores)
            {
                if (habilitado)
                    sb.Append(", ");

                sb.Append(StringsHandlerLogica.Evento_CfeQueNoPasaControlesDeValidadores_Titulo);
                habilitado = true;
            }

            if (this.VerCfeObservadoPorValidadores)
            {
                if (habilitado)
                {
                    sb.Append(", ");
                }

                sb.Append(StringsHandlerLogica.Evento_CFEObservadoPorValidadores_Titulo);
                habilitado = true;
            }

            if (this.VerSobreRechazadoPorDgi)
            {
                if (habilitado)
                    sb.Append(", ");

                sb.Append(StringsHandlerLogica.Evento_SobreRechazadoPorDGI_Titulo);
                habilitado = true;
            }

            if (this.VerCfeConRutEmisorIncorrecto)
            {
                if (habilitado)
                    sb.Append(", ");

                sb.Append(StringsHandlerLogica.Evento_CFEConRUTEmisorIncorrecto_Titulo);
                habilitado = true;
            }

            if (this.VerSobreRechazadoPorReceptor)
            {
                if (habilitado)
                {
                    sb.Append(", ");
                }

                sb.Append(StringsHandlerLogica.Evento_SobreRechazadoPorReceptor_Titulo);
                habilitado = true;
            }

            if (this.VerCfeRechazadoPorReceptor)
            {
                if (habilitado)
                {
                    sb.Append(", ");
                }

                sb.Append(StringsHandlerLogica.Evento_CfeRechazadoPorReceptor_Titulo);
                habilitado = true;
            }

            if (this.VerSobreQuedoEnEstadoError)
            {
                if (habilitado)
                    sb.Append(", ");

                sb.Append(StringsHandlerLogica.Evento_SobreQuedoEnEstadoError_Titulo);
                habilitado = true;
            }

            if (this.VerEjecucionconErrorProcesoActualizacionSegundoPlano)
            {
                if (habilitado)
                    sb.Append(", ");

                sb.Append(StringsHandlerLogica.Evento_EjecucionconErrorProcesoActualizacionSegundoPlano_Titulo);
                habilitado = true;
            }

            // When no flag is on, the result is a single placeholder title instead of an empty
            // string.
            if (!habilitado)
                sb.Append(StringsHandlerLogica.Evento_NoHayEventosHabilitados_Titulo);

            return sb.ToString();
        }

        /// <summary>
        /// Returns false at the first flag that is off, so the result is true only when all 13
        /// flags are on.
        /// </summary>
        public bool TieneTodasLasCategoriasHabilitadas()
        {
            if (!this.VerReporteRechazadoPorDgi)
                return false;

            if (!this.VerCfeDuplicado)
                return false;

            if (!this.VerCfeConFirmaInvalida)
                return false;

            if (!this.VerCfeConEstructuraInvalida)
                return false;

            if (!this.VerCfeRechazadoPorDgi)
                return false;

            if (!this.VerCfeQueNoPasaControlesDeValidadores)
                return false;

            if (!this.VerCfeObservadoPorValidadores)
                return false;

            if (!this.VerSobreRechazadoPorDgi)
                return false;

            if (!this.VerCfeConRutEmisorIncorrecto)
                return false;

            if (!this.VerSobreRechazadoPorReceptor)
                return false;

            if (!this.VerCfeRechazadoPorReceptor)
                return false;

            if (!this.VerSobreQuedoEnEstadoError)
                return false;

            if (!this.VerEjecucionconErrorProcesoActualizacionSegundoPlano)
                return false;

            // Reached only after every one of the 13 flags has passed its check.
            return true;
        }

        #endregion
    }
}
