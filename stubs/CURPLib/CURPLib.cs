// Small stand-in for the outside CURP library that the program calls from
// bsnPaciente.construyeCURP; no package registry serves that library. It builds the 18-character
// CURP from the public rules. The caller (registro.generaCURP) cleans the inputs and fixes the
// result afterwards (vowel X, inconvenient words, length repair); that stays with the caller.
using System;

namespace CURPLib
{
    public class CURPLib
    {
        const string Vocales = "AEIOU";
        const string Tabla = "0123456789ABCDEFGHIJKLMNÑOPQRSTUVWXYZ";

        /// <summary>
        /// Returns the CURP. fecha is "yy/MM/dd", sexo is H or M, entidad is the two-letter state
        /// code.
        /// </summary>
        public string CURPCompleta(string paterno, string materno, string nombre, string fecha, string sexo, string entidad)
        {
            paterno = paterno.Trim().ToUpper();
            materno = materno.Trim().ToUpper();
            nombre = nombre.Trim().ToUpper();
            string[] partes = fecha.Split('/');

            string curp = paterno.Substring(0, 1) + PrimeraInterna(paterno, true)
                + (materno.Length > 0 ? materno.Substring(0, 1) : "X")
                + nombre.Substring(0, 1)
                + partes[0] + partes[1] + partes[2]
                + sexo + entidad
                + PrimeraInterna(paterno, false) + PrimeraInterna(materno, false) + PrimeraInterna(nombre, false);
            // Only two year digits arrive: a year above this year's two digits is taken as 19yy.
            curp += int.Parse(partes[0]) > DateTime.Today.Year % 100 ? "0" : "A";
            return curp + DigitoVerificador(curp);
        }

        // The first letter after the first one that is a vowel (or a consonant); X when none.
        string PrimeraInterna(string palabra, bool vocal)
        {
            for (int i = 1; i < palabra.Length; i++)
            {
                bool esLetra = Tabla.IndexOf(palabra[i]) > 9;
                if (esLetra && (Vocales.IndexOf(palabra[i]) >= 0) == vocal)
                    return palabra[i].ToString();
            }
            return "X";
        }

        // Each of the 17 characters is weighted 18 down to 2 by its place in the table; the digit
        // is what brings the sum up to a multiple of ten.
        string DigitoVerificador(string curp17)
        {
            int suma = 0;
            for (int i = 0; i < 17; i++)
                suma += Math.Max(Tabla.IndexOf(curp17[i]), 0) * (18 - i);
            return ((10 - suma % 10) % 10).ToString();
        }
    }
}
