/*
 * Stores a flat set of configuration values as read/write properties: certificate location and
 * key, company identity and address, a numeric code, mail settings, commerce and terminal codes,
 * and one flag. Each property only stores and returns its backing field. There is no constructor,
 * validation or logic. A new instance therefore starts with every string null, CodigoCasaDgi at 0
 * and the flag false until a caller sets them.
 */
namespace BelreVex.Cfe.Common
{
    public class TestData
    {
        /// <summary>
        /// Every backing field is private and is reached only through the property of the same name
        /// below, so the fields and the properties always hold the same values.
        /// </summary>
        private string uriCertificado;
        private string claveCertificado;
        private string nombreComercial;
        private string razonSocial;
        private string domicilioFiscal;
        private string ciudad;
        private string departamento;
        private string rut;
        /// <summary>
        /// This is the only numeric field. Being an int it cannot be null, so a value never set
        /// reads as 0 and cannot be told apart from an explicit 0.
        /// </summary>
        private int codigoCasaDgi;
        /// <summary>
        /// The mail fields are plain strings with no format checks, so an empty or malformed
        /// server, user or sender is kept as given.
        /// </summary>
        private string mailTipoAutenticacion;
        private string mailRemitente;
        private string mailServidorEntrante;
        private string mailUsuarioEntrante;
        private string mailClaveEntrante;
        private string mailServidorSaliente;
        private string mailUsuarioSaliente;
        private string mailClaveSaliente;
        private string codigoComercio;
        private string codigoTerminalFc;
        private string codigoTerminalFd;
        private bool configurarCaeParaHomologacion;

        public string UriCertificado
        {
            get => this.uriCertificado;
            // The setter accepts null or empty text, and every other string property here behaves
            // the same way.
            set => this.uriCertificado = value;
        }

        public string ClaveCertificado
        {
            get => this.claveCertificado;
            // The value is kept and returned exactly as assigned, with no trimming or encoding,
            // just like the mail password properties further down.
            set => this.claveCertificado = value;
        }

        public string NombreComercial
        {
            get => this.nombreComercial;
            set => this.nombreComercial = value;
        }

        public string RazonSocial
        {
            get => this.razonSocial;
            set => this.razonSocial = value;
        }

        public string DomicilioFiscal
        {
            get => this.domicilioFiscal;
            set => this.domicilioFiscal = value;
        }

        public string Ciudad
        {
            get => this.ciudad;
            set => this.ciudad = value;
        }

        public string Departamento
        {
            get => this.departamento;
            set => this.departamento = value;
        }

        public string Rut
        {
            get => this.rut;
            set => this.rut = value;
        }

        public int CodigoCasaDgi
        {
            // Negative values and 0 are accepted, since the setter does no range check.
            get => this.codigoCasaDgi;
            set => this.codigoCasaDgi = value;
        }

        public string MailTipoAutenticacion
        {
            get => this.mailTipoAutenticacion;
            set => this.mailTipoAutenticacion = value;
        }

        public string MailRemitente
        {
            get => this.mailRemitente;
            set => this.mailRemitente = value;
        }

        public string MailServidorEntrante
        {
            get => this.mailServidorEntrante;
            set => this.mailServidorEntrante = value;
        }

        public string MailUsuarioEntrante
        {
            get => this.mailUsuarioEntrante;
            set => this.mailUsuarioEntrante = value;
        }

        public string MailClaveEntrante
        {
            get => this.mailClaveEntrante;
            set => this.mailClaveEntrante = value;
        }

        public string MailServidorSaliente
        {
            get => this.mailServidorSaliente;
            set => this.mailServidorSaliente = value;
        }

        public string MailUsuarioSaliente
        {
            get => this.mailUsuarioSaliente;
            set => this.mailUsuarioSaliente = value;
        }

        public string MailClaveSaliente
        {
            get => this.mailClaveSaliente;
            set => this.mailClaveSaliente = value;
        }

        /// <summary>
        /// These three codes are stored as strings rather than numbers, so leading zeros survive
        /// and no numeric parsing happens here.
        /// </summary>
        public string CodigoComercio
        {
            get => this.codigoComercio;
            set => this.codigoComercio = value;
        }

        public string CodigoTerminalFc
        {
            get => this.codigoTerminalFc;
            set => this.codigoTerminalFc = value;
        }

        public string CodigoTerminalFd
        {
            get => this.codigoTerminalFd;
            set => this.codigoTerminalFd = value;
        }

        public bool ConfigurarCaeParaHomologacion
        {
            // This is false unless a caller assigns true, because nothing in this type ever sets
            // it.
            get => this.configurarCaeParaHomologacion;
            set => this.configurarCaeParaHomologacion = value;
        }
    }
}
