/*
 * Plain data carriers with no behaviour: two wrappers each pair a list of EtiquetaUsuario or
 * SucursalUsuario with a list of strings, AlcanceParameters holds three strings, and
 * DropDownListItemString forms a tree through ChildItems.
 */
using System;
using System.Collections.Generic;
using GestionCFE.Utils;

namespace GestionCFE.Controllers
{
    public class EtiquetasWrapper
    {
        public List<EtiquetaUsuario> ListEtiqueta { get; set; }
        public List<string> ListEmpresasNoInstancia { get; set; }
    }

    public class SucursalesWrapper
    {
        public List<SucursalUsuario> ListSucursal { get; set; }
        public List<string> ListEmpresasNoInstancia { get; set; }
    }

    public class AlcanceParameters
    {
        public string Login { get; set; }
        public string Empresas { get; set; }
        public string AlcancePrevio { get; set; }
    }

    public class DropDownListItemString
    {
        /// <summary>
        /// The given list is stored as is, so passing null leaves a node whose ChildItems is null
        /// rather than an empty list.
        /// </summary>
        public DropDownListItemString(String value, String descrip, List<DropDownListItemString> items)
        {
            this.Value = value;
            this.Descrip = descrip;
            this.ChildItems = items;
        }
        public string Value { get; set; }
        public string Descrip { get; set; }
        public List<DropDownListItemString> ChildItems { get; set; }
    }
}
