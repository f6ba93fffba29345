/*
 * Tests how the CaeRanges.CaeRangeRequest type packs a SolicitudRangosCae into an ISO 8583 request
 * and checks a response. The type is reached only by reflection from the LibUcfe assembly.
 * NewRequest builds a request with fixed values, and Call invokes its public methods, unwrapping
 * TargetInvocationException.
 */
using System;
using System.Reflection;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Entities;
using Trx.Messaging.Iso8583;
using Xunit;

namespace UcfeSuite.Tests.Libucfe
{
    /// <summary>The CAE range request that the range scheduler sends to the UCFE server (CaeRanges.CaeRangeRequest).</summary>
    public class CaeRangeRequestTests
    {
        private static object NewRequest()
        {
            // The type is looked up by name in the LibUcfe assembly, and the true argument lets
            // Activator use a non-public constructor.
            object request = Activator.CreateInstance(typeof(LibUcfeSettings).Assembly.GetType("CaeRanges.CaeRangeRequest"), true);
            // Terminal and branch carry surrounding spaces so the packing tests can show they are
            // trimmed.
            request.GetType().GetProperty("Solicitud").SetValue(request, new SolicitudRangosCae
            {
                CfeType = 101, Trace = 42, RequestDate = new DateTime(2024, 11, 25), Terminal = " T1 ", Sucursal = " S1 "
            });
            return request;
        }

        private static object Call(object request, string method, params object[] args)
        {
            try
            {
                return request.GetType().GetMethod(method).Invoke(request, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        [Fact]
        public void PacksTheCfeTypeTraceAndTrimmedTerminalAndBranch()
        {
            var message = (Iso8583Message)Call(NewRequest(), "CreateRequestMessage");

            // The request is message type 220, with type, trace, date, terminal and branch in
            // fields 3, 11, 13, 41 and 42.
            Assert.Equal(220, message.MessageTypeIdentifier);
            Assert.Equal("101", message.Fields[3].ToString());
            Assert.Equal("42", message.Fields[11].ToString());
            Assert.Equal("20241125", message.Fields[13].ToString());
            Assert.Equal("T1", message.Fields[41].ToString());
            Assert.Equal("S1", message.Fields[42].ToString());
        }

        [Fact]
        public void PacksASingleDigitMonthAndDayAsEightDigits()
        {
            object request = NewRequest();
            ((SolicitudRangosCae)request.GetType().GetProperty("Solicitud").GetValue(request)).RequestDate = new DateTime(2025, 1, 5);

            var message = (Iso8583Message)Call(request, "CreateRequestMessage");

            // The date is packed as yyyyMMdd, so a single-digit month and day are zero-padded to
            // keep eight digits.
            Assert.Equal("20250105", message.Fields[13].ToString());
        }

        [Fact]
        public void RefusesAResponseWithoutResponseCode()
        {
            // The response carries the trace in field 11 but no field 39, which HandleResponse
            // refuses with an ApplicationException naming that field.
            var response = new Iso8583Message(230);
            response.Fields.Add(11, "42");

            var error = Assert.Throws<ApplicationException>(() => Call(NewRequest(), "HandleResponse", response));
            Assert.Contains("Field 39", error.Message);
        }
    }
}
