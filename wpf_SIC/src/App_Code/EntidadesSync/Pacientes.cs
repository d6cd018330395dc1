/*
 * Defines the JSON shapes used when patients are synchronized: PacienteSync with its optional
 * basal sub-objects, and a response list of patient keys with their accion codes. The constructors
 * mark unset values with sentinels, -1 for numbers and the default DateTime for dates. The
 * ShouldSerialize methods, which Json.NET calls by naming convention, leave those members out of
 * the output, as they do null or empty strings. The basal classes share fecIng and fecCap through
 * basalsync and add their own numeric members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace wpf_SIC.App_Code.EntidadesSync
{
    [DataContract]
    public class PacienteSync
    {

        /// <summary>
        /// Each numeric member starts at -1 so that its ShouldSerialize method drops it unless a
        /// real value is assigned; cvePaciente, the strings and the basal objects stay null.
        /// </summary>
        public PacienteSync(){
            this.cveEnt = -1;
            this.fecEst = -1;
            this.fecnac = new DateTime();
            this.edad = -1;
            this.sexo = -1;
            this.cveAfi = -1;

            this.etnia = -1;
            this.talla = -1;            
            this.idOrig = -1;
            this.cveEstSis = -1;
            this.accion = -1;
        }

        [DataMember]
        public string cvePaciente { get; set; }

        [DataMember]
        public string nombre { get; set; }
        public bool ShouldSerializenombre(){ return !string.IsNullOrEmpty(this.nombre); }

        [DataMember]
        public string aPaterno { get; set; }
        public bool ShouldSerializeaPaterno(){ return !string.IsNullOrEmpty(this.aPaterno); }

        [DataMember]
        public string aMaterno {get;set;}
        public bool ShouldSerializeaMaterno(){ return !string.IsNullOrEmpty(this.aMaterno); }

        [DataMember]
        public int cveEnt { get; set; }
        /// <summary>
        /// For example, a new PacienteSync with cveEnt left at -1 produces no cveEnt key, while
        /// cveEnt = 9 is written; a real value of -1 therefore can never be sent.
        /// </summary>
        public bool ShouldSerializecveEnt() { return !(this.cveEnt == -1); }

        [DataMember]
        [JsonConverter(typeof(formatoFecha1))]
        public DateTime fecnac { get; set; }
        /// <summary>
        /// new DateTime() is DateTime.MinValue, the value the constructor sets, so an unassigned
        /// date is omitted.
        /// </summary>
        public bool ShouldSerializefecnac(){ return !(this.fecnac == new DateTime()); }

        [DataMember]
        public int fecEst { get; set; }
        public bool ShouldSerializefecEst() { return !(fecEst == -1); }

        [DataMember]
        public int edad { get; set; }
        public bool ShouldSerializeedad(){ return !(this.edad == -1); }

        [DataMember]
        public int sexo { get; set; }
        public bool ShouldSerializesexo(){ return !(this.sexo == -1); }

        [DataMember]
        public string curp { get; set; }
        public bool ShouldSerializecurp(){ return !string.IsNullOrEmpty(this.curp); }

        [DataMember]
        public int cveAfi { get; set; }
        public bool ShouldSerializecveAfi(){ return !(this.cveAfi == -1); }

        [DataMember]
        public string numAfi { get; set; }
        public bool ShouldSerializenumAfi(){ return !string.IsNullOrEmpty(this.numAfi); }

        [DataMember]
        public string exped { get; set; }
        public bool ShouldSerializeexped(){ return !string.IsNullOrEmpty(this.exped); }

        [DataMember]
        public int etnia { get; set; }
        public bool ShouldSerializeetnia(){ return !(this.etnia == -1); }

        [DataMember]
        public double talla { get; set; }
        /// <summary>
        /// The exact comparison works because the constructor assigns exactly -1; any other double
        /// is written.
        /// </summary>
        public bool ShouldSerializetalla(){ return !(this.talla == -1); }        

        [DataMember]
        public string domPrim { get; set; }
        public bool ShouldSerializedomPrim(){ return !string.IsNullOrEmpty(this.domPrim); }

        [DataMember]
        public string domSec { get; set; }
        public bool ShouldSerializedomSec(){ return !string.IsNullOrEmpty(this.domSec); }

        [DataMember]
        public string clues { get; set; }
        public bool ShouldSerializeclues(){ return !string.IsNullOrEmpty(this.clues); }

        [DataMember]
        public int idOrig { get; set; }
        public bool ShouldSerializeidOrig(){ return !(this.idOrig == -1); }

        [DataMember]
        public int cveEstSis { get; set; }
        public bool ShouldSerializecveEstSis(){ return !(this.cveEstSis == -1); }

        [DataMember]
        public string tel { get; set; }
        public bool ShouldSerializetel(){ return !string.IsNullOrEmpty(this.tel); }

        [DataMember]
        public string telFijo { get; set; }
        public bool ShouldSerializetelFijo(){ return !string.IsNullOrEmpty(this.telFijo); }

        [DataMember]
        public string email { get; set; }
        public bool ShouldSerializeemail(){ return !string.IsNullOrEmpty(this.email); }
        
        [DataMember]
        [JsonConverter(typeof(formatoFecha1))]
        public DateTime fecIng { get; set; }
        public bool ShouldSerializefecIng(){ return !(this.fecIng == new DateTime()); }

        [JsonConverter(typeof(formatoFecha1))]
        [DataMember]
        public DateTime fecReing { get; set; }
        public bool ShouldSerializefecReing(){ return !(this.fecReing == new DateTime()); }

        /// <summary>
        /// fecCap, fechaAct and fecSyn use formatoFecha2, while fecnac, fecIng and fecReing use
        /// formatoFecha1.
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(formatoFecha2))]
        public DateTime fecCap { get; set; }
        public bool ShouldSerializefecCap(){ return !(this.fecCap == new DateTime()); }

        [DataMember]
        [JsonConverter(typeof(formatoFecha2))]
        public DateTime fechaAct { get; set; }
        public bool ShouldSerializefechaAct(){ return !(this.fechaAct == new DateTime()); }

        [DataMember]
        [JsonConverter(typeof(formatoFecha2))]
        public DateTime fecSyn { get; set; }
        public bool ShouldSerializefecSyn(){ return !(this.fecSyn == new DateTime()); }

        /// <summary>
        /// accion has no ShouldSerialize method, so it is always written, even when it still holds
        /// the -1 default.
        /// </summary>
        [DataMember]
        public int accion { get; set; }

        /// <summary>
        /// The basal entries are public fields rather than properties; Json.NET applies the
        /// ShouldSerialize convention to fields too, so a null entry is left out.
        /// </summary>
        [DataMember]
        public bDM bDM;
        public bool ShouldSerializebDM() { return !(this.bDM == null); }

        [DataMember]
        public bHTA bHTA;
        public bool ShouldSerializebHTA() { return !(this.bHTA == null); }

        [DataMember]
        public bObe bObe;
        public bool ShouldSerializebObe() { return !(this.bObe == null); }

        [DataMember]
        public bDislp bDisl;
        public bool ShouldSerializebDisl() { return !(this.bDisl == null); }

        [DataMember]
        public basalsync bSM;
        public bool ShouldSerializebSM() { return !(this.bSM == null); }
    }

    /// <summary>
    /// Base of the basal entries, and also the type used directly for bSM. Neither it nor its
    /// subclasses have ShouldSerialize methods, so whenever one is serialized its -1 values are
    /// written as they are instead of being dropped.
    /// </summary>
    public class basalsync 
    {
        public basalsync() 
        {
            this.anioDx = -1;
            this.aniosEvol = -1;
            this.tipoDet = -1;
            this.trataFar = -1;
            this.trataNoFar = -1;
            this.fecIng = new DateTime();
            this.fecCap = new DateTime();
        }
         
        /// <summary>
        /// Only fecIng and fecCap carry [DataMember] in this hierarchy, and the class itself has no
        /// [DataContract].
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(formatoFecha1))]
        public DateTime fecIng { get; set; }

        public int anioDx { get; set; }

        public int aniosEvol { get; set; }

        public int tipoDet { get; set; }

        public int trataFar { get; set; }

        public int trataNoFar { get; set; }

        [DataMember]
        [JsonConverter(typeof(formatoFecha2))]
        public DateTime fecCap { get; set; }
    }

    /// <summary>
    /// Adds five numeric members, each starting at -1 like the inherited ones.
    /// </summary>
    public class bDM : basalsync 
    {
        public bDM(){
            this.tipo = -1;
            this.gluc = -1;
            this.hbA1c1 = -1;
            this.tRevPies = -1;
            this.fondoOjo = -1;
        }

        public int tipo { get; set; }

        public int gluc{ get; set; }

        public double hbA1c1{ get; set; }

        public int tRevPies { get; set; }

        public int fondoOjo { get; set; }
    }

    public class bHTA : basalsync 
    {
        public bHTA(){
            this.sisto = -1;
            this.diasto = -1;
        }

        public int sisto { get; set; }

        public int diasto { get; set; }
    }

    public class bObe : basalsync 
    {
        public bObe(){
            this.pes = -1;
            this.imc = -1;
            this.cc = -1;
        }

        public double pes { get; set; }
        public double imc { get; set; }
        public double cc { get; set; }
    }

    public class bDislp : basalsync
    {
        public bDislp(){
            this.cTotal = -1;
            this.cLDL = -1;
            this.cHDL = -1;
            this.triglic = -1;
        }

        public int cTotal { get; set; }

        public int cLDL { get; set; }

        public int cHDL { get; set; }

        public int triglic { get; set; }
    }

    /// <summary>
    /// A new RespPaciente has a null APaciente list; it holds one syncRespPacientes entry per
    /// patient key once filled.
    /// </summary>
    public class RespPaciente
    {
        public List<syncRespPacientes> APaciente;
    }

   

    /// <summary>
    /// accion starts at -1, and Json.NET runs this constructor before filling members, so an entry
    /// whose JSON lacks accion keeps -1 and can be told apart from a real code.
    /// </summary>
    public  class syncRespPacientes
    {
        public syncRespPacientes()
        {
            this.accion = -1;
        }
       public string cvePaciente { get; set; }
       public int accion { get; set; }
    }

    
}
