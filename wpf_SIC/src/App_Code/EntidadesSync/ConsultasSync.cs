/*
 * Defines the JSON shapes exchanged when consultations are synchronised: one record per
 * consultation with its clinical measurements and timestamps, a request wrapper holding a list of
 * those records, and a response wrapper listing a hash and an action code per record. Numeric
 * measurements use -1, and dates use DateTime's default, to mean "not captured". The constructor
 * sets those markers. Json.NET calls each paired ShouldSerialize method by naming convention, and
 * that method leaves the member out of the JSON while it still holds the marker, so only captured
 * values are sent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace wpf_SIC.App_Code.EntidadesSync
{
    /// <summary>
    /// With [DataContract] on the class, Json.NET serialises only members marked [DataMember], so a
    /// new property added without that attribute is not sent.
    /// </summary>
    [DataContract]
    public class ConsultasSync
    {
        /// <summary>
        /// Every optional numeric member starts at -1 so that it is omitted until a value is
        /// assigned. A member added here without a matching ShouldSerialize method would be sent as
        /// -1 instead. Because the marker is -1 itself, a genuine reading of -1 can never be sent.
        /// </summary>
        public ConsultasSync()
        {
            //WSIC-1055
            pes = -1;
            imc = -1;
            cc = -1;
            preobe = -1;
            sisto = -1;
            diasto = -1;
            prehip = -1;
            gluc = -1;
            cveMed = -1;
            hbA1c1 = -1;
            predia = -1;
            fondoOjo = -1;
            tRevPies = -1;
            cTotal = -1;
            cLDL = -1;
            cHDL = -1;
            triglic = -1;
            albuminuria = -1;
            creatinina = -1;
            proteinuria = -1;
            gam = -1;
            tabaco = -1;
            referencia = -1;
            //WSIC-661
            motivoBaja = -1;
            //WSIC-1165
            influenza = -1;
            cObe = -1;
            cHTA = -1;
            cDis = -1;
            cDM = -1;
            cSM = -1;
        }
        /// <summary>
        /// cvePaciente and cveCita have no ShouldSerialize method, so they are written whenever the
        /// record is serialised, with cveCita as 0 if it was never set.
        /// </summary>
        [DataMember]
        public string cvePaciente
        {
            get;
            set;
        }
        [DataMember]
        public int cveCita
        {
            get;
            set;
        }
        [DataMember]
        public string hashConsulta
        {
            get;
            set;
        }

        /// <summary>
        /// The hash is left out when it is null or empty, so a record without one carries no
        /// hashConsulta key at all rather than an empty string.
        /// </summary>
        public bool ShouldSerializehashConsulta()
        {
            return !(string.IsNullOrEmpty(hashConsulta));
        }
        /// <summary>
        /// fecCita and fecPC are written through different converter types, so the two dates may
        /// come out in different text formats. Each is omitted while it equals default(DateTime),
        /// 0001-01-01 00:00:00.
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(formatoFecha2))]
        public DateTime fecCita
        {
            get;
            set;
        }

        public bool ShouldSerializefecCita()
        {
            return (fecCita != default(DateTime));
        }
        [JsonConverter(typeof(formatoFecha1))]
        [DataMember]
        public DateTime fecPC
        {
            get;
            set;
        }

        public bool ShouldSerializefecPC()
        {
            return (fecPC != default(DateTime));
        }

        /// <summary>
        /// pes, imc, cc, hbA1c1 and creatinina are doubles, and their checks compare exactly with
        /// -1, which -1.0 matches. Any other value, including 0 or -0.5, is sent.
        /// </summary>
        [DataMember]
        public double pes
        {
            get;
            set;
        }

        public bool ShouldSerializepes()
        {
            return !(pes == -1);
        }
        [DataMember]
        public double imc
        {
            get;
            set;
        }

        public bool ShouldSerializeimc()
        {
            return !(imc == -1);
        }

        [DataMember]
        public double cc
        {
            get;
            set;
        }

        public bool ShouldSerializecc()
        {
            return !(cc == -1);
        }
        [DataMember]
        public int preobe
        {
            get;
            set;
        }

        public bool ShouldSerializepreobe()
        {
            return !(preobe == -1);
        }
        [DataMember]
        public int sisto
        {
            get;
            set;
        }

        public bool ShouldSerializesisto()
        {
            return !(sisto == -1);
        }
        [DataMember]
        public int diasto
        {
            get;
            set;
        }

        public bool ShouldSerializediasto()
        {
            return !(diasto == -1);
        }
        [DataMember]
        public int prehip
        {
            get;
            set;
        }

        public bool ShouldSerializeprehip()
        {
            return !(prehip == -1);
        }
        [DataMember]
        public int gluc
        {
            get;
            set;
        }

        public bool ShouldSerializegluc()
        {
            return !(gluc == -1);
        }

        [DataMember]
        public int cveMed
        {
            get;
            set;
        }

        public bool ShouldSerializecveMed()
        {
            return !(cveMed == -1);
        }

        [DataMember]
        public double hbA1c1
        {
            get;
            set;
        }

        public bool ShouldSerializehbA1c1()
        {
            return !(hbA1c1 == -1);
        }

        [DataMember]
        public int predia
        {
            get;
            set;
        }

        public bool ShouldSerializepredia()
        {
            return !(predia == -1);
        }
        [DataMember]
        public int fondoOjo
        {
            get;
            set;
        }

        public bool ShouldSerializefondoOjo()
        {
            return !(fondoOjo == -1);
        }

        [DataMember]
        public int tRevPies
        {
            get;
            set;
        }

        public bool ShouldSerializetRevPies()
        {
            return !(tRevPies == -1);
        }

        [DataMember]
        public int cTotal
        {
            get;
            set;
        }

        public bool ShouldSerializecTotal()
        {
            return !(cTotal == -1);
        }
        [DataMember]
        public int cLDL
        {
            get;
            set;
        }

        public bool ShouldSerializecLDL()
        {
            return !(cLDL == -1);
        }
        [DataMember]
        public int cHDL
        {
            get;
            set;
        }

        public bool ShouldSerializecHDL()
        {
            return !(cHDL == -1);
        }
        [DataMember]
        public int triglic
        {
            get;
            set;
        }

        public bool ShouldSerializetriglic()
        {
            return !(triglic == -1);
        }

        [DataMember]
        public int albuminuria
        {
            get;
            set;
        }

        public bool ShouldSerializealbuminuria()
        {
            return !(albuminuria == -1);
        }
        [DataMember]
        public double creatinina
        {
            get;
            set;
        }

        public bool ShouldSerializecreatinina()
        {
            return !(creatinina == -1);
        }

        [DataMember]
        public int proteinuria
        {
            get;
            set;
        }

        public bool ShouldSerializeproteinuria()
        {
            return !(proteinuria == -1);
        }
        [DataMember]
        public int gam
        {
            get;
            set;
        }

        public bool ShouldSerializegam()
        {
            return !(gam == -1);
        }

        [DataMember]
        public int tabaco
        {
            get;
            set;
        }

        public bool ShouldSerializetabaco()
        {
            return !(tabaco == -1);
        }
        [DataMember]
        public int referencia
        {
            get;
            set;
        }
        public bool ShouldSerializereferencia()
        {
            return !(referencia == -1);
        }
        //WSIC-661 agrega un campo nuevo
        [DataMember]
        public int motivoBaja
        {
            get;
            set;
        }

        /// <summary>
        /// motivoBaja follows the same -1 rule, so a record with no value carries no motivoBaja
        /// key.
        /// </summary>
        public bool ShouldSerializemotivoBaja()
        {
            return !(motivoBaja == -1);
        }

        //WSIC-1165 agrega columnas Extras

        [DataMember]
        public int influenza
        {
            get;
            set;
        }

        public bool ShouldSerializeinfluenza()
        {
            return !(influenza == -1);
        }

        [DataMember]
        public int cDM
        {
            get;
            set;
        }

        public bool ShouldSerializecDM()
        {
            return !(cDM == -1);
        }

        [DataMember]
        public int cHTA
        {
            get;
            set;
        }

        public bool ShouldSerializecHTA()
        {
            return !(cHTA == -1);
        }

        [DataMember]
        public int cObe
        {
            get;
            set;
        }

        public bool ShouldSerializecObe()
        {
            return !(cObe == -1);
        }

        [DataMember]
        public int cDis
        {
            get;
            set;
        }

        public bool ShouldSerializecDis()
        {
            return !(cDis == -1);
        }

        [DataMember]
        public int cSM
        {
            get;
            set;
        }

        public bool ShouldSerializecSM()
        {
            return !(cSM == -1);
        }

        /// <summary>
        /// accion has no marker and no ShouldSerialize method, so it is always written, and it is 0
        /// when never set.
        /// </summary>
        [DataMember]
        public int accion
        {
            get;
            set;
        }
        /// <summary>
        /// fecCap, fecAct and fecSync share one converter type, and each is dropped while unset, so
        /// a record without a sync time has no fecSync key.
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(formatoFecha2))]
        public DateTime fecCap
        {
            get;
            set;
        }

        public bool ShouldSerializefecCap()
        {
            return fecCap != default(DateTime);
        }
        [DataMember]
        [JsonConverter(typeof(formatoFecha2))]
        public DateTime fecAct
        {
            get;
            set;
        }

        public bool ShouldSerializefecAct()
        {
            return fecAct != default(DateTime);
        }
        [JsonConverter(typeof(formatoFecha2))]
        [DataMember]
        public DateTime fecSync
        {
            get;
            set;
        }

        public bool ShouldSerializefecSync()
        {
            return fecSync != default(DateTime);
        }
    }

    /// <summary>
    /// This is the request body wrapper. AConsulta is a public field, which Json.NET serialises
    /// like a property; under default settings a null list is written as null, not as an empty
    /// array.
    /// </summary>
    public class ReqConsultas
    {
        public List<ConsultasSync> AConsulta;
    }

    /// <summary>
    /// This is the response wrapper. Its rows identify each consultation by hashConsulta and report
    /// an accion code for it.
    /// </summary>
    public class RespConsultas
    {
        public List<entConsultaResp> AConsulta;
    }

    /// <summary>
    /// Unlike in ConsultasSync, hashConsulta here has no ShouldSerialize method, so it is written
    /// even when null or empty.
    /// </summary>
    [DataContract]
    public class entConsultaResp
    {

        [DataMember]
        public string hashConsulta
        {
            get;
            set;
        }
        [DataMember]
        public int accion
        {
            get;
            set;
        }
    }
}
