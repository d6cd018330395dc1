// Small stand-in for the outside CURP library that the program calls from
// bsnPaciente.construyeCURP; no package registry serves that library. It builds the 18-character
// CURP from the public rules: particles are skipped and a compound given name starting with MARIA
// or JOSE takes the next word. The caller (registro.generaCURP) cleans the inputs and fixes the
// result afterwards (moves the vowel X, inconvenient words, length repair); that stays there.
using System;
using System.Collections.Generic;

namespace CURPLib
{
    public class CURPLib
    {
        const string Vocales = "AEIOU";
        const string Tabla = "0123456789ABCDEFGHIJKLMNÑOPQRSTUVWXYZ";
        const string Particulas = " DA DAS DE DEL DER DI DIE DD EL LA LOS LAS LE LES MAC MC VAN VON Y ";
        const string Comunes = " MARIA MA. MA JOSE J. J ";

        /// <summary>
        /// Returns the CURP. fecha is "yy/MM/dd", sexo is H or M, entidad is the two-letter state
        /// code.
        /// </summary>
        public string CURPCompleta(string paterno, string materno, string nombre, string fecha, string sexo, string entidad)
        {
            paterno = Palabra(paterno, false);
            materno = Palabra(materno, false);
            nombre = Palabra(nombre, true);
            string[] partes = fecha.Split('/');

            // No inner vowel: the X goes fourth, and registro.generaCURP moves it to second place.
            string vocal = PrimeraInterna(paterno, true);
            string curp = paterno.Substring(0, 1) + (vocal == "X" ? "" : vocal)
                + (materno.Length > 0 ? materno.Substring(0, 1) : "X")
                + nombre.Substring(0, 1) + (vocal == "X" ? "X" : "")
                + partes[0] + partes[1] + partes[2]
                + sexo + entidad
                + PrimeraInterna(paterno, false) + PrimeraInterna(materno, false) + PrimeraInterna(nombre, false);
            // Only two year digits arrive: a year above this year's two digits is taken as 19yy.
            curp += int.Parse(partes[0]) > DateTime.Today.Year % 100 ? "0" : "A";
            return curp + DigitoVerificador(curp);
        }

        // The word that gives the letters: particles are skipped, and so is a leading MARIA or
        // JOSE of a compound given name.
        string Palabra(string texto, bool esNombre)
        {
            List<string> palabras = new List<string>(texto.Trim().ToUpper().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            palabras.RemoveAll(p => Particulas.Contains(" " + p + " "));
            if (esNombre && palabras.Count > 1 && Comunes.Contains(" " + palabras[0] + " "))
                palabras.RemoveAt(0);
            return palabras.Count > 0 ? palabras[0] : texto.Trim().ToUpper();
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
