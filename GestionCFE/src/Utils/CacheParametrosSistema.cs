/*
 * Keeps system parameters and installation flags in the ASP.NET application cache, so each is read
 * from its source once and then served from memory to every request. Each getter loads its value
 * on a cache miss, stores it and returns it, and each setter overwrites the same key so the next
 * getter call returns the new value without a reload. Parameter getters store an empty string when
 * the parameter does not exist, so a missing parameter is not looked up again. Entries written
 * through the indexer have no expiration, but the mobile-link entry expires after 24 hours without
 * access. Every getter and setter needs a current HTTP context.
 */
using System;
using System.Web;
using BelreVex.Cfe.Common.Entities;
using System.Runtime.Caching;
using System.Web.Caching;

namespace GestionCFE.Utils
{
	public class CacheParametrosSistema
	{
		public CacheParametrosSistema()
		{
		}
		/// <summary>
		/// Returns the MOSTRAR_ENLACES_MI_FACTURA parameter, or null when it does not exist. The
		/// cache slot has three states: null means not loaded yet, the empty string means loaded
		/// and absent, and any other value is the parameter itself.
		/// </summary>
		public static ParametroNvDeSistema GetCacheMostrarEnlacesMiFactura()
		{
			if (HttpContext.Current.Cache["MOSTRAR_ENLACES_MI_FACTURA"] == null)
			{
				BelreVex.Cfe.Common.Entities.ParametroNvDeSistema parametro = BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get("MOSTRAR_ENLACES_MI_FACTURA");
				if (parametro != null)
				{
					HttpContext.Current.Cache["MOSTRAR_ENLACES_MI_FACTURA"] = parametro;
					return (ParametroNvDeSistema)HttpContext.Current.Cache["MOSTRAR_ENLACES_MI_FACTURA"];
				}
				else
				{
					// Remembers that the parameter is absent, so later calls return null from the
					// cache instead of querying again.
					HttpContext.Current.Cache["MOSTRAR_ENLACES_MI_FACTURA"] = "";
					return null;
				}
			}
			else
			{
				// The object-to-string == compares references, which matches the same empty
				// literal stored on a miss.
				if (HttpContext.Current.Cache["MOSTRAR_ENLACES_MI_FACTURA"] == "")
					return null;
				return (ParametroNvDeSistema)HttpContext.Current.Cache["MOSTRAR_ENLACES_MI_FACTURA"];
			}
		}

		/// <summary>
		/// Replaces the cached parameter so later GetCacheMostrarEnlacesMiFactura calls return it
		/// without querying the store.
		/// </summary>
		public static void SetCacheMostrarEnlacesMiFactura(ParametroNvDeSistema newValue)
		{
			HttpContext.Current.Cache["MOSTRAR_ENLACES_MI_FACTURA"] = newValue;
		}

		/// <summary>
		/// Asks ServiciosUcfe once, then serves the boxed bool from the cache until a setter
		/// overwrites it or the cache removes the entry; the three getters below follow the same
		/// pattern with their own keys.
		/// </summary>
		public static bool GetCacheEsServicioEnLaNubeCylarix()
		{
			if (HttpContext.Current.Cache["EsServicioEnLaNubeCylarix"] == null)
			{
				bool value = BelreVex.Cfe.Common.Entities.ServiciosUcfe.EsServicioEnLaNubeCylarix();
				HttpContext.Current.Cache["EsServicioEnLaNubeCylarix"] = value;
				return (bool)HttpContext.Current.Cache["EsServicioEnLaNubeCylarix"];
			}
			else
			{
				return (bool)HttpContext.Current.Cache["EsServicioEnLaNubeCylarix"];
			}
		}

		public static void SetCacheEsServicioEnLaNubeCylarix(bool newValue)
		{
			HttpContext.Current.Cache["EsServicioEnLaNubeCylarix"] = newValue;
		}

		public static bool GetCacheEsInstalacionDeHomologacion()
		{
			if (HttpContext.Current.Cache["EsInstalacionDeHomologacion"] == null)
			{
				bool retorno = BelreVex.Cfe.Common.Entities.ServiciosUcfe.EsInstalacionDeHomologacion();
				HttpContext.Current.Cache["EsInstalacionDeHomologacion"] = retorno;
				return (bool)HttpContext.Current.Cache["EsInstalacionDeHomologacion"];
			}
			else
			{
				return (bool)HttpContext.Current.Cache["EsInstalacionDeHomologacion"];
			}
		}

		public static void SetCacheEsInstalacionDeHomologacion(bool newValue)
		{
			HttpContext.Current.Cache["EsInstalacionDeHomologacion"] = newValue;
		}

		public static bool GetCacheEsInstalacionDeTesting()
		{
			if (HttpContext.Current.Cache["EsInstalacionDeTesting"] == null)
			{
				bool retorno = BelreVex.Cfe.Common.Entities.ServiciosUcfe.EsInstalacionDeTesting();
				HttpContext.Current.Cache["EsInstalacionDeTesting"] = retorno;
				return (bool)HttpContext.Current.Cache["EsInstalacionDeTesting"];
			}
			else
			{
				return (bool)HttpContext.Current.Cache["EsInstalacionDeTesting"];
			}
		}

		public static void SetCacheEsInstalacionDeTesting(bool newValue)
		{
			HttpContext.Current.Cache["EsInstalacionDeTesting"] = newValue;
		}

		public static bool GetCacheEsInstanciaDeCylarix()
		{
			if (HttpContext.Current.Cache["EsInstanciaDeCylarix"] == null)
			{

				bool retorno = BelreVex.Cfe.Common.Entities.ServiciosUcfe.EsInstanciaDeCylarix();
				HttpContext.Current.Cache["EsInstanciaDeCylarix"] = retorno;
				return (bool)HttpContext.Current.Cache["EsInstanciaDeCylarix"];
			}
			else
				return (bool)HttpContext.Current.Cache["EsInstanciaDeCylarix"];
		}

		public static void SetCacheEsInstanciaDeCylarix(bool newValue)
		{
			HttpContext.Current.Cache["EsInstanciaDeCylarix"] = newValue;
		}

		/// <summary>
		/// Uses the same three-state slot as GetCacheMostrarEnlacesMiFactura, but the cache key
		/// differs from the parameter name CAMBIO_COLOR_TEMAS_APLICACION, so code that writes this
		/// entry must use the cache key.
		/// </summary>
		public static ParametroNvDeSistema GetCacheCambioColorTemas()
		{
			if (HttpContext.Current.Cache["ParametroNvDeSistemaCambioColorTemasActivo"] == null)
			{
				BelreVex.Cfe.Common.Entities.ParametroNvDeSistema parametro = BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get("CAMBIO_COLOR_TEMAS_APLICACION");
				if (parametro != null)
				{
					HttpContext.Current.Cache["ParametroNvDeSistemaCambioColorTemasActivo"] = parametro;
					return (ParametroNvDeSistema)HttpContext.Current.Cache["ParametroNvDeSistemaCambioColorTemasActivo"];
				}
				else
				{
					HttpContext.Current.Cache["ParametroNvDeSistemaCambioColorTemasActivo"] = "";
					return null;
				}
			}
			else
			{
				if (HttpContext.Current.Cache["ParametroNvDeSistemaCambioColorTemasActivo"] == "")
					return null;
				return (ParametroNvDeSistema)HttpContext.Current.Cache["ParametroNvDeSistemaCambioColorTemasActivo"];
			}
		}

		public static ParametroNvDeSistema GetCacheLogoAspectoVisual()
		{
			if (HttpContext.Current.Cache["ParametroNvDeSistemaImagenLogoAspectoVisual"] == null)
			{
				BelreVex.Cfe.Common.Entities.ParametroNvDeSistema parametro = BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get("IMAGEN_LOGO_ASPECTO_VISUAL");
				if (parametro != null)
				{
					HttpContext.Current.Cache["ParametroNvDeSistemaImagenLogoAspectoVisual"] = parametro;
					return (ParametroNvDeSistema)HttpContext.Current.Cache["ParametroNvDeSistemaImagenLogoAspectoVisual"];
				}
				else
				{
					HttpContext.Current.Cache["ParametroNvDeSistemaImagenLogoAspectoVisual"] = "";
					return null;
				}
			}
			else
			{
				if (HttpContext.Current.Cache["ParametroNvDeSistemaImagenLogoAspectoVisual"] == "")
					return null;
				return (ParametroNvDeSistema)HttpContext.Current.Cache["ParametroNvDeSistemaImagenLogoAspectoVisual"];
			}
		}

		/// <summary>
		/// Writes the same key the getter reads, so the next GetCacheLogoAspectoVisual call returns
		/// the new logo parameter.
		/// </summary>
		public static void SetCacheLogoAspectoVisual(ParametroNvDeSistema newValue)
		{
			HttpContext.Current.Cache["ParametroNvDeSistemaImagenLogoAspectoVisual"] = newValue;
		}

		public static ParametroNvDeSistema GetCacheMostrarLinkMobile()
		{
			if (HttpContext.Current.Cache["MOSTRAR_LINK_MOBILE"] == null)
			{
				BelreVex.Cfe.Common.Entities.ParametroNvDeSistema parametro = BelreVex.Cfe.Common.Entities.ParametroNvDeSistema.Get("MOSTRAR_LINK_MOBILE");
				if (parametro != null)
				{
					// Unlike the other entries, this one has a 24-hour sliding expiration: it
					// stays while it is read at least once a day and is reloaded from the store
					// after a day without access.
					HttpContext.Current.Cache.Insert("MOSTRAR_LINK_MOBILE", parametro, null, Cache.NoAbsoluteExpiration, TimeSpan.FromHours(24.00));
					return (BelreVex.Cfe.Common.Entities.ParametroNvDeSistema)HttpContext.Current.Cache["MOSTRAR_LINK_MOBILE"];
				}
				else
				{
					// The absent marker expires the same way, so a parameter created later is
					// picked up within 24 hours of the last read.
					HttpContext.Current.Cache.Insert("MOSTRAR_LINK_MOBILE", "", null, Cache.NoAbsoluteExpiration, TimeSpan.FromHours(24.00));
					return null;
				}
			}
			else
			{
				if (HttpContext.Current.Cache["MOSTRAR_LINK_MOBILE"] == "")
					return null;
				return (BelreVex.Cfe.Common.Entities.ParametroNvDeSistema)HttpContext.Current.Cache["MOSTRAR_LINK_MOBILE"];
			}
		}

	}
}
