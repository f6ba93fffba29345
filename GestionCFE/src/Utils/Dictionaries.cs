using System;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Texts of the company list (EmpresaController): the demo notice and the company's IVA and
    /// unit-price settings. Their wording is in no file here, so a job that needs one stops.
    /// </summary>
    public static class Dictionaries
    {
        public static string getInfoDemo(string nombreFantasia, string razonSocial, string rut)
        {
            throw new NotSupportedException("El texto de empresa demo no está en ningún archivo.");
        }

        public static string getIVATransformValuesFormat(string condicionesTransformacionIVA)
        {
            throw new NotSupportedException("El formato de las condiciones de transformación de IVA no está en ningún archivo.");
        }

        public static string getCambioPrecioUnitario(string impuestosAdicionales)
        {
            throw new NotSupportedException("El texto del cambio de precio unitario no está en ningún archivo.");
        }
    }
}
