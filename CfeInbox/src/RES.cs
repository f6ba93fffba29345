/*
 * Groups the fixed texts of the database connection window into nested static classes of
 * constants: captions and initial values, errors, progress messages, and connection-string pieces.
 * Because every member is a const string, its value is copied into each place that reads it when
 * that code is compiled, so changing a text means rebuilding the code that uses it. Settings holds
 * two kinds of entry: fragments with '=' or ';' that join into a connection string, and bare
 * lowercase key names.
 */
namespace CfeInbox
{
    /// <summary>
    /// Texts and connection-string keywords of the database connection window (its resource file is
    /// not in these sources). Connection-string keys are lowercase, as the window matches them.
    /// </summary>
    internal static class RES
    {
        internal static class Constants
        {
            /// <summary>
            /// BRAROZA is kept as it stands.
            /// </summary>
            public const string Attention = "Atención";
            public const string AttentionError = "Atención - Error";
            public const string BRAROZA = "BRAROZA";
            public const string ConfirmarSinPassword = "Debe ingresar la contraseña del usuario.";
            public const string CrearInstancia = "Crear base de datos";
            /// <summary>
            /// The same token appears word for word in Designer.Completar; replacing it there with
            /// DatabaseEmision or DatabaseInbox gives a prompt that names one of the two databases.
            /// </summary>
            public const string Database = "[base]";
            public const string DatabaseEmision = "la base de datos de emisión";
            public const string DatabaseInbox = "la base de datos de la bandeja de entrada";
            /// <summary>
            /// These four are the names of SQL Server's built-in system databases, which exist on
            /// every instance.
            /// </summary>
            public const string SystemCatalog1 = "master";
            public const string SystemCatalog2 = "model";
            public const string SystemCatalog3 = "msdb";
            public const string SystemCatalog4 = "tempdb";
        }

        internal static class Designer
        {
            public const string BaseDatos = "Base de datos";
            public const string BaseExistente = "Base existente";
            public const string BaseNueva = "Base nueva";
            public const string CambiarPassword = "Cambiar contraseña";
            public const string Cancelar = "Cancelar";
            public const string Completar = "Complete los datos de conexión a [base].";
            /// <summary>
            /// "(local)" is the SQL Server name for the default instance on the same machine.
            /// </summary>
            public const string DataSourceInicial = "(local)";
            public const string FuenteDescripcion = "Microsoft Sans Serif";
            public const string FuenteTitulo = "Microsoft Sans Serif";
            public const string Nombre = "Nombre:";
            public const string Password = "Contraseña:";
            public const string PasswordInicial = "";
            public const string ProbarConexion = "Probar conexión";
            public const string Seguridad = "Seguridad";
            public const string SeguridadWindows = "Seguridad integrada de Windows";
            public const string Servidor = "Servidor:";
            public const string Sobreescribir = "Sobrescribir si existe";
            public const string Titulo = "Conexión a la base de datos";
            public const string TituloFormulario = "Cadena de conexión";
            public const string Usuario = "Usuario:";
            /// <summary>
            /// "sa" is the built-in SQL Server administrator login.
            /// </summary>
            public const string UsuarioInicial = "sa";
            public const string UsuarioPassword = "Usuario y contraseña";
        }

        internal static class Error
        {
            public const string AIniciarSession = "Probar conexión";
            public const string CadenaConexionIncorrecta = "No se pudo conectar con la cadena de conexión indicada.";
            public const string CadenaConexionOk = "La conexión es correcta.";
            public const string CadenaConexionOkVersion = "La conexión es correcta y la versión de la base es la esperada.";
            /// <summary>
            /// This is a composite format string: its {0} is filled in by string.Format, so
            /// formatting it with "3" gives "... la versión de la base (3) no es la esperada."
            /// </summary>
            public const string CadenaConexionOkVersionIncorrecta = "La conexión es correcta, pero la versión de la base ({0}) no es la esperada.";
            public const string ErrorCambiarPassword = "No se pudo cambiar la contraseña.";
            public const string ErrorConexion = "Error de conexión";
            public const string ErrorConexionServidor = "No se pudo conectar con el servidor.";
            public const string ErrorCrearBase = "No se pudo crear la base de datos.";
            public const string ErrorObtenerVersion = "No se pudo obtener la versión de la base de datos.";
            public const string ErrorObtenerVersionMensaje = "No se pudo obtener la versión de la base de datos. Verifique que la base sea la correcta.";
            public const string ProbarConexion = "Probar conexión";
            public const string SeleccionarBaseSql = "Debe indicar el nombre de la base de datos.";
            public const string VerificarVersion = "Verificar versión";
            public const string VerifiqueInformacion = "Verifique la información";
        }

        internal static class Help
        {
            public const string CrearBase = "Aceptar";
            public const string CrearBaseInbox = "Aceptar";
        }

        internal static class Info
        {
            public const string CambiarPassword = "Cambiar la contraseña del usuario";
            public const string CambioPassword = "Cambio de contraseña";
            public const string CreandoBase = "Creando la base de datos...";
            public const string PasswordCambiada = "La contraseña fue cambiada.";
            public const string VerificandoCadenaConexion = "Verificando la cadena de conexión";
        }

        internal static class Settings
        {
            /// <summary>
            /// A lone semicolon, used to separate the parts of a connection string. For example,
            /// Data + "srv" + Catalog + InitialCatalog + "db" gives "Data Source=srv;Initial
            /// Catalog=db".
            /// </summary>
            public const string Catalog = ";";
            public const string Data = "Data Source=";
            /// <summary>
            /// The lowercase keys come in synonym pairs that SQL Server connection strings accept
            /// interchangeably: "data source" and "server", "initial catalog" and "database",
            /// "password" and "pwd", "user id" and "uid". A key written in either form therefore
            /// refers to the same setting.
            /// </summary>
            public const string DataSource = "data source";
            public const string Database = "database";
            public const string DatabaseInitialCatalog = "initial catalog";
            /// <summary>
            /// A connection with this catalog reaches the master database, which any SQL Server
            /// instance has even before the target database exists.
            /// </summary>
            public const string DatabaseMaster = "Initial Catalog=master";
            public const string InitialCatalog = "Initial Catalog=";
            /// <summary>
            /// The fragment already ends with its own separator, so the next part can be appended
            /// directly.
            /// </summary>
            public const string IntegratedSecurity = "Integrated Security=SSPI;";
            public const string IntegratedSecurityKey = "integrated security";
            /// <summary>
            /// The leading semicolon closes the user part, so UserID + "sa" + Password + "x" gives
            /// "User ID=sa;Password=x".
            /// </summary>
            public const string Password = ";Password=";
            public const string PasswordKey = "password";
            public const string Pwd = "pwd";
            public const string Server = "server";
            public const string Uid = "uid";
            public const string UserID = "User ID=";
            public const string UserId = "user id";
        }
    }
}
