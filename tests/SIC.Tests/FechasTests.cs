using System;
using utileriaFechas;
using Xunit;

namespace SIC.Tests
{
    // Las reglas de fecha de las pantallas de captura, como registro y citasPte1 llaman a operacionesFechas.
    public class FechasTests
    {
        private static readonly operacionesFechas fechas = operacionesFechas.getInstance();

        [Fact]
        public void NacimientoPosteriorAHoySeRechazaYHoySeAcepta()
        {
            string hoy = DateTime.Now.ToString("dd/MM/yyyy");
            Assert.True(fechas.fechaMayorQue("DD/MM/AAAA", DateTime.Now.AddDays(1).ToString("dd/MM/yyyy"), hoy));
            Assert.False(fechas.fechaMayorQue("DD/MM/AAAA", hoy, hoy));
            // 13/01 is after 12/02 read as month/day, so day and month must not be swapped.
            Assert.False(fechas.fechaMayorQue("DD/MM/AAAA", "13/01/2020", "12/02/2020"));
        }

        [Fact]
        public void ConsultaConMasDeNoventaDiasEsMenorQueElLimite()
        {
            string limite = DateTime.Now.AddDays(-90).ToString("dd/MM/yyyy");
            Assert.True(fechas.fechaMenorQue("DD/MM/AAAA", DateTime.Now.AddDays(-91).ToString("dd/MM/yyyy"), limite));
            Assert.False(fechas.fechaMenorQue("DD/MM/AAAA", limite, limite));
        }

        [Fact]
        public void ConvierteEntreDDMMAAAAyAAAAMMDD()
        {
            Assert.Equal("20240305", fechas.convierteFechaString("DD/MM/AAAA", "AAAAMMDD", "05/03/2024 14:10:00"));
            Assert.Equal("05/03/2024", fechas.convierteFechaString("AAAAMMDD", "DD/MM/AAAA", "20240305"));
        }
    }
}
