/*
 * Builds a readable summary of how two Caja records differ, for the partial EntityServices class.
 * DescribeChanges compares the fields one by one and appends an entry for each field whose value
 * differs. Both records are only read. The only outside lookup is Sucursal.Get, which runs only
 * when the branch ids differ. When nothing differs, the result is an empty string.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.ServiceModel;
using Microsoft.IdentityModel.Tokens;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal.SqlServer;
using System.Security.Claims;

namespace BelreVex.Cfe.Core.Services
{
	public partial class EntityServices : BaseServices, IEntityServices
	{
        #region private methods
        /// <summary>
        /// Both arguments must be non-null, because every field is read directly from them. Each
        /// entry ends with " | ", so the result keeps that trailing separator, for example
        /// "CodigoTerminal: T1 -&gt; T2 | PuedeAnularCfe: Si | ". The checks run in a fixed order,
        /// and that order sets the order of the entries in the result.
        /// </summary>
        private string DescribeChanges(Caja cajaOrig, Caja cajaDest) {
            // The entries are added with repeated string concatenation, so the cost grows with the
            // number of differing fields.
            string cambios = "";
            // The branch ids are compared, but the entry shows branch names. Each name comes from
            // a Sucursal.Get lookup made only on this path. If a lookup returns null, that side
            // prints as an empty string.
            if (cajaOrig.IdSucursal != cajaDest.IdSucursal) {
                var sucursalOrig = Sucursal.Get(cajaOrig.IdSucursal);
                var sucursalDest = Sucursal.Get(cajaDest.IdSucursal);
                cambios += "Sucursal: " + (sucursalOrig?.Name ?? "") + " -> " + (sucursalDest?.Name ?? "") + " | ";
            }
            // Strings are compared with the string equality operator, which is ordinal and
            // case-sensitive. A null value and an empty value count as different, yet both print
            // as "", which gives an entry like "CodigoTerminal:  -> ".
            if (cajaOrig.CodigoTerminal != cajaDest.CodigoTerminal)
                cambios += "CodigoTerminal: " + (cajaOrig.CodigoTerminal ?? "") + " -> " + (cajaDest.CodigoTerminal ?? "") + " | ";
			if (cajaOrig.CodigoTerminalPos2000 != cajaDest.CodigoTerminalPos2000)
				cambios += "CodigoTerminalPos2000: " + (cajaOrig.CodigoTerminalPos2000 ?? "") + " -> " + (cajaDest.CodigoTerminalPos2000 ?? "") + " | ";
			// For this nullable flag, only the new value is printed. Both null and false print as
			// "No".
			if (cajaOrig.Deshabilitada != cajaDest.Deshabilitada)
                cambios += "Deshabilitada: " + (cajaDest.Deshabilitada.HasValue && cajaDest.Deshabilitada.Value ? "Si" : "No") + " | ";
            // For the plain boolean flags here and below, only the new value appears, as "Si" or
            // "No". The old value is implied because the two must differ.
            if (cajaOrig.PuedeAnularCfe != cajaDest.PuedeAnularCfe)
                cambios += "PuedeAnularCfe: " + (cajaDest.PuedeAnularCfe ? "Si" : "No") + " | ";
            if (cajaOrig.PuedeEnviarCfeFirmado != cajaDest.PuedeEnviarCfeFirmado)
                cambios += "PuedeEnviarCfeFirmado: " + (cajaDest.PuedeEnviarCfeFirmado ? "Si" : "No") + " | ";
			if (cajaOrig.PuedeSolicitarCertificado != cajaDest.PuedeSolicitarCertificado)
				cambios += "PuedeSolicitarCertificado: " + (cajaDest.PuedeSolicitarCertificado ? "Si" : "No") + " | ";
			if (cajaOrig.PuedeSolicitarClaveCert != cajaDest.PuedeSolicitarClaveCert)
				cambios += "PuedeSolicitarClaveCert: " + (cajaDest.PuedeSolicitarClaveCert ? "Si" : "No") + " | ";
			if (cajaOrig.PuedeSolicitarFirmaCfe != cajaDest.PuedeSolicitarFirmaCfe)
				cambios += "PuedeSolicitarFirmaCfe: " + (cajaDest.PuedeSolicitarFirmaCfe ? "Si" : "No") + " | ";
			if (cajaOrig.PuedeSolicitarRango != cajaDest.PuedeSolicitarRango)
				cambios += "PuedeSolicitarRango: " + (cajaDest.PuedeSolicitarRango ? "Si" : "No") + " | ";
			// GetValueOrDefault turns null into the type's default before comparing. A null range
			// next to a zero range therefore adds no entry. A change from null to 50 prints as
			// "RangoCae101: 0 -> 50". The same pattern covers every RangoCae field through
			// RangoCae153.
			if (cajaOrig.RangoCae101.GetValueOrDefault() != cajaDest.RangoCae101.GetValueOrDefault())
				cambios += $"RangoCae101: {cajaOrig.RangoCae101.GetValueOrDefault()} -> {cajaDest.RangoCae101.GetValueOrDefault()} | ";
			if (cajaOrig.RangoCae102.GetValueOrDefault() != cajaDest.RangoCae102.GetValueOrDefault())
				cambios += $"RangoCae102: {cajaOrig.RangoCae102.GetValueOrDefault()} -> {cajaDest.RangoCae102.GetValueOrDefault()} | ";
			if (cajaOrig.RangoCae103.GetValueOrDefault() != cajaDest.RangoCae103.GetValueOrDefault())
				cambios += $"RangoCae103: {cajaOrig.RangoCae103.GetValueOrDefault()} -> {cajaDest.RangoCae103.GetValueOrDefault()} | ";
			if (cajaOrig.RangoCae111.GetValueOrDefault() != cajaDest.RangoCae111.GetValueOrDefault())
				cambios += $"RangoCae111: {cajaOrig.RangoCae111.GetValueOrDefault()} -> {cajaDest.RangoCae111.GetValueOrDefault()} | ";
			if (cajaOrig.RangoCae112.GetValueOrDefault() != cajaDest.RangoCae112.GetValueOrDefault())
				cambios += $"RangoCae112: {cajaOrig.RangoCae112.GetValueOrDefault()} -> {cajaDest.RangoCae112.GetValueOrDefault()} | ";
			if (cajaOrig.RangoCae113.GetValueOrDefault() != cajaDest.RangoCae113.GetValueOrDefault())
				cambios += $"RangoCae113: {cajaOrig.RangoCae113.GetValueOrDefault()} -> {cajaDest.RangoCae113.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae181.GetValueOrDefault() != cajaDest.RangoCae181.GetValueOrDefault())
                cambios += $"RangoCae181: {cajaOrig.RangoCae181.GetValueOrDefault()} -> {cajaDest.RangoCae181.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae182.GetValueOrDefault() != cajaDest.RangoCae182.GetValueOrDefault())
                cambios += $"RangoCae182: {cajaOrig.RangoCae182.GetValueOrDefault()} -> {cajaDest.RangoCae182.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae121.GetValueOrDefault() != cajaDest.RangoCae121.GetValueOrDefault())
                cambios += $"RangoCae121: {cajaOrig.RangoCae121.GetValueOrDefault()} -> {cajaDest.RangoCae121.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae122.GetValueOrDefault() != cajaDest.RangoCae122.GetValueOrDefault())
                cambios += $"RangoCae122: {cajaOrig.RangoCae122.GetValueOrDefault()} -> {cajaDest.RangoCae122.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae123.GetValueOrDefault() != cajaDest.RangoCae123.GetValueOrDefault())
                cambios += $"RangoCae123: {cajaOrig.RangoCae123.GetValueOrDefault()} -> {cajaDest.RangoCae123.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae124.GetValueOrDefault() != cajaDest.RangoCae124.GetValueOrDefault())
                cambios += $"RangoCae124: {cajaOrig.RangoCae124.GetValueOrDefault()} -> {cajaDest.RangoCae124.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae131.GetValueOrDefault() != cajaDest.RangoCae131.GetValueOrDefault())
                cambios += $"RangoCae131: {cajaOrig.RangoCae131.GetValueOrDefault()} -> {cajaDest.RangoCae131.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae132.GetValueOrDefault() != cajaDest.RangoCae132.GetValueOrDefault())
                cambios += $"RangoCae132: {cajaOrig.RangoCae132.GetValueOrDefault()} -> {cajaDest.RangoCae132.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae133.GetValueOrDefault() != cajaDest.RangoCae133.GetValueOrDefault())
                cambios += $"RangoCae133: {cajaOrig.RangoCae133.GetValueOrDefault()} -> {cajaDest.RangoCae133.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae141.GetValueOrDefault() != cajaDest.RangoCae141.GetValueOrDefault())
                cambios += $"RangoCae141: {cajaOrig.RangoCae141.GetValueOrDefault()} -> {cajaDest.RangoCae141.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae142.GetValueOrDefault() != cajaDest.RangoCae142.GetValueOrDefault())
                cambios += $"RangoCae142: {cajaOrig.RangoCae142.GetValueOrDefault()} -> {cajaDest.RangoCae142.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae143.GetValueOrDefault() != cajaDest.RangoCae143.GetValueOrDefault())
                cambios += $"RangoCae143: {cajaOrig.RangoCae143.GetValueOrDefault()} -> {cajaDest.RangoCae143.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae151.GetValueOrDefault() != cajaDest.RangoCae151.GetValueOrDefault())
                cambios += $"RangoCae151: {cajaOrig.RangoCae151.GetValueOrDefault()} -> {cajaDest.RangoCae151.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae152.GetValueOrDefault() != cajaDest.RangoCae152.GetValueOrDefault())
                cambios += $"RangoCae152: {cajaOrig.RangoCae152.GetValueOrDefault()} -> {cajaDest.RangoCae152.GetValueOrDefault()} | ";
            if (cajaOrig.RangoCae153.GetValueOrDefault() != cajaDest.RangoCae153.GetValueOrDefault())
                cambios += $"RangoCae153: {cajaOrig.RangoCae153.GetValueOrDefault()} -> {cajaDest.RangoCae153.GetValueOrDefault()} | ";
            // As with the other flags, only the new monitoring state is written.
            if (cajaOrig.MonitoreoDeshabilitado != cajaDest.MonitoreoDeshabilitado)
                cambios += "MonitoreoDeshabilitado: " + (cajaDest.MonitoreoDeshabilitado ? "Si" : "No") + " | ";
            // A missing reason on either side prints as an empty string.
            if (cajaOrig.RazonMonitoreoDeshabilitado != cajaDest.RazonMonitoreoDeshabilitado)
                cambios += "RazonMonitoreoDeshabilitado: " + (cajaOrig.RazonMonitoreoDeshabilitado ?? "") + " -> " + (cajaDest.RazonMonitoreoDeshabilitado ?? "") + " | ";
            // The check compares the full nullable value, time included, but each side prints only
            // as yyyy-MM-dd. If only the time of day differs, the entry shows the same date on
            // both sides. A missing date prints as an empty string.
            if (cajaOrig.MonitorearAPartirDe != cajaDest.MonitorearAPartirDe)
                cambios += "MonitorearAPartirDe: " + (cajaOrig.MonitorearAPartirDe.HasValue ? cajaOrig.MonitorearAPartirDe.Value.ToString("yyyy-MM-dd") : "") + " -> " + (cajaDest.MonitorearAPartirDe.HasValue ? cajaDest.MonitorearAPartirDe.Value.ToString("yyyy-MM-dd") : "") + " | ";
            // For the key and the vector fields, only the field name is added. Neither the old nor
            // the new value goes into the result.
            if (cajaOrig.ClaveInboxWs != cajaDest.ClaveInboxWs)
                cambios += "ClaveInboxWs | ";
            if (cajaOrig.VectorInicializacionInboxWs != cajaDest.VectorInicializacionInboxWs)
                cambios += "VectorInicializacionInboxWs | ";
            // Enum.GetName turns each side into its member name. A value that matches no defined
            // member gives null, which prints as an empty string.
            if (cajaOrig.TipoActualizacionUcfeCliente != cajaDest.TipoActualizacionUcfeCliente)
                cambios += "TipoActualizacionUcfeCliente: " + Enum.GetName(typeof(TipoActualizacionUcfeCliente), cajaOrig.TipoActualizacionUcfeCliente) + " -> " + Enum.GetName(typeof(TipoActualizacionUcfeCliente), cajaDest.TipoActualizacionUcfeCliente) + " | ";
            if (cajaOrig.ActualizacionHabilitada != cajaDest.ActualizacionHabilitada)
                cambios += "ActualizacionHabilitada: " + (cajaDest.ActualizacionHabilitada ? "Si" : "No") + " | ";
            // The four last-connection fields are read through the null-conditional operator. If
            // DatosUltimaConexion is null on both sides, no entry is added. If it is null on one
            // side only, that side counts as null and prints as "", so any value on the other side
            // adds an entry.
            if (cajaOrig.DatosUltimaConexion?.VersionUcfeCliente != cajaDest.DatosUltimaConexion?.VersionUcfeCliente)
                cambios += "VersionUcfeCliente: " + (cajaOrig.DatosUltimaConexion?.VersionUcfeCliente ?? "") + " -> " + (cajaDest.DatosUltimaConexion?.VersionUcfeCliente ?? "") + " | ";
            if (cajaOrig.DatosUltimaConexion?.SistemaOperativo != cajaDest.DatosUltimaConexion?.SistemaOperativo)
                cambios += "SistemaOperativo: " + (cajaOrig.DatosUltimaConexion?.SistemaOperativo ?? "") + " -> " + (cajaDest.DatosUltimaConexion?.SistemaOperativo ?? "") + " | ";
            if (cajaOrig.DatosUltimaConexion?.VersionNetFramework != cajaDest.DatosUltimaConexion?.VersionNetFramework)
                cambios += "VersionNetFramework: " + (cajaOrig.DatosUltimaConexion?.VersionNetFramework ?? "") + " -> " + (cajaDest.DatosUltimaConexion?.VersionNetFramework ?? "") + " | ";
            if (cajaOrig.DatosUltimaConexion?.VersionBaseSQL != cajaDest.DatosUltimaConexion?.VersionBaseSQL)
                cambios += "VersionBaseSQL: " + (cajaOrig.DatosUltimaConexion?.VersionBaseSQL ?? "") + " -> " + (cajaDest.DatosUltimaConexion?.VersionBaseSQL ?? "") + " | ";

            // The string goes back to the caller as built, trailing separator included. An empty
            // result means no field differed, or that differences existed only in fields this
            // method does not check.
            return cambios;
        }

        #endregion
    }
}
