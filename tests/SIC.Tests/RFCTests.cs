using RFC;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Entidades;
using Xunit;

namespace SIC.Tests
{
    // The two public RFC calls: clsRFC for a person, PersonaMoral for a company; and the CURP.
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
            // CID is not a well-formed Roman numeral: it stays a word.
            Assert.StartsWith(" FCI050410", moral.RetornaLetrasFinalesRFC("FERRETERIA EL CID S. DE R.L.", "05/04/10"));
            // A leading space, two spaces, or a period before a space, in the name make no empty word.
            Assert.StartsWith(" ASI950131", moral.RetornaLetrasFinalesRFC(" ACME SISTEMAS INDUSTRIALES", "95/01/31"));
            Assert.StartsWith(" ASI950131", moral.RetornaLetrasFinalesRFC("ACME  SISTEMAS INDUSTRIALES", "95/01/31"));
            Assert.StartsWith(" ACM950131", moral.RetornaLetrasFinalesRFC("ACME CORP. MEXICO", "95/01/31"));
        }

        [Fact]
        public void CURPComoLaArmaRegistro()
        {
            // registro.generaCURP: bsnPaciente.construyeCURP, then its vowel X shift and inconvenient word.
            string Curp(string paterno, string materno, string nombre, string fecha, string sexo)
            {
                string curp = new bsnPaciente().construyeCURP(paterno, materno, nombre, fecha, sexo, "DF");
                if (paterno.Substring(1).IndexOfAny("AEIOU".ToCharArray()) < 0)
                    curp = curp.Substring(0, 1) + "X" + curp.Substring(1, 2) + curp.Substring(4);
                string sust = new PalabrasIncovenientes().obtenerPalabraSustituida(curp.Substring(0, 4));
                return string.IsNullOrEmpty(sust) ? curp : sust + curp.Substring(4);
            }
            // MARIA of a compound name and the particles of a surname are skipped.
            Assert.Equal("TODG850315MDFRZD02", Curp("TORRES", "DIAZ", "MARIA GUADALUPE", "85/03/15", "M"));
            Assert.Equal("CURJ700120HDFRMN01", Curp("DE LA CRUZ", "RAMOS", "JUAN", "70/01/20", "H"));
            // No inner vowel (one X), an inconvenient word (CASTAÑEDA as registro cleans it); the
            // check digit is the library's, from before registro's changes, so 17 characters are checked.
            Assert.StartsWith("FXML900202HDFLRS0", Curp("FLYNN", "MORA", "LUIS", "90/02/02", "H"));
            Assert.StartsWith("BXCA751130MDFRSN0", Curp("BRAVO", "CASTAXEDA", "ANA", "75/11/30", "M"));
        }
    }
}
