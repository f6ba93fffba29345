namespace BelreVex.Cfe.Dal.SqlServer
{
    using System.Data.SqlClient;

    using BelreVex.Cfe.Common.Entities;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Dal;

    public partial class SqlServerDalServices : IDalServices
    {

    }
}
