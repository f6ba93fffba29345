/*
 * Validator contract that checks a CFE in its company, branch and register context, appends
 * messages to a StringBuilder, and returns pass or fail.
 */
using System.Text;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common
{
    public interface ICfeValidator
    {
        bool Validate(Empresa empresa, Sucursal sucursal, Caja caja, CfeBase cfeEntity, CFE cfe, string xml, StringBuilder messages);
    }
}
