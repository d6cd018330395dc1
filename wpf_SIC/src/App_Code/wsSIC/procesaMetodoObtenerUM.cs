#region librerias

using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;
using utileriaFechas;
using wpf_SIC.App_Code.Business;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.App_Code.ClasesAplicacion;
using wpf_SIC.App_Code.Entidades;
using wpf_SIC.App_Code.EntidadesSync;
using wpf_SIC.Utileria;

#endregion librerias

namespace wpf_SIC.App_Code.wsSIC
{
    /// <summary>
    /// Handles the medical units call: sends the last sync date, decrypts the answer and inserts
    /// the units that are not already stored.
    /// </summary>
    class procesaMetodoObtenerUM : IProcesaPeticion
    {

        /// <summary>
        /// Este método realiza el procesamiento de la información que fue recuperada del web service
        /// y la inserta en el SIC, único y exclusivo de el método obtenerUnidadesMedicas. Este es invocado por la
        /// clase InvokeWS.
        /// </summary>
        /// <param name="request">Es la clase que contiene la serialización desde JSON de la estructura Request que recuperó al invocar el WS</param>
        /// <returns>Cierto si se ejecutó todo correctamente.</returns>
        public bool ProcesaPeticion(Request request)
        {

            // Stays false unless at least one unit arrives with accion > 0, even if every other
            // step succeeds.
            bool resultado = false;
            App_Code.EntidadesSync.ReqUnidadesMedicas reqUnidadesMedicas;

            reqUnidadesMedicas = new ReqUnidadesMedicas();

            //Recupero el identificador del dispositivo.
            String dispositivo = new bsnAcceso().obtenerDispositivo();
            //recupero la fecha actual de la última sincronización.
            String fechaActual = new bsnSincronizar().obtenerFechaMaxima();
            //si la fecha no es null o vacia hago el cambio de formato a yyyyMMdd que es lo que
            //se necesita para que el web service pueda devolver las últimas Unidades Médicas
            //que se registraron en el servidor.
            if (!String.IsNullOrEmpty(fechaActual))
            {
                // The stored sync date is kept as DD/MM/AAAA and the service expects AAAAMMDD; an
                // empty date is sent unchanged.
                fechaActual = fechaActual = operacionesFechas.getInstance().convierteFechaString("DD/MM/AAAA", "AAAAMMDD", fechaActual);
            }

            reqUnidadesMedicas.fecha = fechaActual;

            // The same device id fills both header fields.
            request.header.cveDispositivo = dispositivo;
            request.header.cveRefDisp = dispositivo;
            // The payload is serialized before cifraRequest so it is included in what gets
            // encrypted.
            request.body.datos = JsonConvert.SerializeObject(reqUnidadesMedicas);

            // Encryption has to finish before the request is serialized below, or the plain data
            // would be sent.
            request.cifraRequest();

            //serializo request, porque se debe de enviar en ese formado el mensaje al web service.
            string json = JsonConvert.SerializeObject(request);

            // convert json to bytes
            byte[] bytes = Encoding.UTF8.GetBytes(json);

            // create request
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(VariablesGlobales.wsObtenerUM);
            req.Method = "POST";
            req.ContentType = "application/json";

            // send json
            Stream reqStream = req.GetRequestStream();
            // The body has to be written and the stream closed before GetResponse, which sends the
            // request.
            reqStream.Write(bytes, 0, bytes.Length);
            reqStream.Close();

            // get response
            WebResponse res = req.GetResponse();
            // GetResponse throws WebException on HTTP error statuses, so a server failure never
            // reaches the error-code check.
            string resJson = new StreamReader(res.GetResponseStream()).ReadToEnd();
            Response response = new Response();

            // parse response json
            response = JsonConvert.DeserializeObject<Response>(resJson);
            /*
             * Si el proceso anterior concluyó correctamente a nivel de servidores, no hay error, podemos
             * proceder a descifrar la información, procesarla y almacenarla en nuestra base de datos. De otra
             * forma la sincronización no se ejecuta en nuestro cliente porque falló en el servidor.
             * */
            if (response.header.AerrorCode.Count == 0)
            {
                /*
                 Descifra el encabezado, el cual contiene la llave simétrica utilizada para cifrar la sesión.
                 
                 Como lo verificamos en seguridad nuestra llave pública es razonablemente confiable, esta llave
                 será cifrada por ella, por lo tanto, nadie mas puede agarrarla en la ruta electrónica, y la única
                 que podrá desencriptar estos datos será nuestra llave privada.
                */
                byte[] cveSesionCifrada = Convert.FromBase64String(response.header.cveSesion);



                /*
                 Utilizando nuestra llave privada, podemos sacar el valor de la llave privada del cifrado de la
                 sesión que puso WS y poderla ocupar para descrifrar la información que esta en la propiedad
                 datos del body. */
                byte[] cveSesion = Crypto.X509Decrypt(cveSesionCifrada, VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);

                //Aquí hago el descifrado de la información en base 64 que contiene la propiedad datos del body.
                //utilizando la llave que recuperé de la propiedad cveSesion del header.
                String datosDescrifradosEnBase64 = Crypto.desencripta_AES(response.body.datos, Crypto.convierteByteToBase64String(cveSesion));

                /*
                 * Ahora que tenemos nuestros datos descifrados, los convertimos de la cadena base64 en un array
                 * de bytes para poder por un lado armar la cadena de bytes en utf-8 y poderla procesar
                 */

                if (!String.IsNullOrEmpty(datosDescrifradosEnBase64))
                {
                    //Convertimos base64 en bytes
                    byte[] datosDescifradosB64EnBytes = System.Convert.FromBase64String(datosDescrifradosEnBase64);
                    //Convertimos los bytes anteriores a UTF-8
                    string datosDescifradosUTF8 = System.Text.Encoding.UTF8.GetString(datosDescifradosB64EnBytes);
                    //Deserealizamos la cadena a nuestra entidad con JSON
                    EntidadesSync.ResunidadesMedicas resUnidadesMedicas = JsonConvert.DeserializeObject<EntidadesSync.ResunidadesMedicas>(datosDescifradosUTF8);

                    // Stays empty if the response date fails validation, and then no unit is
                    // processed.
                    String fechaDDMMAAAA = String.Empty;
                    // Verifico que la fecha que me devuelven en el String AAAAMMDD sea una fecha válida.
                    if (dateUtil.validafechaFormato("AAAAMMDD", resUnidadesMedicas.fecha))
                    {
                        //Convierto la fecha de formato AAAAMMDD a DD/mm/AAAA para poder almacenarla en la base de datos.
                        fechaDDMMAAAA = operacionesFechas.getInstance().convierteFechaString("AAAAMMDD", "DD/MM/AAAA", resUnidadesMedicas.fecha);
                        //Recorremos la información que recuperamos desde el servidor y la limpiamos.
                        foreach (EntidadesSync.entUnidadMedicaReq unidadMedica in resUnidadesMedicas.AUnidadesMedicas)
                        {
                            // Esta validación sólo se ocupa en el método de sincronización de Unidades Médicas
                            // ya que tiene el formato del nombre de la propiedad en otro formato.
                            // propiedad json = cveInstitucion validación = cveInstitucion
                            // propiedad json = cveEntidad   validación =  cveEntidad
                            // propiedad json = cveJurisdiccion  validación = jurisdiccion
                            // propiedad json = cveMunicipio  validación = municipio
                            // propiedad json = cveLocalidad validación = localidad
                            int cveInstitucion = unidadMedica.cveInstitucion;
                            // valoramos que lo que realmente tiene sea un entero.
                            if (!stringUtil.esEntero(cveInstitucion.ToString()))
                            {
                                // Errors go into the response header and the unit is skipped; the
                                // loop continues with the next unit.
                                response.header.agregaError(new ErrorCode(-2, "Error, la clave de la institución no es válida porque no es numérico el dato contiene: " + unidadMedica.cveInstitucion));
                                continue;

                            }
                            int cveEntidad = unidadMedica.cveEntidad;
                            if (!stringUtil.esEntero(cveEntidad.ToString()))
                            {
                                response.header.agregaError(new ErrorCode(-3, "Error, la clave de la entidad no es válida porque no es numérico el dato contiene: " + unidadMedica.cveEntidad));
                                continue;
                            }
                            int cveJuri = unidadMedica.cveJurisdiccion;
                            if (!stringUtil.esEntero(cveJuri.ToString()))
                            {
                                response.header.agregaError(new ErrorCode(-4, "Error, la clave de la jurisdicción no es válida porque no es numérico el dato contiene: " + unidadMedica.cveJurisdiccion));
                                continue;
                            }
                            int cveMunipio = unidadMedica.cveMunicipio;
                            if (!stringUtil.esEntero(cveMunipio.ToString()))
                            {
                                response.header.agregaError(new ErrorCode(-5, "Error, la clave del municipio no es válida porque no es numérico el dato contiene: " + unidadMedica.cveMunicipio));
                                continue;
                            }
                            // These checks format an int and parse it back, so for int fields they
                            // always pass.
                            if (!stringUtil.esEntero(unidadMedica.cveLocalidad.ToString()))
                            {
                                response.header.agregaError(new ErrorCode(-6, "Error, la clave de la localidad no es válida porque no es numérico el dato contiene: " + unidadMedica.cveLocalidad));
                                continue;
                            }
                            /**
                                  * Le aplico un Trim para limpiar la cadena de derecha a izquierda y evaluo la longitud de la cadena.
                                  * El limite del CLUES = 25
                                  * Esto no debe suceder Según la especificación de los datos desde su origen, por lo que es una anomalía
                                  * cuando no se cumple esta longitud. 
                                  * */
                            if (!stringUtil.longitudDeRangoCerrado(unidadMedica.clues.ToString().Trim(), 1, 25))
                            {
                                response.header.agregaError(new ErrorCode(-7, "Error,  la longitud de la clues es nulo o damasiado grande, caracteres permitidos 25 el dato contiene: " + unidadMedica.clues));
                                continue;
                            }
                            /**
                             * Le aplico un Trim para limpiar la cadena de derecha a izquierda y evaluo la longitud de la cadena.
                             * el limite es de 254 caracteres. Según la especificación Esto no debe suceder 
                             * esto es un anomalía en sus datos si en el servidor central no se cumple con esto,
                             * por lo cuál, a nuestro cliente tampoco podría llegar en estas condiciones.
                                * */
                            if (!stringUtil.longitudDeRangoCerrado(unidadMedica.descripcion.ToString().Trim(), 1, 254))
                            {
                                response.header.agregaError(new ErrorCode(-8, "Error,  la longitud de la cadena es nulo o damasiado grande, caracteres permitidos 254 el dato contiene: " + unidadMedica.descripcion));
                                continue;
                            }
                            /**
                             * Verificamos en cada registro si en la propiedad acción trae > 0 hay que insertar.
                             * En insertar hay que verificar que no exista la unidad médica ya que si no
                             * quiebra porque es una llave primaria.
                             */
                            if (unidadMedica.accion > 0)
                            {
                                /*1.- verifico si no existe la clave de la unidad médica para evitar que se qiebre el SIC
                                 * si no existe le hago la inserción en la tabla.
                                */
                                if (!new bsnSincronizar().existeUnidadMedicaAccess(unidadMedica))
                                {
                                    //si no existe la inserto.
                                    new bsnSincronizar().insertarUnidadMedica(unidadMedica, fechaDDMMAAAA);
                                }
                                // Set even when the unit already existed, so true means at least
                                // one unit was handled, not that one was inserted.
                                resultado = true;
                            }
                        } // end foreach
                    }// end if dateUtil.validaformatoFecha
                } // end primer if de datos

            }// Fin validación de que el método del WS no tenga errores
            // Errors added to response.header inside the loop are not returned; the caller only
            // receives this flag.
            return resultado;
        }
    }

}
