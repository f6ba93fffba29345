/*
 * Plain holder that pairs a Usuario with its stored password hash bytes and a second-factor secret
 * string. It has no logic and no serialization attributes; each property only reads or writes its
 * backing field.
 */
namespace BelreVex.Cfe.Common.Entities
{
    public class UsuarioConPasswordHash
    {
        #region Campos

        private Usuario _usuario;
        private byte[] _passwordHash;
        private string _autDobleFactSecreto;

        #endregion

        #region Constructor

        public UsuarioConPasswordHash() { }

        #endregion

        #region Propiedades

        public	 Usuario Usuario
        {
            set { _usuario = value; }
            get { return _usuario; }
        }

        public	 byte[] PasswordHash
        {
            set { _passwordHash = value; }
            get { return _passwordHash; }
        }
        
	    public string AutDobleFactSecreto
        {
            get { return _autDobleFactSecreto; }
            set { _autDobleFactSecreto = value; }
        }

        #endregion
	}
}
