/*
 * Turns a numeric tipoCfe code into text and prepares an audit-report version of a stored
 * CfeAlmacenado. tipoCfeString picks one string from the EncodedStrings lookup for each code it
 * knows, gives an empty string for any other code, and adds one more looked-up string when
 * cobranza is true. GenerarCfeInformeAuditoria puts a prefix on the entity's Titulo and copies
 * that title into the JSON held in Modelo by reading the JSON in, changing it and writing it back
 * out. It then passes what Copiar returns to ArmarCfeInfo. Both methods are static and share no
 * state; failures in the second are logged and rethrown as UCFEException.
 */
using System;
using System.ServiceModel;
using GestionCFE.GestionLib.Entities;
using GestionCFE.GestionLib.Exceptions;
using Newtonsoft.Json;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using EncodedStrings = A.c142a59d0f7d92c2cadb5dcc260248a34;

namespace Cylarix.GestionLib.Business
{
    public partial class CFEManager
    {
        /// <summary>
        /// Builds the text in two steps: a base string chosen by tipoCfe, then an optional suffix.
        /// For example, 111 with cobranza true gives the string at index 4953 followed by the one
        /// at 7988; 999 with cobranza null gives "".
        /// </summary>
        public static string tipoCfeString(int tipoCfe, bool? cobranza)
        {
            string s;
            // Each known code maps to a fixed index passed to the EncodedStrings lookup, and the
            // codes are not checked in numeric order; a new code needs its own case with its own
            // index.
            switch (tipoCfe)
            {
                case 101:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(4828);
                    break;

                case 102:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(4845);
                    break;

                case 103:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(4900);
                    break;

                case 111:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(4953);
                    break;

                case 112:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(4972);
                    break;

                case 113:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5029);
                    break;

                case 121:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5084);
                    break;

                case 122:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5127);
                    break;

                case 123:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5208);
                    break;

                case 124:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5287);
                    break;

                case 181:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5328);
                    break;

                case 182:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5345);
                    break;

                case 131:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6268);
                    break;

                case 132:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6331);
                    break;

                case 133:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6432);
                    break;

                case 141:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6531);
                    break;

                case 142:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6596);
                    break;

                case 143:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6699);
                    break;

                case 151:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7516);
                    break;

                case 152:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7555);
                    break;

                case 153:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7632);
                    break;

                case 201:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5368);
                    break;

                case 202:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5415);
                    break;

                case 203:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5500);
                    break;

                case 211:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5583);
                    break;

                case 212:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5632);
                    break;

                case 213:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5719);
                    break;

                case 221:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5804);
                    break;

                case 222:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5877);
                    break;

                case 223:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(5988);
                    break;

                case 224:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6097);
                    break;

                case 281:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6168);
                    break;

                case 282:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6215);
                    break;

                case 231:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6800);
                    break;

                case 232:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(6893);
                    break;

                case 233:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7025);
                    break;

                case 241:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7155);
                    break;

                case 242:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7250);
                    break;

                case 243:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7384);
                    break;

                case 251:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7707);
                    break;

                case 252:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7776);
                    break;

                case 253:
                    s = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7883);
                    break;

                // Codes with no case fall back to the empty string instead of throwing, so callers
                // cannot tell an unknown code from a known one by an exception.
                default:
                    s = "";
                    break;
            }

            // A null cobranza counts as false, so only an explicit true adds the suffix. The
            // suffix is added even after the default branch, so an unknown code with cobranza true
            // returns the suffix alone.
            if (cobranza.HasValue && cobranza.Value)
            {
                s += EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(7988);
            }

            return s;
        }
        /// <summary>
        /// Works on the caller's cfeA directly: its Titulo and Modelo are rewritten before Copiar
        /// runs, and those changes stay even if a later step throws. Calling it twice on the same
        /// object adds the prefix twice.
        /// </summary>
        internal static CfeInfo GenerarCfeInformeAuditoria(CfeAlmacenado cfeA, string schema)
        {
            try
            {
                // The prefix goes in front of the existing title; a null Titulo joins as empty, so
                // the result is just the prefix.
                cfeA.Titulo = EncodedStrings.c70fa3f173d207ce877c6843fe3d7c2c4(8007) + cfeA.Titulo;

                // Modelo must hold JSON that Newtonsoft.Json can read as a Comprobante. A null or
                // malformed value throws here, and that is reported through the general catch
                // below.
                Comprobante comp = JsonConvert.DeserializeObject<Comprobante>(cfeA.Modelo);
                // Keeps the title inside the JSON model in step with the entity's own Titulo, so
                // both carry the prefix.
                comp.Titulo = cfeA.Titulo;
                // Writing the model back uses default Newtonsoft settings, so only the data that
                // Comprobante maps survives in the rewritten Modelo.
                cfeA.Modelo = JsonConvert.SerializeObject(comp);
                // The result is built from what Copiar returns for the given schema, not from cfeA
                // itself.
                CfeAlmacenado copia = cfeA.Copiar(schema);
                return ArmarCfeInfo(copia);
            }
            catch (FaultException e)
            {
                Logger.Instance.Log(LogType.Error, e);
                throw new UCFEException(e.Message);
            }
            catch (Exception e)
            {
                // Any other failure, such as bad JSON or a null Comprobante, is logged in full.
                Logger.Instance.Log(LogType.Error, e);
                // The caller then gets a UCFEException with no message.
                throw new UCFEException();
            }
        }
    }
}
