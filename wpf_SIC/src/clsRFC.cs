/*
 * Builds an identifier code from a person's surnames, given name and birth date. CalcularRFC
 * uppercases and cleans the three name parts by removing articles, accents, listed punctuation and
 * common first names. It then takes a short letter block from them, appends six date digits and
 * hands the result to CalcularHomoclave. That method adds two characters that ObtieneHomonimia
 * computes from the cleaned names, then one check character that ObtieneDigitoVerificador computes
 * over everything built so far. The class keeps no state, and the lookup tables are rebuilt on
 * each call.
 */
using System;
using System.Linq;
using System.Text;

public class clsRFC
{

    /// <summary>
    /// fechaNacimiento must hold at least ten characters, with the day at positions 0–1, the month
    /// at 3–4 and the last two year digits at 8–9; a shorter date makes Substring throw. A null
    /// argument throws at ToUpper.
    /// </summary>
    public string CalcularRFC(string nombre, string aPaterno,
    string aMaterno, string fechaNacimiento)
    {

        string RFC = "";
        nombre = nombre.ToUpper().Trim();
        aPaterno = aPaterno.ToUpper().Trim();
        aMaterno = aMaterno.ToUpper().Trim();
        fechaNacimiento = fechaNacimiento.ToUpper().Trim();
        // An empty surname becomes "X" so that the Substring(0, 1) calls below have a character to
        // take.
        if (aPaterno == "")
            aPaterno = "X";
        if (aMaterno == "")
            aMaterno = "X";
        // Articles are removed only where they are followed by a space; for example, "DE LA CRUZ"
        // loses "DE " and then "LA " and becomes "CRUZ".
        aPaterno = QuitarArticulos(aPaterno);
        aMaterno = QuitarArticulos(aMaterno);
        aPaterno = QuitarAcentos(aPaterno);
        aMaterno = QuitarAcentos(aMaterno);
        nombre = QuitarAcentos(nombre);
        // Each listed character is deleted from all three parts, e.g. "O'BRIEN" becomes "OBRIEN".
        string caracteresEspeciales = "’`-;,./´()&¡!?#:$%[_*@{}''+";
        for (int i = 0; i < caracteresEspeciales.Length; i++)
        {
            aPaterno = aPaterno.Replace(caracteresEspeciales[i].ToString(), "");
            aMaterno = aMaterno.Replace(caracteresEspeciales[i].ToString(), "");
            nombre = nombre.Replace(caracteresEspeciales[i].ToString(), "");
        }
        // JOSE and MARIA words are dropped only when the name has a space, so "MARIA LUISA"
        // becomes "LUISA" while a lone "MARIA" stays.
        if (nombre.IndexOf(" ") != -1)
        {
            nombre = nombre.ToUpper().Replace("JOSÉ ", "");
            nombre = nombre.ToUpper().Replace("MARÍA ", "");
            nombre = nombre.ToUpper().Replace("JOSE ", "");
            nombre = nombre.ToUpper().Replace("MARIA ", "");
            nombre = nombre.ToUpper().Replace(" JOSÉ", "");
            nombre = nombre.ToUpper().Replace(" MARÍA", "");
            nombre = nombre.ToUpper().Replace(" JOSE", "");
            nombre = nombre.ToUpper().Replace(" MARIA", "");
        }
        if (nombre.ToUpper().IndexOf("J. ") == 0)
        {
            nombre = nombre.Replace("J. ", "");
        }
        if (nombre.ToUpper().IndexOf("J ") == 0)
        {
            nombre = nombre.Replace("J ", "");
        }
        if (nombre.ToUpper().IndexOf("M. ") == 0)
        {
            nombre = nombre.Replace("M. ", "");
        }
        if (nombre.ToUpper().IndexOf("M ") == 0)
        {
            nombre = nombre.Replace("M ", "");
        }
        if (nombre.ToUpper().IndexOf("MA ") == 0)
        {
            nombre = nombre.Replace("MA ", "");
        }
        if (nombre.ToUpper().IndexOf("MA. ") == 0)
        {
            nombre = nombre.Replace("MA. ", "");
        }
        if (nombre.ToUpper().IndexOf(" J.") == nombre.Length - 1) { nombre = nombre.Replace(" J.", ""); }
        if (nombre.ToUpper().IndexOf(" J") == nombre.Length - 1) { nombre = nombre.Replace(" J", ""); }
        if (nombre.ToUpper().IndexOf(" M.") == nombre.Length - 1) { nombre = nombre.Replace(" M.", ""); }
        if (nombre.ToUpper().IndexOf(" M") == nombre.Length - 1) { nombre = nombre.Replace(" M", ""); }
        if (nombre.ToUpper().IndexOf(" MA") == nombre.Length - 1) { nombre = nombre.Replace(" MA", ""); }
        if (nombre.ToUpper().IndexOf(" MA.") == nombre.Length - 1) { nombre = nombre.Replace(" MA.", ""); }

        // Takes the first letter of the paternal surname plus its first vowel after position 0, so
        // "PEREZ" gives "PE". If there is no later vowel, only the first letter is kept.
        RFC = aPaterno.Substring(0, 1);
        for (int i = 1; i < aPaterno.Length; i++)
            if (EsVocal(aPaterno[i]))
            {
                RFC = RFC + aPaterno[i];
                break;
            }
        // The else branch covers a maternal surname that the character removal emptied, such as
        // "-".
        if (aMaterno.Length > 0)
            RFC = RFC + aMaterno.Substring(0, 1);
        else
            RFC = RFC + "X";

        // Adds one character of the name, chosen by ignoraNombreComun; "PEREZ", "LOPEZ", "ANA"
        // give "PELA".
        RFC = RFC + ignoraNombreComun(nombre);
        // A paternal surname of two characters or fewer replaces the whole block with one letter
        // of each surname and two of the name; "LI", "PEREZ", "ANA" give "LPAN". The name then
        // needs at least two characters.
        if (aPaterno.Length <= 2) RFC = aPaterno.Substring(0, 1) + aMaterno.Substring(0, 1) + nombre.Substring(0, 2);
        // When the maternal surname is "X", the block becomes two letters of the paternal surname
        // and two of the name, so "PEREZ", "X", "ANA" give "PEAN". When the paternal surname is
        // "X", the block set above stays, and only the value later passed to CalcularHomoclave
        // changes to "XX".
        if (aPaterno == "X" || aMaterno == "X")
        {
            if (aPaterno == "X") aPaterno = "XX";
            else RFC = aPaterno.Substring(0, 2) + nombre.Substring(0, 2);
        }



        // Appends year, month and day in that order, so "25/03/1987" adds "870325".
        RFC = RFC + fechaNacimiento.Substring(8, 2) +
              fechaNacimiento.Substring(3, 2) +
              fechaNacimiento.Substring(0, 2);
        // The cleaned and shortened names are passed on, not the caller's originals.
        RFC=CalcularHomoclave(RFC,nombre,aPaterno,aMaterno,fechaNacimiento);
        return RFC;
    }//término CalcularRFC

    /// <summary>
    /// The two homonimia characters are appended before the check character is computed, so the
    /// check covers them too.
    /// </summary>
    private string CalcularHomoclave(string rfc, string nombre, string aPaterno, string aMaterno,
                string fechaNacimiento)
    {
        rfc = rfc + ObtieneHomonimia(aPaterno, aMaterno, nombre);
        return rfc + ObtieneDigitoVerificador(rfc);
    }//término CalcularHomoclave

    /// <summary>
    /// Returns the two homoclave characters computed from the complete paternal surname, maternal
    /// surname and name.
    /// </summary>
    public string ObtieneHomonimia(string aPaterno, string aMaterno, string nombre)
    {
        // Words are joined with single spaces; a space is not in the map below, so it becomes
        // "00".
        string a = aPaterno.ToUpper().Trim();
        string b = aMaterno.ToUpper().Trim();
        string c = nombre.ToUpper().Trim();
        string ph = (a + " " + b + " " + c);

        StringBuilder cifraNombre = new StringBuilder();
        StringBuilder cifraRfc = new StringBuilder();
        long result = 0;

        //Create map between chars and numeric values
        System.Collections.Hashtable dictionary = new System.Collections.Hashtable();
        dictionary.Add("&", "10"); dictionary.Add("Ñ", "40");
        dictionary.Add("A", "11"); dictionary.Add("B", "12"); dictionary.Add("C", "13");
        dictionary.Add("D", "14"); dictionary.Add("E", "15"); dictionary.Add("F", "16");
        dictionary.Add("G", "17"); dictionary.Add("H", "18"); dictionary.Add("I", "19");
        dictionary.Add("J", "21"); dictionary.Add("K", "22"); dictionary.Add("L", "23");
        dictionary.Add("M", "24"); dictionary.Add("N", "25"); dictionary.Add("O", "26");
        dictionary.Add("P", "27"); dictionary.Add("Q", "28"); dictionary.Add("R", "29");
        dictionary.Add("S", "32"); dictionary.Add("T", "33"); dictionary.Add("U", "34");
        dictionary.Add("V", "35"); dictionary.Add("W", "36"); dictionary.Add("X", "37");
        dictionary.Add("Y", "38"); dictionary.Add("Z", "39"); dictionary.Add(".", "00");
        dictionary.Add("0", "00"); dictionary.Add("1", "01"); dictionary.Add("2", "02");
        dictionary.Add("3", "03"); dictionary.Add("4", "04"); dictionary.Add("5", "05");
        dictionary.Add("6", "06"); dictionary.Add("7", "07"); dictionary.Add("8", "08");
        dictionary.Add("9", "09");

        System.Collections.Hashtable diccionarioHomoclave = new System.Collections.Hashtable();
        diccionarioHomoclave.Add("0", "1"); diccionarioHomoclave.Add("1", "2");
        diccionarioHomoclave.Add("2", "3"); diccionarioHomoclave.Add("3", "4");
        diccionarioHomoclave.Add("4", "5"); diccionarioHomoclave.Add("5", "6");
        diccionarioHomoclave.Add("6", "7"); diccionarioHomoclave.Add("7", "8");
        diccionarioHomoclave.Add("8", "9"); diccionarioHomoclave.Add("9", "A");
        diccionarioHomoclave.Add("10", "B"); diccionarioHomoclave.Add("11", "C");
        diccionarioHomoclave.Add("12", "D"); diccionarioHomoclave.Add("13", "E");
        diccionarioHomoclave.Add("14", "F"); diccionarioHomoclave.Add("15", "G");
        diccionarioHomoclave.Add("16", "H"); diccionarioHomoclave.Add("17", "I");
        diccionarioHomoclave.Add("18", "J"); diccionarioHomoclave.Add("19", "K");
        diccionarioHomoclave.Add("20", "L"); diccionarioHomoclave.Add("21", "M");
        diccionarioHomoclave.Add("22", "N"); diccionarioHomoclave.Add("23", "P");
        diccionarioHomoclave.Add("24", "Q"); diccionarioHomoclave.Add("25", "R");
        diccionarioHomoclave.Add("26", "S"); diccionarioHomoclave.Add("27", "T");
        diccionarioHomoclave.Add("28", "U"); diccionarioHomoclave.Add("29", "V");
        diccionarioHomoclave.Add("30", "W"); diccionarioHomoclave.Add("31", "X");
        diccionarioHomoclave.Add("32", "Y"); diccionarioHomoclave.Add("33", "Z");

        // Every character yields exactly two digits, either its mapped value or "00" when it is
        // absent; "A B" gives "110012".
        for (int i = 0; i < ph.Length; i++)
        {
            if (dictionary.ContainsKey(ph[i].ToString()))
            {
                string val = dictionary[ph[i].ToString()].ToString();
                cifraNombre.Append(val);
            }
            else
            {
                cifraNombre.Append("00");
            }
        }

        //cifraNombre contiene todas las equivalencias numericas de las letras del nombre
        StringBuilder conjunto = new StringBuilder();
        // A leading 0 makes the first pair "0" plus the first digit.
        conjunto.Append(0);
        for (int i = 0; i < cifraNombre.Length; i++)
        {
            conjunto.Append(cifraNombre[i]);
        }

        // Each adjacent pair of digits is read as a two-digit number and multiplied by its second
        // digit, and the products are summed. For the name "A" the digits are "011", so the sum is
        // 01×1 + 11×1 = 12.
        for (int i = 0; i < conjunto.Length - 1; i++)
        {
            result = result + (Convert.ToInt32(conjunto[i].ToString() + conjunto[i + 1].ToString()) * Convert.ToInt32(conjunto[i + 1].ToString()));
        }
        string billones = result.ToString();
        // Only the last three digits of the sum are kept, so 12345 becomes 345.
        billones = billones.Substring(Math.Max(0, billones.Length - 3));

        result = Convert.ToInt32(billones);
        int cociente = 0;
        int residuo = 0;
        cociente = (int)result % 1000;
        // The three-digit value is split into the quotient and remainder of division by 34. For
        // 345 that gives 10 and 5, which the second map turns into "B" and "6", so the result is
        // "B6". The earlier sum of 12 gives 0 and 12, which become "1D".
        residuo = cociente % 34;
        cociente = (cociente - residuo) / 34;
        //Punto 2.8 Operaciones aritméticas y residuos numéricos
        int cn = 0;
        string numeric = "";
        string car = null;
        for (; cn <= 1; cn++)
        {
            if (diccionarioHomoclave.ContainsKey((cn == 0 ? cociente : residuo) + ""))
            {
                if (cn == 0)
                {

                    car = diccionarioHomoclave[cociente.ToString()].ToString();
                    numeric = numeric + car;
                }
                else
                {
                    car = diccionarioHomoclave[residuo.ToString()].ToString();
                    numeric = numeric + car;
                }
            }
            else //si los valores numéricos cociente y residuo (número de dos cifras) excede el diccionario, se agrega por default una 'Z'
            {
                numeric = numeric + "Z";
            }


        }
        return numeric;
    }//término ObtieneHomonimia

    /// <summary>
    /// Returns the check character for the RFC built so far.
    /// </summary>
    public virtual string ObtieneDigitoVerificador(string rfc)
    {
        //Dígito Verificador Punto 3 del documento guía
        System.Collections.Hashtable diccionarioDigitoVerificador = new System.Collections.Hashtable();
        // Weights start at 13 for the first character and drop by one per position. A character
        // missing from the map adds nothing but still uses up its weight.
        diccionarioDigitoVerificador.Add("A", "10"); diccionarioDigitoVerificador.Add("B", "11");
        diccionarioDigitoVerificador.Add("C", "12"); diccionarioDigitoVerificador.Add("D", "13");
        diccionarioDigitoVerificador.Add("E", "14"); diccionarioDigitoVerificador.Add("F", "15");
        diccionarioDigitoVerificador.Add("G", "16"); diccionarioDigitoVerificador.Add("H", "17");
        diccionarioDigitoVerificador.Add("I", "18"); diccionarioDigitoVerificador.Add("J", "19");
        diccionarioDigitoVerificador.Add("K", "20"); diccionarioDigitoVerificador.Add("L", "21");
        diccionarioDigitoVerificador.Add("M", "22"); diccionarioDigitoVerificador.Add("N", "23");
        diccionarioDigitoVerificador.Add("O", "25"); diccionarioDigitoVerificador.Add("P", "26");
        diccionarioDigitoVerificador.Add("Q", "27"); diccionarioDigitoVerificador.Add("R", "28");
        diccionarioDigitoVerificador.Add("S", "29"); diccionarioDigitoVerificador.Add("T", "30");
        diccionarioDigitoVerificador.Add("U", "31"); diccionarioDigitoVerificador.Add("V", "32");
        diccionarioDigitoVerificador.Add("W", "33"); diccionarioDigitoVerificador.Add("X", "34");
        diccionarioDigitoVerificador.Add("Y", "35"); diccionarioDigitoVerificador.Add("Z", "36");
        diccionarioDigitoVerificador.Add("0", "0"); diccionarioDigitoVerificador.Add("1", "1");
        diccionarioDigitoVerificador.Add("2", "2"); diccionarioDigitoVerificador.Add("3", "3");
        diccionarioDigitoVerificador.Add("4", "4"); diccionarioDigitoVerificador.Add("5", "5");
        diccionarioDigitoVerificador.Add("6", "6"); diccionarioDigitoVerificador.Add("7", "7");
        diccionarioDigitoVerificador.Add("8", "8"); diccionarioDigitoVerificador.Add("9", "9");
        diccionarioDigitoVerificador.Add("&", "24"); diccionarioDigitoVerificador.Add(" ", "37");
        diccionarioDigitoVerificador.Add("Ñ", "38");
        string ca = null;
        int t1 = 0;
        int t = 0;
        for (int j = 0; j < rfc.Length; j++)
        {
            if (diccionarioDigitoVerificador.ContainsKey(rfc[j] + ""))
            {
                ca = diccionarioDigitoVerificador[rfc[j].ToString()].ToString();



                t1 = Convert.ToInt32(ca);
                t = t + (t1 * (14 - (j + 1)));
            }
        }
        // t4 is 11 minus the remainder of the weighted sum, or 0 when the remainder is 0. A sum of
        // 345 leaves a remainder of 4, so t4 is 7 and "7" is appended.
        int restoVerificador = t % 11;
        int t4 = 0;
        if (restoVerificador == 0)
        {
            t4 = 0;
        }
        if (restoVerificador > 0)
        {
            t4 = 11 - restoVerificador;
        }
        if (restoVerificador == 10) //si el residuo es igual a 10 la 'homoclave' es igual a 'A'
        {
            rfc = rfc + "A";
        }
        else if (t4 == 10) //si la diferencia es igual a 10 la 'homoclave' el igual a 'A'
        {
            rfc = rfc + "A";
        }
        else
        {
            rfc = rfc + Convert.ToString(t4);
        }
        // Only the check character is returned.
        return rfc.Substring(rfc.Length - 1);
    }//término ObtieneDigitoVerificador

    /// <summary>
    /// Replace acts anywhere in the word and only on a listed article followed by a space; a
    /// trailing article with no space after it stays.
    /// </summary>
    private string QuitarArticulos(string palabra)
    {
        return palabra.Replace("DEL ", "").Replace("LAS ", "").Replace("DE ", "").Replace("LA ", "").Replace("Y ", "").Replace("A ", "").Replace("MC ", "").Replace("LOS ", "").Replace("VON ", "").Replace("VAN ", "");
    }

    /// <summary>
    /// Ñ is left unchanged, and both lookup tables list it.
    /// </summary>
    private string QuitarAcentos(string palabra)
    {

        palabra = palabra.Replace("Á", "A").Replace("É", "E").Replace("Í", "I").Replace("Ó", "O").Replace("Ú", "U");

        return palabra.Replace("á", "A").Replace("é", "E").Replace("í", "I").Replace("ó", "O").Replace("ú", "U");

    }


    /// <summary>
    /// Only unaccented capital vowels count, which matches what QuitarAcentos leaves.
    /// </summary>
    bool EsVocal(char letra)
    {
        switch (letra)
        {
            case 'A':
            case 'E':
            case 'I':
            case 'O':
            case 'U': return true;
        }
        return false;
    }


    /// <summary>
    /// When the name has more than one word and the first word is JOSE, MARIA, MA. or MA, the first
    /// letter of the last word is used; "MA LUISA" gives 'L'. Otherwise the first character of the
    /// whole name is used. An empty name makes nombre[0] throw.
    /// </summary>
    char ignoraNombreComun(string nombre)
    {
        char[] delimiter = new char[] { ' ' }; // space

        string[] fields = nombre.Split(delimiter);
        int i = fields.Length - 1;
        if (fields.Length > 1)
        {
            // Buscamos por si aqui empieza el nombre.
            if (fields[0].Equals("JOSE") || fields[0].Equals("MARIA") || fields[0].Equals("MA.") || fields[0].Equals("MA"))
            {
                return fields[i][0];
            }
        }
        return nombre[0];
    }//término ignoraNombreComun
}//término clsRFC
