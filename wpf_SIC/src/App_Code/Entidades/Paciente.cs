/*
 * Holds the data of one patient, shared through a single static instance. getInstance creates that
 * instance on first use and returns the same object afterwards, and reset drops it so that the
 * next getInstance starts again from the constructor defaults. Besides the personal fields, the
 * class carries boolean flags that other code sets and reads.
 */
using System;
using System.Data.OleDb;

namespace wpf_SIC.App_Code.Entidades
{
    public class Paciente
    {
        /// <summary>
        /// Null until the first getInstance call, and null again after reset.
        /// </summary>
        private static Paciente instancia = null;

        /// <summary>
        /// Only these fields get explicit values; cvePaciente, telefono, email and the two address
        /// strings stay null, and every date stays DateTime.MinValue.
        /// </summary>
        public Paciente()
        {
            nombre = string.Empty;
            aPaterno = string.Empty; 
            aMaterno = string.Empty; 
            curp = string.Empty; 
            numExpediente = string.Empty; 
            numAfiliacion = string.Empty; 
            idOrigen = 0; 
            telefonoFijo = string.Empty;
        }

        public String cvePaciente { get; set; }

        public bool nuevaConsulta { get; set; }

        public int cveCita{ get; set; }

        public String nombre { get; set; }

        public String aPaterno { get; set; }

        public String aMaterno { get; set; }

        public int cveentidad { get; set; }
      
        public DateTime fecNacimiento { get; set; }

        public int fecEstimada { get; set; }

        public int edad { get; set; }

        public int cveSexo { get; set; }

        public String curp { get; set; }

        public int cveAfiliacion { get; set; }
       
        public String numAfiliacion { get; set; }

        public String numExpediente { get; set; }

        public int etnia { get; set; }

        public double talla { get; set; }

        public String domicilioPrimario { get; set; }

        public String domicilioSecundario { get; set; }

        public int idOrigen { get; set; }

        public int cveEstatusSis { get; set; }

        public String telefono { get; set; }

        public String telefonoFijo { get; set; }

        public String email { get; set; }

        public int cveEstatus { get; set; }

        public DateTime fecIngreso { get; set; }

        public DateTime fecReingreso { get; set; }

        public DateTime fecCaptura { get; set; }

        public DateTime fecActualizacion { get; set; }

        public DateTime fecSincronizacion { get; set; }

        public bool defuncion { get; set; }

        public bool pacExistente { get; set; }

        public bool existePaciente { get; set; }

        public bool existeAntecedentesPersonales { get; set; }

        public bool existeAntecedentesFamiliares { get; set; }

        public bool existeBasalDM { get; set; }

        public bool existeBasalHTA { get; set; }

        public bool existeBasalObesidad { get; set; }

        public bool existeBasalDislipidemia { get; set; }

        public bool existeBasalSM { get; set; }

        public bool existeCitaPte1 { get; set; }

        public bool existeCitaPte2 { get; set; }

        public bool existeCitaPte2Cancelar { get; set; }

        public bool homonimo { get; set; }

        /// <summary>
        /// The first call stores and returns a new Paciente; later calls return that same object,
        /// with whatever values earlier code set on it, until reset is called.
        /// </summary>
        public static Paciente getInstance()
        {
            if (instancia == null)
            {
                return instancia = new Paciente();
            }
            else
            {
                return instancia;
            }
        }

        /// <summary>
        /// Returns null rather than a new object, so callers must call getInstance again to get a
        /// usable patient.
        /// </summary>
        public static Paciente reset()
        {
            instancia = null;
            return instancia;
        }
    }
}
