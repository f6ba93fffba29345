/*
 * A dropdown option that pairs a value with display text and can hold child options of the same
 * type, so nested groups form a tree built through the constructor.
 */
using System.Collections.Generic;

namespace GestionCFE.Utils
{
    /// <summary>
    /// DropDownListItemRuts
    /// </summary>
    public class DropDownListItemRuts
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DropDownListItemRuts"/> class.
        /// </summary>
        public DropDownListItemRuts(string value, string descrip, List<DropDownListItemRuts> items)
        {
            this.Value = value;
            this.Descrip = descrip;
            // The list reference is stored as given, including null.
            this.ChildItems = items;
        }
        #endregion Public Constructors

        #region Public Properties
		
		public string Value { get; set; }
		
		public string Descrip { get; set; }

		public List<DropDownListItemRuts> ChildItems { get; set; }
		
        #endregion Public Properties
    }
}
