/*
 * Holds the Spanish message templates of the CFE checks as constants. Their slots use the {n}
 * composite format, so each template must get at least as many arguments as its highest index plus
 * one. The receptor messages end in a period and a space, so several can be appended into one
 * text, while the numbered data errors have no trailing space. Constants without slots, such as
 * the PREPOSICION values and CodErrDatosUcfe0021, are pieces of text rather than whole messages.
 */
namespace Cylarix.LibUcfe.Validation
{
    /// <summary>
    /// Texts of the CFE validations of the client library: the messages of VerificarReceptorValidator
    /// (the CFE type is {0}) and the data error codes of CfeDocumentValidator (CodErrDatosUcfe, in the
    /// order of its ValidationError), with the GTIN code types they compare.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// This message has no slot and needs no arguments.
        /// </summary>
        internal const string EL_CFE_CONTIENE_TIPO_NO_ADMITIDO = "El CFE contiene un tipo de comprobante no admitido. ";
        /// <summary>
        /// In the receptor messages {0} is the CFE type, and the rest of the text names the missing
        /// field.
        /// </summary>
        internal const string UCFE_EL_CFE_PRECISA_RECEPTOR = "El CFE {0} precisa los datos del receptor. ";
        internal const string UCFE_EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR = "El CFE {0} precisa el tipo de documento y el país del receptor. ";
        /// <summary>
        /// Same text as UCFE_EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR, so either constant yields the same
        /// message.
        /// </summary>
        internal const string EL_CFE_PRECISA_TIPO_PAIS_RECEPTOR = "El CFE {0} precisa el tipo de documento y el país del receptor. ";
        internal const string UCFE_EL_CFE_PRECISA_DOCUMENTO_RECEPTOR = "El CFE {0} precisa el documento del receptor. ";
        internal const string UCFE_EL_CFE_PRECISA_TIPO_RUT_RECEPTOR = "El CFE {0} precisa un RUT válido del receptor. ";
        /// <summary>
        /// {1} takes the document value as received.
        /// </summary>
        internal const string UCFE_EL_CFE_PRECISA_TIPO_CI_RECEPTOR = "El CFE {0} precisa una cédula de identidad válida en el documento {1}. ";
        /// <summary>
        /// A document of type otros must be a 2 followed by a valid identity card; {1} shows what
        /// was received.
        /// </summary>
        internal const string UCFE_EL_CFE_PRECISA_TIPO_OTROS_RECEPTOR = "El CFE {0} precisa en el documento {1} un 2 seguido de una cédula de identidad válida. ";
        /// <summary>
        /// {1} is the document type that arrived instead of RUT.
        /// </summary>
        internal const string UCFE_EL_CFE_RUT_TIPODOC_RECEPTOR = "El CFE {0} precisa el tipo de documento RUT del receptor, se recibió {1}. ";
        /// <summary>
        /// {1} is the country expected and {2} the country received.
        /// </summary>
        internal const string UCFE_EL_CFE_RECEPTOR_PAIS_NO_REQUERIDO = "El CFE {0} precisa el país {1} del receptor, se recibió {2}. ";
        /// <summary>
        /// The slots are out of order in the text: {3}, the document type, comes before the country
        /// pair, so four arguments are needed.
        /// </summary>
        internal const string UCFE_EL_CFE_PRECISA_TIPOPAIS_RECEPTOR = "El CFE {0} con documento de tipo {3} precisa el país {1} del receptor, se recibió {2}. ";
        /// <summary>
        /// Six arguments are needed: the CFE type, four accepted countries and the received one.
        /// The document type 5 is written into the text, not passed in a slot.
        /// </summary>
        internal const string UCFE_EL_CFE_PRECISA_PAIS2_RECEPTOR = "El CFE {0} con documento de tipo 5 precisa el país {1}, {2}, {3} o {4} del receptor, se recibió {5}. ";
        internal const string UCFE_EL_CFE_PRECISA_DIRECCION_RECEPTOR = "El CFE {0} precisa la dirección del receptor. ";
        internal const string UCFE_EL_CFE_PRECISA_CIUDAD_RECEPTOR = "El CFE {0} precisa la ciudad del receptor. ";
        internal const string UCFE_EL_CFE_PRECISA_RZNSOCIAL_RECEPTOR = "El CFE {0} precisa la razón social del receptor. ";
        internal const string UCFE_EL_CFE_PREC_DEPTO_RECEPTOR = "El CFE {0} precisa el departamento del receptor. ";
        internal const string UCFE_EL_CFE_PREC_PAIS_RECEPTOR = "El CFE {0} precisa el país del receptor. ";
        /// <summary>
        /// These five have no slots and no trailing space. They read as short phrases naming whose
        /// data is meant, or the name of a document type.
        /// </summary>
        internal const string PREPOSICION_EL = "del receptor";
        internal const string PREPOSICION_LA = "de la propietaria de la mercadería";
        internal const string PREPOSICION_DEL_RUT = "RUT";
        internal const string PREPOSICION_DCI = "cédula de identidad";
        internal const string PREPOSICION_DE_OTROS = "otros";

        /// <summary>
        /// The digits in each name equal the length that 0052 to 0055 demand: GTIN8 needs 8 digits
        /// and GTIN14 needs 14.
        /// </summary>
        internal const string TpoCodGtin8 = "GTIN8";
        internal const string TpoCodGtin12 = "GTIN12";
        internal const string TpoCodGtin13 = "GTIN13";
        internal const string TpoCodGtin14 = "GTIN14";

        /// <summary>
        /// In the data errors with slots, line numbers and values appear in square brackets.
        /// </summary>
        internal const string CodErrDatosUcfe0000 = "El total del CFE no coincide con la suma de sus montos netos";
        internal const string CodErrDatosUcfe0001 = "El CFE en moneda extranjera precisa el tipo de cambio";
        internal const string CodErrDatosUcfe0002 = "El CFE no tiene referencia, constituyendo la misma un condicionante";
        internal const string CodErrDatosUcfe0003 = "El CFE debe contener datos del mandatario";
        internal const string CodErrDatosUcfe0004 = "El CFE no admite datos del mandatario";
        internal const string CodErrDatosUcfe0005 = "La fecha del comprobante supera en más de 60 días la fecha actual";
        internal const string CodErrDatosUcfe0006 = "El CFE no admite descuentos o recargos globales";
        internal const string CodErrDatosUcfe0007 = "El CFE no admite el tipo de venta indicado";
        internal const string CodErrDatosUcfe0008 = "El indicador de facturación de todos los ítems debe ser 5 o 6";
        internal const string CodErrDatosUcfe0009 = "El CFE no admite montos brutos";
        internal const string CodErrDatosUcfe0010 = "El nombre del emisor no puede estar vacío";
        internal const string CodErrDatosUcfe0011 = "El domicilio fiscal del emisor no puede estar vacío";
        internal const string CodErrDatosUcfe0012 = "La ciudad del emisor no puede estar vacía";
        internal const string CodErrDatosUcfe0013 = "El departamento del emisor no puede estar vacío";
        internal const string CodErrDatosUcfe0014 = "Referencia duplicada, línea [{0}]";
        /// <summary>
        /// Unlike the other numbered errors, {0} here is a CFE type, as in the receptor messages.
        /// </summary>
        internal const string CodErrDatosUcfe0015 = "El CFE {0} de mercadería de terceros precisa el tipo de documento, el país, el documento y el nombre del propietario";
        internal const string CodErrDatosUcfe0016 = "El nombre del ítem del detalle es obligatorio";
        internal const string CodErrDatosUcfe0017 = "La unidad de medida del ítem del detalle es obligatoria";
        internal const string CodErrDatosUcfe0018 = "La referencia de la línea [{0}] precisa el tipo, la serie y el número del CFE referenciado";
        internal const string CodErrDatosUcfe0019 = "La referencia de la línea [{0}] no admite monto, moneda ni tipo de cambio";
        /// <summary>
        /// {1} is appended right after the last word. CodErrDatosUcfe0021 starts with a comma and
        /// fits that slot, while an empty string leaves the sentence as it is.
        /// </summary>
        internal const string CodErrDatosUcfe0020 = "La referencia de la línea [{0}] precisa el tipo, la serie, el número, el monto y la moneda del CFE referenciado{1}";
        internal const string CodErrDatosUcfe0021 = ", y el tipo de cambio";
        internal const string CodErrDatosUcfe0030 = "El RUC del emisor es obligatorio";
        internal const string CodErrDatosUcfe0031 = "El RUC del emisor difiere del de la empresa";
        internal const string CodErrDatosUcfe0032 = "El documento del mandatario es obligatorio";
        internal const string CodErrDatosUcfe0033 = "El nombre del mandatario es obligatorio";
        internal const string CodErrDatosUcfe0038 = "El tipo de documento del mandatario no se corresponde con el país";
        internal const string CodErrDatosUcfe0039 = "El país del mandatario no admite el tipo de documento indicado";
        internal const string CodErrDatosUcfe0040 = "La cédula de identidad del mandatario es inválida";
        internal const string CodErrDatosUcfe0041 = "El RUT del mandatario es inválido";
        internal const string CodErrDatosUcfe0042 = "El tipo de moneda es incompatible con la compra de moneda extranjera para reventa";
        internal const string CodErrDatosUcfe0043 = "El RUT del mandatario no puede ser el del emisor";
        /// <summary>
        /// 0044 to 0046 give the sale modality values each kind of CFE accepts: 80 or 90; only 90;
        /// and 1 to 4, 90 or 99.
        /// </summary>
        internal const string CodErrDatosUcfe0044 = "La modalidad de venta de un e-Ticket debe ser 80 o 90";
        internal const string CodErrDatosUcfe0045 = "La modalidad de venta de una e-Factura debe ser 90";
        internal const string CodErrDatosUcfe0046 = "La modalidad de venta de una e-Factura de exportación debe ser 1, 2, 3, 4, 90 o 99";
        internal const string CodErrDatosUcfe0047 = "El código de retención/percepción es obligatorio";
        /// <summary>
        /// 0048 and 0050 quote the code, and the line-level forms 0049 and 0050 also take the line
        /// number.
        /// </summary>
        internal const string CodErrDatosUcfe0048 = "El código de retención/percepción [{0}] tiene un formato inválido";
        internal const string CodErrDatosUcfe0049 = "El código de retención/percepción de la línea [{0}] es obligatorio";
        internal const string CodErrDatosUcfe0050 = "El código de retención/percepción [{0}] de la línea [{1}] tiene un formato inválido";
        /// <summary>
        /// {0} takes a code type name such as GTIN13, {1} the code and {2} the line.
        /// </summary>
        internal const string CodErrDatosUcfe0051 = "El código {0} [{1}] de la línea [{2}] es inválido";
        /// <summary>
        /// In 0052 to 0055 {0} is the code and {1} the line.
        /// </summary>
        internal const string CodErrDatosUcfe0052 = "El código GTIN8 [{0}] de la línea [{1}] debe tener 8 dígitos";
        internal const string CodErrDatosUcfe0053 = "El código GTIN12 [{0}] de la línea [{1}] debe tener 12 dígitos";
        internal const string CodErrDatosUcfe0054 = "El código GTIN13 [{0}] de la línea [{1}] debe tener 13 dígitos";
        internal const string CodErrDatosUcfe0055 = "El código GTIN14 [{0}] de la línea [{1}] debe tener 14 dígitos";
        /// <summary>
        /// Same rule as UCFE_EL_CFE_PRECISA_TIPO_OTROS_RECEPTOR, stated for the document of the
        /// mandatario and without slots.
        /// </summary>
        internal const string CodErrDatosUcfe0056 = "El documento del mandatario debe ser un 2 seguido de una cédula de identidad válida";
    }
}
