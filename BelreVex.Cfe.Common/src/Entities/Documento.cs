using System;
using System.Collections.Generic;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// A stored document (CFE, receipt, stock movement) that uses a product. 007 ProductController
    /// asks for them before deleting a product; the server's services have no search of documents
    /// by product, so the search throws and the product is not deleted.
    /// </summary>
    public class Documento : EntityBase
    {
        public static List<Documento> GetWithFilter(DocumentosFilter filter)
        {
            throw new NotSupportedException("La búsqueda de documentos por producto no está disponible.");
        }
    }

    /// <summary>Documents of one product dated within the range.</summary>
    public class DocumentosFilter
    {
        public long IdProducto { get; set; }
        public DateTime FechaDesde { get; set; }
        public DateTime FechaHasta { get; set; }
    }
}
