#pragma warning disable 1591

namespace Cylarix.MilaNo.Dal
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using Cylarix.LibUcfe.Dal;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Cfe")]
	public class Cfe : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance, so raising PropertyChanging allocates nothing; because of that it
		/// never names the property that is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _IdCfe;
		
		private int _IdPos;
		
		private int _TipoCfe;
		
		private string _Serie;
		
		private int _Numero;
		
		private string _Uuid;
		
		private int _Estado;
		
		private System.DateTime _FechaHoraAlta;
		
		private System.Nullable<System.DateTime> _FechaHoraPrimerEnvio;
		
		private System.Nullable<System.DateTime> _FechaHoraEnvio;
		
		private System.Nullable<System.DateTime> _FechaHoraRespuesta;
		
		private int _CantidadEnvios;
		
		private System.Nullable<int> _TraceSolicitud;
		
		private string _CodigoRespuesta;
		
		private string _MensajeRespuesta;
		
		private System.Data.Linq.Binary _Xml;
		
		private string _Adenda;
		
		private int _IdRangoCae;
		
		private string _DatosQR;
		
		private string _Certificado;

        private string _EmailEnvioPdfReceptor;

        private System.Nullable<bool> _GuardadoEnDisco;

        /// <summary>
        /// Holds the lazily loaded or assigned RangoCae; its HasLoadedOrAssignedValue flag decides
        /// whether IdRangoCae may still be set directly.
        /// </summary>
        private EntityRef<RangoCae> _RangoCae;
		
		private EntityRef<Pos> _Pos;

		public Cfe()
		{
			// A default EntityRef has no loaded or assigned value, so IdPos and IdRangoCae can be
			// set on a new instance before any association is set.
			this._RangoCae = default(EntityRef<RangoCae>);
			this._Pos = default(EntityRef<Pos>);
		}

		/// <summary>
		/// Identity primary key: IsDbGenerated keeps it out of the INSERT, and AutoSync.OnInsert
		/// reads the generated value back into _IdCfe after insertion.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IdCfe", IsPrimaryKey=true, DbType="BigInt NOT NULL IDENTITY", AutoSync=AutoSync.OnInsert, IsDbGenerated=true)]
		public long IdCfe
		{
			get
			{
				return this._IdCfe;
			}
			set
			{
				// Every setter compares first, so assigning the current value (for example 5 over
				// 5) raises no events and marks nothing as changed.
				if ((this._IdCfe != value))
				{
					// PropertyChanging must come before the field write, so a change tracker can
					// still see the old value at that moment.
					this.SendPropertyChanging();
					this._IdCfe = value;
					this.SendPropertyChanged("IdCfe");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IdPos", DbType="Int NOT NULL")]
		public int IdPos
		{
			get
			{
				return this._IdPos;
			}
			set
			{
				if ((this._IdPos != value))
				{
					// Once Pos is loaded or assigned, changing the key directly throws; assign a
					// different Pos instead, which rewrites _IdPos itself.
					if (this._Pos.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._IdPos = value;
					this.SendPropertyChanged("IdPos");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TipoCfe", DbType="Int NOT NULL")]
		public int TipoCfe
		{
			get
			{
				return this._TipoCfe;
			}
			set
			{
				if ((this._TipoCfe != value))
				{
					this.SendPropertyChanging();
					this._TipoCfe = value;
					this.SendPropertyChanged("TipoCfe");
				}
			}
		}
		
		/// <summary>
		/// NChar(2) is fixed length, so a one-character value comes back from SQL Server padded
		/// with a space; CanBeNull=false tells the mapping that null is not a valid value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Serie", DbType="NChar(2) NOT NULL", CanBeNull=false)]
		public string Serie
		{
			get
			{
				return this._Serie;
			}
			set
			{
				// String inequality here compares by content, not by reference.
				if ((this._Serie != value))
				{
					this.SendPropertyChanging();
					this._Serie = value;
					this.SendPropertyChanged("Serie");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Numero", DbType="Int NOT NULL")]
		public int Numero
		{
			get
			{
				return this._Numero;
			}
			set
			{
				if ((this._Numero != value))
				{
					this.SendPropertyChanging();
					this._Numero = value;
					this.SendPropertyChanged("Numero");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Uuid", DbType="VarChar(36) NOT NULL", CanBeNull=false)]
		public string Uuid
		{
			get
			{
				return this._Uuid;
			}
			set
			{
				if ((this._Uuid != value))
				{
					this.SendPropertyChanging();
					this._Uuid = value;
					this.SendPropertyChanged("Uuid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Estado", DbType="Int NOT NULL")]
		public int Estado
		{
			get
			{
				return this._Estado;
			}
			set
			{
				if ((this._Estado != value))
				{
					this.SendPropertyChanging();
					this._Estado = value;
					this.SendPropertyChanged("Estado");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FechaHoraAlta", DbType="DateTime NOT NULL")]
		public System.DateTime FechaHoraAlta
		{
			get
			{
				return this._FechaHoraAlta;
			}
			set
			{
				if ((this._FechaHoraAlta != value))
				{
					this.SendPropertyChanging();
					this._FechaHoraAlta = value;
					this.SendPropertyChanged("FechaHoraAlta");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FechaHoraPrimerEnvio", DbType="DateTime")]
		public System.Nullable<System.DateTime> FechaHoraPrimerEnvio
		{
			get
			{
				return this._FechaHoraPrimerEnvio;
			}
			set
			{
				// Lifted Nullable comparison: null against a value counts as a change, and null
				// against null does not.
				if ((this._FechaHoraPrimerEnvio != value))
				{
					this.SendPropertyChanging();
					this._FechaHoraPrimerEnvio = value;
					this.SendPropertyChanged("FechaHoraPrimerEnvio");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FechaHoraEnvio", DbType="DateTime")]
		public System.Nullable<System.DateTime> FechaHoraEnvio
		{
			get
			{
				return this._FechaHoraEnvio;
			}
			set
			{
				if ((this._FechaHoraEnvio != value))
				{
					this.SendPropertyChanging();
					this._FechaHoraEnvio = value;
					this.SendPropertyChanged("FechaHoraEnvio");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FechaHoraRespuesta", DbType="DateTime")]
		public System.Nullable<System.DateTime> FechaHoraRespuesta
		{
			get
			{
				return this._FechaHoraRespuesta;
			}
			set
			{
				if ((this._FechaHoraRespuesta != value))
				{
					this.SendPropertyChanging();
					this._FechaHoraRespuesta = value;
					this.SendPropertyChanged("FechaHoraRespuesta");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CantidadEnvios", DbType="Int NOT NULL")]
		public int CantidadEnvios
		{
			get
			{
				return this._CantidadEnvios;
			}
			set
			{
				if ((this._CantidadEnvios != value))
				{
					this.SendPropertyChanging();
					this._CantidadEnvios = value;
					this.SendPropertyChanged("CantidadEnvios");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TraceSolicitud", DbType="Int")]
		public System.Nullable<int> TraceSolicitud
		{
			get
			{
				return this._TraceSolicitud;
			}
			set
			{
				if ((this._TraceSolicitud != value))
				{
					this.SendPropertyChanging();
					this._TraceSolicitud = value;
					this.SendPropertyChanged("TraceSolicitud");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CodigoRespuesta", DbType="NChar(2)")]
		public string CodigoRespuesta
		{
			get
			{
				return this._CodigoRespuesta;
			}
			set
			{
				if ((this._CodigoRespuesta != value))
				{
					this.SendPropertyChanging();
					this._CodigoRespuesta = value;
					this.SendPropertyChanged("CodigoRespuesta");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never keeps this NText column out of the optimistic concurrency comparison
		/// that is done when the row is updated.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MensajeRespuesta", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string MensajeRespuesta
		{
			get
			{
				return this._MensajeRespuesta;
			}
			set
			{
				if ((this._MensajeRespuesta != value))
				{
					this.SendPropertyChanging();
					this._MensajeRespuesta = value;
					this.SendPropertyChanged("MensajeRespuesta");
				}
			}
		}
		
		/// <summary>
		/// Binary overloads inequality to compare the byte content, so assigning an equal copy of
		/// the XML raises no events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Xml", DbType="VarBinary(MAX) NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Xml
		{
			get
			{
				return this._Xml;
			}
			set
			{
				if ((this._Xml != value))
				{
					this.SendPropertyChanging();
					this._Xml = value;
					this.SendPropertyChanged("Xml");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Adenda", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string Adenda
		{
			get
			{
				return this._Adenda;
			}
			set
			{
				if ((this._Adenda != value))
				{
					this.SendPropertyChanging();
					this._Adenda = value;
					this.SendPropertyChanged("Adenda");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IdRangoCae", DbType="Int NOT NULL")]
		public int IdRangoCae
		{
			get
			{
				return this._IdRangoCae;
			}
			set
			{
				if ((this._IdRangoCae != value))
				{
					// Same guard as IdPos: after RangoCae is loaded or assigned, change the key by
					// assigning the association.
					if (this._RangoCae.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._IdRangoCae = value;
					this.SendPropertyChanged("IdRangoCae");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DatosQR", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string DatosQR
		{
			get
			{
				return this._DatosQR;
			}
			set
			{
				if ((this._DatosQR != value))
				{
					this.SendPropertyChanging();
					this._DatosQR = value;
					this.SendPropertyChanged("DatosQR");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Certificado", DbType="VarChar(MAX)")]
		public string Certificado
		{
			get
			{
				return this._Certificado;
			}
			set
			{
				if ((this._Certificado != value))
				{
					this.SendPropertyChanging();
					this._Certificado = value;
					this.SendPropertyChanged("Certificado");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailEnvioPdfReceptor", DbType="VarChar(512)")]
		public string EmailEnvioPdfReceptor
		{
			get
			{
				return this._EmailEnvioPdfReceptor;
			}
			set
			{
				if ((this._EmailEnvioPdfReceptor != value))
				{
					this.SendPropertyChanging();
					this._EmailEnvioPdfReceptor = value;
					this.SendPropertyChanged("EmailEnvioPdfReceptor");
				}
			}
		}

		/// <summary>
		/// The column allows null, and a row that holds no value reads as null here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GuardadoEnDisco", DbType="Bit")]
        public System.Nullable<bool> GuardadoEnDisco
        {
            get
            {
                return this._GuardadoEnDisco;
            }
            set
            {
                if ((this._GuardadoEnDisco != value))
                {
                    this.SendPropertyChanging();
                    this._GuardadoEnDisco = value;
                    this.SendPropertyChanged("GuardadoEnDisco");
                }
            }
        }

        /// <summary>
        /// Foreign key association: this row's IdRangoCae matches RangoCae.IdRangoCae, and the
        /// RangoCae side exposes the matching rows through Cfes.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="RangoCae_Cfe", Storage="_RangoCae", ThisKey="IdRangoCae", OtherKey="IdRangoCae", IsForeignKey=true)]
		public RangoCae RangoCae
		{
			get
			{
				return this._RangoCae.Entity;
			}
			set
			{
				// The old parent is captured before any change, so it can be detached from
				// afterward.
				RangoCae previousValue = this._RangoCae.Entity;
				// Also runs when nothing is loaded yet, so assigning null or an equal reference
				// still marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._RangoCae.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before this row is removed from the old
						// parent's Cfes collection.
						this._RangoCae.Entity = null;
						previousValue.Cfes.Remove(this);
					}
					this._RangoCae.Entity = value;
					if ((value != null))
					{
						value.Cfes.Add(this);
						// The key is written straight to the field, because the IdRangoCae setter
						// would throw now that the reference is assigned.
						this._IdRangoCae = value.IdRangoCae;
					}
					else
					{
						// Clearing the association resets the key to 0, for example IdRangoCae 7
						// becomes 0 after RangoCae is set to null.
						this._IdRangoCae = default(int);
					}
					this.SendPropertyChanged("RangoCae");
				}
			}
		}
		
		/// <summary>
		/// Works like the RangoCae association: IdPos matches Pos.IdPos, and Pos keeps the related
		/// rows in its Cfes collection.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Pos_Cfe", Storage="_Pos", ThisKey="IdPos", OtherKey="IdPos", IsForeignKey=true)]
		public Pos Pos
		{
			get
			{
				return this._Pos.Entity;
			}
			set
			{
				Pos previousValue = this._Pos.Entity;
				if (((previousValue != value) 
							|| (this._Pos.HasLoadedOrAssignedValue == false)))
				{
					// Raised before the detach from the old Pos and the key rewrite, so listeners
					// see the state from before the change.
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Pos.Entity = null;
						previousValue.Cfes.Remove(this);
					}
					this._Pos.Entity = value;
					if ((value != null))
					{
						value.Cfes.Add(this);
						// The key is taken from the new Pos and written to the field directly,
						// which gets around the guard in the IdPos setter.
						this._IdPos = value.IdPos;
					}
					else
					{
						// A null Pos leaves IdPos at 0.
						this._IdPos = default(int);
					}
					this.SendPropertyChanged("Pos");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Virtual, so a derived class can change how change notifications are raised; every
		/// setter, including the association setters, calls this method before writing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			// With no subscriber attached, changes are made silently.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// The name passed is the property name as a string literal, which the setters supply one
		/// by one, so a renamed property needs its literal updated to match.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// Unlike PropertyChanging, each call allocates new arguments carrying the specific
				// property name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
    }
}
#pragma warning restore 1591
