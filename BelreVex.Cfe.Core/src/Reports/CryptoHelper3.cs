using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using BelreVex.Cfe.Core;

namespace Reports
{
    /// <summary>
    /// Proporciona la generación de resúmenes y la encriptación de cadenas.
    /// </summary>
    internal static class CryptoHelper3
    {
        /// <summary>
        /// Vector de inicialización para la encriptación de Rijndael.
        /// </summary>
        private static readonly byte[] InitializationVector = new byte[16];

        /// <summary>
        /// Clave usada por la encriptación de Rijndael.
        /// </summary>
        private static readonly byte[] Rgbk = new byte[32];

        /// <summary>
        /// Genera el resumen de los datos especificados.
        /// </summary>
        /// <param name="data">Datos a resumir.</param>
        /// <param name="hashType">Tipo de resumen a generar.</param>
        /// <returns>Bytes del resumen.</returns>
        public static byte[] ComputeHash(byte[] data, HashType hashType)
        {
            HashAlgorithm hashAlgorithm;

            switch (hashType)
            {
                case HashType.Md5:
                    hashAlgorithm = MD5.Create();
                    break;
                case HashType.Sha1:
                    hashAlgorithm = SHA1.Create();
                    break;
                case HashType.Sha256:
                    hashAlgorithm = SHA256.Create();
                    break;
                case HashType.Sha512:
                    hashAlgorithm = SHA512.Create();
                    break;
                default:
                    throw new ArgumentException("Tipo de resumen inválido.", "hashType");
            }

            return hashAlgorithm.ComputeHash(data);
        }
        /// <summary>
        /// Encripta los bytes indicados y los devuelve en Base64
        /// </summary>
        /// <param name="toEncodeAsBytes"></param>
        /// <returns></returns>
        private static string EncodeTo64(byte[] toEncodeAsBytes)
        {
            String returnValue;
            byte[] keyArray;

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged();
            CryptoStream cs = new CryptoStream(ms, rijndael.CreateEncryptor(Rgbk, InitializationVector), CryptoStreamMode.Write);
            try
            {
                cs.Write(toEncodeAsBytes, 0, toEncodeAsBytes.Length);
                cs.FlushFinalBlock();
                keyArray = ms.ToArray();
                
            }
            finally
            {
                ms.Close();
                cs.Close();
            }
            returnValue = Convert.ToBase64String(keyArray);
            return returnValue;
        }
        /// <summary>
        /// Metodo para encriptar el password
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string EncryptString(string str)
        {
            return EncodeTo64(UTF8Encoding.UTF8.GetBytes(str.ToCharArray()));
        }
        /// <summary>
        /// Inverso de EncodeTo64: desencripta los bytes en Base64 con la misma clave de Rijndael
        /// </summary>
        public static byte[] DecodeFrom64(string encoded)
        {
            byte[] bytes = Convert.FromBase64String(encoded);
            using (var rijndael = new RijndaelManaged())
            using (var decryptor = rijndael.CreateDecryptor(Rgbk, InitializationVector))
                return decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
        }
    }
}
