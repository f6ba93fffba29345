using System;
using System.Collections.Concurrent;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// The index-unit (UI) value that applies on a date, under the system parameters' rule for
    /// documents (ParametricaValorUi) or for means of payment (ParametricaValorUiMediosPago); each
    /// value read is kept, by rule and date. With mandatory set, a date with no value throws;
    /// otherwise it gives null.
    /// </summary>
    public class UiValueFactory
    {
        private static readonly UiValueFactory instance = new UiValueFactory();

        private readonly ConcurrentDictionary<string, ValorUi> _valores = new ConcurrentDictionary<string, ValorUi>();

        public static UiValueFactory GetInstance()
        {
            return instance;
        }

        public ValorUi GetValorUiByFecha(DateTime fecha, bool obligatorio)
        {
            return GetValorUiSegunFecha(fecha, obligatorio);
        }

        public ValorUi GetValorUiSegunFecha(DateTime fecha, bool obligatorio)
        {
            return Obtener(fecha, false, obligatorio);
        }

        public ValorUi GetValorUiParaMediosDePagoSegunFecha(DateTime fecha, bool obligatorio)
        {
            return Obtener(fecha, true, obligatorio);
        }

        private ValorUi Obtener(DateTime fecha, bool mediosDePago, bool obligatorio)
        {
            string clave = (mediosDePago ? "P" : "D") + fecha.ToString("yyyyMMdd");
            ValorUi valor;
            if (!_valores.TryGetValue(clave, out valor))
            {
                valor = mediosDePago ? ValorUi.ObtenerValorUiMediosPagoParaFecha(fecha) : ValorUi.ObtenerValorUiParaFecha(fecha);
                if (valor != null)
                    _valores[clave] = valor;
            }
            if (valor == null && obligatorio)
                throw new ApplicationException(string.Format("No se encontró el valor de la UI para la fecha {0:dd/MM/yyyy}", fecha));
            return valor;
        }
    }
}
