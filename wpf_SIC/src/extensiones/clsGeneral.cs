/*
 * Static helpers for a WinForms application. They check that TextBox and ComboBox fields are
 * filled and hold numbers or letters, clear fields, open child and dialog forms within the primary
 * screen's working area, and style DataGridViews. Every validator stops at the first failing
 * control and moves focus to it. Most of them also show a message box naming the control's Tag.
 * The class also builds the Mexican RFC taxpayer key: CalcularRFC or obtenerRFC assemble the
 * letter and date prefix through quitarAcento, QuitarArticulos, esvocal and ignoraNombreComun, and
 * CalcularHomoclave appends two homoclave characters and a check digit. Separate helpers check
 * e-mail syntax, hash text into a four-digit hex code, generate random passwords and compute a
 * salted SHA-1 hash.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace extensiones
{
    /// <summary>
    /// All useful members are static. IDisposable is implemented only so that instances can sit in
    /// a using block.
    /// </summary>
    public class clsGeneral : IDisposable
    {
        public const string Agregar = "A";
        public const string Eliminar = "B";
        public const string Actualizar = "C";

        public const int SqlDuplicados = 2627;//CodeMessage in SqlServer Duplicates
        public const int SqlReferencia = 547;//CodeMessage in SqlServer Referencia

        /// <summary>
        /// Only controls whose exact runtime type is TextBox are checked; subclasses and other
        /// controls are skipped. The trimmed text must parse as a long. For example, " 42 " passes,
        /// while "12a" and an empty field fail with the warning. A number beyond the long range
        /// raises OverflowException, which this catch does not handle and which leaves the method.
        /// </summary>
        public static bool SoloNumeros(params Control[] Controls)
        {
            foreach (Control control in Controls)
            {
                if (control.GetType().Equals(typeof(TextBox)))
                {
                    try
                    {
                        long longInt = long.Parse(control.Text.Trim());
                    }
                    catch (FormatException)
                    {
                        MessageBox.Show("Solo numeros en el campo '" + control.Tag + "'", " SI-VAAmanece", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        control.Focus();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Every character of the trimmed text must be a letter or a separator such as a space. For
        /// example, "José Luis" passes, while "O'Neil" or "Calle 5" show the warning and return
        /// false. An empty field passes.
        /// </summary>
        public static bool SoloLetras(params Control[] Controls)
        {
            foreach (Control control in Controls)
            {
                if (control.GetType().Equals(typeof(TextBox)))
                {
                    try
                    {
                        for (int i = 0; i < control.Text.Trim().Length; i++)
                        {
                            if (!Char.IsLetter(control.Text.Trim()[i]) && !Char.IsSeparator(control.Text.Trim()[i]))
                            {
                                MessageBox.Show("Solo letras en el campo '" + control.Tag + "'", " SI-VAAmanece", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                control.Focus();
                                return false;
                            }
                        }
                    }
                    catch (FormatException)
                    {
                        MessageBox.Show("Solo letras en el campo '" + control.Tag + "'", " SI-VAAmanece", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        control.Focus();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike SoloNumeros, this shows no message. A field that does not parse as a float in the
        /// current culture is focused and emptied before false is returned. An empty field also
        /// fails.
        /// </summary>
        public static bool SoloDecimales(params Control[] Controls)
        {
            foreach (Control control in Controls)
            {
                if (control.GetType().Equals(typeof(TextBox)))
                {
                    try
                    {
                        float longInt = float.Parse(control.Text.Trim());
                    }
                    catch (FormatException)
                    {
                        control.Focus();
                        control.Text = string.Empty;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The isEnable argument is not read in this overload. Only exact ComboBox or TextBox
        /// controls are checked, and the first one whose trimmed text is empty shows the message
        /// and stops the loop.
        /// </summary>
        public static bool ValidarControles(bool isEnable, params Control[] Controls)
        {
            foreach (Control control in Controls)
            {
                if (control.GetType().Equals(typeof(ComboBox)) || control.GetType().Equals(typeof(TextBox)))
                {
                    if (control.Text.Trim().Equals(""))
                    {
                        MessageBox.Show("La información del campo '" + control.Tag + "' se encuentra vacia, por favor ingresa dicho información.", "SI-VAAmanece", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        control.Focus();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Walks only the direct children of the collection, so fields inside nested panels are not
        /// reached. When isEnable is true, a control must be both visible and enabled to be
        /// checked; when it is false, being visible is enough. Controls listed in ControlExcepcion
        /// are skipped.
        /// </summary>
        public static bool ValidarControles(bool isEnable, Control.ControlCollection Controls, params Control[] ControlExcepcion) // Para validar todos los controles, omitiendo uno o mas
        {
            foreach (Control control in Controls)
            {
                if ((isEnable ? (control.Visible && control.Enabled) : control.Visible) && !ControlExcepcion.Contains(control))
                {
                    if (control.GetType().Equals(typeof(ComboBox)) || control.GetType().Equals(typeof(TextBox)))
                    {
                        if (control.Text.Trim().Equals(""))
                        {
                            MessageBox.Show("La información del campo '" + control.Tag + "' se encuentra vacia, por favor ingresa dicho información.", "SI-VAAmanece", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            control.Focus();
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each control is matched by its exact type. A ComboBox is left with no selection
        /// (SelectedIndex -1), and CheckBox and RadioButton are unchecked. Other types are left
        /// untouched.
        /// </summary>
        public static void LimpiarControles(params Control[] Controls)
        {
            foreach (Control control in Controls)
            {
                if (control.GetType().Equals(typeof(TextBox)))
                {
                    control.ResetText();
                }

                if (control.GetType().Equals(typeof(ComboBox)))
                {
                    ((ComboBox)control).SelectedIndex = -1;
                }

                if (control.GetType().Equals(typeof(CheckBox)))
                {
                    ((CheckBox)control).Checked = false;
                }

                if (control.GetType().Equals(typeof(RichTextBox)))
                {
                    control.ResetText();
                }

                if (control.GetType().Equals(typeof(DateTimePicker)))
                {
                    control.ResetText();
                }

                if (control.GetType().Equals(typeof(NumericUpDown)))
                {
                    control.ResetText();
                }

                if (control.GetType().Equals(typeof(RadioButton)))
                {
                    ((RadioButton)control).Checked = false;
                }

                if (control.GetType().Equals(typeof(DateTimePicker)))
                {
                    ((DateTimePicker)control).ResetText();
                }
            }
        }

        /// <summary>
        /// Only visible direct children are cleared. Unlike the params overload, a ComboBox with
        /// items goes back to its first item (index 0) instead of to no selection.
        /// </summary>
        public static void LimpiarControles(Control.ControlCollection Controles)
        {
            foreach (Control control in Controles)
            {
                if (control.Visible.Equals(true))
                {
                    if (control.GetType().Equals(typeof(TextBox)))
                    {
                        control.ResetText();
                    }

                    if (control.GetType().Equals(typeof(ComboBox)))
                    {
                        ((ComboBox)control).SelectedIndex = ((ComboBox)control).Items.Count > 0 ? 0 : -1;
                    }

                    if (control.GetType().Equals(typeof(CheckBox)))
                    {
                        ((CheckBox)control).Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Forms are matched by Name. If an MDI child with the same Name is already open, it is
        /// brought to the front and the form passed in is never shown. The wait cursor is restored
        /// on that early return as well as at the end.
        /// </summary>
        public static void AbrirModuloHijo(Form frmModulo, ref Form frmPadre)
        {
            frmPadre.Cursor = Cursors.WaitCursor; // Cambia el puntero pasandolo a uno de espera
            try
            {
                foreach (Form childForm in frmPadre.MdiChildren)
                {
                    if (childForm.Name == frmModulo.Name) // Checa si ya está en ejecucion, y si es asi, lo pone al frente
                    {
                        childForm.Activate();
                        frmPadre.Cursor = Cursors.Default;
                        return;
                    }
                }

                // If frmModulo is null, this assignment throws NullReferenceException, and the
                // catch below turns it into the permissions message instead of a crash.
                frmModulo.MdiParent = frmPadre;
                frmModulo.StartPosition = FormStartPosition.CenterScreen;
                frmModulo.Show();
            }
            catch (NullReferenceException)
            {
                MessageBox.Show("¡Lo siento, no cuenta con los suficientes permisos para accesar al modulo!");
            }

            frmPadre.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Shows the form without blocking, then moves it so that its right and bottom edges stay
        /// inside the primary screen's working area. For example, with a working width of 1366, x
        /// 1000 and width 500, the sum 1500 exceeds 1366, so x becomes 1000 + 1366 - 1500 = 866.
        /// The left and top are not limited, so a form wider than the working area ends up with a
        /// negative x.
        /// </summary>
        public static void AbrirModuloHijo(Form frmModulo)
        {
            frmModulo.Cursor = Cursors.WaitCursor;

            frmModulo.Show();
            int x = frmModulo.Location.X;
            int y = frmModulo.Location.Y; // Cada vez que quiero iniciar el Formulario Hijo en la ultima posicion del Padre, y asi se acomplen distintos Formularios
            if ((x + frmModulo.Width) > Screen.PrimaryScreen.WorkingArea.Width)
            {
                // Para que no se salga de la resolución de la Ventana
                x = x + Screen.PrimaryScreen.WorkingArea.Width - (x + frmModulo.Width);
            }

            if ((y + frmModulo.Height) > Screen.PrimaryScreen.WorkingArea.Height)
            {
                // Para que no se salga de la resolución de la Ventana
                y = y + (Screen.PrimaryScreen.WorkingArea.Height - (y + frmModulo.Height));
            }
            frmModulo.SetDesktopLocation(x, y);

            frmModulo.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The isShowDialog value is not read; it only selects this overload. ShowDialog returns
        /// only when the dialog closes, so the repositioning below runs after the user has closed
        /// the form.
        /// </summary>
        public static void AbrirModuloHijo(Form frmModulo, bool isShowDialog)
        {
            frmModulo.Cursor = Cursors.WaitCursor;

            frmModulo.ShowDialog();
            int x = frmModulo.Location.X;
            int y = frmModulo.Location.Y; // Cada vez que quiero iniciar el Formulario Hijo en la ultima posicion del Padre, y asi se acomplen distintos Formularios
            if ((x + frmModulo.Width) > Screen.PrimaryScreen.WorkingArea.Width)
            {
                // Para que no se salga de la resolución de la Ventana
                x = x + Screen.PrimaryScreen.WorkingArea.Width - (x + frmModulo.Width);
            }

            if ((y + frmModulo.Height) > Screen.PrimaryScreen.WorkingArea.Height)
            {
                // Para que no se salga de la resolución de la Ventana
                y = y + (Screen.PrimaryScreen.WorkingArea.Height - (y + frmModulo.Height));
            }
            frmModulo.SetDesktopLocation(x, y);

            frmModulo.Cursor = Cursors.Default;
        }

        public static void FormatoGrid(DataGridView Grid)
        {
            Grid.ColumnHeadersDefaultCellStyle.Font = new Font("Tahoma", 8, FontStyle.Bold);
            Grid.DefaultCellStyle.Font = new Font("Tahoma", 7, FontStyle.Regular);
            Grid.RowHeadersDefaultCellStyle.Font = new Font("Tahoma", 7, FontStyle.Regular);
            Grid.AllowUserToResizeRows = false;
        }

        /// <summary>
        /// Rows with an even index (0, 2, 4 and so on) get a Gainsboro background. Odd rows are not
        /// assigned a color, so they keep whatever style they already have.
        /// </summary>
        public static void ColoreaFilasGrid(DataGridView Grid)
        {
            foreach (DataGridViewRow Row in Grid.Rows)
            {
                if ((Row.Index % 2) == 0)
                {
                    Grid.Rows[Row.Index].DefaultCellStyle.BackColor = Color.Gainsboro;
                }

                Grid.Refresh();
                Grid.EndEdit();
            }
        }

        /// <summary>
        /// The key is built from the first letter of the paternal surname, its first inner vowel,
        /// and the initials of the maternal surname and the first name, followed by six date digits
        /// and then the homoclave. Names are not trimmed or stripped of articles here as they are
        /// in CalcularRFC. An empty name makes Substring throw.
        /// </summary>
        public static string obtenerRFC(string paterno, string materno, string nombre, string fecha)
        {
            string letra1 = quitarAcento(paterno).Substring(0, 1);
            string vocal = esvocal(paterno);
            string letraMat = quitarAcento(materno).Substring(0, 1);
            string letraNom = quitarAcento(nombre).Substring(0, 1);

            // Slashes are removed. The first four characters and the two at index 6 are joined,
            // and InvertirFecha then reverses that six-character string pair by pair. The date
            // needs at least eight characters left after removing slashes.
            string dateSub = fecha.Trim().Replace("/", "");
            string anio = dateSub.Substring(0, 4);  //Segmentos de la fecha
            string mes = dateSub.Substring(6, 2);

            string Fecha = anio + mes;
            string InvFecha = InvertirFecha(Fecha);
            string homo = letra1.ToUpper() + vocal.ToUpper() + letraMat.ToUpper() + letraNom.ToUpper() + InvFecha;


            homo = CalcularHomoclave(homo, quitarAcento(paterno), quitarAcento(materno), quitarAcento(nombre), fecha);


            return homo;
        }

        //buscador de vocal interna
        public static string esvocal(string palabra)
        {
            //devuelve la vocal interna de la palabra enviada
            string[] vocales = { "a", "e", "i", "o", "u", "A", "E", "I", "O", "U" };
            string vocal = String.Empty;
            for (int j = 1; j < palabra.Length; j++)
            {
                vocal = palabra[j].ToString();
                for (int i = 0; i < vocales.Length; i++)
                {
                    vocal = quitarAcento(vocal).Substring(0, 1);
                    if (vocal == vocales[i].ToString())
                    {
                        return vocal;
                    }
                }
            }

            return vocal;
        }

        /// <summary>
        /// Needs at least six characters and swaps the first and third two-character pairs. For
        /// example, "850312" becomes "120385".
        /// </summary>
        public static string InvertirFecha(string Fecha)
        {
            string year = Fecha.Substring(0, 2);
            string month = Fecha.Substring(2, 2);
            string day = Fecha.Substring(4, 2);
            //yymmdd
            //ddmmyy
            string NuevaFecha = day + month + year;
            return NuevaFecha;
        }

        /// <summary>
        /// Covers grave, acute, diaeresis and circumflex forms in both cases. Ñ and ñ are left as
        /// they are.
        /// </summary>
        public static string quitarAcento(string palabra)
        {
            Regex RegExA = new Regex("[á|à|ä|â]", RegexOptions.Compiled);
            Regex RegExE = new Regex("[é|è|ë|ê]", RegexOptions.Compiled);
            Regex RegExI = new Regex("[í|ì|ï|î]", RegexOptions.Compiled);
            Regex RegExO = new Regex("[ó|ò|ö|ô]", RegexOptions.Compiled);
            Regex RegExU = new Regex("[ú|ù|ü|û]", RegexOptions.Compiled);

            palabra = RegExA.Replace(palabra, "a");
            palabra = RegExE.Replace(palabra, "e");
            palabra = RegExI.Replace(palabra, "i");
            palabra = RegExO.Replace(palabra, "o");
            palabra = RegExU.Replace(palabra, "u");

            //Para mayusculas
            Regex RegExA2 = new Regex("[Á|À|Ä|Â]", RegexOptions.Compiled);
            Regex RegExE2 = new Regex("[É|È|Ë|Ê]", RegexOptions.Compiled);
            Regex RegExI2 = new Regex("[Í|Ì|Ï|Î]", RegexOptions.Compiled);
            Regex RegExO2 = new Regex("[Ó|Ò|Ö|Ô]", RegexOptions.Compiled);
            Regex RegExU2 = new Regex("[Ú|Ù|Ü|Û]", RegexOptions.Compiled);

            palabra = RegExA2.Replace(palabra, "A");
            palabra = RegExE2.Replace(palabra, "E");
            palabra = RegExI2.Replace(palabra, "I");
            palabra = RegExO2.Replace(palabra, "O");
            palabra = RegExU2.Replace(palabra, "U");


            return palabra;
        }

        public static bool IsValidEmail(string strIn)
        {

            return Regex.IsMatch(strIn, @"^(?("")("".+?""@)|(([0-9_a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9_a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");
        }

        /// <summary>
        /// The text loses its accents and every non-word character, and then its Ñ, before being
        /// hashed into a hex string. The \w class keeps Unicode letters, so a lowercase ñ survives
        /// and is turned into '?' by the ASCII encoding before hashing.
        /// </summary>
        public static string obtenerCoplementoUnidad(string cadena)  //estatico para usar sin inicializar
        {
            string HsValCOmplemento = "";
            string val1 = quitarAcento(cadena);
            // Verifica que solo contenga letras o numeros
            val1 = Regex.Replace(val1, @"[^\w]", "");
            //quita la Ñ
            val1 = val1.Trim().Replace("Ñ", "N");
            try
            {
                //transformo la cadena en un arreglo de bytes en ASCII
                ASCIIEncoding Encoding = new ASCIIEncoding();
                byte[] Buffer = Encoding.GetBytes(val1);
                //calculo el hash
                FNV fnv = new FNV(16);
                HsValCOmplemento = fnv.ComputeHash(Buffer).ToString("X");//convierto a Hex
                // PadLeft only adds leading zeros and never shortens, so a hash with more than
                // four hex digits is returned at full length. Any exception in the block leaves
                // the result as an empty string.
                HsValCOmplemento = HsValCOmplemento.PadLeft(4, '0');//todos tienen que tener 4 digitos
            }
            catch (Exception)
            {
            }
            //regresa cadena
            return HsValCOmplemento;
        }

        public static string CrearcontrseñaSegura(int longPass)
        {
            string password = "";
            string validchars = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789!@$?_-.*";
            byte[] random = new byte[longPass];
            char[] Pass = new char[longPass];
            int chars = validchars.Length;

            using (RNGCryptoServiceProvider _Rng = new RNGCryptoServiceProvider())
            {
                _Rng.GetBytes(random);
            }

            for (int i = 0; i < longPass; i++)
            {
                Pass[i] = validchars[random[i] % chars];
            }
            password = new string(Pass);
            return password;
        }

        /// <summary>
        /// The names are uppercased, trimmed and stripped of accents and leading articles before
        /// their letters are taken. The date must be dd/mm/yyyy or another format with the same
        /// positions. For example, PEREZ, LOPEZ, JUAN and "12/03/1985" give "PELJ" + "85" + "03" +
        /// "12", that is "PELJ850312", and then the homoclave is appended.
        /// </summary>
        public static string CalcularRFC(string paterno, string materno, string nombres, string fechaa)
        {
            string rfc;
            string nom, pat, mat;
            string cad1 = "";
            string fecha;

            //Asignar Cadenas Lexico
            nom = nombres.ToUpper().Trim();
            nom = quitarAcento(nom);

            pat = paterno.ToUpper().Trim();
            pat = quitarAcento(pat);

            mat = materno.ToUpper().Trim();
            mat = quitarAcento(mat);

            fecha = fechaa.ToUpper().Trim();


            //Formar letras de RFC

            pat = QuitarArticulos(pat);
            mat = QuitarArticulos(mat);

            cad1 = pat.Substring(0, 1);
            cad1 = cad1 + esvocal(pat);
            cad1 = cad1 + mat.Substring(0, 1);
            cad1 = cad1 + ignoraNombreComun(nom);
            cad1 = cad1 + fecha.Substring(8, 2) + fecha.Substring(3, 2) + fecha.Substring(0, 2);
            rfc = CalcularHomoclave(cad1, pat, mat, nom, fecha);

            return rfc;
        }

        public static string CalcularHomoclave(string rfc, string paterno, string materno, string nombres, string fechaa)
        {
            // The full name is joined with single spaces between its parts. Each space later
            // becomes "00" in the digit string because TABLA has no entry for it.
            string nombre = nombres.ToUpper().Trim() + " " + paterno.ToUpper().Trim() + " " + materno.ToUpper().Trim(); // nombre y apellidos

            string fecha = fechaa.Trim(); // se obtiene la fecha

            StringBuilder lcBuilder = new StringBuilder(); // se crea el stringbuilder

            long value = 0;

            #region "Define las Hastables que tenian nombre TABLA[] y SIGNOS[]"

            Hashtable TABLA = new Hashtable(); // primera matriz
            TABLA.Add("&", "10");
            TABLA.Add("Ñ", "10");
            TABLA.Add("A", "11");
            TABLA.Add("B", "12");
            TABLA.Add("C", "13");
            TABLA.Add("D", "14");
            TABLA.Add("E", "15");
            TABLA.Add("F", "16");
            TABLA.Add("G", "17");
            TABLA.Add("H", "18");
            TABLA.Add("I", "19");
            TABLA.Add("J", "21");
            TABLA.Add("K", "22");
            TABLA.Add("L", "23");
            TABLA.Add("M", "24");
            TABLA.Add("N", "25");
            TABLA.Add("O", "26");
            TABLA.Add("P", "27");
            TABLA.Add("Q", "28");
            TABLA.Add("R", "29");
            TABLA.Add("S", "32");
            TABLA.Add("T", "33");
            TABLA.Add("U", "34");
            TABLA.Add("V", "35");
            TABLA.Add("W", "36");
            TABLA.Add("X", "37");
            TABLA.Add("Y", "38");
            TABLA.Add("Z", "39");
            TABLA.Add("0", "0");
            TABLA.Add("1", "1");
            TABLA.Add("2", "2");
            TABLA.Add("3", "3");
            TABLA.Add("4", "4");
            TABLA.Add("5", "5");
            TABLA.Add("6", "6");
            TABLA.Add("7", "7");
            TABLA.Add("8", "8");
            TABLA.Add("9", "9");

            Hashtable SIGNOS = new Hashtable(); // segunda matriz
            SIGNOS.Add("0", "1");
            SIGNOS.Add("1", "2");
            SIGNOS.Add("2", "3");
            SIGNOS.Add("3", "4");
            SIGNOS.Add("4", "5");
            SIGNOS.Add("5", "6");
            SIGNOS.Add("6", "7");
            SIGNOS.Add("7", "8");
            SIGNOS.Add("8", "9");
            SIGNOS.Add("9", "A");
            SIGNOS.Add("10", "B");
            SIGNOS.Add("11", "C");
            SIGNOS.Add("12", "D");
            SIGNOS.Add("13", "E");
            SIGNOS.Add("14", "F");
            SIGNOS.Add("15", "G");
            SIGNOS.Add("16", "H");
            SIGNOS.Add("17", "I");
            SIGNOS.Add("18", "J");
            SIGNOS.Add("19", "K");
            SIGNOS.Add("20", "L");
            SIGNOS.Add("21", "M");
            SIGNOS.Add("22", "N");
            SIGNOS.Add("23", "P");
            SIGNOS.Add("24", "Q");
            SIGNOS.Add("25", "R");
            SIGNOS.Add("26", "S");
            SIGNOS.Add("27", "T");
            SIGNOS.Add("28", "U");
            SIGNOS.Add("29", "V");
            SIGNOS.Add("30", "W");
            SIGNOS.Add("31", "X");
            SIGNOS.Add("32", "Y");

            Hashtable ALFANUM = new Hashtable(); // tercera matriz
            ALFANUM.Add("A", "10");
            ALFANUM.Add("B", "11");
            ALFANUM.Add("C", "12");
            ALFANUM.Add("D", "13");
            ALFANUM.Add("E", "14");
            ALFANUM.Add("F", "15");
            ALFANUM.Add("G", "16");
            ALFANUM.Add("H", "17");
            ALFANUM.Add("I", "18");
            ALFANUM.Add("J", "19");
            ALFANUM.Add("K", "20");
            ALFANUM.Add("L", "21");
            ALFANUM.Add("M", "22");
            ALFANUM.Add("N", "23");
            ALFANUM.Add("O", "25");
            ALFANUM.Add("P", "26");
            ALFANUM.Add("Q", "27");
            ALFANUM.Add("R", "28");
            ALFANUM.Add("S", "29");
            ALFANUM.Add("T", "30");
            ALFANUM.Add("U", "31");
            ALFANUM.Add("V", "32");
            ALFANUM.Add("W", "33");
            ALFANUM.Add("X", "34");
            ALFANUM.Add("Y", "35");
            ALFANUM.Add("Z", "36");
            ALFANUM.Add("0", "0");
            ALFANUM.Add("1", "1");
            ALFANUM.Add("2", "2");
            ALFANUM.Add("3", "3");
            ALFANUM.Add("4", "4");
            ALFANUM.Add("5", "5");
            ALFANUM.Add("6", "6");
            ALFANUM.Add("7", "7");
            ALFANUM.Add("8", "8");
            ALFANUM.Add("9", "9");
            ALFANUM.Add("", "24");
            ALFANUM.Add(" ", "37");
            #endregion

            // The digit string starts with a single 0, and each character then adds its TABLA
            // code, or "00" when it has no entry. For example, a name consisting only of "A" gives
            // "011".
            lcBuilder.Append(0);
            string qchar;
            for (int a = 0; a < nombre.Length; a++)
            {
                if (TABLA.ContainsKey((nombre[a]) + ""))
                {
                    qchar = TABLA[nombre[a].ToString()].ToString();
                    lcBuilder.Append(qchar);
                }

                else
                {
                    lcBuilder.Append("00");
                    lcBuilder.ToString();
                }
            }
            int i;
            // Each adjacent pair of digits adds (first*10 + second) * second. For "011" that is
            // (0*10+1)*1 = 1, plus (1*10+1)*1 = 11, so value is 12.
            for (i = 0; i < (lcBuilder.Length - 1); i++)
            {
                value += (((lcBuilder[i] - '0') * 10) + (lcBuilder[i + 1] - '0')) * (lcBuilder[i + 1] - '0');
            }
            int x = 0;
            int y = 0;
            // The last three digits are split into a quotient and a remainder by 34. For example,
            // 527 gives y = 527 % 34 = 17 and x = (527 - 17) / 34 = 15, which SIGNOS maps to "G"
            // and "I". SIGNOS has no key 33, so a remainder of 33 produces "Z".
            x = (int)value % 1000;
            y = x % 34;
            x = (x - y) / 34;
            int z = 0;
            string h1 = "";
            string his = null;
            for (; z <= 1; z++) // se realiza el ciclo
            {
                if (SIGNOS.ContainsKey(z == 0 ? (x) + "" : (y) + ""))
                {
                    if (z == 0)
                    {
                        his = SIGNOS[x.ToString()].ToString();
                        h1 = h1 + his;
                    }
                    else
                    {
                        his = SIGNOS[y.ToString()].ToString();
                        h1 = h1 + his;
                    }
                }
                else
                    h1 = h1 + "Z";
            }

            rfc = rfc + h1; // se agrega la primera parte a la ultima parte
            string his2 = null;
            int aux = 0;
            int suma = 0;
            // The check digit gives the character at index w the weight 13 - w, so the first
            // character weighs 13 and the twelfth weighs 2. Characters missing from ALFANUM, such
            // as Ñ or &, add nothing to the sum.
            for (int w = 0; w < rfc.Length; w++) // se realiza el ciclo
            {
                if (ALFANUM.ContainsKey(rfc[w] + ""))
                {
                    his2 = ALFANUM[rfc[w].ToString()].ToString();

                    aux = Convert.ToInt32(his2);

                    suma = suma + aux * (14 - (w + 1));
                }
            }

            // A remainder of 0 gives "0". Any other remainder r gives 11 - r, and 10 is written as
            // "A". For example, r = 1 gives "A" and r = 3 gives "8".
            int result = suma % 11;
            if (result == 0)
            {
                rfc = rfc + "0";
            }
            else
            {
                suma = 11 - result;
                if (suma == 10)
                {
                    rfc = rfc + "A";
                }
                else
                {
                    rfc = rfc + suma;
                }
            }

            return rfc;
        }

        /// <summary>
        /// Only words followed by a space are removed, so a one-word surname is returned unchanged.
        /// "DEL " and "LAS " come before "DE " and "LA " so that the longer article goes as a whole
        /// instead of leaving "L " or "S " behind. For example, "DE LA CRUZ" becomes "LA CRUZ" and
        /// then "CRUZ".
        /// </summary>
        public static string QuitarArticulos(string palabra)
        {
            palabra = palabra.Replace("DEL ", "");
            palabra = palabra.Replace("LAS ", "");
            palabra = palabra.Replace("DE ", "");
            palabra = palabra.Replace("LA ", "");
            palabra = palabra.Replace("Y ", "");
            palabra = palabra.Replace("A ", "");
            palabra = palabra.Replace("MC ", "");
            palabra = palabra.Replace("LOS ", "");
            palabra = palabra.Replace("VON ", "");
            palabra = palabra.Replace("VAN ", "");

            return palabra;
        }

        /// <summary>
        /// Only unaccented uppercase vowels count. Lowercase and accented letters return false.
        /// </summary>
        public static bool EsVocal(char letra)
        {
            switch (letra)
            {
                case 'A':
                case 'E':
                case 'I':
                case 'O':
                case 'U':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// When the name has more than one word and starts with JOSE, MARIA, MA. or MA, the initial
        /// is taken from the last word instead. For example, "JOSE LUIS" gives 'L' and "MARIA DE
        /// LOURDES" also gives 'L'. An empty name throws IndexOutOfRangeException.
        /// </summary>
        public static char ignoraNombreComun(string nombre)
        {
            char[] delimitador = { ' ' }; //divido en palabras cada espacio en blanco
            int pos;
            string[] palabras = nombre.Split(delimitador); //split debe ir el delimitador y me devuelve un arreglo
            pos = palabras.Length - 1;
            //si es mayor a 1, quiere decir que si tiene nombres como JOSE MARIA
            if (palabras.Length > 1)
            {
                if ((palabras[0].Equals("JOSE")) || (palabras[0].Equals("MARIA")) || palabras[0].Equals("MA.") || palabras[0].Equals("MA"))
                    return palabras[pos][0];
            }

            //si no tienen esos nombre, regresa la primera letra de la cadena
            return nombre[0];
        }

        /// <summary>
        /// Empty, because the class holds no instance state; it exists only so that instances can
        /// be used in a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// The salt must be valid Base64, otherwise Convert.FromBase64String throws
        /// FormatException. The password is encoded as UTF-16 little-endian and placed after the
        /// salt bytes. The 20-byte hash always comes back as a 28-character Base64 string.
        /// </summary>
        public static string getHashedPassUsingSalt(string pass, string salt)
        {
            //pasa a bytes claro del password
            byte[] bytesClaro = Encoding.Unicode.GetBytes(pass);

            //se convierte el salt de string a byte
            byte[] saltByte = Convert.FromBase64String(salt);

            //crea un buffer de la longitud de salt + clavetexto. como el salt y el clavetexto son cadenas de 
            //tipo byte. este nuevo buffer ocupara el tamaño de ambos byte arrays
            byte[] saltJuntoConBytesClaro = new byte[saltByte.Length + bytesClaro.Length];
            byte[] pwdHash = null;

            //copiar el salt al buffer en la posicion 0
            Buffer.BlockCopy(saltByte, 0, saltJuntoConBytesClaro, 0, saltByte.Length);

            //copiar el clavetexto a la nueva posicion dentro del nuevo buffer
            Buffer.BlockCopy(bytesClaro, 0, saltJuntoConBytesClaro, saltByte.Length, bytesClaro.Length);

            //crea el algoritmo SHA1
            HashAlgorithm sha1 = HashAlgorithm.Create("SHA1");

            //calculara el hash para saltJuntoConBytesClaro
            //da un resultado del HASH en un arreglo de bytes de 20 bytes
            pwdHash = sha1.ComputeHash(saltJuntoConBytesClaro);

            //pwdHash arreglo de bytes el cual va a ser mostrado como string de Base64
            return Convert.ToBase64String(pwdHash);
        }
    }
}
