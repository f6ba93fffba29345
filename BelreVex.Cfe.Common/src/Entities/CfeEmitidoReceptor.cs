/*
 * Holds the receiver details of one issued receipt as a serializable record tied to it by
 * IdCfeEmitido. Get and GetVersionado load a record through EntityServices, and Insert saves one
 * the same way. ObtenerInfoReceptor builds an unsaved record from a parsed CFE document by
 * switching on the concrete type of its Item and copying that kind's receptor fields. The usual
 * flow is to build from XML, set IdCfeEmitido, then Insert. Equality and hashing both use
 * IdCfeEmitido and nothing else.
 */
using System;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Only members marked DataMember are serialized, and every public property here carries the
    /// mark, so any new field needs it too or it is dropped in transit.
    /// </summary>
    [DataContract]
    public class CfeEmitidoReceptor : EntityBase
    {
		#region Constructors

		/// <summary>
		/// The object initializers in ObtenerInfoReceptor go through this constructor, so every
		/// reference and nullable field starts null and IdCfeEmitido starts at zero.
		/// </summary>
		public CfeEmitidoReceptor()
		{}

		#endregion Constructors

        #region Properties
        /// <summary>
        /// This is the only key read by Equals and GetHashCode, so changing it while the instance
        /// sits in a hashed collection leaves it under its old hash.
        /// </summary>
        [DataMember]
        public long IdCfeEmitido { get; set; }
        /// <summary>
        /// Nullable so that an absent document type can stay null instead of becoming zero;
        /// XmlUtils.GetDocType fills it.
        /// </summary>
        [DataMember]
        public Int32? TipoDocRecep { get; set; }
        /// <summary>
        /// Filled from the XML country code through XmlUtils.GetCodPaisType, or left null when that
        /// code is flagged absent.
        /// </summary>
        [DataMember]
        public String CodPaisRecep { get; set; }
        /// <summary>
        /// E-invoices fill this from the receptor's DocRecep field; the other kinds fill it from
        /// the receptor's choice member Item.
        /// </summary>
        [DataMember]
        public String DocRecep { get; set; }
        [DataMember]
        public String RznSocRecep { get; set; }
        [DataMember]
        public String DirRecep { get; set; }
        [DataMember]
        public String CiudadRecep { get; set; }
        [DataMember]
        public String DeptoRecep { get; set; }
        /// <summary>
        /// Copied from the receptor's CP element in every handled kind.
        /// </summary>
        [DataMember]
        public String Cp { get; set; }
        [DataMember]
        public String InfoAdicional { get; set; }
        /// <summary>
        /// Copied from CompraID in every kind except the one built in the CFEDefTypeEResg case.
        /// </summary>
        [DataMember]
        public String IdentificacionCompra { get; set; }
        #endregion

        #region Equality Members

        /// <summary>
        /// Two records are equal when they share IdCfeEmitido, even if the receiver fields differ;
        /// GetHashCode uses the same key so hashed collections agree.
        /// </summary>
        public bool Equals(CfeEmitidoReceptor other)
        {
            // Checked first so that other.IdCfeEmitido below is never read through a null
            // reference.
            if (other == null)
                return false;
            // Shortcut for the same instance, which skips the key comparison.
            if (ReferenceEquals(this, other))
                return true;
            return other.IdCfeEmitido == IdCfeEmitido;
        }

        /// <summary>
        /// Hashes the long key alone, so two instances that Equals treats as equal also give the
        /// same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return IdCfeEmitido.GetHashCode();
        }

        #endregion

        #region Base methods

        /// <summary>
        /// The lookup is handed to EntityServices; this class adds no caching or checks around it.
        /// </summary>
        public static CfeEmitidoReceptor Get(long id)
        {
            return EntityServices.GetCfeEmitidoReceptor(id);
        }

        /// <summary>
        /// Same lookup shape as Get, but served by a separate versioned query.
        /// </summary>
        public static CfeEmitidoReceptor GetVersionado(long id)
        {
            return EntityServices.GetCfeEmitidoVersionadoReceptor(id);
        }

        /// <summary>
        /// Passes the whole instance to EntityServices, including whatever IdCfeEmitido holds at
        /// that moment.
        /// </summary>
        public void Insert()
        {
            EntityServices.InsertCfeEmitidoReceptor(this);
        }

        /// <summary>
        /// Builds a receiver record from a parsed receipt; IdCfeEmitido is left at zero and must be
        /// set before Insert.
        /// </summary>
        public static CfeEmitidoReceptor ObtenerInfoReceptor(Xml.Types.CFE cfe)
        {
            // Stays null when the matched case finds no Receptor, and that null is what gets
            // returned.
            CfeEmitidoReceptor retorno = null;
            // Only the receptor block is copied; a document with no receptor yields null rather
            // than an empty record, so callers must handle null.
            switch (cfe.Item)
            {
                // Cases are tested in order against the runtime type of cfe.Item, and only the
                // first match runs.
                case Xml.Types.CFEDefTypeEFact efactura:
                    // This kind carries document type, country and number directly, so all are
                    // converted in the initializer without presence checks.
                    if(efactura.Encabezado.Receptor!=null)
                        retorno = new CfeEmitidoReceptor
                        {
                            TipoDocRecep = XmlUtils.GetDocType(efactura.Encabezado.Receptor.TipoDocRecep),
                            CodPaisRecep = XmlUtils.GetCodPaisType(efactura.Encabezado.Receptor.CodPaisRecep),
                            DocRecep = efactura.Encabezado.Receptor.DocRecep,
                            RznSocRecep = efactura.Encabezado.Receptor.RznSocRecep,
                            DirRecep = efactura.Encabezado.Receptor.DirRecep,
                            CiudadRecep = efactura.Encabezado.Receptor.CiudadRecep,
                            DeptoRecep = efactura.Encabezado.Receptor.DeptoRecep,
                            Cp = efactura.Encabezado.Receptor.CP,
                            InfoAdicional = efactura.Encabezado.Receptor.InfoAdicional,
                            IdentificacionCompra = efactura.Encabezado.Receptor.CompraID
                        };
                    // Without this break the case would not compile, since C# forbids falling
                    // through to the next case.
                    break;
                // Delivery-note kind: the initializer copies only the plain text fields, and the
                // coded and choice fields are filled in afterwards. For example, with
                // TipoDocRecepSpecified false, CodPaisRecepSpecified true and Item null, the
                // result has CodPaisRecep converted while TipoDocRecep and DocRecep stay null.
                case Xml.Types.CFEDefTypeERem eres:
                    if (eres.Encabezado.Receptor != null)
                    {
                        retorno = new CfeEmitidoReceptor
                        {
                            RznSocRecep = eres.Encabezado.Receptor.RznSocRecep,
                            DirRecep = eres.Encabezado.Receptor.DirRecep,
                            CiudadRecep = eres.Encabezado.Receptor.CiudadRecep,
                            DeptoRecep = eres.Encabezado.Receptor.DeptoRecep,
                            Cp = eres.Encabezado.Receptor.CP,
                            InfoAdicional = eres.Encabezado.Receptor.InfoAdicional,
                            IdentificacionCompra = eres.Encabezado.Receptor.CompraID,
                        };
                        // The document type and country code are set only when flagged as present;
                        // otherwise they stay null instead of taking the enum's default value.
                        if (eres.Encabezado.Receptor.TipoDocRecepSpecified)
                            retorno.TipoDocRecep = XmlUtils.GetDocType(eres.Encabezado.Receptor.TipoDocRecep);
                        // Same presence rule as the document type: a false flag leaves
                        // CodPaisRecep null.
                        if (eres.Encabezado.Receptor.CodPaisRecepSpecified)
                            retorno.CodPaisRecep = XmlUtils.GetCodPaisType(eres.Encabezado.Receptor.CodPaisRecep);
                        // The receiver document number arrives through the choice member Item; it
                        // is copied only when set, leaving DocRecep null otherwise.
                        if (eres.Encabezado.Receptor.Item != null)
                            retorno.DocRecep = eres.Encabezado.Receptor.Item;
                    }
                    // Leaves the switch with retorno either built or still null.
                    break;
                // Receipt kind with no CompraID mapping; otherwise it follows the delivery-note
                // pattern.
                case Xml.Types.CFEDefTypeEResg eresg:
                    if (eresg.Encabezado.Receptor != null)
                    {
                        // This kind has no purchase identification, so IdentificacionCompra stays
                        // null.
                        retorno = new CfeEmitidoReceptor
                        {
                            RznSocRecep = eresg.Encabezado.Receptor.RznSocRecep,
                            DirRecep = eresg.Encabezado.Receptor.DirRecep,
                            CiudadRecep = eresg.Encabezado.Receptor.CiudadRecep,
                            DeptoRecep = eresg.Encabezado.Receptor.DeptoRecep,
                            Cp = eresg.Encabezado.Receptor.CP,
                            InfoAdicional = eresg.Encabezado.Receptor.InfoAdicional,
                        };
                        // Same Specified-flag gate as in the delivery-note case.
                        if (eresg.Encabezado.Receptor.TipoDocRecepSpecified)
                            retorno.TipoDocRecep = XmlUtils.GetDocType(eresg.Encabezado.Receptor.TipoDocRecep);
                        if (eresg.Encabezado.Receptor.CodPaisRecepSpecified)
                            retorno.CodPaisRecep = XmlUtils.GetCodPaisType(eresg.Encabezado.Receptor.CodPaisRecep);
                        if (eresg.Encabezado.Receptor.Item != null)
                            retorno.DocRecep = eresg.Encabezado.Receptor.Item;
                    }
                    break;
                // Ticket kind, built like the delivery-note case, including the purchase
                // identification.
                case Xml.Types.CFEDefTypeETck etkt:
                    if (etkt.Encabezado.Receptor != null)
                    {
                        retorno = new CfeEmitidoReceptor
                        {
                            RznSocRecep = etkt.Encabezado.Receptor.RznSocRecep,
                            DirRecep = etkt.Encabezado.Receptor.DirRecep,
                            CiudadRecep = etkt.Encabezado.Receptor.CiudadRecep,
                            DeptoRecep = etkt.Encabezado.Receptor.DeptoRecep,
                            Cp = etkt.Encabezado.Receptor.CP,
                            InfoAdicional = etkt.Encabezado.Receptor.InfoAdicional,
                            IdentificacionCompra = etkt.Encabezado.Receptor.CompraID
                        };
                        if (etkt.Encabezado.Receptor.TipoDocRecepSpecified)
                            retorno.TipoDocRecep = XmlUtils.GetDocType(etkt.Encabezado.Receptor.TipoDocRecep);
                        if (etkt.Encabezado.Receptor.CodPaisRecepSpecified)
                            retorno.CodPaisRecep = XmlUtils.GetCodPaisType(etkt.Encabezado.Receptor.CodPaisRecep);
                        if (etkt.Encabezado.Receptor.Item != null)
                            retorno.DocRecep = etkt.Encabezado.Receptor.Item;
                    }
                    break;
                // Export-invoice kind: unlike the domestic e-invoice case, it gates type and
                // country on Specified flags and reads the number from Item.
                case Xml.Types.CFEDefTypeEFact_Exp efactexp:
                    if (efactexp.Encabezado.Receptor != null)
                    {
                        retorno = new CfeEmitidoReceptor
                        {
                            RznSocRecep = efactexp.Encabezado.Receptor.RznSocRecep,
                            DirRecep = efactexp.Encabezado.Receptor.DirRecep,
                            CiudadRecep = efactexp.Encabezado.Receptor.CiudadRecep,
                            DeptoRecep = efactexp.Encabezado.Receptor.DeptoRecep,
                            Cp = efactexp.Encabezado.Receptor.CP,
                            InfoAdicional = efactexp.Encabezado.Receptor.InfoAdicional,
                            IdentificacionCompra = efactexp.Encabezado.Receptor.CompraID
                        };
                        if (efactexp.Encabezado.Receptor.TipoDocRecepSpecified)
                            retorno.TipoDocRecep = XmlUtils.GetDocType(efactexp.Encabezado.Receptor.TipoDocRecep);
                        if (efactexp.Encabezado.Receptor.CodPaisRecepSpecified)
                            retorno.CodPaisRecep = XmlUtils.GetCodPaisType(efactexp.Encabezado.Receptor.CodPaisRecep);
                        if (efactexp.Encabezado.Receptor.Item != null)
                            retorno.DocRecep = efactexp.Encabezado.Receptor.Item;
                    }
                    break;
                // Export delivery-note kind, handled field for field like the domestic
                // delivery-note case.
                case Xml.Types.CFEDefTypeERem_Exp eresexp:
                    if (eresexp.Encabezado.Receptor != null)
                    {
                        retorno = new CfeEmitidoReceptor
                        {
                            RznSocRecep = eresexp.Encabezado.Receptor.RznSocRecep,
                            DirRecep = eresexp.Encabezado.Receptor.DirRecep,
                            CiudadRecep = eresexp.Encabezado.Receptor.CiudadRecep,
                            DeptoRecep = eresexp.Encabezado.Receptor.DeptoRecep,
                            Cp = eresexp.Encabezado.Receptor.CP,
                            InfoAdicional = eresexp.Encabezado.Receptor.InfoAdicional,
                            IdentificacionCompra = eresexp.Encabezado.Receptor.CompraID,
                        };
                        if (eresexp.Encabezado.Receptor.TipoDocRecepSpecified)
                            retorno.TipoDocRecep = XmlUtils.GetDocType(eresexp.Encabezado.Receptor.TipoDocRecep);
                        if (eresexp.Encabezado.Receptor.CodPaisRecepSpecified)
                            retorno.CodPaisRecep = XmlUtils.GetCodPaisType(eresexp.Encabezado.Receptor.CodPaisRecep);
                        if (eresexp.Encabezado.Receptor.Item != null)
                            retorno.DocRecep = eresexp.Encabezado.Receptor.Item;
					}
					break;
				// Boleta kind: its text fields are copied like the others, but the two coded
				// fields below are always converted.
				case Xml.Types.CFEDefTypeEBoleta eb:
					if (eb.Encabezado.Receptor != null)
					{
						retorno = new CfeEmitidoReceptor
						{
							RznSocRecep = eb.Encabezado.Receptor.RznSocRecep,
							DirRecep = eb.Encabezado.Receptor.DirRecep,
							CiudadRecep = eb.Encabezado.Receptor.CiudadRecep,
							DeptoRecep = eb.Encabezado.Receptor.DeptoRecep,
							Cp = eb.Encabezado.Receptor.CP,
							InfoAdicional = eb.Encabezado.Receptor.InfoAdicional,
							IdentificacionCompra = eb.Encabezado.Receptor.CompraID,
						};

						// Unlike the other kinds, these two are read without checking a Specified
						// flag, so they are always converted even when absent from the document.
						retorno.TipoDocRecep = XmlUtils.GetDocType(eb.Encabezado.Receptor.TipoDocRecep);
						// With no Specified gate, CodPaisRecep always gets a converted value here,
						// even when the code is missing from the document.
						retorno.CodPaisRecep = XmlUtils.GetCodPaisType(eb.Encabezado.Receptor.CodPaisRecep);

						// The document number is still guarded, so a missing Item leaves DocRecep
						// null, as in the other kinds.
						if (eb.Encabezado.Receptor.Item != null)
							retorno.DocRecep = eb.Encabezado.Receptor.Item;
					}
					// Ends the last handled kind; only unmatched types fall through to the default
					// throw.
					break;
				// A null cfe.Item matches no type pattern, so it also ends up here and throws.
				default:
					// Any document kind not matched above is treated as a bug, not skipped, so
					// adding a new kind to the schema requires a new case here.
					throw new Trx.Exceptions.BugException(Texts.TipoCfeDesconocido);
            }
            // Returns either null, when the matched kind has no receptor, or a new record whose
            // IdCfeEmitido is still zero.
            return retorno;
        }

        #endregion
    }
}
