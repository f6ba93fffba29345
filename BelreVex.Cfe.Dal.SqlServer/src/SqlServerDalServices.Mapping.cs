using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// Parameters from entities and filters, and rows to entities, for the members of
    /// SqlServerDalServices.Procedimientos.cs: an entity gives one parameter per public read-write property of
    /// a simple type that has a value, named like the property; a row fills the properties named
    /// like its columns.
    /// </summary>
    public partial class SqlServerDalServices
    {
        /// <summary>
        /// With idAsOutput, Id is not sent but comes back in the output parameter @Id, which
        /// SetEntityId copies into the entity. A prefix (when a call takes several entities)
        /// goes before each name: @EmpresaId.
        /// </summary>
        internal void AddEntityParameters(SqlCommand command, object entity, bool idAsOutput = false, string prefix = null)
        {
            if (entity == null) return;
            foreach (PropertyInfo property in GetDataProperties(entity.GetType()))
            {
                DbType dbType = ToDbType(property.PropertyType);
                if (idAsOutput && property.Name == "Id")
                {
                    AddParameterWithDirection(command, "@Id", dbType, ParameterDirection.Output, 0);
                    continue;
                }
                object value = property.GetValue(entity, null);
                // Unset values are left out, so the procedure uses its own default.
                if (value == null) continue;
                if (value is Enum) value = Convert.ToInt32(value);
                AddParameter(command, "@" + prefix + property.Name, dbType, value);
            }
        }

        internal void AddEntityId(SqlCommand command, object entity)
        {
            PropertyInfo property = entity.GetType().GetProperty("Id");
            AddParameter(command, "@Id", ToDbType(property.PropertyType), property.GetValue(entity, null));
        }

        internal static void SetEntityId(SqlCommand command, object entity)
        {
            if (!command.Parameters.Contains("@Id")) return;
            PropertyInfo property = entity.GetType().GetProperty("Id");
            object value = command.Parameters["@Id"].Value;
            if (property != null && property.CanWrite && value != null && !(value is DBNull))
                property.SetValue(entity, ConvertValue(value, property.PropertyType), null);
        }

        /// <summary>
        /// A list of entities as one XML value, a row element each with its data properties as
        /// attributes: &lt;rows&gt;&lt;row Id="1" Nombre="a"/&gt;&lt;/rows&gt;. NULL values are left
        /// out.
        /// </summary>
        internal static string ToXmlRows(IEnumerable entities)
        {
            if (entities == null) return null;
            var rows = new XElement("rows");
            foreach (object entity in entities)
            {
                var row = new XElement("row");
                foreach (PropertyInfo property in GetDataProperties(entity.GetType()))
                {
                    object value = property.GetValue(entity, null);
                    if (value == null) continue;
                    if (value is Enum) value = Convert.ToInt32(value);
                    else if (value is byte[]) value = Convert.ToBase64String((byte[])value);
                    row.SetAttributeValue(property.Name, value);
                }
                rows.Add(row);
            }
            return rows.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Like the other readers of this class, the list is made at the first row: no rows give
        /// null.
        /// </summary>
        internal List<T> ReadList<T>(SqlCommand command, Func<SqlDataReader, T> map = null)
        {
            List<T> result = null;
            using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
            {
                while (reader != null && reader.Read())
                {
                    if (result == null)
                        result = new List<T>();
                    result.Add(map != null ? map(reader) : MapRecord<T>(reader));
                }
            }
            return result;
        }

        /// <summary>
        /// The first row, or the default (null) when there is none.
        /// </summary>
        internal T ReadSingle<T>(SqlCommand command, Func<SqlDataReader, T> map = null)
        {
            using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
            {
                if (reader != null && reader.Read())
                    return map != null ? map(reader) : MapRecord<T>(reader);
            }
            return default(T);
        }

        internal T ReadScalar<T>(SqlCommand command)
        {
            object value = ExecuteScalarWithLogging(command);
            return (T)ConvertValue(value, typeof(T));
        }

        internal DataTable ReadDataTable(SqlCommand command)
        {
            var table = new DataTable();
            using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                table.Load(reader);
            return table;
        }

        /// <summary>
        /// Writes each row with its columns separated by separator, one row a line and no line
        /// break after the last. The row count comes from the output parameter added first.
        /// </summary>
        private void ExecuteTextExport(SqlCommand command, char separator, out int totalRows, TextWriter writer)
        {
            bool found = false;
            using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
            {
                while (reader != null && reader.Read())
                {
                    if (found)
                        writer.WriteLine();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (i > 0)
                            writer.Write(separator);
                        writer.Write(FormatColumnValue(reader, i));
                    }
                    found = true;
                }
            }
            // Output parameters are filled once the reader is closed.
            object total = command.Parameters[0].Value;
            totalRows = total == null || total is DBNull ? 0 : Convert.ToInt32(total);
        }

        /// <summary>
        /// A simple type or enum is read from column 0, a Tuple from its columns in order, and an
        /// entity from the columns named like its properties (NULL leaves the property as it is).
        /// An entity without a parameterless constructor is built with the value of column 0 (its
        /// id).
        /// </summary>
        internal static T MapRecord<T>(IDataRecord record)
        {
            Type type = typeof(T);
            if (IsSimple(type))
                return (T)ConvertValue(record.GetValue(0), type);

            if (type.IsGenericType && type.FullName.StartsWith("System.Tuple`"))
            {
                Type[] items = type.GetGenericArguments();
                var values = new object[items.Length];
                for (int i = 0; i < items.Length; i++)
                    values[i] = ConvertValue(record.GetValue(i), items[i]);
                return (T)Activator.CreateInstance(type, values);
            }

            object entity;
            if (type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null)
                entity = Activator.CreateInstance(type, true);
            else
            {
                ConstructorInfo byId = Array.Find(type.GetConstructors(), c => c.GetParameters().Length == 1);
                if (byId == null)
                    throw new InvalidOperationException("No se puede crear " + type.Name + " desde una fila.");
                entity = byId.Invoke(new[] { ConvertValue(record.GetValue(0), byId.GetParameters()[0].ParameterType) });
            }

            FillFromRecord(entity, record);
            return (T)entity;
        }

        /// <summary>
        /// Sets the properties of entity named like the record's columns (NULL leaves them).
        /// </summary>
        internal static void FillFromRecord(object entity, IDataRecord record)
        {
            Type type = entity.GetType();
            for (int i = 0; i < record.FieldCount; i++)
            {
                if (record.IsDBNull(i)) continue;
                PropertyInfo property = FindProperty(type, record.GetName(i));
                if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                    property.SetValue(entity, ConvertValue(record.GetValue(i), property.PropertyType), null);
            }
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
                    return property;
            return null;
        }

        /// <summary>
        /// Public read-write properties of a simple type (or enum).
        /// </summary>
        private static IEnumerable<PropertyInfo> GetDataProperties(Type type)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (property.CanRead && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0 && IsSimple(property.PropertyType))
                    yield return property;
        }

        private static bool IsSimple(Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            return underlying.IsPrimitive || underlying.IsEnum || underlying == typeof(string) || underlying == typeof(decimal)
                || underlying == typeof(DateTime) || underlying == typeof(Guid) || underlying == typeof(byte[]);
        }

        private static DbType ToDbType(Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsEnum) return DbType.Int32;
            if (underlying == typeof(string)) return DbType.String;
            if (underlying == typeof(byte[])) return DbType.Binary;
            if (underlying == typeof(Guid)) return DbType.Guid;
            if (underlying == typeof(char)) return DbType.StringFixedLength;
            switch (Type.GetTypeCode(underlying))
            {
                case TypeCode.Boolean: return DbType.Boolean;
                case TypeCode.Byte: return DbType.Byte;
                case TypeCode.Int16: return DbType.Int16;
                case TypeCode.Int32: return DbType.Int32;
                case TypeCode.Int64: return DbType.Int64;
                case TypeCode.Decimal: return DbType.Decimal;
                case TypeCode.Double: return DbType.Double;
                case TypeCode.Single: return DbType.Single;
                case TypeCode.DateTime: return DbType.DateTime;
                default: return DbType.Object;
            }
        }

        /// <summary>
        /// NULL gives null, or the default of a non-nullable value type.
        /// </summary>
        internal static object ConvertValue(object value, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (value == null || value is DBNull)
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            underlying = underlying ?? type;
            if (underlying.IsInstanceOfType(value))
                return value;
            if (underlying.IsEnum)
                return value is string ? Enum.Parse(underlying, (string)value) : Enum.ToObject(underlying, Convert.ToInt64(value));
            if (underlying == typeof(Guid))
                return new Guid(value.ToString());
            return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
        }
    }
}
