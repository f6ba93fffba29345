/*
 * Checks the WCF contract IServiciosPos2000 by reflection. It has exactly three operations, and
 * each one has a single MapExceptionToFaultAttribute. That attribute turns an ApplicationException
 * into a FaultException of ApplicationFault with the same message, and maps no other exception.
 */
using System;
using System.Linq;
using System.ServiceModel;
using BelreVex.Cfe.Common.Services.Wcf;
using BelreVex.Cfe.ServicioUcfePos2000.Common.Services;
using Pos2000Fault = BelreVex.Cfe.ServicioUcfePos2000.Common.Services.Wcf.ApplicationFault;
using Xunit;

namespace UcfeSuite.Tests.Pos2000
{
    public class ServiciosPos2000ContractTests
    {
        [Fact]
        public void EveryOperationMapsApplicationExceptionToItsFault()
        {
            var operations = typeof(IServiciosPos2000).GetMethods();
            Assert.Equal(3, operations.Length);
            foreach (var operation in operations)
            {
                var map = operation.GetCustomAttributes(typeof(MapExceptionToFaultAttribute), false).Cast<MapExceptionToFaultAttribute>().Single();
                var fault = Assert.IsType<FaultException<Pos2000Fault>>(map.ToFault(new ApplicationException("terminal ocupada"), null));
                Assert.Equal("terminal ocupada", fault.Detail.Message);
                // Any other exception type gives null, so it is left to the default fault
                // handling.
                Assert.Null(map.ToFault(new InvalidOperationException("otro"), null));
            }
        }
    }
}
