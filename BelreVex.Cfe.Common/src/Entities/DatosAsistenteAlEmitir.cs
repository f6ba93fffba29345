/*
 * Holds a set of document-issuing preferences tied to a company id and saves them through
 * EntityServices. The properties only store and return their fields. GuardarDatosAsistenteAlEmitir
 * passes the whole object, so whatever values are set at that moment are what gets handed over,
 * including defaults such as 0 or null for anything never assigned. That includes IdEmpresa.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Cylarix.LibUcfe.Entities;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Xml.XPath;

namespace BelreVex.Cfe.Common.Entities
{
    public class DatosAsistenteAlEmitir : EntityBase
    {
        #region Campos

        /// <summary>
        /// Null until assigned. The getter hands out the stored list itself, so adding or removing
        /// items through it changes this object's list directly.
        /// </summary>
        private List<Cylarix.LibUcfe.Entities.TipoCfe> _TiposCfeQueEmiteLaEmpresa;
        /// <summary>
        /// Nullable so that "no preference" can be told apart from any real enum value, including
        /// its zero value. FormaPagoPreferida follows the same rule.
        /// </summary>
        private Cylarix.LibUcfe.Entities.TipoCfe? _TipoCfePreferido;
        private Cfe.Common.FormaPago? _FormaPagoPreferida;
        /// <summary>
        /// A plain int with no range check; an unset value reads as 0. The same applies to
        /// IndicadorDeFacturacionPreferido.
        /// </summary>
        private int _MonedaPreferida;
        /// <summary>
        /// Defaults to false when never set.
        /// </summary>
        private bool _TipoCambioAutomatico;
        private int _IndicadorDeFacturacionPreferido;
        private string _UnidadDeMedidaPreferida;
        private string _ConfiguracionDeRepresentacionImpresaPreferida;
        private int _IdEmpresa;

        #endregion

        #region Propiedades

        [DataMember]
        public List<Cylarix.LibUcfe.Entities.TipoCfe> TiposCfeQueEmiteLaEmpresa
        {
            [DebuggerStepThrough]
            get
            {
                return this._TiposCfeQueEmiteLaEmpresa;
            }
            [DebuggerStepThrough]
            set
            {
                this._TiposCfeQueEmiteLaEmpresa = value;
            }
        }

        [DataMember]
        public Cylarix.LibUcfe.Entities.TipoCfe? TipoCfePreferido
        {
            [DebuggerStepThrough]
            get
            {
                return this._TipoCfePreferido;
            }
            [DebuggerStepThrough]
            set
            {
                this._TipoCfePreferido = value;
            }
        }

        [DataMember]
        public Cfe.Common.FormaPago? FormaPagoPreferida
        {
            [DebuggerStepThrough]
            get
            {
                return this._FormaPagoPreferida;
            }
            [DebuggerStepThrough]
            set
            {
                this._FormaPagoPreferida = value;
            }
        }

        [DataMember]
        public int MonedaPreferida
        {
            [DebuggerStepThrough]
            get
            {
                return this._MonedaPreferida;
            }
            [DebuggerStepThrough]
            set
            {
                this._MonedaPreferida = value;
            }
        }

        [DataMember]
        public bool TipoCambioAutomatico
        {
            [DebuggerStepThrough]
            get
            {
                return this._TipoCambioAutomatico;
            }
            [DebuggerStepThrough]
            set
            {
                this._TipoCambioAutomatico = value;
            }
        }

        [DataMember]
        public int IndicadorDeFacturacionPreferido
        {
            [DebuggerStepThrough]
            get
            {
                return this._IndicadorDeFacturacionPreferido;
            }
            [DebuggerStepThrough]
            set
            {
                this._IndicadorDeFacturacionPreferido = value;
            }
        }

        [DataMember]
        public string UnidadDeMedidaPreferida
        {
            [DebuggerStepThrough]
            get
            {
                return this._UnidadDeMedidaPreferida;
            }
            [DebuggerStepThrough]
            set
            {
                this._UnidadDeMedidaPreferida = value;
            }
        }

        [DataMember]
        public string ConfiguracionDeRepresentacionImpresaPreferida
        {
            [DebuggerStepThrough]
            get
            {
                return this._ConfiguracionDeRepresentacionImpresaPreferida;
            }
            [DebuggerStepThrough]
            set
            {
                this._ConfiguracionDeRepresentacionImpresaPreferida = value;
            }
        }

        #endregion

        /// <summary>
        /// Declared outside the Propiedades region, but it carries the same DataMember attribute
        /// and plain field-backed accessors as the other properties.
        /// </summary>
        [DataMember]
        public int IdEmpresa
        {
            [DebuggerStepThrough]
            get
            {
                return this._IdEmpresa;
            }
            [DebuggerStepThrough]
            set
            {
                this._IdEmpresa = value;
            }
        }

        #region Métodos

        /// <summary>
        /// Passes this very instance, not a copy made here, to EntityServices. It returns nothing,
        /// so this method reports no outcome of its own.
        /// </summary>
        public void GuardarDatosAsistenteAlEmitir()
        {
            EntityServices.GuardarDatosAsistenteAlEmitir(this);
        }

        #endregion
    }
}
