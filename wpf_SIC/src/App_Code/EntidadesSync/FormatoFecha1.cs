/*
 * Json.NET date converter that reads and writes dates as day/month/year, with no time part.
 */
using Newtonsoft.Json.Converters;

namespace wpf_SIC.App_Code.EntidadesSync
{
    public class formatoFecha1 : IsoDateTimeConverter
    {
        public formatoFecha1()
        {
            base.DateTimeFormat = "dd/MM/yyyy";
        }
    }
}
