namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// Names of the parameters of the SQL texts in SqlServerDalSql.
    /// </summary>
    internal static class DalConstants
    {
        public const string PARM_ID = "@Id";
        public const string PARM_TOTAL_A_PAGAR = "@MontoTotalAPagar";
        public const string PARM_RUTA_FIRMA_XML = "@IdentificacionCompra";
        public const string PARM_RECEPTOR_CLI_DIRECCION = "@ReceptorDireccion";
        public const string PARM_RECEPTOR_CLI_CIUDAD = "@ReceptorCiudad";
    }

    /// <summary>
    /// SQL texts of the upgrade routines. The batch readers take the next row after the last id
    /// processed (@Id), one row a call.
    /// </summary>
    internal static class SqlServerDalSql
    {
        public const string SQL_SELECT_DATABASE_CREATION_DATE =
            "SELECT create_date FROM sys.databases WHERE name = DB_NAME()";

        public const string SQL_SELECT_CFE_RECIBIDO_TOP_XML_NULLABLE =
            "SELECT TOP 1 Id, Xml, IdSobreRecibido FROM dbo.CfeRecibido WHERE Id > @Id ORDER BY Id";

        public const string SQL_SELECT_CFE_EMITIDO_TOP_XML =
            "SELECT TOP 1 Id, XmlComprimido FROM dbo.CfeEmitido WHERE Id > @Id ORDER BY Id";

        public const string SQL_SELECT_CFE_EMITIDO_TOP_XML_END_2022 =
            "SELECT TOP 1 Id, FechaFirma FROM dbo.CfeEmitido WHERE Id > @Id ORDER BY Id";

        public const string SQL_UPDATE_CFE_RECIBIDO_END2044 =
            "UPDATE dbo.CfeRecibido SET ReceptorDireccion = @ReceptorDireccion, ReceptorCiudad = @ReceptorCiudad WHERE Id = @Id";

        public const string SQL_UPDATE_CFE_EMITIDO_END2014 =
            "UPDATE dbo.CfeEmitido SET MontoTotalAPagar = @MontoTotalAPagar WHERE Id = @Id";

        public const string SQL_UPDATE_XML_DATA_END2022 =
            "UPDATE dbo.XmlData SET IdentificacionCompra = @IdentificacionCompra WHERE Id = @Id";
    }
}
