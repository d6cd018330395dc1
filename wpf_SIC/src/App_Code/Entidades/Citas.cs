/*
 * Holds one appointment's clinical record: weight, blood pressure, glucose, lipids, kidney values,
 * treatments, complications and control percentages. One shared instance is created lazily by
 * getInstance and discarded by reset, so every caller between two resets sees the same object. The
 * three small classes at the end each wrap integer keys that fill the treatment and complication
 * lists.
 */
namespace wpf_SIC.App_Code.Entidades
{
    using System;
    using System.Collections.Generic;

    public class Citas : bsn
    {
        private static Citas instancia;

        /// <summary>
        /// Only these three get explicit starting values, so referencia and baja start at -1 rather
        /// than the 0 of the other ints; dates start at DateTime.MinValue and the three lists stay
        /// null until assigned.
        /// </summary>
        public Citas()
        {
            sesiones = 0;
            referencia = -1;
            baja = -1;
        }

        // Atributo propio de la entidad
        public string idConsulta { get; set; }
        public DateTime fecha { get; set; }
        public DateTime fecFPC { get; set; }

        // Peso - IMC - Cc
        public double peso { get; set; }
        public double imc { get; set; }
        public double cc { get; set; }
        public int preobesidad { get; set; }

        // TA
        public int taSistolica { get; set; }
        public int taDiastolica { get; set; }
        public int prehipertenso { get; set; }

        // Referencia
        public int referencia { get; set; }

        // Influenza
        public int influenza { get; set;}

        // Paciente asintomatico
        public int baja { get; set; }

        // Glucemia
        public int glucemia { get; set; }
        public int tipoMedicion { get; set; }

        // HbA1c
        public double hbA1c { get; set; }
        public int prediabetico { get; set; }

        // Fondo de ojo
        public int fondoOjo { get; set; }

        // Revisión de pies
        public int revisionPies { get; set; }

        // Perfil de lípidos
        public int colestTotal { get; set; }
        public int colestLDL { get; set; }
        public int colestHDL { get; set; }
        public int trigliceridos { get; set; }

        // Micro y Función glomerular
        public int microalbuminuria { get; set; }
        public double creatinina { get; set; }
        public double TFG { get; set; }
        public int proteinuria { get; set; }

        // Tratamiento no farmacologico
        public List<tratamientoNoFarmacologico> LtraNoFarma { get; set; }

        // Tratamiento farmacologico
        public List<medicamentos> LtraFarma { get; set; }        

        // Apoyo y tratamiento psicologico
        public int sesiones { get; set; }
        public int gradoTabaco { get; set; }

        // Complicaciones
        public List<complicaciones> Lcomplicaciones { get; set; }

        // Campos de DControl
        public int cveEstatus { get; set; }
        public DateTime fecCaptura { get; set; }
        public DateTime fecActualizacion { get; set; }
        public DateTime fecSincronizacion { get; set; }

        // Campos % de control
        public int controlDM { get; set; }
        public int controlHTA { get; set; }
        public int controlObesidad { get; set; }
        public int controlDislip { get; set; }
        public int controlSindrome { get; set; }

        /// <summary>
        /// Lazy singleton: the first call builds a Citas with the constructor defaults, and later
        /// calls return that same object until reset clears the field.
        /// </summary>
        public new static Citas getInstance()
        {

            if (instancia == null)
            {
                return instancia = new Citas();
            }
            return instancia;
        }

        /// <summary>
        /// Clears the shared instance and always returns null; the next getInstance call builds a
        /// fresh Citas, so values from an earlier appointment are not carried over.
        /// </summary>
        public new static Citas reset()
        {
            instancia = null;
            return instancia;
        }
    }

    public class tratamientoNoFarmacologico
    {

        public int cveTrataNoFarma
        {
            get;
            set;
        }

        public tratamientoNoFarmacologico()
        { 
        }
    }

    public class complicaciones
    {
        public int cveComplic
        {
            get;
            set;
        }

        public complicaciones()
        { 
        }
    }

    public class medicamentos
    {
        public int cveFarma
        {
            get;
            set;
        }
        public int numTextBox
        {
            get;
            set;
        }

        public medicamentos()
        { 
        }
    }
}
