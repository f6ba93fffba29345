/*
 * Evaluates a criteria expression, stored as text on a ReglaSobreXmlCfe, against one emitted or
 * received CFE and reports whether it holds. CfeRuleEvaluator parses the rule on first use into
 * one ExpressionEvaluator per direction and passes it an EmittedContext or ReceivedContext. For
 * each property named in the rule, the evaluator calls EmittedDescriptor or ReceivedDescriptor.
 * These try the resolvers inherited from CfeContextDescriptor in a fixed order, and the first to
 * report resolved supplies the value. When CFE XML is needed, it comes from the entity or else
 * from IDalServices, and the parsed object is shared between resolvers during one lookup.
 */
#pragma warning disable 1591

namespace Reports
{
    using System;

    using DevExpress.Data.Filtering;
    using DevExpress.Data.Filtering.Helpers;

    using Trx.Logging;

    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Acciones;
    using BelreVex.Cfe.Common.Entities;
    using BelreVex.Cfe.Common.Xml;
    using BelreVex.Cfe.Common.Xml.Types;
    using BelreVex.Cfe.Dal;

    /// <summary>
    /// Clase que automatiza la evaluación de reglas sobre xml
    /// </summary>
    internal class CfeRuleEvaluator : RuleEvaluatorBase
    {
        /// <summary>
        /// Regla a evaluar para el XML
        /// </summary>
        private readonly ReglaSobreXmlCfe _regla;

        /// <summary>
        /// Evaluador para la regla que evalúa sobre un CFE recibido
        /// </summary>
        private ExpressionEvaluator _reglaCfeRecibido;

        /// <summary>
        /// Evaluador para la regla que evalúa sobre un CFE emitido
        /// </summary>
        private ExpressionEvaluator _reglaCfeEmitido;

        /// <summary>
        /// DalServices para consultas a la base de datos
        /// </summary>
        private readonly IDalServices _dalServices;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="regla">Regla para xml cfe</param>
        /// <param name="dalServices">DalServices para consultas a la base de datos</param>
        public CfeRuleEvaluator(ReglaSobreXmlCfe regla, IDalServices dalServices)
        {
            // Only regla is checked. dalServices is stored as given and is first used when a
            // descriptor has to fetch XML or a terminal from the database.
            if (regla == null)
            {
                throw new ArgumentNullException(@"regla");
            }
            // The rule object is kept by reference, and its Regla text is read again on each
            // Evaluate call. So an empty-rule check reflects the current text, but an evaluator
            // already cached keeps the expression it was built from.
            this._regla = regla;
            this._dalServices = dalServices;
        }

        /// <summary>
        /// Verifica que la regla se cumpla para un CFE emitido
        /// </summary>
        public bool EvaluateEmitted(ITransactionDescriptor transactionDescriptor, TipoDesencadenadorAccion tipoDesencadenadorAccion, CfeEmitido cfeEmitido, string usuario = null)
        {
            // A rule with no text is treated as always met, so no expression is parsed and no
            // descriptor runs.
            if (string.IsNullOrEmpty(this._regla.Regla))
            {
                return true;
            }

            // The evaluator is built on the first call and reused afterwards. The field is
            // assigned only after CriteriaOperator.Parse and the constructor succeed, so a rule
            // that fails to parse throws on every call instead of caching anything.
            var evaluar = this._reglaCfeEmitido ??
                    (this._reglaCfeEmitido =
                     new ExpressionEvaluator(
                         new EmittedDescriptor(this._regla.Regla, this._dalServices),
                         CriteriaOperator.Parse(this._regla.Regla)));

            // The context object becomes the source handed to EmittedDescriptor.GetPropertyValue.
            // The unboxing cast throws if the expression yields null or a non-boolean value, so a
            // rule must produce a boolean.
            return (bool)evaluar.Evaluate(new EmittedContext(cfeEmitido, transactionDescriptor, usuario));
        }

        /// <summary>
        /// Verifica que la regla se cumpla para un CFE recibido
        /// </summary>
        public bool EvaluateReceived(ITransactionDescriptor transactionDescriptor, TipoDesencadenadorAccion tipoDesencadenadorAccion, CfeRecibido cfeRecibido)
        {
            // Same early exit as the emitted path: empty rule text counts as met.
            if (string.IsNullOrEmpty(this._regla.Regla))
            {
                return true;
            }

            // This evaluator is kept apart from the emitted one because the descriptors differ:
            // ReceivedDescriptor has no user or terminal resolver and reads payment form without
            // falling back to XML.
            var evaluar = this._reglaCfeRecibido ??
                    (this._reglaCfeRecibido =
                     new ExpressionEvaluator(
                         new ReceivedDescriptor(this._regla.Regla, this._dalServices),
                         CriteriaOperator.Parse(this._regla.Regla)));

            // As with emitted documents, a null or non-boolean result of the expression throws on
            // the cast.
            return (bool)evaluar.Evaluate(new ReceivedContext(cfeRecibido, transactionDescriptor));
        }

        public override string ToString()
        {
            // Returns a prefix from StringTable followed by the raw rule text. Regla is not
            // checked for null here; concatenating a null string simply adds nothing.
            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(413653) + this._regla.Regla;
        }

        /// <summary>
        /// Immutable holder passed as the evaluation source for emitted documents. It bundles what
        /// the emitted resolvers need: the entity, the transaction descriptor used for database
        /// calls, and the optional user name.
        /// </summary>
        private class EmittedContext
        {
            public EmittedContext(CfeEmitido cfeEmitido, ITransactionDescriptor td, string usuario = null)
            {
                this.CfeEmitido = cfeEmitido;
                this.Td = td;
                // Usuario defaults to null, and GetUserOrTerminal returns it unchanged for the
                // "usuario" property.
                this.Usuario = usuario;
            }

            public CfeEmitido CfeEmitido { get; }

            public ITransactionDescriptor Td { get; }

            public string Usuario { get; }
        }

        /// <summary>
        /// Source object for received documents. It has no user field, so no received rule can
        /// resolve "usuario" or "terminal".
        /// </summary>
        private class ReceivedContext
        {
            public ReceivedContext(CfeRecibido cfeRecibido, ITransactionDescriptor td)
            {
                this.CfeRecibido = cfeRecibido;
                this.Td = td;
            }

            public CfeRecibido CfeRecibido { get; }

            public ITransactionDescriptor Td { get; }
        }

        /// <summary>
        /// Shared resolver set for both descriptors. Each Get method sets resolved to true only
        /// when it recognises the name and has a value to give. The subclasses call these methods
        /// one after another until one resolves, so the order of calls decides which resolver wins
        /// a shared name.
        /// </summary>
        private class CfeContextDescriptor : EvaluatorContextDescriptorDefault
        {
            private readonly IDalServices _dalServices;

            /// <summary>
            /// The entity type passed to the base descriptor is CfeEmitido or CfeRecibido. Values
            /// still come from GetPropertyValue overrides that read the context objects.
            /// </summary>
            protected CfeContextDescriptor(Type type, IDalServices dalServices) : base(type)
            {
                this._dalServices = dalServices;
            }

            /// <summary>
            /// Maps fixed lowercase names onto fields common to emitted and received CFEs. resolved
            /// is set to true up front and reset only if no case matches, so any matching name
            /// counts as resolved, even when the value it returns is null.
            /// </summary>
            protected object GetCommonProperty(string propertyName, CfeBase cfe, out bool resolved)
            {
                resolved = true;

                switch (propertyName)
                {
                    // fecha and moneda are returned as stored, with no default, so a missing date
                    // or currency reaches the expression as null.
                    case "fecha":
                        return cfe.FechaComprobante;

                    case "moneda":
                        return cfe.TipoMoneda;

                    case "cotizacion":
                        // Nullable amounts fall back to 0. For example, a CFE with no TipoCambio
                        // makes "cotizacion" evaluate to 0, so a rule like [cotizacion] > 0 is
                        // simply false instead of comparing with null.
                        return cfe.TipoCambio ?? 0;

                    case "nograbado":
                        return cfe.MontoNoGravado ?? 0;

                    case "exportacion":
                        return cfe.MontoExportacionYAsimilados ?? 0;

                    case "totpercibido":
                        return cfe.MontoImpuestoPercibido ?? 0;

                    case "ivaensuspenso":
                        return cfe.MontoIvaEnSuspenso ?? 0;

                    case "tasaminimasinimpuesto":
                        return cfe.MontoNetoIvaTasaMinima ?? 0;

                    case "tasabasicasinimpuesto":
                        return cfe.MontoNetoIvaTasaBasica ?? 0;

                    case "tasaotrasinimpuesto":
                        return cfe.MontoNetoIvaOtraTasa ?? 0;

                    case "impuestostasaminima":
                        return cfe.TotalIvaTasaMinima ?? 0;

                    case "impuestostasabasica":
                        return cfe.TotalIvaTasaBasica ?? 0;

                    case "impuestostasaotra":
                        return cfe.TotalIvaOtraTasa ?? 0;

                    case "importe":
                        // "importe" is the total amount. With MontoTotal = 1500, the rule
                        // [Importe] > 1000 is lowercased to "importe", resolves here to 1500 and
                        // evaluates true.
                        return cfe.MontoTotal ?? 0;

                    case "retenido":
                        return cfe.TotalMontoRetenido ?? 0;

                    case "credfiscal":
                        return cfe.TotalCreditosFiscales ?? 0;

                    case "mandatoinumerico":
                        return cfe.MontoNoFacturable ?? 0;

                    case "totcobrar":
                        return cfe.MontoTotalAPagar ?? 0;
                }

                // Unknown names fall through here so the caller can try the next resolver.
                resolved = false;
                return null;
            }

            /// <summary>
            /// Produces a text label for the document type under a single property name taken from
            /// StringTable. esResguardo receives the entity's Cobranza flag.
            /// </summary>
            protected object GetCfeTypeProperty(string propertyName, CfeTypes tipoComprobante, bool? esResguardo, out bool resolved)
            {
                resolved = true;

                // Every other name skips the switch entirely and is reported unresolved.
                if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(416788))
                {
                    switch (tipoComprobante)
                    {
                        case CfeTypes.ETicket:
                            // Only four types take the "_resg" suffix: ETicket, EFactura and their
                            // contingency forms. It is added only when esResguardo is true, so
                            // null and false both give the bare label.
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(1589) + (esResguardo.HasValue && esResguardo.Value ? "_resg" : "");

                        case CfeTypes.NotaCreditoETicket:
                            // Credit and debit notes, remitos, resguardos, boletas, export and
                            // third-party types map to fixed labels and never take the suffix.
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(416830);

                        case CfeTypes.NotaDebitoETicket:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(416885);

                        case CfeTypes.EFactura:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(1482) + (esResguardo.HasValue && esResguardo.Value ? "_resg" : "");

                        case CfeTypes.NotaCreditoEFactura:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(416938);

                        case CfeTypes.NotaDebitoEFactura:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(416995);

                        case CfeTypes.ERemito:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(1690);

                        case CfeTypes.EResguardo:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(1707);

                        case CfeTypes.EBoletaEntrada:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(2512);

                        case CfeTypes.NotaCreditoEBoletaEntrada:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417050);

                        case CfeTypes.NotaDebitoEBoletaEntrada:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417127);

                        case CfeTypes.ETicketContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417202) + (esResguardo.HasValue && esResguardo.Value ? "_resg" : "");

                        case CfeTypes.NotaCreditoETicketContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417251);

                        case CfeTypes.NotaDebitoETicketContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417338);

                        case CfeTypes.EFacturaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417423) + (esResguardo.HasValue && esResguardo.Value ? "_resg" : "");

                        case CfeTypes.NotaCreditoEFacturaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417474);

                        case CfeTypes.NotaDebitoEFacturaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417563);

                        case CfeTypes.ERemitoContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417650);

                        case CfeTypes.EResguardoContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417699);

                        case CfeTypes.EFacturaExp:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417754);

                        case CfeTypes.NotaCreditoEFacturaExp:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417797);

                        case CfeTypes.NotaDebitoEFacturaExp:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417878);

                        case CfeTypes.ERemitoExp:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417957);

                        case CfeTypes.EFacturaExpContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(417998);

                        case CfeTypes.NotaCreditoEFacturaExpContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418073);

                        case CfeTypes.NotaDebitoEFacturaExpContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418186);

                        case CfeTypes.ERemitoExpContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418297);

                        case CfeTypes.ETicketCtaAjena:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418370);

                        case CfeTypes.NotaCreditoETicketCtaAjena:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418413);

                        case CfeTypes.NotaDebitoETicketCtaAjena:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418494);

                        case CfeTypes.EFacturaCtaAjena:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418573);

                        case CfeTypes.NotaCreditoEFacturaCtaAjena:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418618);

                        case CfeTypes.NotaDebitoEFacturaCtaAjena:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418701);

                        case CfeTypes.ETicketCtaAjenaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418782);

                        case CfeTypes.NotaCreditoETicketCtaAjenaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418857);

                        case CfeTypes.NotaDebitoETicketCtaAjenaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(418970);

                        case CfeTypes.EFacturaCtaAjenaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419081);

                        case CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419158);

                        case CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419273);

                        case CfeTypes.EBoletaEntradaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419386);

                        case CfeTypes.NotaCreditoEBoletaEntradaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419457);

                        case CfeTypes.NotaDebitoEBoletaEntradaContingencia:
                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419566);
                    }
                }

                // A CfeTypes value missing from the switch also ends up here, so the property
                // counts as unresolved rather than producing an empty label.
                resolved = false;
                return null;
            }

            /// <summary>
            /// Handles "contado" for received documents using only the entity's FormaPago, with no
            /// XML lookup.
            /// </summary>
            protected object GetReceivedProperty(string propertyName, CfeRecibido cfeRecibido, out bool resolved)
            {
                resolved = true;

                switch (propertyName)
                {
                    case "contado":
                        // With a FormaPago value, Contado and Credito map to two StringTable
                        // labels.
                        if (cfeRecibido.FormaPago.HasValue)
                        {
                            switch (cfeRecibido.FormaPago.Value)
                            {
                                case FormaPago.Contado:
                                    return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419700);

                                case FormaPago.Credito:
                                    return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419715);
                            }

                            // Any other FormaPago value leaves the outer switch through this break
                            // and reaches the unresolved exit, so the property then goes through
                            // the remaining resolvers.
                            break;
                        }

                        // With no FormaPago at all, the property is resolved as an empty string,
                        // so comparisons against either label are false.
                        return string.Empty;
                }

                resolved = false;
                return null;
            }

            /// <summary>
            /// Returns the parsed CFE for an emitted document. It prefers the XML already held on
            /// the entity and queries the database only when that is null or empty.
            /// </summary>
            private BelreVex.Cfe.Common.Xml.Types.CFE ObtenerCfeDesdeBD(EmittedContext context)
            {
                string xml = context.CfeEmitido.Xml;

                if (string.IsNullOrEmpty(xml))
                {
                    // The entity is fetched again by Id with the given flag arguments, and only
                    // its Xml is used.
                    var cfeEmitido = this._dalServices.GetCfeEmitido(context.Td, context.CfeEmitido.Id, false, true, false, false);
                    if (cfeEmitido != null)
                    {
                        xml = cfeEmitido.Xml;
                    }
                }

                // No XML from either source means no parsed CFE. Callers treat null as "field not
                // available".
                if (string.IsNullOrEmpty(xml))
                {
                    return null;
                }

                // Unlike the received variant, this deserialization has no try/catch, so malformed
                // XML throws out of the property lookup and out of Evaluate.
                var ser = new System.Xml.Serialization.XmlSerializer(typeof (BelreVex.Cfe.Common.Xml.Types.CFE));
                return (BelreVex.Cfe.Common.Xml.Types.CFE)ser.Deserialize(new System.IO.StringReader(xml));
            }

            /// <summary>
            /// Resolves "contado" for emitted documents. cfeObj is passed by reference so that an
            /// XML document parsed here is reused by GetCfeFieldValue later in the same
            /// GetPropertyValue call.
            /// </summary>
            protected object GetEmittedProperty(string propertyName, EmittedContext context, out bool resolved, ref BelreVex.Cfe.Common.Xml.Types.CFE cfeObj)
            {
                resolved = true;

                switch (propertyName)
                {
                    case "contado":
                        // The fast path uses the entity's FormaPago directly, with the same two
                        // labels as the received resolver.
                        if (context.CfeEmitido.FormaPago.HasValue)
                        {
                            switch (context.CfeEmitido.FormaPago.Value)
                            {
                                case FormaPago.Contado:
                                    return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419700);

                                case FormaPago.Credito:
                                    return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419715);
                            }

                            // A FormaPago value other than Contado or Credito breaks to the
                            // unresolved exit without loading any XML.
                            break;
                        }
                        // Reached only when FormaPago has no value. The XML is loaded once and
                        // kept in cfeObj for the caller.
                        if (cfeObj == null)
                        {
                            cfeObj = ObtenerCfeDesdeBD(context);
                        }
                        if (cfeObj != null)
                        {
                            string mon, cot;
                            decimal t;
                            CfeTypes tip;
                            string s, r;
                            // XmlUtils.GetCfeData takes the parsed CFE together with the entity.
                            // Its out values are not used here; only its boolean result gates the
                            // second FormaPago check.
                            if (XmlUtils.GetCfeData(cfeObj, context.CfeEmitido, out mon, out cot, out tip, out s, out r, out t))
                            {
                                // This repeats the entity's FormaPago check after GetCfeData. It
                                // can yield a label only if that call leaves FormaPago set on the
                                // CfeEmitido.
                                if (context.CfeEmitido.FormaPago.HasValue)
                                {
                                    switch (context.CfeEmitido.FormaPago.Value)
                                    {
                                        case FormaPago.Contado:
                                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419700);

                                        case FormaPago.Credito:
                                            return StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419715);
                                    }
                                }
                            }
                        }

                        // With no FormaPago, no XML, or GetCfeData returning false, "contado"
                        // resolves to an empty string.
                        return string.Empty;
                }

                resolved = false;
                return null;
            }

            /// <summary>
            /// Reads header fields from the deserialized CFE. The root is cast to CFEDefType, and
            /// its Item is tested against each document variant in a fixed order for each property
            /// name. The property names come from StringTable.
            /// </summary>
            private object GetCfeFieldValue(string propertyName, BelreVex.Cfe.Common.Xml.Types.CFE cfe, out bool resolved)
            {
                resolved = true;

                // For this name only e-Factura, e-Ticket, export e-Factura and e-Boleta are
                // checked. Remito and resguardo variants yield nothing.
                if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419747))
                {
                    // The direct cast to CFEDefType throws InvalidCastException if the
                    // deserialized root is of another type.
                    var efact = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
                    if (efact != null)
                    {
                        // FchVenc is returned only when FchVencSpecified is true, the
                        // XmlSerializer flag that marks the optional element as present. Otherwise
                        // the default DateTime would be returned as if it were real.
                        if (efact.Encabezado != null && efact.Encabezado.IdDoc != null && efact.Encabezado.IdDoc.FchVencSpecified)
                        {
                            return efact.Encabezado.IdDoc.FchVenc;
                        }
                    }
                    else
                    {
                        var etck = ((CFEDefType)cfe).Item as CFEDefTypeETck;
                        if (etck != null)
                        {
                            if (etck.Encabezado != null && etck.Encabezado.IdDoc != null && etck.Encabezado.IdDoc.FchVencSpecified)
                            {
                                return etck.Encabezado.IdDoc.FchVenc;
                            }
                        }
                        else
                        {
                            var efactExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
                            if (efactExp != null)
                            {
                                if (efactExp.Encabezado != null && efactExp.Encabezado.IdDoc != null && efactExp.Encabezado.IdDoc.FchVencSpecified)
                                {
                                    return efactExp.Encabezado.IdDoc.FchVenc;
                                }
                            }
                            else
                            {
                                var boleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;
                                if (boleta != null)
                                {
                                    if (boleta.Encabezado != null && boleta.Encabezado.IdDoc != null && boleta.Encabezado.IdDoc.FchVencSpecified)
                                    {
                                        return boleta.Encabezado.IdDoc.FchVenc;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419788))
                {
                    // Issuer RUC. All seven variants are checked in the order EFact, ERem, EResg,
                    // ETck, EFact_Exp, ERem_Exp, EBoleta, and the first type match decides, even
                    // if its header is null.
                    var efact = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
                    if (efact != null)
                    {
                        if (efact.Encabezado != null && efact.Encabezado.Emisor != null)
                        {
                            return efact.Encabezado.Emisor.RUCEmisor;
                        }
                    }
                    else
                    {
                        var erem = ((CFEDefType)cfe).Item as CFEDefTypeERem;
                        if (erem != null)
                        {
                            if (erem.Encabezado != null && erem.Encabezado.Emisor != null)
                            {
                                return erem.Encabezado.Emisor.RUCEmisor;
                            }
                        }
                        else
                        {
                            var eresg = ((CFEDefType)cfe).Item as CFEDefTypeEResg;
                            if (eresg != null)
                            {
                                if (eresg.Encabezado != null && eresg.Encabezado.Emisor != null)
                                {
                                    return eresg.Encabezado.Emisor.RUCEmisor;
                                }
                            }
                            else
                            {
                                var etck = ((CFEDefType)cfe).Item as CFEDefTypeETck;
                                if (etck != null)
                                {
                                    if (etck.Encabezado != null && etck.Encabezado.Emisor != null)
                                    {
                                        return etck.Encabezado.Emisor.RUCEmisor;
                                    }
                                }
                                else
                                {
                                    var efactExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
                                    if (efactExp != null)
                                    {
                                        if (efactExp.Encabezado != null && efactExp.Encabezado.Emisor != null)
                                        {
                                            return efactExp.Encabezado.Emisor.RUCEmisor;
                                        }
                                    }
                                    else
                                    {
                                        var eremExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
                                        if (eremExp != null)
                                        {
                                            if (eremExp.Encabezado != null && eremExp.Encabezado.Emisor != null)
                                            {
                                                return eremExp.Encabezado.Emisor.RUCEmisor;
                                            }
                                        }
                                        else
                                        {
                                            var boleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;
                                            if (boleta != null)
                                            {
                                                if (boleta.Encabezado != null && boleta.Encabezado.Emisor != null)
                                                {
                                                    return boleta.Encabezado.Emisor.RUCEmisor;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419809))
                {
                    // Issuer business name. Same variant order and null guards as the RUC lookup,
                    // reading RznSoc instead.
                    var efact = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
                    if (efact != null)
                    {
                        if (efact.Encabezado != null && efact.Encabezado.Emisor != null)
                        {
                            return efact.Encabezado.Emisor.RznSoc;
                        }
                    }
                    else
                    {
                        var erem = ((CFEDefType)cfe).Item as CFEDefTypeERem;
                        if (erem != null)
                        {
                            if (erem.Encabezado != null && erem.Encabezado.Emisor != null)
                            {
                                return erem.Encabezado.Emisor.RznSoc;
                            }
                        }
                        else
                        {
                            var eresg = ((CFEDefType)cfe).Item as CFEDefTypeEResg;
                            if (eresg != null)
                            {
                                if (eresg.Encabezado != null && eresg.Encabezado.Emisor != null)
                                {
                                    return eresg.Encabezado.Emisor.RznSoc;
                                }
                            }
                            else
                            {
                                var etck = ((CFEDefType)cfe).Item as CFEDefTypeETck;
                                if (etck != null)
                                {
                                    if (etck.Encabezado != null && etck.Encabezado.Emisor != null)
                                    {
                                        return etck.Encabezado.Emisor.RznSoc;
                                    }
                                }
                                else
                                {
                                    var efactExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
                                    if (efactExp != null)
                                    {
                                        if (efactExp.Encabezado != null && efactExp.Encabezado.Emisor != null)
                                        {
                                            return efactExp.Encabezado.Emisor.RznSoc;
                                        }
                                    }
                                    else
                                    {
                                        var eremExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
                                        if (eremExp != null)
                                        {
                                            if (eremExp.Encabezado != null && eremExp.Encabezado.Emisor != null)
                                            {
                                                return eremExp.Encabezado.Emisor.RznSoc;
                                            }
                                        }
                                        else
                                        {
                                            var boleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;
                                            if (boleta != null)
                                            {
                                                if (boleta.Encabezado != null && boleta.Encabezado.Emisor != null)
                                                {
                                                    return boleta.Encabezado.Emisor.RznSoc;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419848))
                {
                    // For e-Factura this returns DocRecep with no document-type condition. For
                    // every other variant, Receptor.Item is returned only when TipoDocRecep equals
                    // DocType.Item3.
                    var efact = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
                    if (efact != null)
                    {
                        if (efact.Encabezado != null && efact.Encabezado.Receptor != null)
                        {
                            return efact.Encabezado.Receptor.DocRecep;
                        }
                    }
                    else
                    {
                        var erem = ((CFEDefType)cfe).Item as CFEDefTypeERem;
                        if (erem != null)
                        {
                            // All three conditions must hold. With TipoDocRecep set to any other
                            // DocType, the lookup falls through and the property ends unresolved.
                            if (erem.Encabezado != null && erem.Encabezado.Receptor != null && erem.Encabezado.Receptor.Item != null && erem.Encabezado.Receptor.TipoDocRecep == DocType.Item3)
                            {
                                return erem.Encabezado.Receptor.Item;
                            }
                        }
                        else
                        {
                            var eresg = ((CFEDefType)cfe).Item as CFEDefTypeEResg;
                            if (eresg != null)
                            {
                                if (eresg.Encabezado != null && eresg.Encabezado.Receptor != null && eresg.Encabezado.Receptor.Item != null && eresg.Encabezado.Receptor.TipoDocRecep == DocType.Item3)
                                {
                                    return eresg.Encabezado.Receptor.Item;
                                }
                            }
                            else
                            {
                                var etck = ((CFEDefType)cfe).Item as CFEDefTypeETck;
                                if (etck != null)
                                {
                                    if (etck.Encabezado != null && etck.Encabezado.Receptor != null && etck.Encabezado.Receptor.Item != null && etck.Encabezado.Receptor.TipoDocRecep == DocType.Item3)
                                    {
                                        return etck.Encabezado.Receptor.Item;
                                    }
                                }
                                else
                                {
                                    var efactExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
                                    if (efactExp != null)
                                    {
                                        if (efactExp.Encabezado != null && efactExp.Encabezado.Receptor != null && efactExp.Encabezado.Receptor.Item != null && efactExp.Encabezado.Receptor.TipoDocRecep == DocType.Item3)
                                        {
                                            return efactExp.Encabezado.Receptor.Item;
                                        }
                                    }
                                    else
                                    {
                                        var eremExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
                                        if (eremExp != null)
                                        {
                                            if (eremExp.Encabezado != null && eremExp.Encabezado.Receptor != null && eremExp.Encabezado.Receptor.Item != null && eremExp.Encabezado.Receptor.TipoDocRecep == DocType.Item3)
                                            {
                                                return eremExp.Encabezado.Receptor.Item;
                                            }
                                        }
                                        else
                                        {
                                            var boleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;
                                            if (boleta != null)
                                            {
                                                if (boleta.Encabezado != null && boleta.Encabezado.Receptor != null && boleta.Encabezado.Receptor.Item != null && boleta.Encabezado.Receptor.TipoDocRecep == DocType.Item3)
                                                {
                                                    return boleta.Encabezado.Receptor.Item;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419873))
                {
                    // Same fields as the previous branch, but the TipoDocRecep filter is dropped,
                    // so Receptor.Item is returned whatever kind of document it holds.
                    var efact = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
                    if (efact != null)
                    {
                        if (efact.Encabezado != null && efact.Encabezado.Receptor != null)
                        {
                            return efact.Encabezado.Receptor.DocRecep;
                        }
                    }
                    else
                    {
                        var erem = ((CFEDefType)cfe).Item as CFEDefTypeERem;
                        if (erem != null)
                        {
                            if (erem.Encabezado != null && erem.Encabezado.Receptor != null && erem.Encabezado.Receptor.Item != null)
                            {
                                return erem.Encabezado.Receptor.Item;
                            }
                        }
                        else
                        {
                            var eresg = ((CFEDefType)cfe).Item as CFEDefTypeEResg;
                            if (eresg != null)
                            {
                                if (eresg.Encabezado != null && eresg.Encabezado.Receptor != null && eresg.Encabezado.Receptor.Item != null)
                                {
                                    return eresg.Encabezado.Receptor.Item;
                                }
                            }
                            else
                            {
                                var etck = ((CFEDefType)cfe).Item as CFEDefTypeETck;
                                if (etck != null)
                                {
                                    if (etck.Encabezado != null && etck.Encabezado.Receptor != null && etck.Encabezado.Receptor.Item != null)
                                    {
                                        return etck.Encabezado.Receptor.Item;
                                    }
                                }
                                else
                                {
                                    var efactExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
                                    if (efactExp != null)
                                    {
                                        if (efactExp.Encabezado != null && efactExp.Encabezado.Receptor != null && efactExp.Encabezado.Receptor.Item != null)
                                        {
                                            return efactExp.Encabezado.Receptor.Item;
                                        }
                                    }
                                    else
                                    {
                                        var eremExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
                                        if (eremExp != null)
                                        {
                                            if (eremExp.Encabezado != null && eremExp.Encabezado.Receptor != null && eremExp.Encabezado.Receptor.Item != null)
                                            {
                                                return eremExp.Encabezado.Receptor.Item;
                                            }
                                        }
                                        else
                                        {
                                            var boleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;
                                            if (boleta != null)
                                            {
                                                if (boleta.Encabezado != null && boleta.Encabezado.Receptor != null && boleta.Encabezado.Receptor.Item != null)
                                                {
                                                    return boleta.Encabezado.Receptor.Item;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419910))
                {
                    // Receiver business name from RznSocRecep. Returned as stored, which can be
                    // null, and a null is still reported as resolved here.
                    var efact = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
                    if (efact != null)
                    {
                        if (efact.Encabezado != null && efact.Encabezado.Receptor != null)
                        {
                            return efact.Encabezado.Receptor.RznSocRecep;
                        }
                    }
                    else
                    {
                        var erem = ((CFEDefType)cfe).Item as CFEDefTypeERem;
                        if (erem != null)
                        {
                            if (erem.Encabezado != null && erem.Encabezado.Receptor != null)
                            {
                                return erem.Encabezado.Receptor.RznSocRecep;
                            }
                        }
                        else
                        {
                            var eresg = ((CFEDefType)cfe).Item as CFEDefTypeEResg;
                            if (eresg != null)
                            {
                                if (eresg.Encabezado != null && eresg.Encabezado.Receptor != null)
                                {
                                    return eresg.Encabezado.Receptor.RznSocRecep;
                                }
                            }
                            else
                            {
                                var etck = ((CFEDefType)cfe).Item as CFEDefTypeETck;
                                if (etck != null)
                                {
                                    if (etck.Encabezado != null && etck.Encabezado.Receptor != null)
                                    {
                                        return etck.Encabezado.Receptor.RznSocRecep;
                                    }
                                }
                                else
                                {
                                    var efactExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
                                    if (efactExp != null)
                                    {
                                        if (efactExp.Encabezado != null && efactExp.Encabezado.Receptor != null)
                                        {
                                            return efactExp.Encabezado.Receptor.RznSocRecep;
                                        }
                                    }
                                    else
                                    {
                                        var eremExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
                                        if (eremExp != null)
                                        {
                                            if (eremExp.Encabezado != null && eremExp.Encabezado.Receptor != null)
                                            {
                                                return eremExp.Encabezado.Receptor.RznSocRecep;
                                            }
                                        }
                                        else
                                        {
                                            var boleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;
                                            if (boleta != null)
                                            {
                                                if (boleta.Encabezado != null && boleta.Encabezado.Receptor != null)
                                                {
                                                    return boleta.Encabezado.Receptor.RznSocRecep;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419953))
                {
                    // Purchase identifier from Receptor.CompraID. This branch checks no resguardo
                    // variant, so on an e-Resguardo the name is unresolved.
                    var efact = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
                    if (efact != null)
                    {
                        if (efact.Encabezado != null && efact.Encabezado.Receptor != null && efact.Encabezado.Receptor.CompraID != null)
                        {
                            return efact.Encabezado.Receptor.CompraID;
                        }
                    }
                    else
                    {
                        var erem = ((CFEDefType)cfe).Item as CFEDefTypeERem;
                        if (erem != null)
                        {
                            if (erem.Encabezado != null && erem.Encabezado.Receptor != null && erem.Encabezado.Receptor.CompraID != null)
                            {
                                return erem.Encabezado.Receptor.CompraID;
                            }
                        }
                        else
                        {
                            var etck = ((CFEDefType)cfe).Item as CFEDefTypeETck;
                            if (etck != null)
                            {
                                if (etck.Encabezado != null && etck.Encabezado.Receptor != null && etck.Encabezado.Receptor.CompraID != null)
                                {
                                    return etck.Encabezado.Receptor.CompraID;
                                }
                            }
                            else
                            {
                                var efactExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
                                if (efactExp != null)
                                {
                                    if (efactExp.Encabezado != null && efactExp.Encabezado.Receptor != null && efactExp.Encabezado.Receptor.CompraID != null)
                                    {
                                        return efactExp.Encabezado.Receptor.CompraID;
                                    }
                                }
                                else
                                {
                                    var eremExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
                                    if (eremExp != null)
                                    {
                                        if (eremExp.Encabezado != null && eremExp.Encabezado.Receptor != null && eremExp.Encabezado.Receptor.CompraID != null)
                                        {
                                            return eremExp.Encabezado.Receptor.CompraID;
                                        }
                                    }
                                    else
                                    {
                                        var boleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;
                                        if (boleta != null)
                                        {
                                            if (boleta.Encabezado != null && boleta.Encabezado.Receptor != null && boleta.Encabezado.Receptor.CompraID != null)
                                            {
                                                return boleta.Encabezado.Receptor.CompraID;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(419984))
                {
                    // Issuer additional information, returned only when it is not null, so an
                    // empty field counts as unresolved rather than null.
                    var efact = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
                    if (efact != null)
                    {
                        if (efact.Encabezado != null && efact.Encabezado.Emisor != null && efact.Encabezado.Emisor.InfoAdicionalEmisor != null)
                        {
                            return efact.Encabezado.Emisor.InfoAdicionalEmisor;
                        }
                    }
                    else
                    {
                        var erem = ((CFEDefType)cfe).Item as CFEDefTypeERem;
                        if (erem != null)
                        {
                            if (erem.Encabezado != null && erem.Encabezado.Emisor != null && erem.Encabezado.Emisor.InfoAdicionalEmisor != null)
                            {
                                return erem.Encabezado.Emisor.InfoAdicionalEmisor;
                            }
                        }
                        else
                        {
                            var eresg = ((CFEDefType)cfe).Item as CFEDefTypeEResg;
                            if (eresg != null)
                            {
                                if (eresg.Encabezado != null && eresg.Encabezado.Emisor != null && eresg.Encabezado.Emisor.InfoAdicionalEmisor != null)
                                {
                                    return eresg.Encabezado.Emisor.InfoAdicionalEmisor;
                                }
                            }
                            else
                            {
                                var etck = ((CFEDefType)cfe).Item as CFEDefTypeETck;
                                if (etck != null)
                                {
                                    if (etck.Encabezado != null && etck.Encabezado.Emisor != null && etck.Encabezado.Emisor.InfoAdicionalEmisor != null)
                                    {
                                        return etck.Encabezado.Emisor.InfoAdicionalEmisor;
                                    }
                                }
                                else
                                {
                                    var efactExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
                                    if (efactExp != null)
                                    {
                                        if (efactExp.Encabezado != null && efactExp.Encabezado.Emisor != null && efactExp.Encabezado.Emisor.InfoAdicionalEmisor != null)
                                        {
                                            return efactExp.Encabezado.Emisor.InfoAdicionalEmisor;
                                        }
                                    }
                                    else
                                    {
                                        var eremExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
                                        if (eremExp != null)
                                        {
                                            if (eremExp.Encabezado != null && eremExp.Encabezado.Emisor != null && eremExp.Encabezado.Emisor.InfoAdicionalEmisor != null)
                                            {
                                                return eremExp.Encabezado.Emisor.InfoAdicionalEmisor;
                                            }
                                        }
                                        else
                                        {
                                            var boleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;
                                            if (boleta != null)
                                            {
                                                if (boleta.Encabezado != null && boleta.Encabezado.Emisor != null && boleta.Encabezado.Emisor.InfoAdicionalEmisor != null)
                                                {
                                                    return boleta.Encabezado.Emisor.InfoAdicionalEmisor;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(420049))
                {
                    // Document additional information. The variant order here differs from the
                    // other branches because EResg is tested after ERem_Exp, but each Item matches
                    // only one type, so the order does not change the result.
                    var efact = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
                    if (efact != null)
                    {
                        if (efact.Encabezado != null && efact.Encabezado.IdDoc != null && efact.Encabezado.IdDoc.InfoAdicionalDoc != null)
                        {
                            return efact.Encabezado.IdDoc.InfoAdicionalDoc;
                        }
                    }
                    else
                    {
                        var erem = ((CFEDefType)cfe).Item as CFEDefTypeERem;
                        if (erem != null)
                        {
                            if (erem.Encabezado != null && erem.Encabezado.IdDoc != null && erem.Encabezado.IdDoc.InfoAdicionalDoc != null)
                            {
                                return erem.Encabezado.IdDoc.InfoAdicionalDoc;
                            }
                        }
                        else
                        {
                            var etck = ((CFEDefType)cfe).Item as CFEDefTypeETck;
                            if (etck != null)
                            {
                                if (etck.Encabezado != null && etck.Encabezado.IdDoc != null && etck.Encabezado.IdDoc.InfoAdicionalDoc != null)
                                {
                                    return etck.Encabezado.IdDoc.InfoAdicionalDoc;
                                }
                            }
                            else
                            {
                                var efactExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
                                if (efactExp != null)
                                {
                                    if (efactExp.Encabezado != null && efactExp.Encabezado.IdDoc != null && efactExp.Encabezado.IdDoc.InfoAdicionalDoc != null)
                                    {
                                        return efactExp.Encabezado.IdDoc.InfoAdicionalDoc;
                                    }
                                }
                                else
                                {
                                    var eremExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
                                    if (eremExp != null)
                                    {
                                        if (eremExp.Encabezado != null && eremExp.Encabezado.IdDoc != null && eremExp.Encabezado.IdDoc.InfoAdicionalDoc != null)
                                        {
                                            return eremExp.Encabezado.IdDoc.InfoAdicionalDoc;
                                        }
                                    }
                                    else
                                    {
                                        var eresg = ((CFEDefType)cfe).Item as CFEDefTypeEResg;
                                        if (eresg != null)
                                        {
                                            if (eresg.Encabezado != null && eresg.Encabezado.IdDoc != null && eresg.Encabezado.IdDoc.InfoAdicionalDoc != null)
                                            {
                                                return eresg.Encabezado.IdDoc.InfoAdicionalDoc;
                                            }
                                        }
                                        else
                                        {
                                            var boleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;
                                            if (boleta != null)
                                            {
                                                if (boleta.Encabezado != null && boleta.Encabezado.IdDoc != null && boleta.Encabezado.IdDoc.InfoAdicionalDoc != null)
                                                {
                                                    return boleta.Encabezado.IdDoc.InfoAdicionalDoc;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (propertyName == StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(420108))
                {
                    // Receiver additional information from Receptor.InfoAdicional, with the same
                    // not-null rule as the other additional-information fields.
                    var efact = ((CFEDefType)cfe).Item as CFEDefTypeEFact;
                    if (efact != null)
                    {
                        if (efact.Encabezado != null && efact.Encabezado.Receptor != null && efact.Encabezado.Receptor.InfoAdicional != null)
                        {
                            return efact.Encabezado.Receptor.InfoAdicional;
                        }
                    }
                    else
                    {
                        var erem = ((CFEDefType)cfe).Item as CFEDefTypeERem;
                        if (erem != null)
                        {
                            if (erem.Encabezado != null && erem.Encabezado.Receptor != null && erem.Encabezado.Receptor.InfoAdicional != null)
                            {
                                return erem.Encabezado.Receptor.InfoAdicional;
                            }
                        }
                        else
                        {
                            var eresg = ((CFEDefType)cfe).Item as CFEDefTypeEResg;
                            if (eresg != null)
                            {
                                if (eresg.Encabezado != null && eresg.Encabezado.Receptor != null && eresg.Encabezado.Receptor.InfoAdicional != null)
                                {
                                    return eresg.Encabezado.Receptor.InfoAdicional;
                                }
                            }
                            else
                            {
                                var etck = ((CFEDefType)cfe).Item as CFEDefTypeETck;
                                if (etck != null)
                                {
                                    if (etck.Encabezado != null && etck.Encabezado.Receptor != null && etck.Encabezado.Receptor.InfoAdicional != null)
                                    {
                                        return etck.Encabezado.Receptor.InfoAdicional;
                                    }
                                }
                                else
                                {
                                    var efactExp = ((CFEDefType)cfe).Item as CFEDefTypeEFact_Exp;
                                    if (efactExp != null)
                                    {
                                        if (efactExp.Encabezado != null && efactExp.Encabezado.Receptor != null && efactExp.Encabezado.Receptor.InfoAdicional != null)
                                        {
                                            return efactExp.Encabezado.Receptor.InfoAdicional;
                                        }
                                    }
                                    else
                                    {
                                        var eremExp = ((CFEDefType)cfe).Item as CFEDefTypeERem_Exp;
                                        if (eremExp != null)
                                        {
                                            if (eremExp.Encabezado != null && eremExp.Encabezado.Receptor != null && eremExp.Encabezado.Receptor.InfoAdicional != null)
                                            {
                                                return eremExp.Encabezado.Receptor.InfoAdicional;
                                            }
                                        }
                                        else
                                        {
                                            var boleta = ((CFEDefType)cfe).Item as CFEDefTypeEBoleta;
                                            if (boleta != null)
                                            {
                                                if (boleta.Encabezado != null && boleta.Encabezado.Receptor != null && boleta.Encabezado.Receptor.InfoAdicional != null)
                                                {
                                                    return boleta.Encabezado.Receptor.InfoAdicional;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached for unknown names and also for known names whose variant or nested
                // header is missing. In both cases the caller treats the property as unresolved
                // and moves on.
                resolved = false;
                return null;
            }

            /// <summary>
            /// Emitted wrapper: it loads the XML lazily into the shared cfeObj and then delegates
            /// to the field reader.
            /// </summary>
            protected object GetCfeFieldValue(string propertyName, EmittedContext context, out bool resolved, ref BelreVex.Cfe.Common.Xml.Types.CFE cfeObj)
            {
                // If GetEmittedProperty already ran ObtenerCfeDesdeBD and got an object, it is
                // reused here. If that call returned null, loading is tried again.
                if (cfeObj == null)
                {
                    cfeObj = this.ObtenerCfeDesdeBD(context);
                }

                // Without XML every XML field is unresolved, so the descriptor goes on to its next
                // resolver.
                if (cfeObj == null)
                {
                    resolved = false;
                    return null;
                }

                // resolved is decided entirely by the XML field reader.
                return this.GetCfeFieldValue(propertyName, cfeObj, out resolved);
            }

            /// <summary>
            /// Loads the received CFE from the entity's XML, or from the database when that is
            /// empty. Unlike the emitted loader, it never throws: every failure returns null.
            /// </summary>
            private BelreVex.Cfe.Common.Xml.Types.CFE ObtenerCfeDesdeBD(ReceivedContext context)
            {
                string xml = context.CfeRecibido.Xml;

                if (string.IsNullOrEmpty(xml))
                {
                    // This returns only the fetched record's Xml, and a null record leaves xml
                    // empty.
                    var cfeRecibidoSinDetalle = this._dalServices.GetCfeRecibido(context.Td, context.CfeRecibido.Id, false, true, false);
                    if (cfeRecibidoSinDetalle != null)
                    {
                        xml = cfeRecibidoSinDetalle.Xml;
                    }
                }

                if (string.IsNullOrEmpty(xml))
                {
                    return null;
                }

                // First attempt: deserialize the raw text directly.
                var ser = new System.Xml.Serialization.XmlSerializer(typeof(BelreVex.Cfe.Common.Xml.Types.CFE));
                try
                {
                    return (BelreVex.Cfe.Common.Xml.Types.CFE)ser.Deserialize(new System.IO.StringReader(xml));
                }
                catch (InvalidOperationException)
                {
                    // XmlSerializer reports content it cannot map as InvalidOperationException. In
                    // that case the text is loaded into an XmlDocument, preserving whitespace, and
                    // passed to XmlUtils.ResolverIncompatibilidadesDeserializadorXmlCfe before a
                    // second attempt.
                    try
                    {
                        System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument()
                        {
                            PreserveWhitespace = true
                        };
                        xmlDocument.LoadXml(xml);
                        // The fix-up works in place on the document element, and deserialization
                        // then reads from that element through an XmlNodeReader rather than from
                        // the original string.
                        XmlUtils.ResolverIncompatibilidadesDeserializadorXmlCfe(xmlDocument.DocumentElement);
                        if (xmlDocument.DocumentElement == null)
                        {
                            return null;
                        }
                        // If the second attempt also fails, including when the text is not
                        // well-formed XML, the inner catch returns null.
                        return (BelreVex.Cfe.Common.Xml.Types.CFE)ser.Deserialize(new System.Xml.XmlNodeReader(xmlDocument.DocumentElement));
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                catch (Exception)
                {
                    // Any other exception type from the first attempt also yields null, so
                    // received rules see missing XML fields as unresolved instead of failing.
                    return null;
                }
            }

            /// <summary>
            /// Received counterpart of the emitted wrapper. Here cfeObj always starts as null
            /// because no earlier received resolver loads XML.
            /// </summary>
            protected object GetCfeFieldValue(string propertyName, ReceivedContext context, out bool resolved, ref BelreVex.Cfe.Common.Xml.Types.CFE cfeObj)
            {
                if (cfeObj == null)
                {
                    cfeObj = this.ObtenerCfeDesdeBD(context);
                }

                if (cfeObj == null)
                {
                    resolved = false;
                    return null;
                }

                return this.GetCfeFieldValue(propertyName, cfeObj, out resolved);
            }

            /// <summary>
            /// Emitted-only resolver for the two names that depend on the caller and the cash
            /// register rather than on the document.
            /// </summary>
            protected object GetUserOrTerminal(string propertyName, EmittedContext context, out bool resolved)
            {
                resolved = true;

                switch (propertyName)
                {
                    // "usuario" is always resolved, even when no user was passed and the value is
                    // null.
                    case "usuario":
                        return context.Usuario;

                    case "terminal":
                        // The terminal code is looked up through the IdCaja on the emitted entity,
                        // using the transaction descriptor from the context.
                        if (context.CfeEmitido.IdCaja.HasValue)
                        {
                            var caja = this._dalServices.GetCaja(context.Td, context.CfeEmitido.IdCaja.Value, null);
                            if (caja != null)
                            {
                                // Surrounding whitespace is trimmed so a rule can compare the
                                // terminal code exactly. A null CodigoTerminal would throw here.
                                return caja.CodigoTerminal.Trim();
                            }
                        }
                        // No IdCaja or no matching cash register still resolves "terminal", as an
                        // empty string.
                        return string.Empty;
                }

                resolved = false;
                return null;
            }
        }

        /// <summary>
        /// Descriptor for emitted documents. It keeps the rule text only for debug messages.
        /// </summary>
        private class EmittedDescriptor : CfeContextDescriptor
        {
            private readonly string _regla;

            public EmittedDescriptor(string regla, IDalServices dalServices) : base(typeof(CfeEmitido), dalServices)
            {
                this._regla = regla;
            }

            /// <summary>
            /// Called by the expression evaluator for each property reference in the rule. It
            /// returns the first resolved value from the resolver chain, or null when none applies.
            /// </summary>
            public override object GetPropertyValue(object source, EvaluatorProperty propertyPath)
            {
                // Any source other than an EmittedContext gives null for every property.
                var context = source as EmittedContext;
                if (context == null)
                {
                    return null;
                }

                // Only the first token of the property path is used, lowercased with the current
                // culture. So [Importe] and [IMPORTE] both resolve to the "importe" amount.
                string propertyName = propertyPath.PropertyPathTokenized[0].ToLower();
                ILogger logger = LogManager.GetLogger();
                // Shared by reference between GetEmittedProperty and GetCfeFieldValue so a parsed
                // XML document is reused within this lookup. Because it is local, each property
                // reference starts again from null.
                BelreVex.Cfe.Common.Xml.Types.CFE cfeObj = null;
                bool resolved;

                // Entity amounts and dates come first, so these names are never looked up in the
                // XML.
                object value = this.GetCommonProperty(propertyName, context.CfeEmitido, out resolved);
                if (resolved)
                {
                    this.LogResolvedValue(logger, propertyName, value);
                    return value;
                }

                // "contado" is resolved here; an unexpected FormaPago value falls through to the
                // remaining resolvers.
                value = this.GetEmittedProperty(propertyName, context, out resolved, ref cfeObj);
                if (resolved)
                {
                    this.LogResolvedValue(logger, propertyName, value);
                    return value;
                }

                // Cobranza is passed as the esResguardo flag, which decides the "_resg" suffix on
                // the type label.
                value = this.GetCfeTypeProperty(propertyName, context.CfeEmitido.TipoCfe, context.CfeEmitido.Cobranza, out resolved);
                if (resolved)
                {
                    this.LogResolvedValue(logger, propertyName, value);
                    return value;
                }

                // XML header fields come next; this may trigger a database read when the entity
                // carries no XML.
                value = this.GetCfeFieldValue(propertyName, context, out resolved, ref cfeObj);
                if (resolved)
                {
                    this.LogResolvedValue(logger, propertyName, value);
                    return value;
                }

                // User and terminal come last, and the terminal may need a database call.
                value = this.GetUserOrTerminal(propertyName, context, out resolved);
                if (resolved)
                {
                    this.LogResolvedValue(logger, propertyName, value);
                    return value;
                }

                // Unresolved names are only logged at debug level, with the rule text, and
                // evaluate as null inside the expression.
                if (logger.IsDebugEnabled())
                {
                    logger.Debug(string.Format(StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(420225), propertyName, this._regla));
                }
                return null;
            }

            /// <summary>
            /// Logs the name, value and rule with a StringTable format string. The string is
            /// formatted only when debug logging is enabled.
            /// </summary>
            private void LogResolvedValue(ILogger logger, string propertyName, object value)
            {
                if (logger.IsDebugEnabled())
                {
                    logger.Debug(string.Format(StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(420445), propertyName, value, this._regla));
                }
            }
        }

        /// <summary>
        /// Descriptor for received documents. Its chain matches the emitted one except for the
        /// payment-form resolver and the missing user and terminal step.
        /// </summary>
        private class ReceivedDescriptor : CfeContextDescriptor
        {
            private readonly string _regla;

            public ReceivedDescriptor(string regla, IDalServices dalServices) : base(typeof(CfeRecibido), dalServices)
            {
                this._regla = regla;
            }

            /// <summary>
            /// Same contract as the emitted override: the first resolver that reports resolved
            /// supplies the value, and null otherwise.
            /// </summary>
            public override object GetPropertyValue(object source, EvaluatorProperty propertyPath)
            {
                // Sources other than ReceivedContext yield null for every property.
                var context = source as ReceivedContext;
                if (context == null)
                {
                    return null;
                }

                // Property names are matched by their first path token in lowercase, as in the
                // emitted descriptor.
                string propertyName = propertyPath.PropertyPathTokenized[0].ToLower();
                ILogger logger = LogManager.GetLogger();
                BelreVex.Cfe.Common.Xml.Types.CFE cfeObj = null;
                bool resolved;

                // Entity amounts and dates take precedence over any same-named XML field.
                object value = this.GetCommonProperty(propertyName, context.CfeRecibido, out resolved);
                if (resolved)
                {
                    this.LogResolvedValue(logger, propertyName, value);
                    return value;
                }

                // Payment form is read only from the entity; no XML fallback exists for received
                // documents.
                value = this.GetReceivedProperty(propertyName, context.CfeRecibido, out resolved);
                if (resolved)
                {
                    this.LogResolvedValue(logger, propertyName, value);
                    return value;
                }

                // As for emitted documents, Cobranza selects the "_resg" suffix for the four types
                // that use it.
                value = this.GetCfeTypeProperty(propertyName, context.CfeRecibido.TipoCfe, context.CfeRecibido.Cobranza, out resolved);
                if (resolved)
                {
                    this.LogResolvedValue(logger, propertyName, value);
                    return value;
                }

                // The XML is parsed here at most once per call on success, using the loader that
                // swallows parse failures.
                value = this.GetCfeFieldValue(propertyName, context, out resolved, ref cfeObj);
                if (resolved)
                {
                    this.LogResolvedValue(logger, propertyName, value);
                    return value;
                }

                // An unresolved property is logged with the same format string as in the emitted
                // descriptor and then evaluates as null.
                if (logger.IsDebugEnabled())
                {
                    logger.Debug(string.Format(StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(420225), propertyName, this._regla));
                }
                return null;
            }

            /// <summary>
            /// Same logging pattern as the emitted descriptor but with its own StringTable format
            /// string. It receives the same three arguments.
            /// </summary>
            private void LogResolvedValue(ILogger logger, string propertyName, object value)
            {
                if (logger.IsDebugEnabled())
                {
                    logger.Debug(string.Format(StringTable.c70fa3f173d207ce877c6843fe3d7c2c4(420627), propertyName, value, this._regla));
                }
            }
        }
    }
}
