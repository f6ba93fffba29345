using System.Collections.Generic;

using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Parámetro para un notificador.
    /// </summary>
    [DataContract]
    public class ParametroNotificador : EntityBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int m_IdEmpresa;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        TipoNotificador m_TipoNotificador;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Nombre;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string m_Valor;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool m_Encriptado;

        /// <summary>
        /// Inicializa una nueva instancia de la clase 
        /// <see cref="ParametroNotificador"/>.
        /// </summary>
        public ParametroNotificador() { /* NADA */ }

        /// <summary>
        /// Obtiene o establece el identificador de la empresa emisora.
        /// </summary>
        [DataMember]
        public int IdEmpresa
        {
            get { return m_IdEmpresa; }
            set { m_IdEmpresa = value; }
        }

        /// <summary>
        /// Obtiene o establece el tipo de notificador.
        /// </summary>
        [DataMember]
        public TipoNotificador TipoNotificador
        {
            get { return m_TipoNotificador; }
            set { m_TipoNotificador = value; }
        }

        /// <summary>
        /// Obtiene o establece el nombre del parámetro.
        /// </summary>
        [DataMember]
        public string Nombre
        {
            get { return m_Nombre; }
            set { m_Nombre = value; }
        }

        /// <summary>
        /// Obtiene o establece el valor del parámetro.
        /// </summary>
        [DataMember]
        public string Valor
        {
            get { return m_Valor; }
            set { m_Valor = value; }
        }

        /// <summary>
        /// Obtiene o establece si el parámetro fue encriptado.
        /// </summary>
        [DataMember]
        public bool Encriptado
        {
            get { return m_Encriptado; }
            set { m_Encriptado = value; }
        }

        /// <summary>
        /// Indica si el objeto dado equivale con este objeto.
        /// </summary>
        /// <param name="other">El objeto para comparar.</param>
        /// <returns>Si el objeto dado es igual a este.</returns>
        public bool Equals(ParametroNotificador other)
        {
            if (other == null) return false;
            if (object.ReferenceEquals(this, other)) return true;
            return
                other.IdEmpresa == this.IdEmpresa && other.TipoNotificador == this.TipoNotificador &&
                other.Nombre == this.Nombre;
        }

        /// <summary>
        /// Calcula un código hash del parámetro utilizando como base los atributos consultables y su valor.
        /// </summary>
        public override int GetHashCode()
        {
            // Plain addition can overflow int; in the default unchecked context it wraps around
            // instead of throwing.
            return this.IdEmpresa.GetHashCode() + (this.Nombre == null ? 0 : this.Nombre.GetHashCode());
        }

        /// <summary>
        /// Obtiene un parámetro.
        /// </summary>
        /// <param name="idEmpresa">Identificador de la empresa.</param>
        /// <param name="tipoNotificador">El tipo de notificador.</param>
        /// <param name="nombre">Nombre del parámetro.</param>
        /// <returns>El parámetro dado su clave.</returns>
        public static ParametroNotificador Get(
            int idEmpresa, TipoNotificador tipoNotificador, string nombre)
        {
            return EntityServices.GetParametroNotificador(
                idEmpresa, tipoNotificador, nombre);
        }

        /// <summary>
        /// Returns every parameter of one company and notifier type, as the entity services return
        /// them.
        /// </summary>
        public static List<ParametroNotificador> GetAll(int idEmpresa, TipoNotificador tipoNotificador)
        {
            return EntityServices.GetAllParametroNotificador(idEmpresa, tipoNotificador);
        }

        /// <summary>
        /// Inserta el parámetro en la persistencia.
        /// </summary>
        public void Insert()
        {
            EntityServices.InsertParametroNotificador(this);
        }

        /// <summary>
        /// Actualiza los cambios realizados sobre el parámetro.
        /// </summary>
        public void Update()
        {
            EntityServices.UpdateParametroNotificador(this);
        }

        /// <summary>
        /// Elimina de la persistencia al parámetro.
        /// </summary>
        public void Delete()
        {
            EntityServices.DeleteParametroNotificador(this);
        }

        /// <summary>
        /// Elimina un parámetro de la persistencia.
        /// </summary>
        /// <param name="idEmpresa">Identificador de la empresa.</param>
        /// <param name="tipoNotificador">El tipo de notificador.</param>
        /// <param name="nombre">Nombre del parámetro.</param>
        public static void Delete(
            int idEmpresa, TipoNotificador tipoNotificador, string nombre)
        {
            EntityServices.DeleteParametroNotificadorPorClave(
                idEmpresa, tipoNotificador, nombre);
        }
    }
}
