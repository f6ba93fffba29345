/*
 * Builds a readable summary of what differs between two billing configurations by comparing them
 * field by field and concatenating localized Resource fragments. ShowConfigsDiff checks the scalar
 * fields in a fixed order, then the five mandatory-legend lists, and hands the wording for each
 * list to TestLeyendasObligatorias. A scalar field that did not change adds nothing to the result.
 * Both methods are private helpers of the partial controller and keep no state between calls.
 */
namespace GestionCFE.Controllers
{
	using System;
	using System.Collections.Generic;
	using System.Web.Http;
	using BelreVex.Cfe.Common;
	using BelreVex.Cfe.Common.Entities;
	using BelreVex.Cfe.Common.Xml;
	using GestionCFE.Utils;

	public partial class CFCController : ApiController
	{
		#region Auxiliary Methods

		/// <summary>
		/// Both configurations are read directly, so neither may be null. Each differing field
		/// appends its own fragment in declaration order, so the output order follows this method,
		/// not the order in which changes were made.
		/// </summary>
		private string ShowConfigsDiff( ConfiguracionFacturador oldConfig, ConfiguracionFacturador newConfig )
		{				
			// Built by repeated concatenation. It stays empty when no checked field differs.
			string result = "";

			// From/to fields follow one pattern: a label, the rendered old value, the from-to
			// separator, the rendered new value and the end-line fragment.
			if ( oldConfig.FormaPago != newConfig.FormaPago )
				result += $"{Resource.CFC_Config_ChangeFormaPago}{GetFormaPagoStr(oldConfig.FormaPago)}{Resource.CFC_Config_ChangeFromTo}{GetFormaPagoStr(newConfig.FormaPago)}{Resource.CFC_Config_ChangeEndLine}";
			if ( oldConfig.Moneda != newConfig.Moneda )
				result += $"{Resource.CFC_Config_ChangeMoneda}{GetMonedaStr(oldConfig.Moneda)}{Resource.CFC_Config_ChangeFromTo}{GetMonedaStr(newConfig.Moneda)}{Resource.CFC_Config_ChangeEndLine}";
			if ( oldConfig.IndFact != newConfig.IndFact )
				result += $"{Resource.CFC_Config_ChangeIndFact}{XmlUtils.ObtenerIndicadorFacturacion(oldConfig.IndFact)}{Resource.CFC_Config_ChangeFromTo}{XmlUtils.ObtenerIndicadorFacturacion(newConfig.IndFact)}{Resource.CFC_Config_ChangeEndLine}";
			if ( oldConfig.TipoCfe != newConfig.TipoCfe )
			{
				// A four-digit type code keeps only its first three digits as the type and sets
				// the contingencia flag. For example, 1011 becomes type 101 with contingencia
				// true, while 101 stays 101 with contingencia false.
				var tipoCfeOld = oldConfig.TipoCfe.GetValueOrDefault();
				bool contingenciaOld = false;
				// ToString on a null nullable gives an empty string, so a missing type never takes
				// this branch. GetValueOrDefault leaves it at 0, and the HasValue checks below
				// print the empty marker instead.
				if ( oldConfig.TipoCfe.ToString().Length == 4 )
				{
					tipoCfeOld = int.Parse( tipoCfeOld.ToString().Substring( 0, 3 ) );
					contingenciaOld = true;
				}
				var tipoCfeNew = newConfig.TipoCfe.GetValueOrDefault();
				bool contingenciaNew = false;
				if ( newConfig.TipoCfe.ToString().Length == 4 )
				{
					tipoCfeNew = int.Parse( tipoCfeNew.ToString().Substring( 0, 3 ) );
					contingenciaNew = true;
				}
				// The description is computed only for a side that has a value. A null side is
				// shown with the empty marker.
				result += $"{Resource.CFC_Config_ChangeTipoCfe}{( oldConfig.TipoCfe.HasValue ? XmlUtils.DescripcionTipoCfe((CfeTypes)tipoCfeOld, false, contingenciaOld) : Resource.CFC_Config_Empty )}{Resource.CFC_Config_ChangeFromTo}{( newConfig.TipoCfe.HasValue ? XmlUtils.DescripcionTipoCfe((CfeTypes)tipoCfeNew, false, contingenciaNew) : Resource.CFC_Config_Empty )}{Resource.CFC_Config_ChangeEndLine}";
			}
			if ( oldConfig.TipoCfeLuegoEmitir != newConfig.TipoCfeLuegoEmitir )
				result += $"{Resource.CFC_Config_ChangeTipoCfeLuegoEmitir}{GetTipoLuegoEmitirStr(oldConfig.TipoCfeLuegoEmitir)}{Resource.CFC_Config_ChangeFromTo}{GetTipoLuegoEmitirStr(newConfig.TipoCfeLuegoEmitir)}{Resource.CFC_Config_ChangeEndLine}";
			if ( oldConfig.Sucursal != newConfig.Sucursal )
			{
				// Branch ids of zero or less are not looked up. They, and any lookup that returns
				// null, are shown as the empty marker. A found branch is shown by its trimmed
				// CodigoComercio rather than its id.
				Sucursal oldSucursal = null;
				Sucursal newSucursal = null;
				if ( oldConfig.Sucursal > 0 )
					oldSucursal = Sucursal.Get( oldConfig.Sucursal );
				if ( newConfig.Sucursal > 0 )
					newSucursal = Sucursal.Get( newConfig.Sucursal );
				result += $"{Resource.CFC_Config_ChangeSucursal}{( oldSucursal != null ? oldSucursal.CodigoComercio.Trim() : Resource.CFC_Config_Empty )}{Resource.CFC_Config_ChangeFromTo}{( newSucursal != null ? newSucursal.CodigoComercio.Trim() : Resource.CFC_Config_Empty )}{Resource.CFC_Config_ChangeEndLine}";
			}
			// The comparison uses the raw strings, but the display trims them. A null or empty
			// terminal is shown as the empty marker.
			if ( oldConfig.Terminal != newConfig.Terminal )
				result += $"{Resource.CFC_Config_ChangeTerminal}{( String.IsNullOrEmpty( oldConfig.Terminal ) ? Resource.CFC_Config_Empty : oldConfig.Terminal.Trim() )}{Resource.CFC_Config_ChangeFromTo}{( String.IsNullOrEmpty( newConfig.Terminal ) ? Resource.CFC_Config_Empty : newConfig.Terminal.Trim() )}{Resource.CFC_Config_ChangeEndLine}";
			// Only a fixed notice is added here, without the old or new adenda ids.
			if ( oldConfig.IdAdendaPredefinida != newConfig.IdAdendaPredefinida )
				result += $"{Resource.CFC_Config_ChangeAdenda}";
			if ( oldConfig.UnidadMedida != newConfig.UnidadMedida )
				result += $"{Resource.CFC_Config_ChangeUnidadMedida}{( String.IsNullOrEmpty( oldConfig.UnidadMedida ) ? Resource.CFC_Config_Empty : oldConfig.UnidadMedida )}{Resource.CFC_Config_ChangeFromTo}{( String.IsNullOrEmpty( newConfig.UnidadMedida ) ? Resource.CFC_Cod_1 : newConfig.UnidadMedida )}{Resource.CFC_Config_ChangeEndLine}";
			// Flag changes add a single fragment: the change label, a yes/no word chosen only from
			// the new value, and a suffix for that flag. The old value is not shown, and no
			// end-line fragment is appended.
			if ( oldConfig.IvaAlDia != newConfig.IvaAlDia )
				result += $"{Resource.CFC_Config_ChangeValue}{( !newConfig.IvaAlDia ? Resource.CFC_Config_Negative : Resource.CFC_Config_Affirmative )}{Resource.CFC_Config_ChangeIvaTiempo}";
			if ( oldConfig.CamposAdicionales != newConfig.CamposAdicionales )
				result += $"{Resource.CFC_Config_ChangeValue}{( newConfig.CamposAdicionales ? Resource.CFC_Config_Negative : Resource.CFC_Config_Affirmative )}{Resource.CFC_Config_ChangeCamposAdicionales}";
			if ( oldConfig.MntBruto != newConfig.MntBruto )
				result += $"{Resource.CFC_Config_ChangeValue}{( newConfig.MntBruto ? Resource.CFC_Config_Negative : Resource.CFC_Config_Affirmative )}{Resource.CFC_Config_ChangeMntBruto}";
			if ( oldConfig.ExportacionServicios != newConfig.ExportacionServicios )
				result += $"{Resource.CFC_Config_ChangeValue}{( newConfig.ExportacionServicios ? Resource.CFC_Config_Negative : Resource.CFC_Config_Affirmative )}{Resource.CFC_Config_ChangeExportacionServicios}";
			if ( oldConfig.Redondeo != newConfig.Redondeo )
				result += $"{Resource.CFC_Config_ChangeValue}{( newConfig.Redondeo ? Resource.CFC_Config_Negative : Resource.CFC_Config_Affirmative )}{Resource.CFC_Config_ChangeRedondeo}";
			if ( oldConfig.NombreSucursalEnXml != newConfig.NombreSucursalEnXml )
				result += $"{Resource.CFC_Config_ChangeValue}{( newConfig.NombreSucursalEnXml ? Resource.CFC_Config_Negative : Resource.CFC_Config_Affirmative )}{Resource.CFC_Config_ChangeNombreSucursalEnXml}";
			if ( oldConfig.MantenerFechaLuegoDeEmitir != newConfig.MantenerFechaLuegoDeEmitir )
				result += $"{Resource.CFC_Config_ChangeValue}{( newConfig.MantenerFechaLuegoDeEmitir ? Resource.CFC_Config_Negative : Resource.CFC_Config_Affirmative )}{Resource.CFC_Config_ChangeReasignFechaLuegoEmitir}";
			if ( oldConfig.UsarTipoCambioBcu != newConfig.UsarTipoCambioBcu )
				result += $"{Resource.CFC_Config_ChangeValue}{( newConfig.UsarTipoCambioBcu ? Resource.CFC_Config_Negative : Resource.CFC_Config_Affirmative )}{Resource.CFC_Config_ChangeConsultarBcu}";
			// Each legend list is first checked with CompareLeyendasObligatoriasChange. Only when
			// that reports a change is the wording from TestLeyendasObligatorias appended, using
			// the add/remove/compare resources for that list.
			if ( CompareLeyendasObligatoriasChange( oldConfig.LeyendasObligatoriasCFE, newConfig.LeyendasObligatoriasCFE ) )
			{
				result += TestLeyendasObligatorias( oldConfig.LeyendasObligatoriasCFE, newConfig.LeyendasObligatoriasCFE, Resource.CFC_Config_ChangeLeyendaDelCFE, Resource.CFC_Config_RemoveLeyendaDelCFE, Resource.CFC_Config_ChangesLeyendasObliEnCFE );
			}
			if ( CompareLeyendasObligatoriasChange( oldConfig.LeyendasObligatoriasEmisor, newConfig.LeyendasObligatoriasEmisor ) )
			{
				result += TestLeyendasObligatorias( oldConfig.LeyendasObligatoriasEmisor, newConfig.LeyendasObligatoriasEmisor, Resource.CFC_Config_ChangeLeyendasDelEmisor, Resource.CFC_Config_RemoveLeyendasDelEmisor, Resource.CFC_Config_ChangesLeyendasObliEnEmisor);
			}
			if ( CompareLeyendasObligatoriasChange( oldConfig.LeyendasObligatoriasCliente, newConfig.LeyendasObligatoriasCliente ) )
			{
				result += TestLeyendasObligatorias( oldConfig.LeyendasObligatoriasCliente, newConfig.LeyendasObligatoriasCliente, Resource.CFC_Config_ChangeLeyendaDelCliente, Resource.CFC_Config_RemoveLeyendaDelCliente, Resource.CFC_Config_ChangesLeyendasObliEnCliente);
			}
			if ( CompareLeyendasObligatoriasChange( oldConfig.LeyendasObligatoriasProducto, newConfig.LeyendasObligatoriasProducto ) )
			{
				result += TestLeyendasObligatorias( oldConfig.LeyendasObligatoriasProducto, newConfig.LeyendasObligatoriasProducto, Resource.CFC_Config_ChangeLeyendaDelProducto, Resource.CFC_Config_RemoveLeyendaDelProducto, Resource.CFC_Config_ChangesLeyendasObliEnProducto);
			}
			if ( CompareLeyendasObligatoriasChange( oldConfig.LeyendasObligatoriasAdenda, newConfig.LeyendasObligatoriasAdenda ) )
			{
				result += TestLeyendasObligatorias( oldConfig.LeyendasObligatoriasAdenda, newConfig.LeyendasObligatoriasAdenda, Resource.CFC_Config_ChangeLeyendaDeLaAdenda, Resource.CFC_Config_RemoveLeyendaDeLaAdenda, Resource.CFC_Config_ChangesLeyendasObliEnAdenda );
			}
			// An empty string means no reported difference.
			return result;
		}

		/// <summary>
		/// Chooses the wording from list sizes alone, never from contents. For example, old null
		/// and new [4] gives addChange; old [1,2] and new null gives removeChange; old [1] and new
		/// [2] gives compareChange. When both lists are empty, both addChange and removeChange are
		/// appended.
		/// </summary>
		private string TestLeyendasObligatorias( List<int> oldLeyendas, List<int> newLeyendas, string addChange, string removeChange, string compareChange )
		{
			// The null-conditional count makes a null list behave like an empty one instead of
			// throwing.
			var lenOld = oldLeyendas?.Count ?? 0;
			var lenNew = newLeyendas?.Count ?? 0;
			string result = "";
			if ( lenOld == 0 )
			{
				result += addChange;
			}
			if ( lenNew == 0 )
			{
				result += removeChange;
			}
			if ( lenNew > 0 && lenOld > 0 )
			{
				result += compareChange;
			}
			return result;
		}
		#endregion
	}
}
