/*
 * A generic holder that pairs a list of rows with a separate total count.
 */
using System.Collections.Generic;
using System.Web;

namespace GestionCFE.Utils{
    public class ListaVM<T>{
        public ListaVM(){}
		public List<T> rows { get; set; }
        public int total { get; set; }
    }
	
}
