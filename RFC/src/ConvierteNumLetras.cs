using System;

namespace RFC
{
    /// <summary>
    /// Writes a whole number as upper-case Spanish words, as the RFC rules take the numbers in a
    /// company name.
    /// </summary>
    public class ConvierteNumLetras
    {
        string[] unidades = { "CERO", "UNO", "DOS", "TRES", "CUATRO", "CINCO", "SEIS", "SIETE", "OCHO", "NUEVE", "DIEZ", "ONCE", "DOCE", "TRECE", "CATORCE", "QUINCE", "DIECISEIS", "DIECISIETE", "DIECIOCHO", "DIECINUEVE", "VEINTE", "VEINTIUNO", "VEINTIDOS", "VEINTITRES", "VEINTICUATRO", "VEINTICINCO", "VEINTISEIS", "VEINTISIETE", "VEINTIOCHO", "VEINTINUEVE" };
        string[] decenas = { "", "", "", "TREINTA", "CUARENTA", "CINCUENTA", "SESENTA", "SETENTA", "OCHENTA", "NOVENTA" };
        string[] centenas = { "", "CIENTO", "DOSCIENTOS", "TRESCIENTOS", "CUATROCIENTOS", "QUINIENTOS", "SEISCIENTOS", "SETECIENTOS", "OCHOCIENTOS", "NOVECIENTOS" };

        /// <summary>
        /// Returns the whole part of numero in words, for example 123 gives "CIENTO VEINTITRES".
        /// </summary>
        public string ConvierteaLetras(double numero)
        {
            return Letras((long)Math.Truncate(numero));
        }

        string Letras(long n)
        {
            if (n >= 1000000)
                return Grupo(n / 1000000, "UN MILLON", " MILLONES") + Resto(n % 1000000);
            if (n >= 1000)
                return Grupo(n / 1000, "MIL", " MIL") + Resto(n % 1000);
            if (n == 100)
                return "CIEN";
            if (n > 100)
                return centenas[n / 100] + Resto(n % 100);
            if (n >= 30)
                return decenas[n / 10] + (n % 10 > 0 ? " Y " + unidades[n % 10] : "");
            return unidades[n];
        }

        // One thousand or one million has its own form; before MIL and MILLONES, UNO is cut to UN.
        string Grupo(long cuantos, string uno, string nombre)
        {
            if (cuantos == 1)
                return uno;
            string texto = Letras(cuantos);
            return (texto.EndsWith("UNO") ? texto.Substring(0, texto.Length - 1) : texto) + nombre;
        }

        string Resto(long n)
        {
            return n > 0 ? " " + Letras(n) : "";
        }
    }
}
