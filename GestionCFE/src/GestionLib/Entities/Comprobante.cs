using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Xml.Serialization;

namespace GestionCFE.GestionLib.Entities
{
    /// <summary>
    /// Mutable holder for one receipt while it is prepared and issued. No validation happens here,
    /// so any combination of flags and lists can be set and callers must check consistency before
    /// issuing.
    /// </summary>
    public class Comprobante
    {
        /// <summary>
        /// Versión vigente del modelo del Comprobante
        /// </summary>
        public const string _versionModelo = "1.2"; 

        private string _codigoComercio = string.Empty;
        private string _nombreSucursal = string.Empty;

        public string VersionModelo
        {
            // The getter returns the model version declared above.
            get { return _versionModelo; }
        }
        public string Guid
        {
            get;
            set;
        }

        /// <summary>
        /// Contraseña del archivo de Adenda
        /// </summary>
        public string PasswordAdenda
        {
            get;
            set;
        }
        public string FormatoRepImpresa
        {
            get;
            set;
        }
        public string EmpresaFormatoRepImpresa
        {
            get;
            set;
        }
        public long Id
        {
            get;
            set;
        }
        public string User
        {
            get;
            set;
        }

        public DateTime FechaUltimaActualizacion { get; set; }
        /// <summary>
        /// Indica si las líneas de detalle contienen impuestos incluidos, es decir,
        /// Precio unitario con IVA.
        /// </summary>
        public bool detalleConIVA
        {
            get;
            set;
        }

        /// <summary>
        /// Local base data of the receipt. It is not kept in step with the other fields of this
        /// class, so changes made on one side are not reflected on the other.
        /// </summary>
        public CfeBaseLocal CfeBaseLocal
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el DataTable
        /// </summary> 
        public int tipoCfe
        {
            get; set;
        }

		/// <summary>
		/// Indica si el cfe es una corrección de algún otro CFE
		/// </summary>
		public bool esCorreccion
		{
			set;
			get;
		}

		/// <summary>
		/// Boolean que indica si es un cobro para enmarcar en regimen de facturacion para productores agropecuarios
		/// </summary>
		public bool esCobranza
		{
			set;
			get;
		}

		/// <summary>
		/// Indica si es un cfe en formato de contingencia
		/// </summary>
		public bool esContingencia
		{
			get;
			set;
		}

		/// <summary>
		/// Indica si el Cfe es de numeración manual
		/// </summary>
		public bool esNumManual
		{
			get;
			set;
		}

		/// <summary>
		/// Serie manual del Cfe
		/// </summary>
		public string Serie
		{
			get;
			set;
		}

		/// <summary>
		/// Numero manual del Cfe
		/// </summary>
		public int Numero
		{
			get;
			set;
		}

		/// <summary>
		/// Número Cfne del comprobante.
		/// </summary>
		public string NumeroCfne
		{
			get;
			set;
		}
		/// <summary>
		/// Indica que UCFE le asignará la Serie y el Número al CFE, en caso de que no los tenga.
		/// </summary>
		public bool TieneSerieYNumero { get; set; }

		/// <summary>
		/// Indica si el Cfe tiene Serie manual o automatica
		/// </summary>		
		public bool AsignarSerieYNumero
		{
			get;
			set;
		}

		/// <summary>
		/// Indica si se debe incluir o no el haber de redondeo
		/// </summary>
		public bool incluirRedondeo
		{
			get;
			set;
		}

		/// <summary>
		/// Indica si la transacción actual tiene establecido el uso de Adenda.
		/// </summary>
		public bool mustShowAdenda
		{
			get;
			set;
		}

        /// <summary>
        /// All list properties start as null because no constructor or initializer creates them.
        /// Callers must assign a list before adding lines or iterating.
        /// </summary>
        public List<Lineasdetalle> lineasDetalle
        {
            get;
            set;
        }

        public List<LineaReferencia> lineasReferencia
        {
            get;
            set;
        }
		
		public List<LineaMedioPago> lineasMedioPago
		{
			get;
			set;
		}

        public List<LineaSubtotalInformativo> lineasSubtotalesInformativos
        {
            get;
            set;
        }

        /// <summary>
        /// Items are typed as object, so anything can be added and consumers must cast; a wrong
        /// element type fails only where it is read.
        /// </summary>
        public List<object> descuentosRecargos
        {
            get;
            set;
        }

        public int TipoDoc
        {
            get;
            set;
        }

        /// <summary>
        /// Set from outside; nothing here recalculates it when DocumentoReceptor or TipoDoc
        /// changes.
        /// </summary>
        public bool IsValidReceptor
        {
            get;
            set;
        }

        public string DescripcionReceptor
        {
            get;
            set;
        }
        
        public CfeInfo StateInfo
        {
            get;
            set;
        }

        public string Titulo
        {
            get;
            set;
        }

        /// <summary>
        /// CAMPOS A INCLUIR EN EL CFE
        /// </summary>

        /// <summary>
        /// Campo para la Transacción
        /// </summary>
        public bool ListoParaEmitir
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para la Transacción
        /// </summary>
        public string UltimoComentario
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "Estado"
        /// </summary>
        public int ModalidadDeVenta
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "Estado"
        /// </summary>
        public string ClausulaDeVenta
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "Estado"
        /// </summary>
        public bool EnvioRepImpresa
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "Estado"
        /// </summary>
        public int ViaDeTransporte
        {
            get;
            set;
        }

        public int Sucursal
        {
            get;
            set;
        }

        public string CodigoComercio
        {
            get
            {
				// Lazy load: the branch is only looked up when the cached code is null or empty
				// and Sucursal is positive. With Sucursal at zero or below, the getter returns the
				// stored value, possibly empty, without any lookup.
				if (String.IsNullOrEmpty(this._codigoComercio) && this.Sucursal > 0)
					CargarDatosSucursal();
                return this._codigoComercio;
            }
            set
            {
                this._codigoComercio = value;
            }
        }

		/// <summary>
		/// Fills both the trade code and the branch name in one lookup, so reading either property
		/// overwrites the other's cached value too, including one set explicitly before. Changing
		/// Sucursal later does not clear the cache, so stale values stay until reset to empty.
		/// </summary>
		private void CargarDatosSucursal()
		{
			// If the lookup returns null, the next line throws NullReferenceException from inside
			// a property getter.
			var sucursal = BelreVex.Cfe.Common.Entities.Sucursal.Get(this.Sucursal);
			this._codigoComercio = sucursal.CodigoComercio;
			this._nombreSucursal = sucursal.Name;
		}

		public string NombreSucursal
		{
			get
			{
				// Same rule as CodigoComercio: an empty name with a positive Sucursal triggers the
				// lookup, and setting the name to empty forces a reload on the next read.
				if (String.IsNullOrEmpty(this._nombreSucursal) && this.Sucursal > 0)
					CargarDatosSucursal();
				return this._nombreSucursal;
			}
			set
			{
				this._nombreSucursal = value;
			}
		}

		/// <summary>
		/// Campo para el mensaje XML "Estado"
		/// </summary>
		public string Terminal
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "Estado"
        /// </summary>
        public int IdTerminal
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "Estado"
        /// </summary>
        public bool Emitido
        {
            get;
            set;
		}

		/// <summary>
		/// Campo para el mensaje XML "Receptor"
		/// </summary>
		public string DocumentoReceptor
		{
			get;
			set;
		}

		/// <summary>
		/// Campo para el mensaje XML "Receptor"
		/// </summary>
		public Pais CodigoPais
		{
			get;
			set;
		}

		/// <summary>
		/// Campo para el mensaje XML "Receptor"
		/// </summary>
		public string PaisReceptor
		{
			get;
			set;
		}

		/// <summary>
		/// Campo para el mensaje XML "PorCuentaTerceros"
		/// </summary>
		public bool porCuentaAjena
		{
			get;
			set;
		}


        /// <summary>
        /// Campo para el mensaje XML "OtraMoneda"
        /// </summary>
        public List<object> tiposCambio
        {
            get;
            set;
        }

		/// <summary>
		/// Campo para el mensaje XML "AjustePreciosCliente"
		/// </summary>
		public decimal AjustePreciosCliente
		{
			get;
			set;
		}

        /// <summary>
        /// Lista de precios seleccionada
        /// </summary>
        public int ListaPreciosSeleccionada
        {
            get;
            set;
        }

        public int IdPlantillaCorreo
        {
            get;
            set;
        }

		public Pais CodigoPaisMandante
		{
			get;
			set;
		}

		public string NombreMandante
		{
			get;
			set;
		}

		public int TipoDocMandante
		{
			get;
			set;
		}

		public string DocumentoMandante
		{
			get;
			set;
		}

		public string NombreComercialProveedor
		{
			get;
			set;
		}

		public string Telefono1Proveedor
		{
			get;
			set;
		}

		public string Telefono2Proveedor
		{
			get;
			set;
		}

		/// <summary>
		/// Indica si existe mercadería de terceros en el Cfe
		/// </summary>
		public bool TieneMercaderiaTerceros
		{
			get;
			set;
		}

		/// <summary>
		/// Campo para el mensaje XML "CompraVentaPropiedad"
		/// </summary>
		public int TipoDocProp
		{
			get;
			set;
		}

		/// <summary>
		/// Campo para el mensaje XML "CompraVentaPropiedad"
		/// </summary>
		public Pais CodPaisProp
		{
			get;
			set;
		}

		/// <summary>
		/// Campo para el mensaje XML "CompraVentaPropiedad"
		/// </summary>
		public string DocProp
		{
			get;
			set;
		}

		/// <summary>
		/// Campo para el mensaje XML "CompraVentaPropiedad"
		/// </summary>
		public string RznSocProp
		{
			get;
			set;
		}

        /// <summary>
        /// Campo para el mensaje XML "CasaMatriz"
        /// </summary>
        public bool TieneSecretoProfesional
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "NoTieneIvaAlDia"
        /// </summary>
        public bool NoTieneIvaAlDia
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "TieneCuentaTerceros"
        /// </summary>
        public bool TieneCuentaTerceros
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "OutOfScope"
        /// </summary>
        public bool TieneExportacionServicios
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "OutOfScope"
        /// </summary>
        public bool TieneTaxFree
        {
            get;
            set;
		}

        /// <summary>
        /// Campo para el mensaje XML "Cotizacion"
        /// </summary>
        public string OrigenTipoCambio
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "LiteralE"
        /// </summary>
        public bool EsLiteralE
        {
            get;
            set;
        }

        /// <summary>
        /// Campo para el mensaje XML "LE"
        /// </summary>
        public bool CheckLiteralE
        {
            get;
            set;
		}

		/// <summary>
		/// Campo para el mensaje de UCFE "PagadoConPOS"
		/// </summary>
        public bool PagadoConPOS
		{
			get;
			set;
		}

        public bool NombreSucursalEnXml
		{
			get;
			set;
		}
        /// <summary>
        /// Super Set de Campos del Cliente para la emisión
        /// </summary>

        public List<LeyendaObligatoria> LeyendasObligatoriasCliente
        {
            get;
            set;
        }

        #region Campos Cacheados

        /// <summary>
        /// Super Set de Campos del Emisor para la Emisión
        /// </summary>
        public List<LeyendaObligatoria> LeyendasObligatoriasEmisor
        {
            get;
            set;
        }
        /// <summary>
        /// Super Set de Campos segun el tipo de CFE para la emisión
        /// </summary>

        public List<LeyendaObligatoria> LeyendasObligatoriasCfe
        {
            get;
            set;
        }
        /// <summary>
        /// Super Set de Campos segun el tipo de Adenda para la emisión
        /// </summary>
        public List<LeyendaObligatoria> LeyendasObligatoriasAdenda
        {
            get;
            set;
		}

        #endregion
	}
}
