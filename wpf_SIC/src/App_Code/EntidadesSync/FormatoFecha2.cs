/*
 * Json.NET date converter that uses day/month/year plus hours, minutes and seconds, with hh as a
 * 12-hour clock.
 */
using Newtonsoft.Json.Converters;

namespace wpf_SIC.App_Code.EntidadesSync
{
    public class formatoFecha2 : IsoDateTimeConverter
    {
        public formatoFecha2()
        {
            base.DateTimeFormat = "dd/MM/yyyy hh:mm:ss";
        }
    }
}
