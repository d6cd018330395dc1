using System;
using System.Collections;
using System.Linq;

namespace RFC
{
    /// <summary>
    /// Clase que tiene la función para quitar palabras a razon social
    /// </summary>	
    public class PersonaMoral
    {
        /// <summary>
        /// Función que elimina las palabras no significativas de la razón social
        /// </summary>
        /// <param name="razonsocial">Razón Social</param>
        /// <returns></returns>
        public string EliminaPalabras(string razonsocial)
        {
            string[] palabras = { "EL", "INC", "LA", "S DE RL", "S.", "S.R.L.", "S.", "S.R.L", "RL", "R.L", "R.L.", "SA DE CV", "S.A", "S.A.", "CV", "C.V", "C.V.", "DE", "LOS", "LAS", "LOS", "LAS", "Y", "DEL", "SA", "COMPAÑIA", "CIA", "CIA.", "SOCIEDAD", "SOC", "SOC.", "COOPERATIVA", "AC", "A.C", "P", "A.", "A", "P.", "S", "S.", "C", "C.", "POR", "S EN C", "NC", "N.C", "EN", "PARA", "CON", "POR", "SUS", "AL", "SC", "E", "SCS", "S.C.S", "SCL", "S.C.L", "THE", "SCN", "AND", "OF", "CO", "COMPANY ", "MAC", "MC", "VAN", "VON"};
            int contador = 0;
            ArrayList rzn = new ArrayList();
            string nuevarzn = "";
            // The loop stops one character short of the end, so the final character, the trailing
            // space the caller appends, is never read and the last word is never emitted.
            while (contador < razonsocial.ToCharArray().Length - 1)
            {
                if (System.Convert.ToString(razonsocial.ToCharArray()[contador]).Equals(" "))
                {
                    // A name that starts with a space, or consecutive spaces, add empty words,
                    // which match no listed term.
                    rzn.Add(nuevarzn);
                    nuevarzn = "";
                }
                else
                {
                    nuevarzn = nuevarzn + System.Convert.ToString(razonsocial.ToCharArray()[contador]);
                }
                contador = contador + 1;
            }

            // Filtering only runs when at least two words were split off, so a single-word name
            // keeps even a listed term such as "SA".
            if (rzn.Count > 1)
            {
                contador = 0;
                do
                {
                    var coincidencia = palabras.Where(u => u == rzn[contador].ToString());

                    if (coincidencia.Count() > 0)
                    {
                        rzn.RemoveRange(contador, 1);
                        // Stepping back one after RemoveRange keeps the index on the word that
                        // slid into the removed slot; "LA EL SOL" removes both LA and EL.
                        contador = contador - 1;
                    }

                    contador = contador + 1;
                }
                while (contador != rzn.Count);
            }

            foreach (string i in rzn)
            {
                // Every kept word is prefixed with a space, and nuevarzn still holds the
                // unfinished last fragment, so the result starts with that fragment or a space;
                // callers trim it.
                nuevarzn = nuevarzn + " " + i;
            }

            return nuevarzn;
        }
        /// <summary>
        /// Función para convertir números romanos y numéricos en razon social
        /// </summary>
        /// <param name="razonsocialdep">Razón Social</param>
        /// <returns></returns>
        public ArrayList BuscaNumerosenRZN(string razonsocialdep)
        {
            int contador = 0;
            ArrayList rzn = new ArrayList();
            string nuevarzn = null;
            int contadorromanos;

            // The name is padded with a trailing space before and after filtering because each
            // splitting loop emits a word only when it meets a space; without it the last word
            // would be lost.
            razonsocialdep = EliminaPalabras(razonsocialdep + " ").Trim() + " ";

            ConvierteNumLetras ENL = new ConvierteNumLetras();
            ConvierteRomanosaLetras.ConvierteRomLetras NL = new ConvierteRomanosaLetras.ConvierteRomLetras();

            string[] digitos = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
            string[] romanosdigitos = { "I", "X", "C", "M", "L", "V", "D" };

            // Periods become spaces after the word filter, so "S.A." tokens that survived
            // filtering split into single letters here, and a run of periods yields empty words,
            // which the last split below drops.
            razonsocialdep = razonsocialdep.Replace(".", " ");
            do
            {
                if (System.Convert.ToString(razonsocialdep.ToCharArray()[contador]).Equals(" "))
                {
                    rzn.Add(nuevarzn);
                    nuevarzn = "";
                }
                else
                {
                    nuevarzn = nuevarzn + System.Convert.ToString(razonsocialdep.ToCharArray()[contador]);
                }
                contador = contador + 1;
            }
            while (contador != razonsocialdep.ToCharArray().Length);

            contador = 0;
            int apuntador = 0;
            contadorromanos = 0;

            //Buscar coincidencia de palabras romanas y convertir en numero
            do
            {
                while (apuntador != rzn[contador].ToString().Length)
                {
                    // Only the letters I, X, C, M, L, V and D count; a word is sent to the converter
                    // only when every character is one of them, and "CIVIL" comes back unchanged.
                    var coincidencia = romanosdigitos.Where(u => u == rzn[contador].ToString().ToCharArray()[apuntador].ToString());

                    if (coincidencia.Count() > 0)
                    {
                        contadorromanos = contadorromanos + 1;
                    }
                    apuntador = apuntador + 1;

                }

                apuntador = 0;

                // Contadorromanos es el numero de caracteres en las palabras que son romanonos (ejemPlo. XIXI), por lo que se compara con el total del numerocaracteres
                if (contadorromanos > 0)
                {
                    // A word is converted only when its Roman-letter count equals its length; a
                    // mixed word like "XA" is left as it is.
                    if (contadorromanos == rzn[contador].ToString().Length)
                    {
                        rzn[contador] = NL.Convierte(rzn[contador].ToString());
                    }
                    else
                    {
                        contadorromanos = 0;
                    }
                }
                contadorromanos = 0;

                contador = contador + 1;
            }
            while (contador != rzn.Count);

            contador = 0;
            apuntador = 0;
            contadorromanos = 0;

            // Buscar por medio de palabras numericas y agregarles un valor
            do
            {
                while (apuntador != rzn[contador].ToString().Length)
                {
                    var coincidencia = digitos.Where(u => u == rzn[contador].ToString().ToCharArray()[apuntador].ToString());

                    if (coincidencia.Count() > 0)
                    {
                        contadorromanos = contadorromanos + 1;
                    }
                    apuntador = apuntador + 1;

                }

                apuntador = 0;

                // Contadorromanos es el numero de caracteres en las palabras que son numericas (ejemplo. 123), por lo que se compara con el total del numerocaracteres
                if (contadorromanos > 0)
                {
                    // Only words made entirely of digits are parsed, so double.Parse never sees
                    // letters; "123" becomes words, "12B" stays.
                    if (contadorromanos == rzn[contador].ToString().Length)
                    {
                        rzn[contador] = ENL.ConvierteaLetras(double.Parse(rzn[contador].ToString()));
                    }
                    else
                    {
                        contadorromanos = 0;
                    }
                }
                contadorromanos = 0;

                contador = contador + 1;
            }
            while (contador != rzn.Count);

            // Realiza un reordenamiento a la lista ya que es posible que se hayan eliminado palabras por el procesamiento de la razón social
            
            string nuevarznbuscacantnum="";
                
            for (int con = 0; con <= rzn.Count - 1; con++)
            {
                nuevarznbuscacantnum = nuevarznbuscacantnum + System.Convert.ToString(rzn[con]) + " ";
            }
            
            // The list is rebuilt from a single joined string because a converted numeral can
            // become several words, and each must count separately when picking initials.
            rzn.Clear();
            
            nuevarznbuscacantnum = nuevarznbuscacantnum.Trim() + " ";
            
            contador = 0;
            nuevarzn = "";
            do
            {
                if (System.Convert.ToString(nuevarznbuscacantnum.ToCharArray()[contador]).Equals(" "))
                {
                    // Two spaces in a row, or a period before a space, leave an empty word that
                    // is no word of the name.
                    if (nuevarzn != "")
                    {
                        rzn.Add(nuevarzn);
                    }
                    nuevarzn = "";
                }
                else
                {
                    nuevarzn = nuevarzn + System.Convert.ToString(nuevarznbuscacantnum.ToCharArray()[contador]);
                }
                contador = contador + 1;
            }
            while (contador != nuevarznbuscacantnum.ToCharArray().Length);
            return rzn;
        }

        public string RetornaLetrasFinalesRFC(string rznsocialinicial, string fechaformacion)
        {
            ObtieneRFC calculoRFC = new ObtieneRFC();
            // The returned list never contains an empty entry.
            ArrayList palabrasenRZNSOCIAL = this.BuscaNumerosenRZN(rznsocialinicial + " ");
            
            string josh = "";
            // The founding date is expected with slashes separating its parts; they are removed,
            // so "95/01/31" becomes "950131".
            fechaformacion = fechaformacion.Replace("/", "");
            int cantidadpalabras = palabrasenRZNSOCIAL.Count;
            // Three or more words take the first letter of each of the first three.
            if (cantidadpalabras >= 3) // entonces la primera letra es la primera de la rzn, segunda de la rzn y tercera tambien
            {
                josh = palabrasenRZNSOCIAL[0].ToString().Substring(0, 1) + palabrasenRZNSOCIAL[1].ToString().Substring(0, 1) + palabrasenRZNSOCIAL[2].ToString().Substring(0, 1);
            }
            if (cantidadpalabras == 2) // entonces la primera letra es la primera de la rzn, segunda de la rzn y tercera de la segunda palabra, si la segunda palabra es menos a dos, la tercera es X
            {
                if (!(palabrasenRZNSOCIAL[1].ToString().Length < 2))
                {
                    // With two words, "ACME CORP" gives A plus CO, so ACO; a one-letter second
                    // word is padded, "ACME X" gives AXX.
                    josh = palabrasenRZNSOCIAL[0].ToString().Substring(0, 1) + palabrasenRZNSOCIAL[1].ToString().Substring(0, 2);
                }
                else
                {
                    josh = palabrasenRZNSOCIAL[0].ToString().Substring(0, 1) + palabrasenRZNSOCIAL[1].ToString().Substring(0, 1) + "X";
                }
            }
            if (cantidadpalabras == 1) // entonces son las primeras 3 palabras de la razonsocial, y si es menos de 3, las demás son empatadas a X de acuerdo al numero de caracteres
            {
                if (palabrasenRZNSOCIAL[0].ToString().Length > 2)
                {
                    josh = palabrasenRZNSOCIAL[0].ToString().Substring(0, 3);
                }
                else
                {
                    if (palabrasenRZNSOCIAL[0].ToString().Length == 2)
                    {
                        josh = palabrasenRZNSOCIAL[0].ToString().Substring(0, 2) + "X";
                    }
                    else
                    {
                        josh = palabrasenRZNSOCIAL[0].ToString().Substring(0, 1) + "XX";
                    }
                }
            }
            // The homonym key is taken from the raw name with periods removed, not from the
            // filtered words used for the initials.
            string homonimia = calculoRFC.ObtieneHomonimia(rznsocialinicial.Replace(".", ""), "", "");

            // Retorna las letras que le corresponden en el RFC
            return " " + josh + fechaformacion + homonimia + calculoRFC.ObtieneDigitoVerificador(josh + fechaformacion + homonimia);
        }
    }
}
