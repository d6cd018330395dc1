/*
 * Defines the shapes of the history sync request, plus helpers that map sentinel or empty values
 * for database parameters. The request wraps a list of per-patient records, and each record
 * carries family and personal history entries. Their dates are written through a custom JSON
 * converter. The ShouldSerialize methods let Newtonsoft.Json leave out null lists and an accion
 * still at its -1 default.
 */
using System;
using System.Collections.Generic;
using wpf_SIC.App_Code.EntidadesSync;

namespace wpf_SIC.App_Code.EntidadesSync
{
    class objectNull
    {
        public static object nulosMenosUno(int? param)
        {
            int? respuesta = param;
            if (respuesta == -1 && respuesta != null)
                return -1;
            else
                return param.Value;
        }
        /// <summary>
        /// Maps the default DateTime (January 1 of year 1) to DBNull.Value, so an unset date is
        /// stored as a database null; any other date comes back boxed.
        /// </summary>
        public static object nulosFechas(DateTime? param)
        {
            DateTime? respuesta = param;
            if (respuesta != null && respuesta == new DateTime())
                return DBNull.Value;
            else
                return param.Value;
        }
        /// <summary>
        /// Null and empty strings both become DBNull.Value; any other text passes through
        /// unchanged.
        /// </summary>
        public static object nulosString(string param)
        {
            if (string.IsNullOrEmpty(param))
                return DBNull.Value;
            else
                return param;
        }
        public static object nulosDouble(double param)
        {

            if (param == -1)
                return -1;
            else
                return param;
        }
    }

    public class ReqAntecedente
    {
        public List<AntecedentesSync> AAntecedentes;
        public ReqAntecedente()
        {

        }
    }
    [System.Runtime.Serialization.DataContract]
    public class AntecedentesSync
    {
        public AntecedentesSync()
        {
            // -1 means no action was set, which ShouldSerializeaccion uses to drop the field from
            // the JSON.
            this.accion = -1;
        }
        [System.Runtime.Serialization.DataMember]
        public string cvePaciente { get; set; }
        [System.Runtime.Serialization.DataMember]
        public List<entFamSync> AFam;
        /// <summary>
        /// Newtonsoft.Json finds ShouldSerialize methods by naming convention; when it returns
        /// false, the list is omitted instead of written as null.
        /// </summary>
        public bool ShouldSerializeAFam()
        {
            return AFam != null;
        }
        [System.Runtime.Serialization.DataMember]
        public List<entPersSync> APers;
        public bool ShouldSerializeAPers()
        {
            return APers != null;
        }
        [System.Runtime.Serialization.DataMember]
        public int accion { get; set; }
        /// <summary>
        /// With the default -1 from the constructor, the accion field is not emitted at all; 0 or
        /// any other value is emitted.
        /// </summary>
        public bool ShouldSerializeaccion()
        {
            return accion != -1;
        }
    }
    public class entFamSync
    {
        public entFamSync()
        {
            // Both keys start at -1, which marks them as not yet assigned.
            this.cveAnt = -1;
            this.cveFam = -1;
        }
        public int cveAnt { get; set; }
        public int cveFam { get; set; }

        [System.Runtime.Serialization.DataMember()]
        [Newtonsoft.Json.JsonConverter(typeof(formatoFecha2))]
        public DateTime fecAct { get; set; }
    }
    public class entPersSync
    {
        public entPersSync()
        {
            this.cveAnt = -1;
        }
        public int cveAnt { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Newtonsoft.Json.JsonConverter(typeof(formatoFecha2))]
        public DateTime fecAct { get; set; }
    }
}
