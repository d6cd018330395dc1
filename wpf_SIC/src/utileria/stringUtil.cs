using System;

namespace wpf_SIC.Utileria
{
    /// <summary>
    /// Static helpers for length, RFC pattern and numeric conversion checks; every method that
    /// reads Length throws on a null string.
    /// </summary>
    public class stringUtil
    {

        //Metodos para operaciones con cadenas
        #region metodoscadenas

        /// <summary>
        /// Esta funcion valida que la cadena tenga una longitud estatica. [min, max]
        /// </summary>
        /// <param name="palabra">String</param>
        /// <param name="min">int</param>
        /// <param name="max">int</param>
        /// <returns>bool</returns>
        public static bool longitudDeRangoCerrado(string palabra, int min, int max)
        {
            // Both bounds are inclusive: with min 1 and max 25, lengths 1 through 25 pass and an
            // empty string fails.
            if (palabra.Length >= min && palabra.Length <= max)
                return true;

            return false;
        }


        /// <summary>
        /// Verifica la longitud en un rango abierto. (min, max)
        /// </summary>
        /// <param name="palabra">String</param>
        /// <param name="min">int</param>
        /// <param name="max">int</param>
        /// <returns>bool</returns>
        public static bool longitudDentroDeRangoAbierto(string palabra, int min, int max)
        {
            // Both bounds are exclusive: with min 1 and max 25, only lengths 2 through 24 pass.
            if (palabra.Length > min && palabra.Length < max)
                return true;

            return false;
        }

        /// <summary>
        /// esta función evalua  si la cadena es mayor a la permitida
        /// </summary>
        /// <param name="palabra">cadena a evaluar</param>
        /// <param name="max">longitud de la cadena</param>
        /// <returns>True si la cadena es mayor a la permitida de lo contrario devuelve false</returns>
        public static bool mayorLongitudPermitida(string palabra, int max)
        {
            // A length equal to max is still allowed; only max + 1 or more returns true.
            if (palabra.Length > max)
                return true;

            return false;
        }

        /// <summary>
        /// Esta funcion verifica que la cadena cumpla con el patron del RFC.
        /// </summary>
        /// <param name="palabra"></param>
        /// <returns></returns>
        public static bool validarRFCInvalido(string palabra)
        {
            // Three or four letters, six digits, then an optional block of exactly three
            // characters of any kind; a string of 12 or 13 characters matches only when that last
            // block is present in full.
            string patron = @"^[a-zA-Z]{3,4}(\d{6})((\D|\d){3})?$";
            System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(patron);
            // The result is inverted: true means the string does not match the pattern.
            if (regEx.IsMatch(palabra))
                return false;


            return true;
        }


        /// <summary>
        /// Homoclave del RFC; siempre devuelve cierto.
        /// </summary>
        /// <param name="palabra"></param>
        /// <returns></returns>
        public static bool validarRFCInvalidoHomoclave(string palabra)
        {
            return true;
        }

        #endregion metodoscadenas


        //Metodos para la validación de cadenas a enteros en diferentes escenarios
        #region comportamientoEnteros

        /// <summary>
        /// Funcion que valida que si la cadena es nulla o vacia la convierte en cero.
        /// </summary>
        /// <param name="campo">String</param>
        /// <returns>int</returns>
        public static int validaNumerico(string campo)
        {
            // Null and empty both map to 0, so a caller cannot tell a missing value from a literal
            // "0".
            if (string.IsNullOrEmpty(campo))
                return 0;
            // Non-numeric text throws FormatException and values outside the Int32 range throw
            // OverflowException; neither is caught here.
            return (Convert.ToInt32(campo));
        }

        /// <summary>
        /// Esta función valida que la cadena dada sea un entero valido
        /// </summary>
        /// <param name="_numberText">cadena a evaluar</param>
        /// <returns>falso este entero valido, si es nulo o vacio es falso de lo contrario es cierto</returns>
        public static bool esEntero(string _numberText)
        {
            int _actualNumber;
            bool resultado = false;
            // TryParse uses the current culture and allows surrounding whitespace and a sign, so "
            // -5 " counts as an integer; null returns false without throwing.
            if (Int32.TryParse(_numberText, out _actualNumber))
            {
                resultado = true;
            }
            return resultado;
        }

        /// <summary>
        /// Funcion que devuelve menos uno en caso de que la cadena sea nulla o vacia
        /// de lo contratio devuelve el numero entero.
        /// </summary>
        /// <param name="valor">String</param>
        /// <returns>int</returns>
        public static int convierteNumerico(string valor)
        {
            // Null or empty gives -1, the same as the parsed text "-1", so a negative result does
            // not prove the input was missing.
            if (!string.IsNullOrEmpty(valor))
            {
                return Convert.ToInt32(valor);
            }
            return -1;
        }


        /// <summary>
        /// Funcion que devuelve menos uno en caso de que la cadena sea nulla o vacia
        /// de lo contratio devuelve el tipo de dato double.
        /// </summary>
        /// <param name="valor">String</param>
        /// <returns>double</returns>
        public static double convierteDecimal(string valor)
        {
            if (!string.IsNullOrEmpty(valor))
            {
                return Convert.ToDouble(valor);
            }
            return -1;
        }

        #endregion comportamientoEnteros

    }
}
