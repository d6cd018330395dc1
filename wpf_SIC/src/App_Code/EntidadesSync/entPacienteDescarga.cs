/*
 * Models one downloaded patient record together with optional attached data: five basal records,
 * each a basalsyncDescarga or a subclass of it, and lists of family and personal antecedents.
 * Unset values are marked by sentinels: -1 for numbers, default(DateTime) for dates, and null or
 * empty for strings. A matching ShouldSerialize method per member lets Json.NET leave those values
 * out of the JSON. When reading, Json.NET runs the constructor first, so any number missing from
 * the JSON stays -1. The nested basal and antecedent classes have no such methods and write all
 * their values, -1 included.
 */
namespace wpf_SIC.App_Code.EntidadesSync
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class entPacienteDescarga
    {
        public entPacienteDescarga()
        {
            // These -1 values are what the ShouldSerialize methods below test for, so a property
            // deliberately set to -1 cannot be told apart from an unset one and is dropped.
            cveEnt = -1;
            fecEst = -1;
            edad = -1;
            sexo = -1;
            cveAfi = -1;
            etnia = -1;
            talla = -1d;
            idOrig = -1;
            cveEstSis = -1;
            accion = -1;
        }

        /// <summary>
        /// No ShouldSerialize method here, so cvePaciente is always written, as null when unset;
        /// the download code keys every basal and antecedent save on it.
        /// </summary>
        [DataMember]
        public string cvePaciente { get; set; }

        [DataMember]
        public string nombre { get; set; }

        /// <summary>
        /// Strings are dropped when null or empty, so "" and null produce the same JSON, with no
        /// nombre key at all.
        /// </summary>
        public bool ShouldSerializenombre()
        {
            return !string.IsNullOrEmpty(this.nombre);
        }

        [DataMember]
        public string aPaterno { get; set; }

        public bool ShouldSerializeaPaterno()
        {
            return !string.IsNullOrEmpty(this.aPaterno);
        }

        [DataMember]
        public string aMaterno { get; set; }

        public bool ShouldSerializeaMaterno()
        {
            return !string.IsNullOrEmpty(this.aMaterno);
        }

        [DataMember]
        public int cveEnt { get; set; }

        public bool ShouldSerializecveEnt()
        {
            return (this.cveEnt != -1);
        }

        [DataMember, JsonConverter(typeof(formatoFecha1))]
        public DateTime fecnac { get; set; }

        /// <summary>
        /// Dates use default(DateTime), that is DateTime.MinValue, as the unset marker; a fecnac
        /// that was never assigned is omitted rather than sent through formatoFecha1.
        /// </summary>
        public bool ShouldSerializefecnac()
        {
            return this.fecnac != default(DateTime);
        }

        [DataMember]
        public int fecEst { get; set; }

        public bool ShouldSerializefecEst()
        {
            return (this.fecEst != -1);
        }

        [DataMember]
        public int edad { get; set; }

        public bool ShouldSerializeedad()
        {
            return (this.edad != -1);
        }

        [DataMember]
        public int sexo { get; set; }

        public bool ShouldSerializesexo()
        {
            return (this.sexo != -1);
        }

        [DataMember]
        public string curp { get; set; }

        public bool ShouldSerializecurp()
        {
            return !string.IsNullOrEmpty(this.curp);
        }

        [DataMember]
        public int cveAfi { get; set; }

        public bool ShouldSerializecveAfi()
        {
            return (this.cveAfi != -1);
        }

        [DataMember]
        public string numAfi { get; set; }

        public bool ShouldSerializenumAfi()
        {
            return !string.IsNullOrEmpty(this.numAfi);
        }

        [DataMember]
        public string exped { get; set; }

        public bool ShouldSerializeexped()
        {
            return !string.IsNullOrEmpty(this.exped);
        }

        [DataMember]
        public int etnia { get; set; }

        public bool ShouldSerializeetnia()
        {
            return (this.etnia != -1);
        }

        [DataMember]
        public double talla { get; set; }

        /// <summary>
        /// The comparison with -1d is exact, so only the constructor's value is skipped; a talla of
        /// 0 is still written.
        /// </summary>
        public bool ShouldSerializetalla()
        {
            return (this.talla != -1d);
        }

        [DataMember]
        public string domPrim { get; set; }

        public bool ShouldSerializedomPrim()
        {
            return !string.IsNullOrEmpty(this.domPrim);
        }

        [DataMember]
        public string domSec { get; set; }

        public bool ShouldSerializedomSec()
        {
            return !string.IsNullOrEmpty(this.domSec);
        }

        [DataMember]
        public string clues { get; set; }

        public bool ShouldSerializeclues()
        {
            return !string.IsNullOrEmpty(this.clues);
        }

        [DataMember]
        public int idOrig { get; set; }

        public bool ShouldSerializeidOrig()
        {
            return (this.idOrig != -1);
        }

        [DataMember]
        public int cveEstSis { get; set; }

        public bool ShouldSerializecveEstSis()
        {
            return (this.cveEstSis != -1);
        }

        [DataMember]
        public string tel { get; set; }

        public bool ShouldSerializetel()
        {
            return !string.IsNullOrEmpty(this.tel);
        }

        [DataMember]
        public string telFijo { get; set; }

        public bool ShouldSerializetelFijo()
        {
            return !string.IsNullOrEmpty(this.telFijo);
        }

        [DataMember]
        public string email { get; set; }

        public bool ShouldSerializeemail()
        {
            return !string.IsNullOrEmpty(this.email);
        }

        [DataMember, JsonConverter(typeof(formatoFecha1))]
        public DateTime fecIng { get; set; }

        public bool ShouldSerializefecIng()
        {
            return this.fecIng != default(DateTime);
        }

        [DataMember, JsonConverter(typeof(formatoFecha1))]
        public DateTime fecReing { get; set; }

        public bool ShouldSerializefecReing()
        {
            return this.fecReing != default(DateTime);
        }

        /// <summary>
        /// fecCap, fechaAct and fecSyn go through formatoFecha2, while fecnac, fecIng and fecReing
        /// go through formatoFecha1.
        /// </summary>
        [DataMember, JsonConverter(typeof(formatoFecha2))]
        public DateTime fecCap { get; set; }

        public bool ShouldSerializefecCap()
        {
            return this.fecCap != default(DateTime);
        }

        [DataMember, JsonConverter(typeof(formatoFecha2))]
        public DateTime fechaAct { get; set; }

        public bool ShouldSerializefechaAct()
        {
            return this.fechaAct != default(DateTime);
        }

        [DataMember, JsonConverter(typeof(formatoFecha2))]
        public DateTime fecSyn { get; set; }

        public bool ShouldSerializefecSyn()
        {
            return this.fecSyn != default(DateTime);
        }

        /// <summary>
        /// accion has no ShouldSerialize method, so it is written even at its -1 default; the
        /// download loop acts only on values above 0 that match the insert or update code.
        /// </summary>
        [DataMember]
        public int accion { get; set; }

        #region "listas"

        /// <summary>
        /// Each basal member is null when absent; its ShouldSerialize method below then omits it,
        /// and the download code saves it only when it is non-null.
        /// </summary>
        [DataMember]
        public bDMDescarga bDM;

        [DataMember]
        public bHTADescarga bHTA;

        [DataMember]
        public bObeDescarga bObe;

        [DataMember]
        public bDislpDescarga bDisl;

        [DataMember]
        public basalsyncDescarga bSM;

        /// <summary>
        /// An empty AFam or APers list is still written as []; the download code skips both null
        /// and empty lists.
        /// </summary>
        [DataMember]
        public List<entFamSyncDescarga> AFam;

        [DataMember]
        public List<entPersSyncDescarga> APers;      

        public bool ShouldSerializebDM()
        {
            return !(this.bDM == null);
        }

        public bool ShouldSerializebHTA()
        {
            return !(this.bHTA == null);
        }

        public bool ShouldSerializebObe()
        {
            return !(this.bObe == null);
        }

        public bool ShouldSerializebDisl()
        {
            return !(this.bDisl == null);
        }

        public bool ShouldSerializebSM()
        {
            return !(this.bSM == null);
        }

        public bool ShouldSerializeAFam()
        {
            return !(this.AFam == null);
        }

        public bool ShouldSerializeAPers()
        {
            return !(this.APers == null);
        }

        #endregion

    }

    /// <summary>
    /// Shared base of the basal records. Without [DataContract], Json.NET writes every public
    /// property, so the -1 markers set here go out as -1 instead of being omitted. A basal read
    /// from JSON keeps -1 for any missing count.
    /// </summary>
    public class basalsyncDescarga
    {
        public basalsyncDescarga()
        {
            anioDx = -1;
            aniosEvol = -1;
            tipoDet = -1;
            trataFar = -1;
            trataNoFar = -1;
        }

        /// <summary>
        /// Since the class has no [DataContract], Json.NET ignores [DataMember] here; only the
        /// JsonConverter attribute changes how this property is written.
        /// </summary>
        [DataMember, JsonConverter(typeof(formatoFecha1))]
        public DateTime fecIng
        {
            get;
            set;
        }

        public int anioDx
        {
            get;
            set;
        }

        public int aniosEvol
        {
            get;
            set;
        }

        public int tipoDet
        {
            get;
            set;
        }

        public int trataFar
        {
            get;
            set;
        }

        public int trataNoFar
        {
            get;
            set;
        }

        [DataMember, JsonConverter(typeof(formatoFecha2))]
        public DateTime fecCap { get; set; }
    }

    /// <summary>
    /// Adds tipo, gluc, hbA1c1, tRevPies and fondoOjo to the shared basal fields; each starts at -1
    /// and is written as -1 when unset.
    /// </summary>
    public class bDMDescarga : basalsyncDescarga
    {
        public bDMDescarga()
        {
            tipo = -1;
            gluc = -1;
            hbA1c1 = -1d;
            tRevPies = -1;
            fondoOjo = -1;
        }

        public int tipo
        {
            get;
            set;
        }

        public int gluc
        {
            get;
            set;
        }

        public double hbA1c1
        {
            get;
            set;
        }

        public int tRevPies
        {
            get;
            set;
        }

        public int fondoOjo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Adds sisto and diasto, both -1 until set and always written.
    /// </summary>
    public class bHTADescarga : basalsyncDescarga
    {
        public bHTADescarga()
        {
            sisto = -1;
            diasto = -1;
        }

        public int sisto
        {
            get;
            set;
        }

        public int diasto
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Adds three doubles, pes, imc and cc, each -1d until set.
    /// </summary>
    public class bObeDescarga : basalsyncDescarga
    {
        public bObeDescarga()
        {
            pes = -1d;
            imc = -1d;
            cc = -1d;
        }

        public double pes
        {
            get;
            set;
        }

        public double imc
        {
            get;
            set;
        }

        public double cc
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Adds four integers, cTotal, cLDL, cHDL and triglic, each starting at -1.
    /// </summary>
    public class bDislpDescarga : basalsyncDescarga
    {
        public bDislpDescarga()
        {
            cTotal = -1;
            cLDL = -1;
            cHDL = -1;
            triglic = -1;
        }

        public int cTotal
        {
            get;
            set;
        }

        public int cLDL
        {
            get;
            set;
        }

        public int cHDL
        {
            get;
            set;
        }

        public int triglic
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One family antecedent. cveAnt and cveFam start at -1, and with no ShouldSerialize methods
    /// they are written as -1 when unset. The download update path replaces a patient's whole list
    /// with these items.
    /// </summary>
    public class entFamSyncDescarga
    {
        public entFamSyncDescarga()
        {
            this.cveAnt = -1;
            this.cveFam = -1;
        }

        public int cveAnt
        {
            get;
            set;
        }

        public int cveFam
        {
            get;
            set;
        }

        [DataMember, JsonConverter(typeof(formatoFecha2))]
        public DateTime fecAct { get; set; }
    }

    /// <summary>
    /// One personal antecedent keyed by cveAnt, which is -1 until set; fecAct goes through
    /// formatoFecha2.
    /// </summary>
    public class entPersSyncDescarga
    {
        public entPersSyncDescarga()
        {
            this.cveAnt = -1;
        }

        public int cveAnt
        {
            get;
            set;
        }

        [DataMember, JsonConverter(typeof(formatoFecha2))]
        public DateTime fecAct { get; set; }
    }
}
