/*
 * Holds the receiver data for CFE documents as plain get/set properties with no validation. A new
 * instance leaves every string null and every int zero until the caller assigns them.
 */
namespace GestionCFE.GestionLib.Entities
{
    /// <summary>
    /// Classe que representa o receptor dos documentos CFE.
    /// </summary>
    public class Receptor
    {
        public Receptor()
        {
        }

        public int Id  
        { 
            get;
            set; 
        }

        /// <summary>
        /// Kept as an int, so an unset value reads as 0 rather than null.
        /// </summary>
        public int TipoDocRecep 
        {
            get;
            set;
        }

        public string DocRecep
        {
            get;
            set;
        }

        public string CodPaisRecep
        {
            get;
            set;
        }

        public string CiudadRecep
        {
            get;
            set;
        }

        public string DeptoRecep
        {
            get;
            set;
        }

        public string RznSocRecep
        {
            get;
            set;
        }

        public string DirRecep
        {
            get;
            set;
        }

        public string CP
        {
            get;
            set;
        }

        /// <summary>
        /// Stored separately from CodPaisRecep; nothing in the class keeps the two consistent.
        /// </summary>
        public string PaisReceptor
        {
            get;
            set;
        }

        public string CompraID
        {
            get;
            set;
        }

        /// <summary>
        /// Free text with no length or format rule enforced here.
        /// </summary>
        public string InfoAdicional
        {
            get;
            set;
        }
    }
}
