using System.Data.SqlClient;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
    }
}
