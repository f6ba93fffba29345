/*
 * Builds a report header and a column-width list from a subclass's public properties by
 * reflection, pairing each int Width property with the bool flag named the same without "Width".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Reflection;

namespace BelreVex.Cfe.Common.Exportation
{
    [DataContract]
    public class ColumnasReporteBase
    {
        public ColumnasReporteBase()
        {

        }

        public string ObtenerCabezal(char separador)
        {
            StringBuilder cabezal = new StringBuilder();
            PropertyInfo[] propertyInfos = this.GetType().GetProperties();

            bool isFirst = false;
            foreach(var pi in propertyInfos.Where(pi => this.TieneValorBoolTrue(pi)))
            {
                // isFirst turns true after the first name, so separators go only between names:
                // flags A and B with ';' give "A;B".
                if(isFirst) 
                    cabezal.Append(separador);

                cabezal.Append(pi.Name);

                isFirst = true;
            }

            return cabezal.ToString();
        }

        private bool TieneValorBoolTrue(PropertyInfo pi)
        {
            // Exact type test, so bool? members are skipped.
            return pi.CanRead && pi.PropertyType == typeof(bool) && (bool)pi.GetValue(this, null);
        }

        public List<int> ObtenerAnchosColumnas()
        {
            PropertyInfo[] propertyInfos = this.GetType().GetProperties();

            List<int> anchos = new List<int>();
            foreach (var pi in propertyInfos.Where(pi => pi.CanRead && pi.PropertyType == typeof(int)))
            {
                // A matching bool must exist for every int property, or GetProperty returns null
                // and this line throws.
                bool incluida = (bool)this.GetType().GetProperty(pi.Name.Replace("Width", "")).GetValue(this, null);
                if (incluida)
                    anchos.Add((int)pi.GetValue(this, null));
            }

            return anchos;
        }

        public virtual void AsignarCamposPorDefecto()
        {
        }
    }
}
