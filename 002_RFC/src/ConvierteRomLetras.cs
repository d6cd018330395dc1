namespace RFC.ConvierteRomanosaLetras
{
    /// <summary>
    /// Writes the value of a Roman numeral as upper-case Spanish words.
    /// </summary>
    public class ConvierteRomLetras
    {
        /// <summary>
        /// Each letter adds its value, or subtracts it when the next letter is worth more, so any
        /// word of I, V, X, L, C, D and M has a value: "XIV" gives "CATORCE", "CIVIL" gives 153.
        /// </summary>
        public string Convierte(string romano)
        {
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
