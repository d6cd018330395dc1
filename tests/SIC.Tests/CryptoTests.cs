using System;
using System.Text;
using wpf_SIC.App_Code.Cifrado;
using Xunit;

namespace SIC.Tests
{
    public class CryptoTests
    {
        // The session key round trip that Comunication uses for every request and reply body.
        [Fact]
        public void CifradoAESConLlaveDeSesionIdaYVuelta()
        {
            string llave = Crypto.generaLlave();
            string datos = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"cvePaciente\":\"ABC\"}"));
            string cifrado = Convert.ToBase64String(Crypto.encripta_AES(datos, llave));
            Assert.NotEqual(datos, cifrado);
            Assert.Equal(datos, Crypto.desencripta_AES(cifrado, llave));
        }
    }
}
