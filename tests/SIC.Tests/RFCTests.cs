using RFC;
using Xunit;

namespace SIC.Tests
{
    // The two public RFC calls: clsRFC for a person, PersonaMoral for a company.
    public class RFCTests
    {
        [Fact]
        public void RFCDePersonaFisica()
        {
            Assert.Equal("GODE561231GR8", new clsRFC().CalcularRFC("EMMA", "GOMEZ", "DIAZ", "31/12/1956"));
            Assert.Equal("PELJ8503152A3", new clsRFC().CalcularRFC("Juan", "Pérez", "López", "15/03/1985"));
            // JOSE is a common first name: the initial comes from LUIS.
            Assert.StartsWith("HEGL701201", new clsRFC().CalcularRFC("JOSE LUIS", "HERNANDEZ", "GARCIA", "01/12/1970"));
        }

        [Fact]
        public void RFCDePersonaMoral()
        {
            PersonaMoral moral = new PersonaMoral();
            Assert.Equal(" SAT970701NN3", moral.RetornaLetrasFinalesRFC("SERVICIO DE ADMINISTRACION TRIBUTARIA", "97/07/01"));
            Assert.Equal(" ASI9501315X2", moral.RetornaLetrasFinalesRFC("ACME SISTEMAS S.A. DE C.V.", "95/01/31"));
            // A number and a Roman numeral are read as words.
            Assert.Equal(" FCV010203MY6", moral.RetornaLetrasFinalesRFC("FARMACIA 123 S.A. DE C.V.", "01/02/03"));
            Assert.Equal(" LCA880808DCA", moral.RetornaLetrasFinalesRFC("LUIS XIV SA DE CV", "88/08/08"));
            // More than three words: the first three give the letters.
            Assert.StartsWith(" GIM050607", moral.RetornaLetrasFinalesRFC("GRUPO INDUSTRIAL MEXICANO DEL NORTE", "05/06/07"));
        }
    }
}
