/*
 * Holds six optional values, each exposed as a serialized data member: IdEmpresa, TipoCfe, Serie,
 * Numero and two boolean flags. Every field is nullable or a string, so a new instance holds null
 * in all six, and an unset value stays distinct from zero or false.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// DataContract makes the serializer include only members marked DataMember; all six properties
    /// carry that mark, so a new property left unmarked would be dropped from serialized data.
    /// </summary>
    [DataContract()]
    public class CaesFilter
    {
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<int> idEmpresa;
        
        /// <summary>
        /// A nullable enum reads null until set, where a plain CfeTypes field would start at its
        /// zero value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<CfeTypes> tipoCfe;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string serie;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<int> numero;
        
        /// <summary>
        /// Three states: null when unset, or true or false once assigned; vencido below works the
        /// same way.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<bool> totalmenteUtilizado;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Nullable<bool> vencido;
        
        public CaesFilter()
        {
        }
        
        [DataMember()]
        public System.Nullable<int> IdEmpresa
        {
            get
            {
                return idEmpresa;
            }
            set
            {
                idEmpresa = value;
            }
        }
        
        [DataMember()]
        public System.Nullable<CfeTypes> TipoCfe
        {
            get
            {
                return tipoCfe;
            }
            set
            {
                tipoCfe = value;
            }
        }
        
        [DataMember()]
        public string Serie
        {
            get
            {
                return serie;
            }
            set
            {
                serie = value;
            }
        }
        
        [DataMember()]
        public System.Nullable<int> Numero
        {
            get
            {
                return numero;
            }
            set
            {
                numero = value;
            }
        }
        
        [DataMember()]
        public System.Nullable<bool> TotalmenteUtilizado
        {
            get
            {
                return totalmenteUtilizado;
            }
            set
            {
                totalmenteUtilizado = value;
            }
        }
        
        [DataMember()]
        public System.Nullable<bool> Vencido
        {
            get
            {
                return vencido;
            }
            set
            {
                vencido = value;
            }
        }
    }
}
