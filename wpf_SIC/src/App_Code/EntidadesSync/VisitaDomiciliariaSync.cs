/*
 * Defines the JSON shapes for uploading home visits. reqVisitaDomSync wraps a list of
 * syncVisitaDomiciliaria records. Json.NET calls each ShouldSerializeX method to decide whether to
 * write the matching property, so dates left at default(DateTime), a resultvis of -1 and an empty
 * observ are left out of the JSON.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace wpf_SIC.App_Code.EntidadesSync
{
    public class reqVisitaDomSync
    {
        /// <summary>
        /// This is a public field and the class has no DataContract attribute, so Json.NET
        /// serializes it by default. A null list is written as JSON null.
        /// </summary>
        public List<syncVisitaDomiciliaria> AVisita;
    }

    /// <summary>
    /// Because of DataContract, Json.NET writes only the members marked DataMember. A new property
    /// without that attribute never reaches the server.
    /// </summary>
    [DataContract]
    public class syncVisitaDomiciliaria
    {
        [DataMember]
        public String cvePaciente { get; set; }
        [DataMember]
        public int cveVisDom { get; set; }
        [JsonConverter(typeof(formatoFecha2))]
        [DataMember]
        public DateTime fecVis { get; set; }
        public Boolean ShouldSerializefecVis()
        { return fecVis != default(DateTime); }
        [DataMember]
        public int resultvis { get; set; }
        /// <summary>
        /// -1 means "no result" and removes the key from the JSON. 0 and every other value are
        /// still sent.
        /// </summary>
        public Boolean ShouldSerializeresultvis()
        { return resultvis != -1; }
        [JsonConverter(typeof(formatoFecha1))]
        [DataMember]
        public DateTime fecpc { get; set; }
        public Boolean ShouldSerializefecpc()
        { return fecpc != default(DateTime); }
        [DataMember]
        public String observ { get; set; }
        public Boolean ShouldSerializeobserv()
        { return !String.IsNullOrEmpty(observ); }
        [DataMember]
        [JsonConverter(typeof(formatoFecha2))]
        public DateTime fecCap { get; set; }
        public Boolean ShouldSerializefecCap()
        { return fecCap != default(DateTime); }
        [DataMember]
        [JsonConverter(typeof(formatoFecha2))]
        public DateTime fecSync { get; set; }
        public Boolean ShouldSerializefecSync()
        { return fecSync != default(DateTime); }
        /// <summary>
        /// accion has no ShouldSerialize method, so it is always written, including when it is 0.
        /// </summary>
        [DataMember]
        public int accion { get; set; }
    }
}
