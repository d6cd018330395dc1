using System.Text.RegularExpressions;

namespace RFC.ConvierteRomanosaLetras
{
    /// <summary>
    /// Writes the value of a Roman numeral as upper-case Spanish words.
    /// </summary>
    public class ConvierteRomLetras
    {
        /// <summary>
        /// Each letter adds its value, or subtracts it when the next letter is worth more: "XIV"
        /// gives "CATORCE". A word that is not a well-formed numeral ("CID") comes back unchanged.
        /// </summary>
        public string Convierte(string romano)
        {
            if (!Regex.IsMatch(romano, "^M{0,3}(CM|CD|D?C{0,3})(XC|XL|L?X{0,3})(IX|IV|V?I{0,3})$"))
                return romano;
            string letras = "IVXLCDM";
            int[] valores = { 1, 5, 10, 50, 100, 500, 1000 };
            int total = 0;
            for (int i = 0; i < romano.Length; i++)
            {
                int valor = valores[letras.IndexOf(romano[i])];
                if (i + 1 < romano.Length && valor < valores[letras.IndexOf(romano[i + 1])])
                    total = total - valor;
                else
                    total = total + valor;
            }
            return new ConvierteNumLetras().ConvierteaLetras(total);
        }
    }
}
