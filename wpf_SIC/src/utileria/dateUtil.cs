using System;

namespace wpf_SIC.Utileria
{
    /// <summary>
    /// Date format checks for year-month-day strings; the separated forms are stripped and checked
    /// through the eight-digit form.
    /// </summary>
    public class dateUtil
    {
        //Metodos para la validación del formato de las fechas
        #region metodos

        /// <summary>
        /// Función que especificando un formato será
        /// evaluada la fecha y devolverá cierto si
        /// es una fecha válida y falso si no es una fecha válida.
        /// </summary>
        /// <param name="formato">Formato soportado:
        /// AAAAMMDD
        /// AAAA-MM-DD
        /// AAAA/MM/DD
        /// 
        /// </param>
        /// <param name="fecha">
        /// La fecha a evaluar en el formato indicado.
        /// </param>
        /// <returns></returns>
        public static bool validafechaFormato(String formato, String fecha)
        {
            // Matching is case-insensitive through ToUpper, so "aaaammdd" is accepted; an unknown
            // format throws instead of returning false.
            switch (formato.ToUpper())
            {
                case "AAAAMMDD":
                    return validaFecha1(fecha);
                case "AAAA-MM-DD":
                    return validaFecha2(fecha);
                case "AAAA/MM/DD":
                    return validaFecha3(fecha);
                default:

                 throw  new NotImplementedException("El formato no es soportado o no tiene implementacion.");   
            }

        }

        /// <summary>
        /// Metodo que valida el formato yyyymmdd evaluando sin
        /// caracteres separadores como ( - , / )
        /// Evalua: contiene una longitud de 8 caracteres, que el año se encuentre
        /// dentro de los mismos, el mes y el dia valido, tambien
        /// haciendo validaciones de acuerdo al tipos de dias que
        /// contiene un mes de un año valido.
        /// EJEMPLO PARA INVOCAR: ValidaFecha1("20130504");
        /// Acepta fechas en el formato AAAAMMDD.
        /// </summary>
        /// <param name="fecha"></param>
        /// <returns></returns>
        public static bool validaFecha1(String fecha)
        {
            // Length is checked first so the fixed Substring positions below cannot run past the
            // end of the string.
            const int TOTALDIGITOS_FECHA = 8;
            if (fecha.Length != TOTALDIGITOS_FECHA)
                return false;

            // Each part is checked with stringUtil.esEntero before int.Parse, which would otherwise throw on
            // non-digit text.
            if (!stringUtil.esEntero(fecha.Substring(0, 4)))
                return false;

            int anio = int.Parse(fecha.Substring(0, 4));
            // Years before 1900 are rejected; there is no upper limit, so "99991231" passes.
            if (int.Parse(fecha.Substring(0, 4)) < 1900)
                return false;

            if (!stringUtil.esEntero(fecha.Substring(4, 2)))
                return false;

            int mes = int.Parse(fecha.Substring(4, 2));
            if (mes < 1 || mes > 12)
                return false;

            if (!stringUtil.esEntero(fecha.Substring(6, 2)))
                return false;

            int dia = int.Parse(fecha.Substring(6, 2));
            String diasMaximos;
            try
            {
                // The month text itself, such as "02", selects the day count, and any exception
                // from that lookup is turned into false.
                diasMaximos = devuelveDiasMaximos(fecha.Substring(4, 2), anio);
            }
            catch (Exception)
            {
                return false;
            }
            // Example: "20240230" fails because February 2024 has 29 days, and day "00" fails the
            // lower bound.
            if (dia < 1 || dia > int.Parse(diasMaximos))
                return false;

            return true;
        }

        /// <summary>
        /// Esta valida el formato yyyy-mm-dd evaluando la posición de los guiones.
        /// Eliminando los guiones con el metodo Replace, luego la paso a el formato
        /// que previamente se realizó su validación, es decir, la mandamos llamar pasandole
        /// el datos con el formato ultimo.
        /// </summary>
        /// <param name="fecha"></param>
        /// <returns></returns>
        public static bool validaFecha2(String fecha)
        {
            // Only a minimum length is enforced; "2013-05-04" has 10 characters and becomes
            // "20130504" once the dashes are removed.
            if (fecha.Length < 8)
                return false;

            // Dashes must sit at index 4 and index 7; after removal, validaFecha1 demands exactly
            // eight characters.
            if (fecha.Substring(4, 1) != "-")
                return false;

            if (fecha.Substring(7, 1) != "-")
                return false;

            fecha = fecha.Replace("-", "");
            return validaFecha1(fecha);
        }



        /// <summary>
        /// Esta valida el formato yyyy/mm/dd evaluando la posición de las diagonales.
        /// Eliminando las diagonales con el metodo Replace, luego la paso a el formato
        /// que previamente se realizó su validación, es decir, la mandamos llamar pasandole
        /// el datos con el formato ultimo.
        /// </summary>
        /// <param name="fecha"></param>
        /// <returns></returns>
        public static bool validaFecha3(String fecha)
        {
            // Same layout as validaFecha2 with slashes: "2013/05/04" becomes "20130504".
            if (fecha.Length < 8)
                return false;

            if (fecha.Substring(4, 1) != "/")
                return false;

            if (fecha.Substring(7, 1) != "/")
                return false;

            fecha = fecha.Replace("/", "");
            return validaFecha1(fecha);
        }

        /// <summary>
        /// En esta función evaluamos la contidad de días máximos de
        /// cada mes del año.
        /// </summary>
        /// <param name="digitos"></param>
        /// <param name="anio"></param>
        /// <returns></returns>
        public static String devuelveDiasMaximos(String digitos, int anio)
        {
            // Only two-digit, zero-padded months match; "2" or "2 " falls to the default and
            // throws.
            switch (digitos)
            {
                case "01":
                    return "31";
                case "02":
                    // Gregorian rule: 2024 gives 29, 1900 gives 28 as a century not divisible by
                    // 400, and 2000 gives 29.
                    if (anio % 4 == 0)
                    {
                        if ((anio % 100 == 0) && (anio % 400 != 0))
                            return "28";
                        else
                            return "29";
                    }
                    return "28";
                case "03":
                    return "31";
                case "04":
                    return "30";
                case "05":
                    return "31";
                case "06":
                    return "30";
                case "07":
                    return "31";
                case "08":
                    return "31";
                case "09":
                    return "30";
                case "10":
                    return "31";
                case "11":
                    return "30";
                case "12":
                    return "31";
                default:
                    // validaFecha1 catches this exception and returns false.
                    throw new NotImplementedException("No se reconoce el los digitos"
                    + " como mes del año.");
            }

        }// Fin metodo
        #endregion metodos
    }
}
