/*
 * Shapes the JSON for one cveCita of one cvePaciente: an optional hashConsulta and three optional
 * lists of treatment and complication entries. Each entry carries an id and a fecAct date written
 * through formatoFecha2, and Json.NET calls each ShouldSerialize method to leave empty members
 * out.
 */
namespace wpf_SIC.App_Code.EntidadesSync
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class InfComplemCita
    {
        public InfComplemCita()
        {
        }

        [DataMember]
        public string cvePaciente { get; set; }

        [DataMember]
        public int cveCita { get; set; }

        [DataMember]
        public string hashConsulta { get; set; }

        /// <summary>
        /// A null or empty hash is left out of the JSON entirely; it is not written as null or "".
        /// </summary>
        public bool ShouldSerializehashConsulta()
        {
            return !string.IsNullOrEmpty(this.hashConsulta);
        }

        [DataMember]
        public List<trataNoFarma> ATratNoFar;

        [DataMember]
        public List<trataFarma> ATratFar;

        [DataMember]
        public List<complicacioneSync> AComplic;

        /// <summary>
        /// Only null drops a list; an empty list still goes out as [].
        /// </summary>
        public bool ShouldSerializeATratNoFar()
        {
            return !(this.ATratNoFar == null);
        }

        public bool ShouldSerializeATratFar()
        {
            return !(this.ATratFar == null);
        }

        public bool ShouldSerializeAComplic()
        {
            return !(this.AComplic == null);
        }
    }

    /// <summary>
    /// These entry classes have no [DataContract], so Json.NET writes every public property, and
    /// cveTraFar goes out even though it has no [DataMember].
    /// </summary>
    public class trataFarma
    {
        public trataFarma()
        {
        }

        public int cveTraFar { get; set; }

        [DataMember, JsonConverter(typeof(formatoFecha2))]
        public DateTime fecAct { get; set; }
    }

    public class trataNoFarma
    {
        public trataNoFarma()
        {
        }

        public int cveTraNoFar { get; set; }

        [DataMember, JsonConverter(typeof(formatoFecha2))]
        public DateTime fecAct { get; set; }
    }

    public class complicacioneSync
    {
        public complicacioneSync()
        {
        }

        public int cveComp { get; set; }

        [DataMember, JsonConverter(typeof(formatoFecha2))]
        public DateTime fecAct { get; set; }
    }
}
