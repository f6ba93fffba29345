using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;

namespace GestionCFE.Utils
{
    /// <summary>
    /// One branch row in the user scope editor, tied to a company.
    /// </summary>
    public class SucursalUsuario
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        public bool Seleccionada { get; set; }//si está en el alcance.
        public string RutEmpresa { get; set; }
        public string NombreEmpresa { get; set; }

        public SucursalUsuario() { }

        public SucursalUsuario(SucursalResumido suc, List<int> alcance, string rutEmpresa, string nombreEmpresa, List<SucursalUsuario> listEtiquetasPrevias)
        {
            this.Id = suc.Id;
            this.Nombre = suc.Name;
            RutEmpresa = rutEmpresa;
            NombreEmpresa = nombreEmpresa;
            // A previous list, even an empty one, takes priority over the scope, and a match needs
            // the same company and id. With neither a previous list nor a scope, the branch stays
            // unselected.
            if (listEtiquetasPrevias != null &&
                listEtiquetasPrevias.Any(c => c.Seleccionada == true && c.RutEmpresa == rutEmpresa && c.Id == suc.Id))
            {
                this.Seleccionada = true;
            } else if (listEtiquetasPrevias == null  && alcance != null && alcance.Contains(suc.Id)) this.Seleccionada = true; //es la primera vez que se carga  (es nulo) y el id de la sucursal está en el alcance que viene.
        }
    }
}
