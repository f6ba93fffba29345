using Cylarix.LibUcfe.Validation;
using Xunit;

namespace UcfeSuite.Tests.Libucfe
{
    public class ValidationTests
    {
        [Theory]
        [InlineData("210000000019", true)]
        [InlineData("210000000018", false)]   // wrong check digit
        [InlineData("21000000001X", false)]   // not only digits
        [InlineData("21000000019", false)]    // shorter than 12
        [InlineData("000000000000", false)]
        [InlineData("100000000040", false)]   // remainder 1: no check digit fits
        public void ValidatesARut(string rut, bool valid)
        {
            Assert.Equal(valid, VerificarReceptorValidator.ValidateRut(rut));
        }

        [Theory]
        [InlineData("12345672", true)]
        [InlineData("12345673", false)]       // wrong check digit
        [InlineData("1234561", true)]         // seven digits are left-padded
        [InlineData("123456721", false)]      // longer than 8
        [InlineData("00000000", false)]
        [InlineData("1234567A", false)]
        public void ValidatesACi(string ci, bool valid)
        {
            Assert.Equal(valid, VerificarReceptorValidator.ValidateCi(ci));
        }
    }
}
