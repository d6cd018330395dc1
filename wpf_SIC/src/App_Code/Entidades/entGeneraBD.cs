/*
 * Copies, moves and deletes the application's Access database at C:\SIC\SIC.mdb for restore,
 * backup and synchronization swaps. Paths come from WinForms file and folder dialogs. Results come
 * back as integer codes: 0 means success, -1 follows any caught exception, and other values depend
 * on the method. One shared instance keeps the last chosen path in rutaPorUser, so
 * restauraBDSincronizada must run before sobreescribirBD, which copies whatever that field holds.
 * The rename methods park the live database under the side name SIC_.mdb while another file takes
 * the live path.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using wpf_SIC.utileria;

namespace wpf_SIC.App_Code.Entidades
{
    class entGeneraBD
    {
        private static entGeneraBD instancia;

        /// <summary>
        /// Creates the instance on the first call and then returns the same object. This is what
        /// lets rutaPorUser carry a chosen path from restauraBDSincronizada over to
        /// sobreescribirBD.
        /// </summary>
        public static entGeneraBD getInstance()
        {
            if (instancia == null)
            {
                return instancia = new entGeneraBD();
            }
            else
            {
                return instancia;
            }
        }


        #region metodos
 
        /// <summary>
        /// Asks for a file and copies it over the live database, replacing it. Returns 0 after the
        /// copy and -1 if the copy throws. Returns 1 when the chosen path is not an existing file,
        /// and a cancelled dialog also gives 1 because its empty path fails the existence check.
        /// </summary>
        public int restauraBD()
        {
            try
            {
                rutaPorUser = regresaArchivo();

                if (existeArchivo(rutaPorUser))
                {
                    File.Copy(@rutaPorUser, origenDb, true);
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return -1;
            }
        }

        /// <summary>
        /// Like restauraBD, but a cancelled dialog returns -1, an existing database is not
        /// overwritten here (1: the caller asks, then calls sobreescribirBD) and a missing file
        /// returns 2.
        /// </summary>
        public int restauraBDSincronizada()
        {
            try
            {
                rutaPorUser = regresaArchivo();

                if (!String.IsNullOrEmpty(rutaPorUser))
                {

                    if (existeArchivo(rutaPorUser))
                    {
                        // Returning here leaves rutaPorUser set to the chosen file. After the
                        // caller confirms, sobreescribirBD can then copy it without showing the
                        // dialog again.
                        if (existeArchivo(origenDb))
                        {
                            return 1;
                        }
                        File.Copy(@rutaPorUser, origenDb, true);
                        return 0;
                    }
                    else
                    {
                        return 2;
                    }
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return -1;
            }
        }
        
        /// <summary>
        /// Copies the file recorded in rutaPorUser over the live database. If nothing was chosen
        /// before, the empty path makes File.Copy throw and the method returns -1.
        /// </summary>
        public int sobreescribirBD()
        {
            try
            {
                File.Copy(rutaPorUser, origenDb, true);
                return 0;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return -1;
            }
        }

        public int generaRespaldoBD()
        {
            try
            {
                    string destino;
                    // Also replaces rutaPorUser with the chosen folder, so a later sobreescribirBD
                    // reads this folder path rather than an earlier file choice.
                    rutaPorUser = regresaPath();

                    if (!String.IsNullOrEmpty(rutaPorUser))
                    {
                        // Builds the backup name from the key and description in varGlobales. For
                        // example, folder D:\Resp, clue ABC and description Centro give
                        // D:\Resp\ABC_Centro .mdb, with the space before the extension kept as
                        // written.
                        destino = rutaPorUser + "\\" + varGlobales.clue.ToString() + "_" + varGlobales.descripUnidadMed + " .mdb";

                        // An existing backup is never replaced: the method returns 1 and the
                        // caller shows a warning, even though the copy call itself would allow
                        // overwriting.
                        if (!existeArchivo(destino))
                        {
                            File.Copy(origenDb, destino, true);
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return -1;
                    }
          
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, this one writes the failure to the log before
                // returning -1.
                string error = ex.Message.ToString();
                BasicLog.EscribeEntradaLog("ERROR: " + error);
                return -1;
            }
        }

        public void generaRespaldoCarpeta()
        {
            try
            {
            // Concatenates day, month and year without separators or zero padding. Because the
            // copy overwrites, a second backup on the same day replaces the first.
            string rutaDestino =  @"C:\SIC\Respaldos\SIC" + DateTime.Now.Day.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Year.ToString()
                  + ".mdb";

            File.Copy(@"C:\SIC\SIC.mdb", rutaDestino, true);
                
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
        
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name. The database is copied as SIC.mdb into
        /// the given folder, replacing any file already there.
        /// </summary>
        public int sobreescribirRespaldoBD(String rutaPorUser)
        {
            try
            {
                string destino = rutaPorUser + "\\SIC.mdb";

                File.Copy(origenDb, destino, true);
              
                return 0;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return -1;
            }
        }

        /// <summary>
        /// Returns the chosen folder, or an empty string when the dialog is cancelled.
        /// generaRespaldoBD treats the empty string as cancellation.
        /// </summary>
        public string regresaPath()
        {
            string selectedPath = string.Empty;
            var folderBrowserDialog =new FolderBrowserDialog();
            folderBrowserDialog.ShowNewFolderButton = false;
            folderBrowserDialog.Description = "Por favor seleccione la carpeta o el lugar donde guardará el respaldo de su base de datos.";
                  
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                selectedPath = folderBrowserDialog.SelectedPath.ToString();
            }

            return selectedPath;
        }

        /// <summary>
        /// Offers any file type, unlike buscarSICusb, and returns an empty string on cancel.
        /// </summary>
        private string regresaArchivo()
        {
            string selectedPath = string.Empty;
            var openFileDialog1 = new OpenFileDialog();

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                selectedPath = openFileDialog1.FileName;
            }

            return selectedPath;
        }

        /// <summary>
        /// File.Exists returns false for an empty or null path rather than throwing. That is how a
        /// cancelled dialog ends up as "file not found" in restauraBD.
        /// </summary>
        public bool existeArchivo(String archivo)
        {
            if (System.IO.File.Exists(archivo) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Lets the user pick a single .mdb file and returns its path, or an empty string on
        /// cancel. The result is only returned, not stored in rutaPorUser.
        /// </summary>
        public String buscarSICusb()
        {
            string selectedPath = string.Empty;

            var openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "Access 2000-2003 (*.mdb)|*.mdb";
            openFileDialog1.Title = "Seleccionar la base de datos SIC a sincronizar";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Multiselect = false;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                selectedPath = openFileDialog1.FileName;
            }

            return selectedPath;
        }

        /// <summary>
        /// File.Move refuses to overwrite, so this returns -1 when SIC_.mdb already exists or
        /// SIC.mdb is missing.
        /// </summary>
        public int renombrarSICoriginal()
        {
            try
            {
                string originalName = @"C:\SIC\SIC.mdb";
                string newName = @"C:\SIC\SIC_.mdb";
                System.IO.File.Move(originalName, newName);
                return 0;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return -1;
            }
        }

        /// <summary>
        /// Moves the chosen file into the live path, which removes it from its original location.
        /// It returns -1 while SIC.mdb still exists, so the live file has to be parked or deleted
        /// first.
        /// </summary>
        public int renombrarSICusb(String origen)
        {
            try
            {
                string originalName = origen;
                string newName = @"C:\SIC\SIC.mdb";
                System.IO.File.Move(originalName, newName);
                return 0;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return -1;
            }
        }

        public Boolean existeSICorignal()
        {
            if (System.IO.File.Exists(@"C:\SIC\SIC_.mdb") == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// File.Delete does not treat a missing file as an error, so 0 is returned in that case
        /// too.
        /// </summary>
        public int eliminarSIC()
        {
            try
            {
                System.IO.File.Delete(@"C:\SIC\SIC.mdb");
                return 0;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return -1;
            }
        }


        /// <summary>
        /// Reverses renombrarSICoriginal. It needs SIC.mdb to be absent, for example after
        /// eliminarSIC or copiaBDsincronizada has removed or moved it.
        /// </summary>
        public int regresarSICoriginal()
        {
            try
            {
                string originalName = @"C:\SIC\SIC_.mdb";
                string newName = @"C:\SIC\SIC.mdb";
                System.IO.File.Move(originalName, newName);
                return 0;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return -1;
            }
        }

        /// <summary>
        /// Moves rather than copies, so the live database leaves C:\SIC and the live path is freed
        /// for regresarSICoriginal. Returns -1 if a file already exists at rutaUSB.
        /// </summary>
        public int copiaBDsincronizada(string rutaUSB)
        {

            try
            {
                System.IO.File.Move(@"C:\SIC\SIC.mdb", rutaUSB);
                return 0;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                return -1;
            }
        }

        #endregion

        #region atributos
        /// <summary>
        /// Public and writable. The restore and backup copies read this field, while the rename,
        /// delete and folder-backup methods use the literal path directly.
        /// </summary>
        public string origenDb = @"C:\SIC\SIC.mdb";
        /// <summary>
        /// Shared between calls on the single instance. It holds a file path after the restore
        /// methods and a folder path after generaRespaldoBD.
        /// </summary>
        public string rutaPorUser = String.Empty;
        #endregion
    }
}
