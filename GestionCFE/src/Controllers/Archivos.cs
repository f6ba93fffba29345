/*
 * Plain data holders with no logic: one describes a file, one pairs that description with the
 * file's raw bytes, and a smaller one carries name, size, a validity string and an error text.
 */
using log4net;
using System.IO.Compression;
using System.Web;
using System.Web.Mvc;

namespace GestionCFE.Controllers
{
    public class ArchivoCliente
    {
        public string nombre { get; set; }
        public long tamanio { get; set; }
        public string extension { get; set; }
        /// <summary>
        /// Kept as a string rather than a boolean, so any text can be stored here.
        /// </summary>
        public string valido { get; set; }
        public string acciones { get; set; }
        public string serialCertificado { get; set; }
        public string errores { get; set; }
        public int id { get; set; }
        public string tipo { get; set; }
    }

    public class ArchivoServidor
    {
        public ArchivoCliente archivo { get; set; }
        /// <summary>
        /// Holds the whole file content in memory as one array.
        /// </summary>
        public byte[] contenido { get; set; }
    }
    public class ArchivoImportadoOK
    {
        public string nombre { get; set; }
        public long tamanio { get; set; }
        public string valido { get; set; }
        public string error { get; set; }
    }
}
