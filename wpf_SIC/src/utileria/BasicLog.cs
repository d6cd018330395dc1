/*
 * Appends timestamped messages to a daily text log under VariablesGlobales.direccionLog and
 * creates the day's file on its first write. Every call opens and closes the file, so each entry
 * reaches disk at once.
 */
using System;
using System.Linq;
using wpf_SIC.App_Code.ClasesAplicacion;
using System.IO;

namespace wpf_SIC.utileria
{
    public class BasicLog
    {
        public static Boolean EscribeEntradaLog(String mensaje)
        {
            //Especifico el dir donde voy a escribir el archivo.
            String pathLog = String.Concat(VariablesGlobales.direccionLog, DateTime.Now.Year.ToString(), DateTime.Now.Month.ToString("D2"), DateTime.Now.Day.ToString("D2"), ".txt");

            //Creo un archivo o lo abro si esta existente.
            if (!File.Exists(pathLog))
            {
                using (StreamWriter w = File.CreateText(pathLog))
                {
                    Log(mensaje, w);
                    w.Close();
                }

            }
            else
            {

                StreamWriter w = File.AppendText(pathLog);
                Log(mensaje, w);
                w.Close();


            }

            return true;
        }

        private static void Log(String logMessage, TextWriter w)
        {
            w.Write(" Log Entry ");
            w.WriteLine("{0}", DateTime.Now.ToLongTimeString());
            // The "\n" inside WriteLine leaves a blank line after each entry.
            w.WriteLine(" - {0} \n", logMessage);
        }

        private static void DumpLog(StreamReader r)
        {
            string line;
            while ((line = r.ReadLine()) != null)
            {
                Console.WriteLine(line);
            }
        }
    }
}
