/*
 * Converts the delimited text carried in field 60 of some ISO 8583 messages into CFE XML. Each
 * line is split into columns, and its first column names a rule. A stack of InboxMessage rule
 * instances tracks nesting, and the top instance processes the line into a shared CfeDocument.
 * Consecutive repeats of a rule are counted against CantidadMaximaContinua. Afterwards the item
 * collections are copied into the document's detail by document type, the CFE is serialized, one
 * element is removed, and the XML is added as field 60 and any addenda as field 56.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

using CfeModel;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;

namespace Cylarix.Ucfe.Inbox
{
    public partial class Txt2Xml : IPreprocesadorRequerimiento
    {
        public void Preprocesar(Iso8583Message msg)
        {
            // Only types 310, 340 and 350 are processed; any other type returns and leaves msg
            // untouched.
            if (msg.MessageTypeIdentifier != 310 && msg.MessageTypeIdentifier != 340 && msg.MessageTypeIdentifier != 350)
                return;
            if (!msg.Fields.Contains(60))
                throw new CfeMessageException(StringTable.ReadString(214), StringTable.ReadString(219));
            if (!(msg.Fields[60] is Trx.Messaging.StringField sf))
                throw new CfeMessageException(StringTable.ReadString(214), StringTable.ReadString(292));

            using var messageReader = new StringReader(sf.Value.ToString());
            {
                // nroLinea is 1-based and only feeds error messages; j counts consecutive restarts
                // of the current rule; ultNombre and ultIndexRepetido keep the last parent rule
                // and its count so a repeating group broken by children can resume counting.
                int nroLinea = 0;
                int j = 0;
                int ultIndexRepetido = 0;
                string ultNombre = "";
                string fieldSep = string.Format(StringTable.ReadString(405), fieldSeparator[0]);
                string fieldSepEscape = string.Format(StringTable.ReadString(414), fieldSeparator[0]);

                var cfe = new CfeDocument();
                string linea;

                while ((linea = messageReader.ReadLine()) != null)
                {
                    nroLinea++;
                    // The sequence built as fieldSep is swapped for a placeholder before the
                    // split, so it does not cut the line; the loop below restores it as
                    // fieldSepEscape.
                    linea = linea.Replace(fieldSep, StringTable.ReadString(421));
                    linea = linea.Replace(StringTable.ReadString(432), StringTable.ReadString(437));

                    var campos = linea.Split(FieldSeparator);
                    if (campos.Length == 0)
                        continue;

                    // Stops at ix > 0, so column 0, the rule name, is never rewritten.
                    for (int ix = campos.Length - 1; ix > 0; ix--)
                        campos[ix] = campos[ix].Replace(StringTable.ReadString(421), fieldSepEscape);

                    // The first line must match lastMessage, the root rule, which seeds the stack.
                    if (cfe.Stack == null)
                    {
                        // Esperamos la primera etiqueta (nivel 0)
                        if (!lastMessage.Matches(campos[0]))
                            throw new CfeMessageException(StringTable.ReadString(214), String.Format(StringTable.ReadString(440), lastMessage.Identificador, nroLinea));

                        cfe.Stack = new Stack<InboxMessage>(3);
                        var newRuleInner = lastMessage.CreateInstance();
                        cfe.Stack.Push(newRuleInner);
                    }
                    else
                    {
                        var ruleInner = cfe.Stack.Peek();
                        var nom = campos[0];
                        // ValidateNext on the current top rule checks the incoming name before any
                        // popping.
                        ruleInner.ValidateNext(campos[0], nroLinea);
                        // A rule that does not accept nom as a child is finished and popped; only
                        // one level is popped per line.
                        if (!ruleInner.AcceptsChild(nom))
                        {
                            // Se concluye una regla que no era la ultima de su nivel
                            cfe.Stack.Pop();

                            // A repeat of the same rule increments j. With CantidadMaximaContinua
                            // 2, the second instance has j=1 and 2<2 is false, so it passes; the
                            // third has j=2 and 2<3 throws.
                            if (ruleInner.Matches(nom))
                            {
                                // Se reinicia una regla que es repetitiva
                                j++;
                                if (ruleInner.CantidadMaximaContinua < (j + 1))
                                    throw new CfeMessageException(StringTable.ReadString(1), String.Format(StringTable.ReadString(533), ruleInner.CantidadMaximaContinua, ruleInner.Identificador, linea));
                            }
                            else
                            {
                                // Se reinicia una regla que estaba en el intervalo de repetitivas
                                if (nom.ToLower() == ultNombre.ToLower())
                                {
                                    // The name matches the rule that last took children,
                                    // case-insensitively, so its count resumes. For example,
                                    // ultIndexRepetido 1 gives j=2, which is then checked against
                                    // that rule's maximum.
                                    j = ultIndexRepetido + 1;
                                    var reglaRep = messagesByKey[nom.ToLower()];
                                    if (reglaRep.CantidadMaximaContinua < (j + 1))
                                        throw new CfeMessageException(StringTable.ReadString(1), String.Format(StringTable.ReadString(533), reglaRep.CantidadMaximaContinua, reglaRep.Identificador, linea));
                                }
                                else
                                    j = 0;
                            }
                        }
                        else
                        {
                            // Entering a child: remember the parent and its count, and restart j
                            // for the child level.
                            ultNombre = ruleInner.Identificador;
                            ultIndexRepetido = j;
                            j = 0;
                        }

                        // Rules are looked up by lowercase name, so names are case-insensitive.
                        var reglaRef = messagesByKey[nom.ToLower()];
                        if (reglaRef == null)
                            throw new Trx.Exceptions.BugException();

                        var newRuleInner = reglaRef.CreateInstance();
                        cfe.Stack.Push(newRuleInner);
                    }

                    // The top instance, either the root or the one just pushed, writes the line's
                    // columns into the shared document.
                    var rule = cfe.Stack.Peek();
                    rule.Process(cfe, campos, nroLinea, linea);
                }

                // Asigno colecciones
                if (cfe.Cfe.Item is CFEDefTypeETck clETicket && cfe.DetailItems != null)
                    clETicket.Detalle = cfe.DetailItems.ToArray();

                else if (cfe.Cfe.Item is CFEDefTypeEFact clEfactura && cfe.DetailItems != null)
                    clEfactura.Detalle = cfe.DetailItems.ToArray();

                else if (cfe.Cfe.Item is CFEDefTypeERem clEremito && cfe.RemitoItems != null)
                    clEremito.Detalle = cfe.RemitoItems.ToArray();

                else if (cfe.Cfe.Item is CFEDefTypeEResg clEResguardo && cfe.ResguardoItems != null)
                    clEResguardo.Detalle = cfe.ResguardoItems.ToArray();

                else if (cfe.Cfe.Item is CFEDefTypeEFact_Exp clEfacturaExp && cfe.ExportItems != null)
                    clEfacturaExp.Detalle = cfe.ExportItems.ToArray();

                else if (cfe.Cfe.Item is CFEDefTypeERem_Exp clEremitoExp && cfe.ExportRemitoItems != null)
                    clEremitoExp.Detalle = cfe.ExportRemitoItems.ToArray();

                else if (cfe.Cfe.Item is CFEDefTypeEBoleta clEBoleta && cfe.BoletaItems != null)
                    clEBoleta.Detalle = cfe.BoletaItems.ToArray();


                //Genero el XML
                var xs = new XmlSerializer(typeof(CFE));
                // UTF8Encoding(false) writes no byte order mark, so the bytes decoded for LoadXml
                // do not begin with a BOM character.
                var encoding = new UTF8Encoding(false);
                var settings = new XmlWriterSettings() { Encoding = encoding };
                var xDoc = new XmlDocument();
                using var stream1 = new MemoryStream();
                using var xtw = XmlWriter.Create(stream1, settings);
                xs.Serialize(xtw, cfe.Cfe);

                // The serialized text is reloaded into an XmlDocument so that nodes can be removed
                // before the final write.
                xDoc.LoadXml(settings.Encoding.GetString(stream1.ToArray()));
                // Only the first element with this tag is removed.
                var xNodes = xDoc.GetElementsByTagName(StringTable.ReadString(711));
                if (xNodes[0].ParentNode != null)
                    _ = xNodes[0].ParentNode.RemoveChild(xNodes[0]);

                //Guardo el xml generado
                using var stream = new MemoryStream();
                using var xtw1 = XmlWriter.Create(stream, settings);
                xDoc.Save(xtw1);
                // The XML text is added as field 60, using the same BOM-less settings.
                msg.Fields.Add(60, settings.Encoding.GetString(stream.ToArray()));
                // Field 56 is added only when addenda text was collected.
                if (cfe.Addenda.Length > 0)
                    msg.Fields.Add(56, cfe.Addenda.ToString());
            }
        }

        /// <summary>
        /// Accepts exactly eight digits as yyyyMMdd. The day is checked with DaysInMonth, so day 29
        /// of month 02 fails in a non-leap year, and the line number goes into the error.
        /// </summary>
        private DateTime ParseDate(string texto, int linea)
        {
            if (texto.Length != 8)
                throw new CfeMessageException(StringTable.ReadString(214), string.Format(StringTable.ReadString(730), linea, texto));

            if (!int.TryParse(texto.Substring(0, 4), out int yyyy) ||
                !int.TryParse(texto.Substring(4, 2), out int mm) ||
                !int.TryParse(texto.Substring(6, 2), out int dd) ||
                yyyy < 1 || mm < 1 || mm > 12 || dd < 1 || dd > DateTime.DaysInMonth(yyyy, mm))
                throw new CfeMessageException(StringTable.ReadString(214), string.Format(StringTable.ReadString(730), linea, texto));

            return new DateTime(yyyy, mm, dd);
        }

        private decimal ParseDecimal(string texto, int linea)
        {
            // When the current culture's decimal separator equals one string-table value, another
            // value is replaced by it before parsing.
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == StringTable.ReadString(876))
                texto = texto.Replace(StringTable.ReadString(879), StringTable.ReadString(876));

            // decimal.TryParse uses the current culture; on failure the error reports the line
            // number and the text.
            if (!decimal.TryParse(texto, out decimal valor))
                throw new CfeMessageException(StringTable.ReadString(214), string.Format(StringTable.ReadString(882), linea, texto));

            return valor;
        }
    }
}
