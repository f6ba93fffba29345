using System;
using System.Reflection;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Homologacion;
using Cylarix.LibUcfe.Xml;
using Xunit;
namespace UcfeSuite.Tests.Homolog
{
    public class TmpTodos
    {
        [Theory]
        [InlineData("1.1.1")][InlineData("1.1.2")][InlineData("1.1.3")][InlineData("1.1.4")][InlineData("1.2.1")][InlineData("1.2.2")][InlineData("1.3.1")][InlineData("1.3.2")][InlineData("1.4")]
        [InlineData("8.1.1")][InlineData("8.1.2")][InlineData("8.1.3")][InlineData("8.1.4")][InlineData("8.2.1")][InlineData("8.2.2")][InlineData("8.3.1")]
        [InlineData("3.1.1")][InlineData("4.1.1")][InlineData("5.2.1")][InlineData("11.1.1")]
        public void Todos(string caso)
        {
            var metodo = typeof(GeneradorCasosHomologacion).GetMethod("LlenarCasoPrueba", BindingFlags.NonPublic | BindingFlags.Static);
            var e = new Empresa { Id = 7, Rut = "210000000017", RazonSocial = "X", CodigoCasaDgiPorDefecto = 1, DomicilioFiscal = "D" };
            try { metodo.Invoke(null, new object[] { e, caso, false }); }
            catch (TargetInvocationException ex) { throw new Exception(caso + ": " + ex.InnerException.GetType().Name + " " + ex.InnerException.Message); }
        }
    }
}
