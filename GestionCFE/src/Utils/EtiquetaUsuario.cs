using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using GestionCFE.Utils;

namespace GestionCFE.Utils
{
    /// <summary>
    /// One tag row in the user scope editor, tied to a company and marked as belonging to either
    /// issued or received documents.
    /// </summary>
    public class EtiquetaUsuario
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        public bool Seleccionada { get; set; }//si está en el alcance.
        public bool Emitido { get; set; }//para poder distinguirlas en la vista.
        public string Estilo { get; set; }
        public string RutEmpresa { get; set; }
        public string NombreEmpresa { get; set; }

        public EtiquetaUsuario() { }

        /// <summary>
        /// constructor  apartir de una etiqueta y de la lista de etiquetas que el usuario administrador tiene en su alcance.
        /// para las emitidas
        /// </summary>
        /// <param name="etiqueta"></param>
        /// <param name="alcance"></param>
        public EtiquetaUsuario(EtiquetaCfeEmitido etiqueta, List<int> alcance, string rutEmpresa, string nombreEmpresa, List<EtiquetaUsuario> listEtiquetasPrevias)
        {
            this.Id = etiqueta.Id;
            this.Nombre = etiqueta.Nombre;
            this.Emitido = true;
            this.Estilo = etiqueta.Estilo;
            RutEmpresa = rutEmpresa;
            NombreEmpresa = nombreEmpresa;
            // Selections already on screen take priority over the stored scope. Once a previous
            // list exists, even an empty one, the scope list is ignored. A match needs the same
            // company, the same id and an issued entry, so the same id selected for another
            // company or for received tags does not count.
            if (listEtiquetasPrevias != null &&
                listEtiquetasPrevias.Any(c => c.Emitido == true && c.Seleccionada == true && c.RutEmpresa == rutEmpresa && c.Id == etiqueta.Id))
            {
                this.Seleccionada = true;
            } else if (listEtiquetasPrevias == null && alcance != null && alcance.Contains(etiqueta.Id))
            {
                this.Seleccionada = true; //es la primera vez que se carga  (es nulo) y el id de la etiqueta está en el alcance que viene.
            }
        }

        /// <summary>
        /// constructor  apartir de una etiqueta y de la lista de etiquetas que el usuario administrador tiene en su alcance.
        /// para las recibidas
        /// </summary>
        /// <param name="etiqueta"></param>
        /// <param name="alcance"></param>
        public EtiquetaUsuario(EtiquetaCfeRecibido etiqueta, List<int> alcance, string rutEmpresa, string nombreEmpresa, List<EtiquetaUsuario> listEtiquetasPrevias)
        {
            this.Id = etiqueta.Id;
            this.Nombre = etiqueta.Nombre;
            this.Emitido = false;
            this.Estilo = etiqueta.Estilo;
            RutEmpresa = rutEmpresa;
            NombreEmpresa = nombreEmpresa;
            // Same rule as the issued constructor, but it matches only received entries from the
            // previous list.
            if (listEtiquetasPrevias != null &&
                listEtiquetasPrevias.Any(c => c.Emitido == false && c.Seleccionada == true && c.RutEmpresa == rutEmpresa && c.Id == etiqueta.Id))
            {
                this.Seleccionada = true;
            } else if (listEtiquetasPrevias == null && alcance != null && alcance.Contains(etiqueta.Id)) this.Seleccionada = true; //es la primera vez que se carga  (es nulo) y el id de la etiqueta está en el alcance que viene.
        }

    }
}
