using System;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// Texts the DAL writes into new rows: the default payment means and mail templates.
    /// </summary>
    internal static class CfeMensajes
    {
        public const string MedioPagoEfectivo = "Efectivo";
        public const string MedioPagoCheque = "Cheque";
        public const string MedioPagoTransferencia = "Transferencia";
        public const string PlantillaCorreo_cuerpo_Mensaje_pedido = "Adjuntamos el pedido.";
        public const string PlantillaCorreo_cuerpo_estado_cuenta = "Adjuntamos su estado de cuenta.";
    }

    /// <summary>
    /// Names of the system parameters the upgrade seeds.
    /// </summary>
    internal static class AppParametros
    {
        public const string EsEmisorFormulario = "EsEmisorFormulario";
        public const string FechaMinimaTeatroDGI = "FechaMinimaTeatroDGI";
    }

    /// <summary>
    /// The procedures that save a company.
    /// </summary>
    internal sealed class StoredProceduresDictionary
    {
        public static readonly StoredProceduresDictionary Instance = new StoredProceduresDictionary();

        public string InsertarEmpresa { get { return "InsertarEmpresa"; } }
        public string ActualizarEmpresa { get { return "ActualizarEmpresa"; } }
    }

    internal enum ETagKey
    {
        errorConfigNoParamFound
    }

    /// <summary>
    /// The message of each key.
    /// </summary>
    internal static class STranslate
    {
        public static string Default(ETagKey key)
        {
            switch (key)
            {
                case ETagKey.errorConfigNoParamFound:
                    return "No hay configuración de parámetros.";
                default:
                    return key.ToString();
            }
        }
    }
}

namespace Dravafen.Lib.Data
{
    /// <summary>
    /// Stand-in for the hidden-text lookup the code calls: texts are hidden by number and are not
    /// decoded here, so every lookup throws.
    /// </summary>
    internal static class DataMapperHelpper
    {
        public static string I18nTl(int id, string language)
        {
            return Invoicing.StringTable.Get(id);
        }
    }
}
