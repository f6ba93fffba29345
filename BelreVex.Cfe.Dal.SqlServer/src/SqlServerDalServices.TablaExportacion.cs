/*
 * Copies the rows of a SQL Server query into an in-memory DataTable and replaces stored codes with
 * readable text for display or export. FillDataTable works in two passes. The first pass walks the
 * reader's schema to create the result columns and to record the reader ordinals of helper
 * columns, which feed the formatting but are not copied. The second pass reads each row and
 * formats every kept column by its lowercased name and by the mode string. Both passes must skip
 * the same columns so that the result index stays in step with the reader ordinal, and entity
 * lookups are cached for the length of one call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data;
using System.Data.SqlClient;
using Invoicing;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common;
using Entidades = BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Builds the table from an open reader that has not been read yet. The mode is compared in
        /// lowercase. "cfe" and "auditoria cfne" treat column 0 as the CFE type, and "auditoria
        /// cfe" adds separator rows between groups. The modes "sobresrecibidos", "sobresemitidos",
        /// "resumenventas", "cfe" and "cfnc" choose which enum renders the "tipomensaje" column.
        /// </summary>
        private static DataTable FillDataTable(SqlDataReader reader, string modo)
        {
            DataTable res = new DataTable();

            // Read once and used as the bound of the per-row loop, so every reader column is
            // visited, including the ones left out of the result.
            int columnsCountReader = reader.FieldCount;
            // These hold reader ordinals of helper columns, not result-table indexes, because the
            // row pass reads them straight from the reader. A value of -1 means the query has no
            // such column, and each use checks for that before reading.
            int clmIndexEsOriginal = -1;
            int clmIndexEsNotaCredito = -1;
            int clmIndexFactor = -1;
            int clmIndexEsContingencia = -1;
            // The row pass also reads the ordinal just before this one, so the vigencia text
            // column is expected to sit directly ahead of this column in the query.
            int indiceFechaVigenciaTipoCambio = -1;

            // The schema table has one row per reader column in ordinal order. If it is null, no
            // result columns are created.
            DataTable schemaDataTable = reader.GetSchemaTable();
            if (schemaDataTable != null)
            {
                // Counts reader ordinals. Every branch below increments it, skipped columns
                // included, so the stored helper indexes match reader.GetName(i) in the row pass.
                int indexActual = 0;
                foreach (DataRow rr in schemaDataTable.Rows)
                {
                    // Column 0 is skipped here whatever its name. The row pass has the matching i
                    // == 0 check, and the two must change together or every later value lands in
                    // the wrong column.
                    if (indexActual == 0 && (modo.ToLower() == "auditoria cfne" || modo.ToLower() == "cfe"))
                    {
                        // La primera columna es del tipo CfeTypes y no se agrega a la tabla en memoria
                        indexActual++;

                    }
                    else if (rr["ColumnName"].ToString().ToLower() == "esoriginal")
                    {
                        clmIndexEsOriginal = indexActual;
                        indexActual++;
                    }
                    else if (rr["ColumnName"].ToString().ToLower() == "esnotacredito")
                    {
                        clmIndexEsNotaCredito = indexActual;
                        indexActual++;
                    }
                    else if (rr["ColumnName"].ToString().ToLower() == StringTable.Get(100373) || rr["ColumnName"].ToString().ToLower() == StringTable.Get(100390))
                    {
                        // Either of two localized names marks the vigencia column. Both
                        // comparisons use the lowercased name, so they can only match lowercase
                        // StringTable text.
                        indiceFechaVigenciaTipoCambio = indexActual;
                        indexActual++;
                    }
                    else if (rr["ColumnName"].ToString().ToLower() == "factor")
                    {
                        // The factor column carries text split on '-' into a factor and a
                        // currency. It is read by the amount, tax and "tipocfe" branches.
                        clmIndexFactor = indexActual;
                        indexActual++;
                    }
                    else if (rr["ColumnName"].ToString().ToLower() == StringTable.Get(13053))
                    {
                        clmIndexEsContingencia = indexActual;
                        indexActual++;
                    }
                    else
                    {
                        // Text-typed columns, and "tipomensaje", become string columns. The name
                        // is resolved with false here, regardless of mode.
                        if (rr["ColumnName"].ToString().ToLower() == "tipomensaje" || rr["DataTypeName"].ToString() == "nvarchar")
                            res.Columns.Add(new DataColumn(ResolveLocalizedName(rr["ColumnName"].ToString(), false), System.Type.GetType("System.String")));
                        else
                        {
                            // The remaining columns get their type by name. The switch compares
                            // against the lowercased name.
                            string typeName = rr["ColumnName"].ToString().ToLower();
                            switch (typeName)
                            {
                                // These columns are typed as string because the row pass writes
                                // names, labels or RUTs into them. For example, "codempresa"
                                // receives a RUT and "tipo" receives "Error". A column typed from
                                // the numeric source type could not hold that text.
                                case "codempresa":
                                case "codcaja":
                                case "codsucursal":
                                case "codfamilia":
                                case "tipomensaje":
                                case "tipo":
                                case "tipoauditoria":
                                case "codlistaprecios":
                                case "coddistribuidor":
                                case "codproducto":
                                case "prioridad":
                                case "formapago":
                                case "vigenciatipocambio":
                                case "vigenciatipocambio2" + ";":
                                case "esdescripcioncomercial":
                                case "renglondinamico":
                                case "modocorreo":
                                // The when clause compares the lowercase name with StringTable
                                // entries. It routes those localized type, message and mail
                                // columns to the same string typing.
                                case string otraColumna when
                                    typeName == StringTable.Get(13038) ||
                                    typeName == StringTable.Get(100525) ||
                                    typeName == StringTable.Get(100560) ||
                                    typeName == StringTable.Get(100604) ||
                                    typeName == StringTable.Get(100755) ||
                                    typeName == StringTable.Get(100919) ||
                                    typeName == StringTable.Get(100966) ||
                                    typeName == StringTable.Get(100993) ||
                                    typeName == StringTable.Get(101020) ||
                                    typeName == StringTable.Get(101035) ||
                                    typeName == StringTable.Get(101082):
                                    res.Columns.Add(new DataColumn(ResolveLocalizedName(rr["ColumnName"].ToString(), modo.ToLower() == "cfe"), System.Type.GetType("System.String")));
                                    break;
                                // "hora" is stored as decimal because the row pass writes either a
                                // parsed number or an exchange rate from TipoCambio.GetBCU.
                                case "hora":
                                    res.Columns.Add(new DataColumn(ResolveLocalizedName(rr["ColumnName"].ToString(), modo.ToLower() == "cfe"), System.Type.GetType("System.Decimal")));
                                    break;
                                default:
                                    // Falls back to the .NET type named in the schema's DataType,
                                    // for example "System.Int32". The row pass then copies the raw
                                    // value unchanged.
                                    res.Columns.Add(new DataColumn(ResolveLocalizedName(rr["ColumnName"].ToString(), modo.ToLower() == "cfe"), System.Type.GetType(rr["DataType"].ToString())));
                                    break;
                            }

                        }
                        // Only kept columns reach here, so every column added to res is matched by
                        // one write to indiceEnColumnas in the row pass.
                        indexActual++;
                    }
                }
            }
            // These caches live for this call only and are keyed by code. Only non-null lookups
            // are stored, so a code that has no entity is queried again on each row where it
            // appears.
            Dictionary<int, Entidades.Caja> lCajas = new Dictionary<int, Entidades.Caja>();
            Dictionary<int, Entidades.Empresa> lEmpresas = new Dictionary<int, Entidades.Empresa>();
            Dictionary<int, Entidades.Sucursal> lSucursales = new Dictionary<int, Entidades.Sucursal>();
            Dictionary<int, Entidades.FamiliaProductos> lFamiliasProductos = new Dictionary<int, Entidades.FamiliaProductos>();
            Dictionary<int, Entidades.ListaPrecios> lListasPrecios = new Dictionary<int, Entidades.ListaPrecios>();
            Dictionary<int, Entidades.Distribuidor> lDistribuidores = new Dictionary<int, Entidades.Distribuidor>();
            Dictionary<Int64, Entidades.Producto> lProductos = new Dictionary<Int64, Entidades.Producto>();

            // These two strings build a per-row group key from the CFE type, the vigencia and the
            // referencia columns. The first one holds the previous row's key, which is compared at
            // the end of each row.
            string auditoriaCfeOriginalRenglonPadre = "";
            string auditoriaCfeOriginalRenglonActual = "";
            // Declared outside the loop, so it keeps its value across rows until column 0 or the
            // CFE type column sets it again. Before that happens it holds the enum's default
            // value.
            Common.CfeTypes tipoCFE = new CfeTypes();

            while (reader.Read())
            {
                // Cells that no branch assigns stay DBNull, as in "montoenorigen" with a null
                // value or "tipomensaje" in an unlisted mode.
                DataRow dr = res.NewRow();
                auditoriaCfeOriginalRenglonPadre = auditoriaCfeOriginalRenglonActual;
                auditoriaCfeOriginalRenglonActual = "";
                // This is reset on every row and set only from column 0 in the two CFE modes. In
                // any other mode amounts, rates and taxes are never negated.
                bool esNotaCredito = false;
                // Counts result columns. It advances only at the bottom of the loop, so columns
                // skipped with continue do not consume a result index.
                int indiceEnColumnas = 0;
                for (int i = 0; i < columnsCountReader; i++)
                {
                    if (i == 0 && (modo.ToLower() == "auditoria cfne" || modo.ToLower() == "cfe"))
                    {
                        // Column 0 is read as Int32 with no null check. It sets both the CFE type
                        // and the credit-note flag for the rest of this row.
                        tipoCFE = (Common.CfeTypes)reader.GetInt32(i);
                        esNotaCredito = Common.Xml.XmlUtils.EsNotaCredito(tipoCFE);
                        continue;
                    }

                    // Helper columns are skipped by the same names the schema pass used. Their
                    // values are read elsewhere through the stored ordinals.
                    if (
                        reader.GetName(i).ToLower() == "esoriginal" ||
                        reader.GetName(i).ToLower() == "esnotacredito")
                    {
                        continue;
                    }

                    if (
                        reader.GetName(i).ToLower() == "factor"
                        )
                    {
                        continue;
                    }

                    if (
                        reader.GetName(i).ToLower() == StringTable.Get(13053)
                        )
                    {
                        continue;
                    }

                    if (
                        reader.GetName(i).ToLower() == StringTable.Get(100373) ||
                        reader.GetName(i).ToLower() == StringTable.Get(100390)
                        )
                    {
                        // Skips only this column. It is absent from the result table, as in the
                        // schema pass, so the indexes stay aligned.
                        continue;
                    }

                    // Lowercased so it matches the lowercase case labels and the lowercase
                    // StringTable comparisons.
                    string nombreColumna = reader.GetName(i).ToLower();
                    // Columns that report nvarchar are read with GetBoolean and shown as yes/no
                    // style text. The name only chooses the wording used for true, false and NULL.
                    if (reader.GetDataTypeName(i).ToLower() == "nvarchar")
                    {
                        switch (nombreColumna)
                        {
                            // "dbcertificado" shows "No" for NULL. "paracae" shows blank for both
                            // NULL and false. The default case shows blank only for NULL.
                            case "dbcertificado":
                                dr[indiceEnColumnas] = reader.IsDBNull(i) ? "No" : (reader.GetBoolean(i) ? "Si" : "No");
                                break;
                            case "paracae":
                                dr[indiceEnColumnas] = reader.IsDBNull(i) ? string.Empty : (reader.GetBoolean(i) ? "Si" : string.Empty);
                                break;
                            case "urleconocimientocfe":
                                // A NULL shows as "No".
                                dr[indiceEnColumnas] = reader.IsDBNull(i) || !reader.GetBoolean(i) ? "No" : "Mostrar en pdf";
                                break;
                            default:
                                dr[indiceEnColumnas] = reader.IsDBNull(i) ? string.Empty : (reader.GetBoolean(i) ? "Si" : "No");
                                break;
                        }
                    }
                    else
                    {
                        switch (nombreColumna)
                        {
                            // A NULL value leaves the CFE type and the group key untouched.
                            // Otherwise the code and a ";" go into the key, for example "101;".
                            // The CFE type is updated for later columns in this row.
                            case string columnaTipoCfe when columnaTipoCfe == StringTable.Get(13038):
                                if (reader.IsDBNull(i))
                                {
                                    dr[indiceEnColumnas] = string.Empty;
                                    break;
                                }
                                auditoriaCfeOriginalRenglonActual += reader.GetInt32(i).ToString() + ";";
                                tipoCFE = (Common.CfeTypes)reader.GetInt32(i);
                                // The description of the type is written first. The mode check
                                // below may add a suffix to it.
                                dr[indiceEnColumnas] = Common.Xml.XmlUtils.DescripcionTipoCfe(tipoCFE, true, null);
                                if (modo.ToLower() == "auditoria cfne" || modo.ToLower() == "cfe" || modo.ToLower() == "auditoria cfe")
                                {
                                    // " - ORIGINAL" is added only when the esoriginal column
                                    // exists, is not NULL and is true. Otherwise the description
                                    // stays as it is.
                                    dr[indiceEnColumnas] = dr[indiceEnColumnas]?.ToString() + ((clmIndexEsOriginal == -1 || reader.IsDBNull(clmIndexEsOriginal)) ? "" : (reader.GetBoolean(clmIndexEsOriginal) ? " - ORIGINAL" : ""));
                                }
                                break;
                            // This second CFE type column shows a description only. It updates
                            // neither the CFE type nor the group key.
                            case string columnaTipoCfeNota when columnaTipoCfeNota == StringTable.Get(100525):
                                if (reader.IsDBNull(i))
                                {
                                    dr[indiceEnColumnas] = string.Empty;
                                    break;
                                }
                                dr[indiceEnColumnas] = Common.Xml.XmlUtils.DescripcionTipoCfe((Common.CfeTypes)reader.GetInt32(i), true, null);
                                if (modo.ToLower() == "auditoria cfe")
                                {
                                    // In "auditoria cfe" mode the suffix depends on the
                                    // esnotacredito helper column rather than on esoriginal.
                                    dr[indiceEnColumnas] = dr[indiceEnColumnas]?.ToString() + (reader.IsDBNull(clmIndexEsNotaCredito) ? "" : (reader.GetBoolean(clmIndexEsNotaCredito) ? " - ORIGINAL" : ""));
                                }
                                break;
                            // Uses the CFNE description for the type code, with the same
                            // NULL-to-blank rule.
                            case string columnaTipoCfne when columnaTipoCfne == StringTable.Get(100560):
                                if (reader.IsDBNull(i))
                                {
                                    dr[indiceEnColumnas] = string.Empty;
                                    break;
                                }
                                dr[indiceEnColumnas] = Common.Xml.XmlUtils.DescripcionTipoCfne((Common.CfeTypes)reader.GetInt32(i), true);
                                break;
                            // There is no NULL check here, so the company code must be present. A
                            // company that is not found falls back to the code in invariant
                            // digits.
                            case "codempresa":
                                {
                                    int codEmpresa = reader.GetInt32(i);
                                    Entidades.Empresa e;
                                    if (lEmpresas.ContainsKey(codEmpresa))
                                        e = lEmpresas[codEmpresa];
                                    else
                                    {
                                        e = Entidades.Empresa.Get(codEmpresa);
                                        if (e != null)
                                            lEmpresas.Add(codEmpresa, e);
                                    }
                                    dr[indiceEnColumnas] = e == null ? codEmpresa.ToString(CultureInfo.InvariantCulture) : e.Rut;
                                    break;
                                }
                            // Shows the register's terminal code. A NULL code is left blank, and a
                            // missing register shows its numeric code.
                            case "codcaja":
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        dr[indiceEnColumnas] = string.Empty;
                                        break;
                                    }
                                    int codCaja = reader.GetInt32(i);
                                    Entidades.Caja caja;
                                    if (lCajas.ContainsKey(codCaja))
                                        caja = lCajas[codCaja];
                                    else
                                    {
                                        caja = Entidades.Caja.Get(codCaja);
                                        if (caja != null)
                                            lCajas.Add(codCaja, caja);
                                    }
                                    // Fetches again when the lookup gave null or a register whose
                                    // Id differs from the code, so the id check guards the cached
                                    // value.
                                    if (caja == null || caja.Id != codCaja) caja = Entidades.Caja.Get(codCaja);
                                    dr[indiceEnColumnas] = caja == null ? codCaja.ToString(CultureInfo.InvariantCulture) : caja.CodigoTerminal;
                                    break;
                                }
                            // Same pattern as the register column, but the branch's commerce code
                            // is shown.
                            case "codsucursal":
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        dr[indiceEnColumnas] = string.Empty;
                                        break;
                                    }
                                    int codSucursal = reader.GetInt32(i);
                                    Entidades.Sucursal sucursal;
                                    if (lSucursales.ContainsKey(codSucursal))
                                        sucursal = lSucursales[codSucursal];
                                    else
                                    {
                                        sucursal = Entidades.Sucursal.Get(codSucursal);
                                        if (sucursal != null)
                                            lSucursales.Add(codSucursal, sucursal);
                                    }
                                    if (sucursal == null || sucursal.Id != codSucursal) sucursal = Entidades.Sucursal.Get(codSucursal);
                                    dr[indiceEnColumnas] = sucursal == null ? codSucursal.ToString(CultureInfo.InvariantCulture) : sucursal.CodigoComercio;
                                    break;
                                }
                            // Maps message-type numbers 1 to 7 to fixed Spanish labels. Any other
                            // number is shown as its digits, for example 9 becomes "9".
                            case "tipo":
                            case string columnaTipo when columnaTipo == StringTable.Get(100604) || columnaTipo == StringTable.Get(100755):
                                if (reader.IsDBNull(i))
                                {
                                    dr[indiceEnColumnas] = string.Empty;
                                    break;
                                }
                                switch (reader.GetInt32(i))
                                {
                                    case 1:
                                        dr[indiceEnColumnas] = "Informativo";
                                        break;
                                    case 2:
                                        dr[indiceEnColumnas] = "Error";
                                        break;
                                    case 3:
                                        dr[indiceEnColumnas] = "Exigible";
                                        break;
                                    case 4:
                                        dr[indiceEnColumnas] = "Rechazo";
                                        break;
                                    case 5:
                                        dr[indiceEnColumnas] = "Auditoria";
                                        break;
                                    case 6:
                                        dr[indiceEnColumnas] = "Notificacion";
                                        break;
                                    case 7:
                                        dr[indiceEnColumnas] = "Pedido de envio";
                                        break;
                                    default:
                                        dr[indiceEnColumnas] = reader.GetInt32(i).ToString();
                                        break;
                                }
                                break;
                            // The mode picks the enum whose name is shown. An undefined number
                            // renders as its digits through Enum.ToString, and a mode not listed
                            // leaves the cell DBNull.
                            case "tipomensaje":
                                if (reader.IsDBNull(i))
                                {
                                    dr[indiceEnColumnas] = string.Empty;
                                    break;
                                }
                                switch (modo.ToLower())
                                {
                                    case "sobresrecibidos":
                                        dr[indiceEnColumnas] = ((EstadoSobreRecibido)reader.GetInt32(i)).ToString();
                                        break;
                                    case "sobresemitidos":
                                        dr[indiceEnColumnas] = ((EstadoSobreEmitido)reader.GetInt32(i)).ToString();
                                        break;
                                    case "resumenventas":
                                        dr[indiceEnColumnas] = ((EstadoReporte)reader.GetInt32(i)).ToString();
                                        break;
                                    case "cfe":
                                        dr[indiceEnColumnas] = ((EstadoCfeRecibido)reader.GetInt32(i)).ToString();
                                        break;
                                    case "cfnc":
                                        dr[indiceEnColumnas] = ((EstadoCfneRecibido)reader.GetInt32(i)).ToString();
                                        break;
                                }

                                break;
                            // Shows the product family name, or the numeric code when no family is
                            // found, with the same id re-check as the other lookups.
                            case "codfamilia":
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        dr[indiceEnColumnas] = string.Empty;
                                        break;
                                    }
                                    int codFamilia = reader.GetInt32(i);
                                    Entidades.FamiliaProductos familia;
                                    if (lFamiliasProductos.ContainsKey(codFamilia))
                                        familia = lFamiliasProductos[codFamilia];
                                    else
                                    {
                                        familia = Entidades.FamiliaProductos.Get(codFamilia);
                                        if (familia != null)
                                            lFamiliasProductos.Add(codFamilia, familia);
                                    }
                                    if (familia == null || familia.Id != codFamilia) familia = Entidades.FamiliaProductos.Get(codFamilia);
                                    dr[indiceEnColumnas] = familia == null ? codFamilia.ToString(CultureInfo.InvariantCulture) : familia.Nombre;
                                    break;
                                }
                            // The lookup passes false as its second argument both on a cache miss
                            // and on the re-check, and shows the list name.
                            case "codlistaprecios":
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        dr[indiceEnColumnas] = string.Empty;
                                        break;
                                    }
                                    int codListaPrecios = reader.GetInt32(i);
                                    Entidades.ListaPrecios listaPrecios;
                                    if (lListasPrecios.ContainsKey(codListaPrecios))
                                        listaPrecios = lListasPrecios[codListaPrecios];
                                    else
                                    {
                                        listaPrecios = Entidades.ListaPrecios.Get(codListaPrecios, false);
                                        if (listaPrecios != null)
                                            lListasPrecios.Add(codListaPrecios, listaPrecios);
                                    }
                                    if (listaPrecios == null || listaPrecios.Id != codListaPrecios) listaPrecios = Entidades.ListaPrecios.Get(codListaPrecios, false);
                                    dr[indiceEnColumnas] = listaPrecios == null ? codListaPrecios.ToString(CultureInfo.InvariantCulture) : listaPrecios.Nombre;
                                    break;
                                }
                            // Shows the distributor name, or its code when none is found.
                            case "coddistribuidor":
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        dr[indiceEnColumnas] = string.Empty;
                                        break;
                                    }
                                    int codDistribuidor = reader.GetInt32(i);
                                    Entidades.Distribuidor distribuidor;
                                    if (lDistribuidores.ContainsKey(codDistribuidor))
                                    {
                                        distribuidor = lDistribuidores[codDistribuidor];
                                    }
                                    else
                                    {
                                        distribuidor = Entidades.Distribuidor.Get(codDistribuidor);
                                        if (distribuidor != null)
                                            lDistribuidores.Add(codDistribuidor, distribuidor);
                                    }
                                    if (distribuidor == null || distribuidor.Id != codDistribuidor)
                                        distribuidor = Entidades.Distribuidor.Get(codDistribuidor);
                                    dr[indiceEnColumnas] = distribuidor == null ? codDistribuidor.ToString(CultureInfo.InvariantCulture) : distribuidor.Nombre;
                                    break;
                                }
                            // Product codes are 64-bit, so the value is read with GetInt64 and the
                            // cache is keyed by Int64.
                            case "codproducto":
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        dr[indiceEnColumnas] = string.Empty;
                                        break;
                                    }
                                    Int64 codProducto = reader.GetInt64(i);
                                    Entidades.Producto producto;
                                    if (lProductos.ContainsKey(codProducto))
                                        producto = lProductos[codProducto];
                                    else
                                    {
                                        producto = Entidades.Producto.Get(codProducto, false, false);
                                        if (producto != null)
                                            lProductos.Add(codProducto, producto);
                                    }
                                    if (producto == null || producto.Id != codProducto) producto = Entidades.Producto.Get(codProducto, false, false);
                                    dr[indiceEnColumnas] = producto == null ? codProducto.ToString(CultureInfo.InvariantCulture) : producto.Nombre;
                                    break;
                                }
                            // Maps audit types 0, 1 and 2 to labels. Other values are shown as
                            // their digits.
                            case "tipoauditoria":
                                if (reader.IsDBNull(i))
                                {
                                    dr[indiceEnColumnas] = string.Empty;
                                    break;
                                }
                                switch (reader.GetInt32(i))
                                {
                                    case 0:
                                        dr[indiceEnColumnas] = "Otros";
                                        break;
                                    case 1:
                                        dr[indiceEnColumnas] = "Receptor";
                                        break;
                                    case 2:
                                        dr[indiceEnColumnas] = "Emisor";
                                        break;
                                    default:
                                        dr[indiceEnColumnas] = reader.GetInt32(i).ToString();
                                        break;
                                }
                                break;
                            case "prioridad":
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        dr[indiceEnColumnas] = string.Empty;
                                        break;
                                    }
                                    // Shows the enum member name for the priority number.
                                    dr[indiceEnColumnas] = ((PrioridadDeudor)reader.GetInt32(i)).ToString();
                                    break;
                                }
                            case "formapago":
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        dr[indiceEnColumnas] = string.Empty;
                                        break;
                                    }
                                    // Read with GetByte, so the column must be a one-byte type for
                                    // this cast to succeed.
                                    dr[indiceEnColumnas] = ((FormaPago)reader.GetByte(i)).ToString();
                                    break;
                                }
                            // Text is capped at 32767 characters. A string of exactly that length
                            // passes unchanged.
                            case "enviadopor":
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        dr[indiceEnColumnas] = string.Empty;
                                        break;
                                    }
                                    string texto = reader.GetString(i);
                                    dr[indiceEnColumnas] = texto.Length >= 32767 ? texto.Substring(0, 32767) : texto;
                                    break;
                                }
                            case "montoenorigen":
                                {
                                    // A NULL value leaves the cell DBNull. This amount is never
                                    // scaled or negated.
                                    if (!reader.IsDBNull(i))
                                        dr[indiceEnColumnas] = reader.GetDecimalOrDefault(i);
                                    break;
                                }
                            // The amount columns, including the localized names in the when
                            // clause, share the factor and sign rules below.
                            case "monto":
                            case "monto21":
                            case "monto22":
                            case "monto23":
                            case "monto24":
                            case "montodeclarado":
                            case string columnaMonto when
                                columnaMonto == StringTable.Get(101787) ||
                                columnaMonto == StringTable.Get(101808) ||
                                columnaMonto == StringTable.Get(101845) ||
                                columnaMonto == StringTable.Get(101880) ||
                                columnaMonto == StringTable.Get(101913):
                                string tipoMoneda = "";
                                string descFactor = "";
                                // The factor text is split on '-': the first piece is the factor
                                // and the second is the currency. For example, "40-USD" gives
                                // factor 40 and currency USD, and "-USD" gives factor 1. The
                                // factor is parsed with the invariant culture, so '.' is the
                                // decimal point.
                                if (clmIndexFactor != -1 && !reader.IsDBNull(clmIndexFactor))
                                {
                                    tipoMoneda = reader.GetString(clmIndexFactor).Split('-')[1];
                                    descFactor = reader.GetString(clmIndexFactor).Split('-')[0];
                                    decimal factor1 = decimal.Parse(string.IsNullOrEmpty(descFactor) ? "1" : descFactor, CultureInfo.InvariantCulture);
                                    if (tipoMoneda != "UYU")
                                    {
                                        // For a foreign currency the amount is multiplied by the
                                        // factor and negated for credit notes. With "40-USD", 100
                                        // on a credit note becomes -4000. NULL stays DBNull.
                                        dr[indiceEnColumnas] = (reader.IsDBNull(i) || !esNotaCredito) ? (reader.IsDBNull(i) ? reader[i] : reader.GetDecimal(i) * factor1) : reader.GetDecimal(i) * decimal.MinusOne * factor1;
                                    }
                                    else
                                    {
                                        // For "UYU" the factor is ignored. Only the credit-note
                                        // sign is applied.
                                        dr[indiceEnColumnas] = (reader.IsDBNull(i) || !esNotaCredito) ? reader[i] : reader.GetDecimal(i) * decimal.MinusOne;
                                    }
                                }
                                else
                                {
                                    // Without a factor value only the sign rule applies, so
                                    // amounts keep their stored scale.
                                    dr[indiceEnColumnas] = (reader.IsDBNull(i) || !esNotaCredito) ? reader[i] : reader.GetDecimal(i) * decimal.MinusOne;
                                }
                                break;
                            // This column holds text and is formatted by the current CFE type.
                            // That type comes from this row only if column 0 or the type column
                            // came earlier; otherwise the previous row's type is used.
                            case "tipocfe":
                                switch (tipoCFE)
                                {
                                    case Common.CfeTypes.ETicket:
                                    case Common.CfeTypes.NotaDebitoETicket:
                                    case Common.CfeTypes.EFactura:
                                    case Common.CfeTypes.NotaDebitoEFactura:
                                    case Common.CfeTypes.EFacturaExp:
                                    case Common.CfeTypes.NotaDebitoEFacturaExp:
                                    case Common.CfeTypes.ETicketCtaAjena:
                                    case Common.CfeTypes.NotaDebitoETicketCtaAjena:
                                    case Common.CfeTypes.EFacturaCtaAjena:
                                    case Common.CfeTypes.NotaDebitoEFacturaCtaAjena:
                                    case Common.CfeTypes.ETicketContingencia:
                                    case Common.CfeTypes.NotaDebitoETicketContingencia:
                                    case Common.CfeTypes.EFacturaContingencia:
                                    case Common.CfeTypes.NotaDebitoEFacturaContingencia:
                                    case Common.CfeTypes.EFacturaExpContingencia:
                                    case Common.CfeTypes.NotaDebitoEFacturaExpContingencia:
                                    case Common.CfeTypes.ETicketCtaAjenaContingencia:
                                    case Common.CfeTypes.NotaDebitoETicketCtaAjenaContingencia:
                                    case Common.CfeTypes.EFacturaCtaAjenaContingencia:
                                    case Common.CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia:
                                        // For the listed types, a contingency flag byte of 1 shows
                                        // "Si" instead of an amount. A missing or NULL flag counts
                                        // as not contingency.
                                        var esContingencia = clmIndexEsContingencia != -1 && !reader.IsDBNull(clmIndexEsContingencia) ? reader.GetByte(clmIndexEsContingencia) == 1 : false;
                                        if (esContingencia)
                                        {
                                            dr[indiceEnColumnas] = "Si";
                                        }
                                        else
                                        {
                                            // The factor defaults to 1 and is set back to 1 for
                                            // "UYU", so only foreign currencies are scaled.
                                            decimal factor = decimal.One;
                                            if (clmIndexFactor != -1 && !reader.IsDBNull(clmIndexFactor))
                                            {
                                                string tipoMon = reader.GetString(clmIndexFactor).Split('-')[1];
                                                string descFactr = reader.GetString(clmIndexFactor).Split('-')[0];

                                                factor = decimal.Parse(string.IsNullOrEmpty(descFactr) ? "1" : descFactr, CultureInfo.InvariantCulture);
                                                if (tipoMon == "UYU")
                                                {
                                                    factor = decimal.One;
                                                }
                                            }
                                            // Rows that are not marked original have their text
                                            // parsed as a number, scaled and formatted in the
                                            // es-UY culture. For example, "1234.5" with factor 2
                                            // becomes "$ 2.469,00". Text that does not parse is
                                            // copied as it is.
                                            if (clmIndexEsOriginal == -1 || reader.IsDBNull(clmIndexEsOriginal) || !reader.GetBoolean(clmIndexEsOriginal))
                                            {
                                                if (Decimal.TryParse(reader.GetString(i), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out var vale))
                                                {
                                                    dr[indiceEnColumnas] = "$ " + (vale * factor).ToString("#,###,##0.00", CultureInfo.GetCultureInfo("es-UY"));
                                                }
                                                else
                                                    dr[indiceEnColumnas] = reader.GetString(i);
                                            }
                                            else
                                                dr[indiceEnColumnas] = reader.GetString(i);

                                        }
                                        break;
                                    // Any other CFE type copies the text unformatted.
                                    default:
                                        dr[indiceEnColumnas] = reader.GetString(i);
                                        break;
                                }
                                break;
                            case "tipocambio":
                                // The exchange rate is only negated for credit notes and never
                                // scaled by the factor.
                                if (!reader.IsDBNull(i) && esNotaCredito)
                                    dr[indiceEnColumnas] = reader.GetDecimal(i) * decimal.MinusOne;
                                else
                                    dr[indiceEnColumnas] = reader[i];
                                break;
                            // Tax and net columns follow the same currency and factor rules as the
                            // amount columns. NULL passes through as DBNull.
                            case "cambiomenosiva":
                            case "iva":
                            case "basica":
                            case "minima":
                                if (clmIndexFactor != -1 && !reader.IsDBNull(clmIndexFactor))
                                {
                                    string tipoMon = reader.GetString(clmIndexFactor).Split('-')[1];
                                    string descFactr = reader.GetString(clmIndexFactor).Split('-')[0];
                                    decimal factr = decimal.Parse(string.IsNullOrEmpty(descFactr) ? "1" : descFactr, CultureInfo.InvariantCulture);
                                    if (tipoMon != "UYU")
                                    {
                                        if (!reader.IsDBNull(i) && esNotaCredito)
                                            dr[indiceEnColumnas] = reader.GetDecimal(i) * decimal.MinusOne * factr;
                                        else if (!reader.IsDBNull(i))
                                            dr[indiceEnColumnas] = reader.GetDecimal(i) * factr;
                                        else
                                            dr[indiceEnColumnas] = reader[i];
                                    }
                                    else
                                    {
                                        if (!reader.IsDBNull(i) && esNotaCredito)
                                            dr[indiceEnColumnas] = reader.GetDecimal(i) * decimal.MinusOne;
                                        else
                                            dr[indiceEnColumnas] = reader[i];
                                    }
                                }
                                else
                                {
                                    if (!reader.IsDBNull(i) && esNotaCredito)
                                        dr[indiceEnColumnas] = reader.GetDecimal(i) * decimal.MinusOne;
                                    else
                                        dr[indiceEnColumnas] = reader[i];
                                }
                                break;
                            // When the vigencia column was found and the column before it reports
                            // a non-null string, the cell becomes that trimmed text, a ";" and the
                            // vigencia integer. A bigint of 0 or -1 becomes DBNull. Anything else
                            // is copied and added to the group key.
                            case "vigenciatipocambio":
                                if (indiceFechaVigenciaTipoCambio != -1 && reader.GetStringOrDefault(indiceFechaVigenciaTipoCambio - 1) != null)
                                {
                                    dr[indiceEnColumnas] = reader.GetString(indiceFechaVigenciaTipoCambio - 1).Trim() + ";" + reader.GetInt32(indiceFechaVigenciaTipoCambio);
                                }
                                else if (reader.GetDataTypeName(i) == "bigint" && (reader.GetInt64(i) == 0 || reader.GetInt64(i) == -1))
                                    dr[indiceEnColumnas] = DBNull.Value;
                                else
                                {
                                    dr[indiceEnColumnas] = reader[i];
                                    auditoriaCfeOriginalRenglonActual += reader[i]?.ToString() + ";";
                                }
                                break;
                            // The label includes a trailing ";", so this matches only a column
                            // name that literally ends with a semicolon. It follows the same rules
                            // but does not add to the group key.
                            case "vigenciatipocambio2" + ";":
                                if (indiceFechaVigenciaTipoCambio != -1 && reader.GetStringOrDefault(indiceFechaVigenciaTipoCambio - 1) != null)
                                {
                                    dr[indiceEnColumnas] = reader.GetString(indiceFechaVigenciaTipoCambio - 1).Trim() + ";" + reader.GetInt32(indiceFechaVigenciaTipoCambio);
                                }
                                else if (reader.GetDataTypeName(i) == "bigint" && (reader.GetInt64(i) == 0 || reader.GetInt64(i) == -1))
                                    dr[indiceEnColumnas] = DBNull.Value;
                                else
                                    dr[indiceEnColumnas] = reader[i];
                                break;
                            // Shows "Si" for any non-NULL value, whatever that value is, and "No"
                            // for NULL.
                            case "esdescripcioncomercial":
                            case "renglondinamico":
                                if (reader.IsDBNull(i))
                                    dr[indiceEnColumnas] = "No";
                                else
                                    dr[indiceEnColumnas] = "Si";
                                break;
                            case "hora":
                                // DBNull converts to an empty string, so a NULL hora becomes
                                // DBNull through the empty check.
                                string datoHora = reader[i].ToString();
                                if (String.IsNullOrEmpty(datoHora))
                                    dr[indiceEnColumnas] = DBNull.Value;
                                else
                                {
                                    // AllowDecimalPoint accepts no sign or group separators, so
                                    // text such as "-1.5" fails here and goes down the decoding
                                    // path.
                                    if (Decimal.TryParse(datoHora, System.Globalization.NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var dato_hora))
                                    {
                                        dr[indiceEnColumnas] = dato_hora;
                                    }
                                    else
                                    {
                                        // Text that is not a plain number is read as three
                                        // currency characters, a ten-character yyyy-MM-dd date
                                        // from position 3, and an integer from position 13. These
                                        // are passed to TipoCambio.GetBCU. Shorter or differently
                                        // shaped text throws from Substring or the parse calls.
                                        var resultado = BelreVex.Cfe.Common.Entities.TipoCambio.GetBCU(int.Parse(datoHora.Substring(13)), datoHora.Substring(0, 3), DateTime.ParseExact(datoHora.Substring(3, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture), true);
                                        // The rate is stored only when the lookup returns a tuple
                                        // with a non-null first item. Otherwise the cell is
                                        // DBNull.
                                        if (resultado != null && resultado.Item1 != null)
                                            dr[indiceEnColumnas] = resultado.Item1.Value;
                                        else
                                            dr[indiceEnColumnas] = DBNull.Value;
                                    }
                                }
                                break;
                            case "referencia":
                                // The referencia value ends the group key, so rows with the same
                                // type and referencia fall in the same group.
                                auditoriaCfeOriginalRenglonActual += reader[i]?.ToString() + ";";
                                dr[indiceEnColumnas] = reader[i];
                                break;
                            case "modocorreo":
                                // Mail mode, mail security, reading technology, POS type, summary
                                // frequency and literal columns all show the enum member name, or
                                // blank for NULL.
                                if (reader.IsDBNull(i))
                                    dr[indiceEnColumnas] = string.Empty;
                                else
                                    dr[indiceEnColumnas] = ((Common.TecnologiaEnvioCorreo)reader.GetInt32(i)).ToString();
                                break;
                            case string columnaSeguridad when columnaSeguridad == StringTable.Get(100966) || columnaSeguridad == StringTable.Get(100993):
                                if (reader.IsDBNull(i))
                                    dr[indiceEnColumnas] = string.Empty;
                                else
                                    dr[indiceEnColumnas] = ((Common.SeguridadCorreo)reader.GetInt32(i)).ToString();
                                break;
                            case string columnaLectura when columnaLectura == StringTable.Get(100919):
                                if (reader.IsDBNull(i))
                                    dr[indiceEnColumnas] = string.Empty;
                                else
                                    dr[indiceEnColumnas] = ((Common.TecnologiaLecturaCorreo)reader.GetInt32(i)).ToString();
                                break;
                            case string columnaPos when columnaPos == StringTable.Get(101020):
                                if (reader.IsDBNull(i))
                                    dr[indiceEnColumnas] = string.Empty;
                                else
                                    dr[indiceEnColumnas] = ((Common.TipoPOS)reader.GetInt32(i)).ToString();
                                break;
                            case string columnaFrecuencia when columnaFrecuencia == StringTable.Get(101035):
                                if (reader.IsDBNull(i))
                                    dr[indiceEnColumnas] = string.Empty;
                                else
                                    dr[indiceEnColumnas] = ((Common.Entities.FrecuenciaCorreoResumen)reader.GetInt32(i)).ToString();
                                break;
                            case string columnaLiteral when columnaLiteral == StringTable.Get(101082):
                                if (reader.IsDBNull(i))
                                    dr[indiceEnColumnas] = string.Empty;
                                else
                                    dr[indiceEnColumnas] = ((Common.EsLiteralE)reader.GetInt32(i)).ToString();
                                break;
                            default:
                                // Unlisted columns copy the reader value unchanged, DBNull
                                // included.
                                dr[indiceEnColumnas] = reader[i];
                                break;
                        }
                    }
                    // Advanced only for kept columns, after every branch has written, or chosen
                    // not to write, its cell.
                    indiceEnColumnas++;
                }
                // In "auditoria cfe" mode an empty row is inserted when the group key changes from
                // one row to the next. For example, keys "101;A;", "101;A;", "111;B;" get a blank
                // row before the third. The first row never gets one because the previous key is
                // empty.
                if (modo.ToLower() == "auditoria cfe" && auditoriaCfeOriginalRenglonPadre != "" && auditoriaCfeOriginalRenglonPadre != auditoriaCfeOriginalRenglonActual)
                {
                    res.Rows.Add(res.NewRow());
                }


                // The data row is added after any separator, so the blank row sits between the two
                // groups.
                res.Rows.Add(dr);

            }
            // An empty result set still returns the columns built from the schema, with no rows.
            return res;
        }

    }
}
