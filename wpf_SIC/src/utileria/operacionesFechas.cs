using System;
using System.Globalization;

namespace utileriaFechas
{
    /// <summary>
    /// Comparación y conversión de fechas escritas con los formatos de dateUtil
    /// (DD/MM/AAAA, AAAAMMDD). Una fecha que trae hora solo cuenta por su parte de fecha.
    /// </summary>
    public class operacionesFechas
    {
        private static operacionesFechas instancia;

        public static operacionesFechas getInstance()
        {
            if (instancia == null)
                instancia = new operacionesFechas();
            return instancia;
        }

        /// <summary>
        /// Cierto cuando fecha es posterior a fechaRef; el mismo día no es mayor.
        /// </summary>
        public bool fechaMayorQue(String formato, String fecha, String fechaRef)
        {
            return convierteFecha(formato, fecha) > convierteFecha(formato, fechaRef);
        }

        /// <summary>
        /// Cierto cuando fecha es anterior a fechaRef; el mismo día no es menor.
        /// </summary>
        public bool fechaMenorQue(String formato, String fecha, String fechaRef)
        {
            return convierteFecha(formato, fecha) < convierteFecha(formato, fechaRef);
        }

        public String convierteFechaString(String formatoOrigen, String formatoDestino, String fecha)
        {
            return convierteFecha(formatoOrigen, fecha).ToString(formatoNet(formatoDestino), CultureInfo.InvariantCulture);
        }

        private DateTime convierteFecha(String formato, String fecha)
        {
            DateTime resultado;
            String parteFecha = fecha.Trim().Split(' ')[0];
            if (DateTime.TryParseExact(parteFecha, formatoNet(formato), CultureInfo.InvariantCulture, DateTimeStyles.None, out resultado))
                return resultado;
            return DateTime.Parse(fecha).Date;
        }

        private String formatoNet(String formato)
        {
            return formato.Replace("DD", "dd").Replace("AAAA", "yyyy");
        }
    }
}
