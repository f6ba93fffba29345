/*
 * Holds one named value per user (Login, Nombre, Valor) as a data contract, and hands loading and
 * saving to EntityServices. Identity is the Login and Nombre pair: Equals and GetHashCode use only
 * those two, so Valor never affects equality. Get looks a record up by that pair, while Insert and
 * Update pass this instance to the matching service call, so both key fields should be set first.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ParametroNvDeUsuario : EntityBase
    {
        #region Campos

        private string _login;
        private string _nombre;
        private string _valor;

        #endregion

        #region Constructores

        public ParametroNvDeUsuario() { }

        #endregion

        #region Propiedades

        [DataMember]
        public string Login
        {
            set { _login = value; }
            get { return _login; }
        }

        [DataMember]
        public string Nombre
        {
            set { _nombre = value; }
            get { return _nombre; }
        }

        [DataMember]
        public string Valor
        {
            set { _valor = value; }
            get { return _valor; }
        }

        #endregion

        #region Métodos

        public bool Equals(ParametroNvDeUsuario other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Login == Login && other.Nombre == Nombre;
        }

        public override int GetHashCode()
        {
            // Adds the two key hashes, so instances that are Equal always share a hash code.
            return _login.GetHashCode() + _nombre.GetHashCode();
        }

        public static ParametroNvDeUsuario Get(string login, string nombre)
        {
            return EntityServices.GetParametroNvDeUsuario(login, nombre);
        }

        public void Insert() { EntityServices.InsertParametroNvDeUsuario(this); }
        public void Update() { EntityServices.UpdateParametroNvDeUsuario(this); }

        #endregion
    }
}
