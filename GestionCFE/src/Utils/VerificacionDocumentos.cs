using System.Collections.Generic;
using System.Web;

namespace GestionCFE.Utils
{
    /// <summary>
    /// Check digit validators for identity and tax numbers. None checks for null, so a null input
    /// throws instead of returning false.
    /// </summary>
    public class VerificacionDocumentos
    {
        public VerificacionDocumentos() { }

        #region Documentos
        /// <summary>
        /// Metodo para verificar un numero NIE.
        /// </summary>
        /// <param name="nie">El numero de NIE a verificar</param>
        /// <returns>True si el numero de NIE es valido, False si no lo es</returns>
        public static bool validarNIE(string nie)
        {
			//hay que confirmar que el digito verificador este despues de la N
			if (nie.Substring(0, 1) != "N") return false;
			else return validarCI(nie.Substring(1));
        }

        /// <summary>
        /// Metodo para verificar un numero RUT
        /// </summary>
        /// <param name="rut">El rut a validar</param>
        /// <returns>True si el rut es valido, False si no lo es</returns>
        public static bool validarRUT(string rut)
        {
            // Se agregan 0 a la izquierda del RUT hasta completar 12 caracteres
            rut = rut.PadLeft(12, '0');
            if (rut.Length > 12) return false;
            // Weights for the first 11 characters of the padded number, left to right. The twelfth
            // character is the check digit.
            List<int> seed = new List<int> { 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            int dosPrimerosDigitos = 0;

            // If the first two characters are not numeric, dosPrimerosDigitos stays 0 and the number is
            // rejected just below.
            int.TryParse(rut.Substring(0, 2), out dosPrimerosDigitos);

            // Si los dos primeros digitos son 0 o mayores a 22
            // se devuelve False
            if (dosPrimerosDigitos > 22 || dosPrimerosDigitos == 0) return false;
            // Si los seis digitos siguientes son todos 0
            // se devuelve False
            else if (rut.Substring(2, 6) == "000000") return false;
            // El identificador para RUT es 80, si el identificador es incorrecto
            // se devuelve False
            else if (rut.Substring(8, 2) != "80") return false;
            else
            {
                int valor = 0;
                // Se recorren los numeros del 0 al 10
                // esto se hace para calcular el digito verificador, para luego
                // compararlo con el correspondiente.
                for (int i = 0; i < rut.Length - 1; i++)
                {
                    valor += (int)(char.GetNumericValue(rut[i])) * seed[i];
                }

                int verificadorCorrecto = (int)(char.GetNumericValue(rut[11]));

                // Example: a weighted sum of 100 gives 100 % 11 = 1, so resto is 10, which no
                // single digit can hold, and the number is rejected. A remainder of 0 gives 11,
                // which is taken as check digit 0.
                int numero = valor % 11;

                int resto = 11 - numero;

                if (resto == 10) return false;

                if (resto == 11) resto = 0;
                return verificadorCorrecto == resto;
            }
        }

        /// <summary>
        /// Metodo para validar la cedula de identidad.
        /// </summary>
        /// <param name="pNumero">Cedula de identidad a verificar.</param>
        /// <returns>True si es correcta, False si es incorrecta.</returns>
        public static bool validarCI(string pNumero)
        {
            // Only 6 to 8 characters are accepted. Shorter numbers are left padded with zeros to 8
            // places, and the last place always holds the check digit.
            if (pNumero.Length == 8 || pNumero.Length == 7 || pNumero.Length == 6)
            {
                // Serie de multiplicacion para verificar el número.
                List<int> serie = new List<int> { 2, 9, 8, 7, 6, 3, 4 };
                // Variables auxiliares.
                int producto = 0;
                int digitoV = 0;
                int candidato = 0;
                // Cadena de verificacion.
                List<int> digitos = new List<int> { 0, 0, 0, 0, 0, 0, 0, 0 };

                // Dependiendo de la longitud del número completa ceros a la izquierda según
                // corresponda.
                if (pNumero.Length == 8)
                {
                    digitos[0] = (int)char.GetNumericValue(pNumero[0]);
                    digitos[1] = (int)char.GetNumericValue(pNumero[1]);
                    digitos[2] = (int)char.GetNumericValue(pNumero[2]);
                    digitos[3] = (int)char.GetNumericValue(pNumero[3]);
                    digitos[4] = (int)char.GetNumericValue(pNumero[4]);
                    digitos[5] = (int)char.GetNumericValue(pNumero[5]);
                    digitos[6] = (int)char.GetNumericValue(pNumero[6]);
                    digitos[7] = (int)char.GetNumericValue(pNumero[7]);
                }

                if (pNumero.Length == 7)
                {
                    digitos[0] = 0;
                    digitos[1] = (int)char.GetNumericValue(pNumero[0]);
                    digitos[2] = (int)char.GetNumericValue(pNumero[1]);
                    digitos[3] = (int)char.GetNumericValue(pNumero[2]);
                    digitos[4] = (int)char.GetNumericValue(pNumero[3]);
                    digitos[5] = (int)char.GetNumericValue(pNumero[4]);
                    digitos[6] = (int)char.GetNumericValue(pNumero[5]);
                    digitos[7] = (int)char.GetNumericValue(pNumero[6]);
                }

                if (pNumero.Length == 6)
                {
                    digitos[0] = 0;
                    digitos[1] = 0;
                    digitos[2] = (int)char.GetNumericValue(pNumero[0]);
                    digitos[3] = (int)char.GetNumericValue(pNumero[1]);
                    digitos[4] = (int)char.GetNumericValue(pNumero[2]);
                    digitos[5] = (int)char.GetNumericValue(pNumero[3]);
                    digitos[6] = (int)char.GetNumericValue(pNumero[4]);
                    digitos[7] = (int)char.GetNumericValue(pNumero[5]);
                }

                // Aplicacion de la serie para verificar el dígito.
                producto = digitos[0] * serie[0] + digitos[1] * serie[1] + digitos[2] * serie[2] + digitos[3] * serie[3] + digitos[4] * serie[4] + digitos[5] * serie[5] + digitos[6] * serie[6];

                // Calculo de dígito verificador.
                for (int i = 0; i < 10; i++)
                {
                    candidato = producto + i;
                    if (candidato % 10 == 0)
                    {
                        digitoV = candidato - producto;
                        i = 10;
                    }
                }

                if (digitos[7] == digitoV)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
