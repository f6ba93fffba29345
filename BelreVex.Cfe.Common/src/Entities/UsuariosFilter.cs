/*
 * Carries user search criteria as a data contract: company RUT, login, surnames, user type and
 * blocked flag. Type and Bloqueado are nullable, and the string fields start as null, so each
 * criterion can be left without a value. The class only stores the values; matching against them
 * happens wherever the filter is consumed.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class UsuariosFilter
    {
        #region Campos

        private string _rutEmpresa;
        private string	_login;
        private string _apellidos;
        private TipoUsuario? _tipo;
        private bool? _bloqueado;

        #endregion

        #region Constructores

        public UsuariosFilter(){}
        
        #endregion

        #region Propiedades

        [DataMember]
        public string RutEmpresa
        {
            set { _rutEmpresa = value; }
            get { return _rutEmpresa; }
        }

        [DataMember]
        public string Login
        {
            set { _login = value; }
            get { return _login; }
        }

        [DataMember]
        public string	Apellidos
        {
            set {_apellidos = value; }
            get { return _apellidos; }
        }

        [DataMember]
        public TipoUsuario? Tipo
        {
            set { _tipo = value; }
            get { return _tipo; }
        }

        [DataMember]
        public bool? Bloqueado
        {
            set { _bloqueado = value; }
            get {return _bloqueado;}
        }

        #endregion
	}
}
