using System.Collections.Generic;

namespace GestionCFE.Utils
{
    /// <summary>
    /// An option of the portal's drop-down lists (document types, companies with their branches or
    /// cash registers, price lists, product families): Value is what gets submitted, Descrip the
    /// text shown; ChildItems nests options under it.
    /// </summary>
    public class DropDownListItem
    {
        public DropDownListItem(int value, string descrip, List<DropDownListItem> items = null, bool? porDefecto = null, string rut = null, string razonSocial = null)
        {
            this.Value = value;
            this.Descrip = descrip;
            this.ChildItems = items;
            this.PorDefecto = porDefecto;
            this.Rut = rut;
            this.RazonSocial = razonSocial;
        }

        public int Value { get; set; }

        public string Descrip { get; set; }

        /// <summary>The same text as Descrip (the company lists sort by this name).</summary>
        public string Desc { get { return Descrip; } }

        /// <summary>The same as Value (the company lists look a company up by it).</summary>
        public int Id { get { return Value; } }

        public List<DropDownListItem> ChildItems { get; set; }

        /// <summary>For a price list: whether it is the company's default list.</summary>
        public bool? PorDefecto { get; set; }

        public string Rut { get; set; }

        public string RazonSocial { get; set; }
    }
}
