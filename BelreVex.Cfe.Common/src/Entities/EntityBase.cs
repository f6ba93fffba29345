using System;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Clase base para todas las entidades de negocio del sistema.
    /// Mantiene referencias a los servicios utilizados por las entidades de negocio.
    /// </summary>
    [Serializable]
    public abstract class EntityBase
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="EntityBase"/>.
        /// </summary>
        protected EntityBase()
        {
        }

        #region Servicios

        /// <summary>
        /// Obtiene una referencia a los servicios sobre entidades de negocio.
        /// </summary>
        protected static IEntityServices EntityServices
        {
            get { return ServicesFactoryProvider.GetInstance().GetEntityServices(); }
        }

        /// <summary>
        /// Obtiene una referencia a los servicios del sistema en sí.
        /// </summary>
        protected static ISystemServices SystemServices
        {
            get { return ServicesFactoryProvider.GetInstance().GetSystemServices(); }
        }

        /// <summary>
        /// Obtiene una referencia a los servicios de seguridad.
        /// </summary>
        protected static ISecurityServices SecurityServices
        {
            get { return ServicesFactoryProvider.GetInstance().GetSecurityServices(); }
        }

        #endregion
    }
}
