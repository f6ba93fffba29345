#pragma warning disable 1591

namespace Cylarix.LibUcfe.Dal
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// Binds the class to the table dbo.TransaccionTarjeta, so queries and SubmitChanges on this
	/// entity read and write that table.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TransaccionTarjeta")]
	public class TransaccionTarjeta : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared, read-only-in-practice argument with an empty property name, passed on every
		/// PropertyChanging call so no object is allocated per change; an empty name means
		/// listeners are not told which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Id;
		
		private int _IdPos;
		
		private string _IdTransaccion;
		
		private int _Estado;
		
		private System.Nullable<int> _EstadoAnterior;
		
		private string _UuidCfe;
		
		private char _Operacion;
		
		private string _NumeroTerminal;
		
		private string _CodigoComercio;
		
		private System.Nullable<decimal> _Importe;
		
		private System.Nullable<decimal> _ImportePropinaOAdelanto;
		
		private System.Nullable<decimal> _ImporteDevolucionImpuestos;
		
		private string _Moneda;
		
		private System.Nullable<int> _MesesDiferidos;
		
		private System.Nullable<int> _Cuotas;
		
		private string _Plan;
		
		private string _Documento;
		
		private System.Nullable<int> _NumeroDeFactura;
		
		private string _DevolucionDeImpuesto;
		
		private System.Nullable<int> _Ticket;
		
		private System.Nullable<int> _Lote;
		
		private string _DatosAdicionales;
		
		private string _CodigoAutorizacion;
		
		private string _CodigoRespuesta;
		
		private string _IdAdquirente;
		
		private string _CodigoEmisor;
		
		private string _NumeroDeTarjeta;
		
		private string _FechaVencimiento;
		
		private System.Nullable<char> _TipoIngresoTarjeta;
		
		private System.Nullable<System.DateTime> _FechaHoraTransaccion;
		
		private System.Nullable<int> _TicketOriginal;
		
		private System.Nullable<System.DateTime> _FechaOriginal;
		
		private string _EmvApplicationName;
		
		private string _EmvApplicationIdentifier;
		
		private string _TipoDeCuenta;
		
		private string _Cuenta;
		
		private string _NombreTarjetahabiente;
		
		private System.Nullable<decimal> _ImporteFactura;
		
		private System.Nullable<decimal> _ImporteGravadoTransaccion;
		
		private string _TipoOrigenTarjeta;
		
		private System.Nullable<System.DateTime> _FechaHoraCierreLote;
		
		private System.DateTime _FechaHoraAlta;
		
		private System.Nullable<System.DateTime> _FechaHoraTransferencia;
		
		private string _ErrorTransferencia;
		
		private System.Nullable<int> _ContadorErroresTransferencia;
		
		/// <summary>
		/// Holds the related Pos row; it starts empty and may be filled either by the DataContext
		/// loading it or by assigning the Pos property.
		/// </summary>
		private EntityRef<Pos> _Pos;

		public TransaccionTarjeta()
		{
			// An empty EntityRef reports HasLoadedOrAssignedValue as false, which is what lets
			// IdPos be set directly on a new object before any Pos is attached.
			this._Pos = default(EntityRef<Pos>);
		}
		
		/// <summary>
		/// Identity primary key generated by the database; AutoSync.OnInsert reads the new value
		/// back into _Id after an insert is submitted, so a new object holds 0 until then.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// The inequality check means assigning the value already held raises no events, so
				// the tracker does not mark the row as changed; the same guard appears in every
				// setter below.
				if ((this._Id != value))
				{
					// PropertyChanging goes out before the field is overwritten so a tracker can
					// still see the old value; reversing these two lines would hand it the new
					// value instead.
					this.SendPropertyChanging();
					this._Id = value;
					this.SendPropertyChanged("Id");
				}
			}
		}
		
		/// <summary>
		/// Foreign key column pointing at the Pos row; it shares _IdPos with the Pos association
		/// below.
		/// </summary>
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
					// After Pos has been loaded or assigned, a direct key change would disagree
					// with the held Pos object, so it throws; set the Pos property instead, which
					// rewrites _IdPos itself. On a fresh object the key can be set freely.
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
		
		/// <summary>
		/// Required text of at most 36 characters; CanBeNull=false makes LINQ to SQL treat null
		/// here as invalid for this column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IdTransaccion", DbType="VarChar(36) NOT NULL", CanBeNull=false)]
		public string IdTransaccion
		{
			get
			{
				return this._IdTransaccion;
			}
			set
			{
				// String != compares by content, so assigning an equal string held in a different
				// instance still counts as no change.
				if ((this._IdTransaccion != value))
				{
					this.SendPropertyChanging();
					this._IdTransaccion = value;
					this.SendPropertyChanged("IdTransaccion");
				}
			}
		}
		
		/// <summary>
		/// Required integer; a new object holds 0 here until it is set.
		/// </summary>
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
		
		/// <summary>
		/// Nullable counterpart to Estado; it may be left null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EstadoAnterior", DbType="Int")]
		public System.Nullable<int> EstadoAnterior
		{
			get
			{
				return this._EstadoAnterior;
			}
			set
			{
				// Nullable comparison treats two nulls as equal but null and 0 as different, so
				// moving from null to 0 does raise both events.
				if ((this._EstadoAnterior != value))
				{
					this.SendPropertyChanging();
					this._EstadoAnterior = value;
					this.SendPropertyChanged("EstadoAnterior");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UuidCfe", DbType="VarChar(36)")]
		public string UuidCfe
		{
			get
			{
				return this._UuidCfe;
			}
			set
			{
				if ((this._UuidCfe != value))
				{
					this.SendPropertyChanging();
					this._UuidCfe = value;
					this.SendPropertyChanged("UuidCfe");
				}
			}
		}
		
		/// <summary>
		/// A single required character; on a new object it is '\0' until assigned, and that
		/// character is what would be written if it is never set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Operacion", DbType="Char(1) NOT NULL")]
		public char Operacion
		{
			get
			{
				return this._Operacion;
			}
			set
			{
				if ((this._Operacion != value))
				{
					this.SendPropertyChanging();
					this._Operacion = value;
					this.SendPropertyChanged("Operacion");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NumeroTerminal", DbType="VarChar(16)")]
		public string NumeroTerminal
		{
			get
			{
				return this._NumeroTerminal;
			}
			set
			{
				if ((this._NumeroTerminal != value))
				{
					this.SendPropertyChanging();
					this._NumeroTerminal = value;
					this.SendPropertyChanged("NumeroTerminal");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CodigoComercio", DbType="VarChar(32)")]
		public string CodigoComercio
		{
			get
			{
				return this._CodigoComercio;
			}
			set
			{
				if ((this._CodigoComercio != value))
				{
					this.SendPropertyChanging();
					this._CodigoComercio = value;
					this.SendPropertyChanged("CodigoComercio");
				}
			}
		}
		
		/// <summary>
		/// SQL money keeps four decimal places, so a decimal with more fractional digits comes back
		/// from the database rounded; the three other money columns below behave the same way.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Importe", DbType="Money")]
		public System.Nullable<decimal> Importe
		{
			get
			{
				return this._Importe;
			}
			set
			{
				if ((this._Importe != value))
				{
					this.SendPropertyChanging();
					this._Importe = value;
					this.SendPropertyChanged("Importe");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ImportePropinaOAdelanto", DbType="Money")]
		public System.Nullable<decimal> ImportePropinaOAdelanto
		{
			get
			{
				return this._ImportePropinaOAdelanto;
			}
			set
			{
				if ((this._ImportePropinaOAdelanto != value))
				{
					this.SendPropertyChanging();
					this._ImportePropinaOAdelanto = value;
					this.SendPropertyChanged("ImportePropinaOAdelanto");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ImporteDevolucionImpuestos", DbType="Money")]
		public System.Nullable<decimal> ImporteDevolucionImpuestos
		{
			get
			{
				return this._ImporteDevolucionImpuestos;
			}
			set
			{
				if ((this._ImporteDevolucionImpuestos != value))
				{
					this.SendPropertyChanging();
					this._ImporteDevolucionImpuestos = value;
					this.SendPropertyChanged("ImporteDevolucionImpuestos");
				}
			}
		}
		
		/// <summary>
		/// A fixed-length Char(3) column: shorter values are padded with trailing spaces when
		/// stored, so "AB" may come back as "AB " and then compare unequal to the original.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Moneda", DbType="Char(3)")]
		public string Moneda
		{
			get
			{
				return this._Moneda;
			}
			set
			{
				if ((this._Moneda != value))
				{
					this.SendPropertyChanging();
					this._Moneda = value;
					this.SendPropertyChanged("Moneda");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MesesDiferidos", DbType="Int")]
		public System.Nullable<int> MesesDiferidos
		{
			get
			{
				return this._MesesDiferidos;
			}
			set
			{
				if ((this._MesesDiferidos != value))
				{
					this.SendPropertyChanging();
					this._MesesDiferidos = value;
					this.SendPropertyChanged("MesesDiferidos");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Cuotas", DbType="Int")]
		public System.Nullable<int> Cuotas
		{
			get
			{
				return this._Cuotas;
			}
			set
			{
				if ((this._Cuotas != value))
				{
					this.SendPropertyChanging();
					this._Cuotas = value;
					this.SendPropertyChanged("Cuotas");
				}
			}
		}
		
		/// <summary>
		/// The column name is bracketed because PLAN is a reserved word in T-SQL; without the
		/// brackets the generated SQL would not parse.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Plan", DbType="VarChar(32)", Name="[Plan]")]
		public string Plan
		{
			get
			{
				return this._Plan;
			}
			set
			{
				if ((this._Plan != value))
				{
					this.SendPropertyChanging();
					this._Plan = value;
					this.SendPropertyChanged("Plan");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Documento", DbType="VarChar(64)")]
		public string Documento
		{
			get
			{
				return this._Documento;
			}
			set
			{
				if ((this._Documento != value))
				{
					this.SendPropertyChanging();
					this._Documento = value;
					this.SendPropertyChanged("Documento");
				}
			}
		}
		
		/// <summary>
		/// Nullable integer; no range is checked here, so any int or null is accepted and sent as
		/// is.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NumeroDeFactura", DbType="Int")]
		public System.Nullable<int> NumeroDeFactura
		{
			get
			{
				return this._NumeroDeFactura;
			}
			set
			{
				if ((this._NumeroDeFactura != value))
				{
					this.SendPropertyChanging();
					this._NumeroDeFactura = value;
					this.SendPropertyChanged("NumeroDeFactura");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DevolucionDeImpuesto", DbType="VarChar(32)")]
		public string DevolucionDeImpuesto
		{
			get
			{
				return this._DevolucionDeImpuesto;
			}
			set
			{
				if ((this._DevolucionDeImpuesto != value))
				{
					this.SendPropertyChanging();
					this._DevolucionDeImpuesto = value;
					this.SendPropertyChanged("DevolucionDeImpuesto");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Ticket", DbType="Int")]
		public System.Nullable<int> Ticket
		{
			get
			{
				return this._Ticket;
			}
			set
			{
				if ((this._Ticket != value))
				{
					this.SendPropertyChanging();
					this._Ticket = value;
					this.SendPropertyChanged("Ticket");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Lote", DbType="Int")]
		public System.Nullable<int> Lote
		{
			get
			{
				return this._Lote;
			}
			set
			{
				if ((this._Lote != value))
				{
					this.SendPropertyChanging();
					this._Lote = value;
					this.SendPropertyChanged("Lote");
				}
			}
		}
		
		/// <summary>
		/// Free text up to 128 characters; nothing in this class truncates or checks length, so
		/// longer values are rejected only by the database when submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DatosAdicionales", DbType="VarChar(128)")]
		public string DatosAdicionales
		{
			get
			{
				return this._DatosAdicionales;
			}
			set
			{
				if ((this._DatosAdicionales != value))
				{
					this.SendPropertyChanging();
					this._DatosAdicionales = value;
					this.SendPropertyChanged("DatosAdicionales");
				}
			}
		}
		
		/// <summary>
		/// Fixed-length Char(6); as with Moneda, shorter values are padded with spaces on the
		/// database side. CodigoRespuesta below is the same with two characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CodigoAutorizacion", DbType="Char(6)")]
		public string CodigoAutorizacion
		{
			get
			{
				return this._CodigoAutorizacion;
			}
			set
			{
				if ((this._CodigoAutorizacion != value))
				{
					this.SendPropertyChanging();
					this._CodigoAutorizacion = value;
					this.SendPropertyChanged("CodigoAutorizacion");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CodigoRespuesta", DbType="Char(2)")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IdAdquirente", DbType="VarChar(16)")]
		public string IdAdquirente
		{
			get
			{
				return this._IdAdquirente;
			}
			set
			{
				if ((this._IdAdquirente != value))
				{
					this.SendPropertyChanging();
					this._IdAdquirente = value;
					this.SendPropertyChanged("IdAdquirente");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CodigoEmisor", DbType="VarChar(16)")]
		public string CodigoEmisor
		{
			get
			{
				return this._CodigoEmisor;
			}
			set
			{
				if ((this._CodigoEmisor != value))
				{
					this.SendPropertyChanging();
					this._CodigoEmisor = value;
					this.SendPropertyChanged("CodigoEmisor");
				}
			}
		}
		
		/// <summary>
		/// Stored as plain text up to 32 characters with no formatting applied by this class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NumeroDeTarjeta", DbType="VarChar(32)")]
		public string NumeroDeTarjeta
		{
			get
			{
				return this._NumeroDeTarjeta;
			}
			set
			{
				if ((this._NumeroDeTarjeta != value))
				{
					this.SendPropertyChanging();
					this._NumeroDeTarjeta = value;
					this.SendPropertyChanged("NumeroDeTarjeta");
				}
			}
		}
		
		/// <summary>
		/// Kept as text rather than a date, so this class does no parsing or validation of its
		/// content.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FechaVencimiento", DbType="VarChar(16)")]
		public string FechaVencimiento
		{
			get
			{
				return this._FechaVencimiento;
			}
			set
			{
				if ((this._FechaVencimiento != value))
				{
					this.SendPropertyChanging();
					this._FechaVencimiento = value;
					this.SendPropertyChanged("FechaVencimiento");
				}
			}
		}
		
		/// <summary>
		/// Nullable char mapped to Char(1); null and '\0' are distinct values, and the change guard
		/// treats them as different.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TipoIngresoTarjeta", DbType="Char(1)")]
		public System.Nullable<char> TipoIngresoTarjeta
		{
			get
			{
				return this._TipoIngresoTarjeta;
			}
			set
			{
				if ((this._TipoIngresoTarjeta != value))
				{
					this.SendPropertyChanging();
					this._TipoIngresoTarjeta = value;
					this.SendPropertyChanged("TipoIngresoTarjeta");
				}
			}
		}
		
		/// <summary>
		/// SQL datetime stores times in steps of about 3 ms, so a value read back can differ from
		/// the one written in its last milliseconds, and equality checks against the original may
		/// fail.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FechaHoraTransaccion", DbType="DateTime")]
		public System.Nullable<System.DateTime> FechaHoraTransaccion
		{
			get
			{
				return this._FechaHoraTransaccion;
			}
			set
			{
				if ((this._FechaHoraTransaccion != value))
				{
					this.SendPropertyChanging();
					this._FechaHoraTransaccion = value;
					this.SendPropertyChanged("FechaHoraTransaccion");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TicketOriginal", DbType="Int")]
		public System.Nullable<int> TicketOriginal
		{
			get
			{
				return this._TicketOriginal;
			}
			set
			{
				if ((this._TicketOriginal != value))
				{
					this.SendPropertyChanging();
					this._TicketOriginal = value;
					this.SendPropertyChanged("TicketOriginal");
				}
			}
		}
		
		/// <summary>
		/// Mapped to the SQL date type, which has no time of day; a value such as 14:30 on a given
		/// day returns as midnight of that day.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FechaOriginal", DbType="Date")]
		public System.Nullable<System.DateTime> FechaOriginal
		{
			get
			{
				return this._FechaOriginal;
			}
			set
			{
				if ((this._FechaOriginal != value))
				{
					this.SendPropertyChanging();
					this._FechaOriginal = value;
					this.SendPropertyChanged("FechaOriginal");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmvApplicationName", DbType="VarChar(128)")]
		public string EmvApplicationName
		{
			get
			{
				return this._EmvApplicationName;
			}
			set
			{
				if ((this._EmvApplicationName != value))
				{
					this.SendPropertyChanging();
					this._EmvApplicationName = value;
					this.SendPropertyChanged("EmvApplicationName");
				}
			}
		}
		
		/// <summary>
		/// Text up to 128 characters, with the same unchecked-length behavior as the other VarChar
		/// columns.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmvApplicationIdentifier", DbType="VarChar(128)")]
		public string EmvApplicationIdentifier
		{
			get
			{
				return this._EmvApplicationIdentifier;
			}
			set
			{
				if ((this._EmvApplicationIdentifier != value))
				{
					this.SendPropertyChanging();
					this._EmvApplicationIdentifier = value;
					this.SendPropertyChanged("EmvApplicationIdentifier");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TipoDeCuenta", DbType="VarChar(16)")]
		public string TipoDeCuenta
		{
			get
			{
				return this._TipoDeCuenta;
			}
			set
			{
				if ((this._TipoDeCuenta != value))
				{
					this.SendPropertyChanging();
					this._TipoDeCuenta = value;
					this.SendPropertyChanged("TipoDeCuenta");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Cuenta", DbType="VarChar(32)")]
		public string Cuenta
		{
			get
			{
				return this._Cuenta;
			}
			set
			{
				if ((this._Cuenta != value))
				{
					this.SendPropertyChanging();
					this._Cuenta = value;
					this.SendPropertyChanged("Cuenta");
				}
			}
		}
		
		/// <summary>
		/// Text up to 128 characters; no masking or trimming happens in this class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NombreTarjetahabiente", DbType="VarChar(128)")]
		public string NombreTarjetahabiente
		{
			get
			{
				return this._NombreTarjetahabiente;
			}
			set
			{
				if ((this._NombreTarjetahabiente != value))
				{
					this.SendPropertyChanging();
					this._NombreTarjetahabiente = value;
					this.SendPropertyChanged("NombreTarjetahabiente");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ImporteFactura", DbType="Money")]
		public System.Nullable<decimal> ImporteFactura
		{
			get
			{
				return this._ImporteFactura;
			}
			set
			{
				if ((this._ImporteFactura != value))
				{
					this.SendPropertyChanging();
					this._ImporteFactura = value;
					this.SendPropertyChanged("ImporteFactura");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ImporteGravadoTransaccion", DbType="Money")]
		public System.Nullable<decimal> ImporteGravadoTransaccion
		{
			get
			{
				return this._ImporteGravadoTransaccion;
			}
			set
			{
				if ((this._ImporteGravadoTransaccion != value))
				{
					this.SendPropertyChanging();
					this._ImporteGravadoTransaccion = value;
					this.SendPropertyChanged("ImporteGravadoTransaccion");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TipoOrigenTarjeta", DbType="VarChar(16)")]
		public string TipoOrigenTarjeta
		{
			get
			{
				return this._TipoOrigenTarjeta;
			}
			set
			{
				if ((this._TipoOrigenTarjeta != value))
				{
					this.SendPropertyChanging();
					this._TipoOrigenTarjeta = value;
					this.SendPropertyChanged("TipoOrigenTarjeta");
				}
			}
		}
		
		/// <summary>
		/// Nullable timestamp; null is kept as a database NULL rather than a default date.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FechaHoraCierreLote", DbType="DateTime")]
		public System.Nullable<System.DateTime> FechaHoraCierreLote
		{
			get
			{
				return this._FechaHoraCierreLote;
			}
			set
			{
				if ((this._FechaHoraCierreLote != value))
				{
					this.SendPropertyChanging();
					this._FechaHoraCierreLote = value;
					this.SendPropertyChanged("FechaHoraCierreLote");
				}
			}
		}
		
		/// <summary>
		/// Required and not nullable, so a new object holds DateTime.MinValue until assigned, which
		/// lies before the earliest date SQL datetime accepts, and an insert that leaves it unset
		/// is rejected.
		/// </summary>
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
		
		/// <summary>
		/// Nullable timestamp; null is written as NULL rather than as a default date.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FechaHoraTransferencia", DbType="DateTime")]
		public System.Nullable<System.DateTime> FechaHoraTransferencia
		{
			get
			{
				return this._FechaHoraTransferencia;
			}
			set
			{
				if ((this._FechaHoraTransferencia != value))
				{
					this.SendPropertyChanging();
					this._FechaHoraTransferencia = value;
					this.SendPropertyChanged("FechaHoraTransferencia");
				}
			}
		}
		
		/// <summary>
		/// VarChar(MAX) has no fixed length limit, unlike the other text columns here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ErrorTransferencia", DbType="VarChar(MAX)")]
		public string ErrorTransferencia
		{
			get
			{
				return this._ErrorTransferencia;
			}
			set
			{
				if ((this._ErrorTransferencia != value))
				{
					this.SendPropertyChanging();
					this._ErrorTransferencia = value;
					this.SendPropertyChanged("ErrorTransferencia");
				}
			}
		}
		
		/// <summary>
		/// Nullable count; null and 0 are distinct values, and this class does not turn one into
		/// the other.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ContadorErroresTransferencia", DbType="Int")]
		public System.Nullable<int> ContadorErroresTransferencia
		{
			get
			{
				return this._ContadorErroresTransferencia;
			}
			set
			{
				if ((this._ContadorErroresTransferencia != value))
				{
					this.SendPropertyChanging();
					this._ContadorErroresTransferencia = value;
					this.SendPropertyChanged("ContadorErroresTransferencia");
				}
			}
		}
		
		/// <summary>
		/// Links this row to Pos by matching IdPos on both sides; IsForeignKey marks this entity as
		/// the one holding the key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Pos_TransaccionTarjeta", Storage="_Pos", ThisKey="IdPos", OtherKey="IdPos", IsForeignKey=true)]
		public Pos Pos
		{
			get
			{
				return this._Pos.Entity;
			}
			set
			{
				// Reading Entity here can trigger loading of the Pos row if the DataContext set up
				// deferred loading for it.
				Pos previousValue = this._Pos.Entity;
				// The second condition lets the body run even when the same value, including null,
				// is assigned to a reference never loaded or assigned, so that call still records
				// an assigned value and resets the key.
				if (((previousValue != value) 
							|| (this._Pos.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Detaches from the old Pos first: the reference is cleared, then this
						// transaction is removed from that Pos's collection, so the old Pos no
						// longer lists it.
						this._Pos.Entity = null;
						previousValue.TransaccionTarjetas.Remove(this);
					}
					this._Pos.Entity = value;
					if ((value != null))
					{
						// Joins the new Pos's collection and copies its key into the field
						// directly; going through IdPos would throw, since the reference now
						// counts as assigned. Example: a Pos with IdPos 5 leaves _IdPos at 5.
						value.TransaccionTarjetas.Add(this);
						this._IdPos = value.IdPos;
					}
					else
					{
						// Assigning null resets the key to 0; because the column is NOT NULL,
						// submitting in this state writes 0 unless another Pos is set first.
						this._IdPos = default(int);
					}
					// Only "Pos" is announced even though _IdPos may also have changed, so
					// listeners watching "IdPos" get no notice from this path.
					this.SendPropertyChanged("Pos");
				}
			}
		}
		
		/// <summary>
		/// Raised before a property changes; LINQ to SQL subscribes to it to track the entity.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Raised after a property changes, carrying the property name.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Checks for subscribers before raising, so with no handlers it does nothing; it always
		/// passes the shared empty-name argument, never the real property name.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Creates new event arguments carrying the name given by the calling setter; with no
		/// subscribers it does nothing and allocates nothing.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
