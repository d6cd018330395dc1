/*
 * Wraps a list of InfComplemCita items into one request payload.
 */
namespace wpf_SIC.App_Code.EntidadesSync
{
    using System.Collections.Generic;

    public class ReqInfCompCita
    {
        public List<InfComplemCita> AInfComplCita;

        public ReqInfCompCita()
        {
        }
    }
}
