/*
 * Defines the JSON envelope exchanged with the web service and the cryptography around it. A
 * Request carries a HeaderP with the device ids, an error list and a session key, a Body whose
 * datos holds the payload, and a FirmaDigital. cifraRequest encrypts the body and ids with a fresh
 * AES session key, encrypts that key with the client certificate, and signs header plus body with
 * the private key. ARespuesta can encrypt and sign in the same way. APeticion checks a signature
 * and recovers the session key and payload. Encryption failures are logged and added to the
 * header's error list instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Newtonsoft.Json;
using wpf_SIC.App_Code.Cifrado;
using wpf_SIC.utileria;

using wpf_SIC.App_Code.ClasesAplicacion;

[DataContract]
public class Body
{

    /// <summary>
    /// datos starts as an empty string rather than null, so a new Body serializes with an empty
    /// value.
    /// </summary>
    public Body()
    {
        datos = "";
    }


    [DataMember]
    public string datos
    {
        get;
        set;
    }
}

[DataContract]
public class HeaderP
{
    public HeaderP()
    {
        AerrorCode = new List<ErrorCode>();
    }

    /// <summary>
    /// The Order values fix the field order that DataContractJsonSerializer writes, and
    /// validaFirmaDigital rebuilds the signed text with that serializer.
    /// </summary>
    [DataMember(Order = 0)]
    public string cveDispositivo
    {
        get;
        set;
    }
    [DataMember(Order = 1)]
    public string cveRefDisp
    {
        get;
        set;
    }
    /// <summary>
    /// This is a public field rather than a property, and it is still serialized because of
    /// DataMember. It collects the errors raised while encrypting.
    /// </summary>
    [DataMember(Order = 2)]
    public List<ErrorCode> AerrorCode;
    [DataMember(Order = 3)]
    public string cveSesion
    {
        get;
        set;
    }

    /// <summary>
    /// Returns the list size after the add, so the first error on a new header returns 1.
    /// </summary>
    public int agregaError(ErrorCode errorCode)
    {
        AerrorCode.Add(errorCode);
        return AerrorCode.Count;
    }
}

[DataContract]
public class HeaderR
{
    public HeaderR()
    {
        AerrorCode = new List<ErrorCode>();
    }


    [DataMember]
    public List<ErrorCode> AerrorCode;
    [DataMember]
    public string cveSesion
    {
        get;
        set;
    }

    public int agregaError(ErrorCode errorCode)
    {
        AerrorCode.Add(errorCode);
        return AerrorCode.Count;
    }
}

[DataContract]
public abstract class ARespuesta
{
    /// <summary>
    /// Gives the new header a fresh session key from Crypto.generaLlave.
    /// </summary>
    public ARespuesta()
    {
    
        header = new HeaderR();
        header.cveSesion = Crypto.generaLlave();
    }

    [DataMember]
    public HeaderR header
    {
        get;
        set;
    }
    [DataMember]
    public Body body
    {
        get;
        set;
    }
    [DataMember]
    public string FirmaDigital
    {
        get;
        set;
    }

    /// <summary>
    /// Signs the text "header":{...}"body":{...}, built with Json.NET from the current header and
    /// body, using the private key and SHA1. The body is signed in whatever form it holds, so after
    /// cifraResponse the signature covers ciphertext. On failure the signature becomes null and
    /// error -201 is added.
    /// </summary>
    public void generaFirma()
    {
        try
        {

            // Concatenar objetos actuales
            string headerSerial = "\"header\":" + JsonConvert.SerializeObject(this.header);
            string bodySerial = "\"body\":" + JsonConvert.SerializeObject(this.body);

            string objectToEncrypt = headerSerial + bodySerial;
            Byte[] myObjectToEncrypt = System.Text.Encoding.UTF8.GetBytes(objectToEncrypt);

            string myObjectToEncryptBase64 = Convert.ToBase64String(myObjectToEncrypt);

            this.FirmaDigital = Crypto.creaFirma(VariablesGlobales.llavePrivada, myObjectToEncrypt, VariablesGlobales.passwordLlavePrivada, "SHA1");


        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("66666 Error al generar Firma :" + ex.Message + " - " + (ex.InnerException != null ? ex.InnerException.ToString() : "") + " - " + ex.Source);
            header.agregaError(new ErrorCode(-201, "Error al generar fingerprint :" + ex.Message));
            FirmaDigital = null;

        }

    }

    /// <summary>
    /// Replaces the plain session key with its encryption under the client certificate,
    /// Base64-encoded, after which the header no longer holds a usable key. On failure it returns
    /// false and clears the key.
    /// </summary>
    public Boolean cifraCveSession()
    {
        try
        {
            X509Certificate certificado = Crypto.cargaCertificadoPEMoDER(VariablesGlobales.certificadoCliente);
            

            this.header.cveSesion = Convert.ToBase64String(Crypto.EncryptX509Certificate(certificado, this.header.cveSesion));

            return true;
        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("Error al cifrar los datos con el certificado del cliente :" + ex.Message);
            header.agregaError(new ErrorCode(-210, "Error al cifrar los datos con el certificado del cliente :" + ex.Message));
            this.header.cveSesion = null;
            return false;
          
        }

    }

    /// <summary>
    /// Encrypts the given string with the current session key, so it has to run before
    /// cifraCveSession replaces that key.
    /// </summary>
    public String cifraAES(String datos)
    {

        try
        {
            String datosRes = Convert.ToBase64String(Crypto.encripta_AES(datos, this.header.cveSesion));

            return datosRes;
        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("Error al cifrar los datos con método AES :" + ex.Message);
            header.agregaError(new ErrorCode(-301, "Error al cifrar los datos con método AES :" + ex.Message));
            this.header.cveSesion = null;
            return null;
        }

    }
    /// <summary>
    /// The body is Base64-encoded before AES, so a receiver must decode Base64 again after
    /// decrypting.
    /// </summary>
    private void cifraDatos()
    {

        try
        {
            string data = Crypto.convierteStringtoStringBase64(this.body.datos);
        
            Byte[] datosARespuesta = Crypto.encripta_AES(data, this.header.cveSesion);

            this.body.datos = Crypto.convierteByteToBase64String(datosARespuesta);


        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("Error al cifrar los datos con método AES :" + ex.Message);
            header.agregaError(new ErrorCode(-301, "Error al cifrar los datos con método AES :" + ex.Message));
            this.header.cveSesion = null;
        }

    }


    /// <summary>
    /// The order matters. The body is encrypted while cveSesion still holds the plain key, then the
    /// key itself is encrypted, and only then is the signature taken, so it covers the finished
    /// header and body.
    /// </summary>
    public void cifraResponse()
    {


        try
        {
            this.header.cveSesion = Crypto.generaLlave();
            

            cifraDatos();
            cifraCveSession();
            generaFirma();

        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("Error al crifrar el Response :" + ex.Message);
            header.agregaError(new ErrorCode(-304, "Error al crifrar el Response"));
            this.header.cveSesion = null;
        }
    }


}

/// <summary>
/// This is the receiving side of a request: it checks the signature and recovers the session key
/// and the payload.
/// </summary>
[DataContract]
public abstract class APeticion
{

  

    [DataMember]
    public HeaderP header
    {
        get;
        set;
    }
    [DataMember]
    public Body body
    {
        get;
        set;
    }
    [DataMember]
    public string FirmaDigital
    {
        get;
        set;
    }


    /// <summary>
    /// Rebuilds the signed text from the header serialized by DataContractJsonSerializer and the
    /// body serialized by Json.NET. Verification against the client certificate succeeds only when
    /// these bytes match the signed ones, and any exception yields false.
    /// </summary>
    public Boolean validaFirmaDigital()
    {
        try
        {
            // Concatenar objetos actuales
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(HeaderP));
            serializer.WriteObject(ms, this.header);
            string headerSerial = "\"header\":" + System.Text.Encoding.UTF8.GetString(ms.ToArray());
            // DataContractJsonSerializer writes a forward slash as \/, which Base64 values often
            // contain. Removing backslashes turns these back into /, as in the Json.NET text used
            // when signing.
            headerSerial = headerSerial.Replace("\\", "");
            string objectToEncryptString = headerSerial;
            string bodySerial = "\"body\":" + JsonConvert.SerializeObject(this.body);

            string mensajeFirmado = objectToEncryptString + bodySerial;

            Byte[] myObjectToEncrypt1 = System.Text.Encoding.UTF8.GetBytes(mensajeFirmado);

            return Crypto.validaFirmaDigital(VariablesGlobales.certificadoCliente, myObjectToEncrypt1, this.FirmaDigital);

        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("Error al validar la firma digital" + ex.Message);
            return false;

        }


    }

    /// <summary>
    /// Parses objeto as a JSON array of T; text that is not an array makes Json.NET throw a
    /// JsonSerializationException.
    /// </summary>
    public List<T> convierteAObjeto<T>(string objeto)
    {

        List<T> res;


        res = JsonConvert.DeserializeObject<List<T>>(objeto);


        return res;

    }

    /// <summary>
    /// Reverses cifraCveSession. It Base64-decodes the header key, decrypts it with the private
    /// key, and returns it Base64-encoded, the form the AES helpers take. Errors are logged and
    /// rethrown as a plain Exception with the same message.
    /// </summary>
    public String descifraCveSession()
    {
        try
        {
            Byte[] cveSessionDes = Crypto.X509Decrypt(Convert.FromBase64String(header.cveSesion), VariablesGlobales.llavePrivada, VariablesGlobales.passwordLlavePrivada);
            string cveSessionDesString = Convert.ToBase64String(cveSessionDes);

            return cveSessionDesString;
        }
        catch (Exception ex)
        {
            wpf_SIC.utileria.BasicLog.EscribeEntradaLog(ex.Message);
            throw new Exception(ex.Message);
        }

    }

    public String descifraAES(String ciphertext)
    {
        try
        {
            // The AES result is Base64 text; it is decoded to bytes and read as UTF-8, undoing the
            // Base64 step done before encryption.
            return Encoding.UTF8.GetString(Convert.FromBase64String(Crypto.desencripta_AES(ciphertext, this.descifraCveSession())));

        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);

        }

    }

    /// <summary>
    /// Runs the checks in order and returns the first failure's ErrorCode, or null when every check
    /// passes. The signature is checked before anything is decrypted, and descifraCveSession is
    /// called only to see whether it throws.
    /// </summary>
    public ErrorCode ValidacionesRequest()
    {
        ErrorCode errCode = null;

        //Validar firma digital
        if (!this.validaFirmaDigital())
        {
            BasicLog.EscribeEntradaLog("-204 La frima digital no se puede comprobar");
            return new ErrorCode(-204, "La frima digital no se puede comprobar");
        }
        //Validar cveSession
        try
        {
            this.descifraCveSession();
        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("-205 Error al descifrar la clave de la session" + ex.Message);
            return new ErrorCode(-205, "Error al descifrar la clave de la session");
        }

        //validar el cveRefDisp
        if (header.cveRefDisp != null && header.cveRefDisp.Length < 1)
        {
            // Reached only for an empty cveRefDisp; a null one falls through to the next check.
            BasicLog.EscribeEntradaLog("-206 El valor del simSerialNumber esta vacio");
            return new ErrorCode(-206, "-206 El valor del simSerialNumber esta vacio");
        }

        //validar el cveRefDisp y el cveDispositivo
        if (header.cveRefDisp == null)
        {
            BasicLog.EscribeEntradaLog("-207 El numero de simSerial es nulo");
            return new ErrorCode(-207, "El numero de simSerial es nulo");
        }

        if (header.cveDispositivo == null)
        {
            BasicLog.EscribeEntradaLog("-207 El numero de cveDispositivo es nulo");
            return new ErrorCode(-207, "El numero de cveDispositivo es nulo");
        }

        //validar el simSerialNumber
        if (header.cveRefDisp == null)
        {
            BasicLog.EscribeEntradaLog("-208 El numero de simSerial es nulo");
            return new ErrorCode(-208, "El numero de simSerial es nulo");
        }

        //validar el cveDispositivo
        if (header.cveDispositivo.Length < 1)
        {
            BasicLog.EscribeEntradaLog("-209 El numero de cveDispositivo esta vacio.");
            return new ErrorCode(-209, "El numero de cveDispositivo esta vacio.");
        }

        //validar el simSerialNumber
        if (header.cveRefDisp.Length < 1)
        {
            BasicLog.EscribeEntradaLog("-210 El numero de simSerial esta vacio.");
            return new ErrorCode(-210, "El numero de simSerial esta vacio.");
        }
        return errCode;

    }
}

public class ErrorCode
{

    public ErrorCode(int cveErrorCode, string descripcion)
    {
        this.cveErrorCode = cveErrorCode;
        this.descripcion = descripcion;
    }

    public ErrorCode() { }

    public int cveErrorCode
    {
        get;
        set;
    }

    public string descripcion
    {
        get;
        set;
    }
}

public class Request : APeticion
{
    /// <summary>
    /// The handler is supplied from outside, and ProcesaRequest throws a NullReferenceException if
    /// it was never set.
    /// </summary>
    protected IProcesaRequest _procesaRequest;

    public IProcesaRequest _ProcesaRequest
    {
        get
        {
            return (_procesaRequest);
        }
        set
        {
            _procesaRequest = value;
        }

    }


    public Response ProcesaRequest(Request request)
    {
        return _procesaRequest.procesaRequest(request);

    }

    public Request(String X)
    {
        header = new HeaderP();
        body = new Body();

    }
    public Request()
    {
        header = new HeaderP();
        body = new Body();

    }


    /// <summary>
    /// Signs the same way as ARespuesta.generaFirma, but here the header includes the device ids,
    /// and both serialized parts are written to the log before signing.
    /// </summary>
    public void generaFirma()
    {
        try
        {
           
            // Concatenar objetos actuales
            string headerSerial = "\"header\":" + JsonConvert.SerializeObject(this.header);
            string bodySerial = "\"body\":" + JsonConvert.SerializeObject(this.body);
            string objectToEncrypt = headerSerial + bodySerial;
            wpf_SIC.utileria.BasicLog.EscribeEntradaLog("-header :" + headerSerial);
            wpf_SIC.utileria.BasicLog.EscribeEntradaLog("-body :" + bodySerial);
            Byte[] myObjectToEncrypt = System.Text.Encoding.UTF8.GetBytes(objectToEncrypt);

            string myObjectToEncryptBase64 = Convert.ToBase64String(myObjectToEncrypt);

            this.FirmaDigital = Crypto.creaFirma(VariablesGlobales.llavePrivada, myObjectToEncrypt, VariablesGlobales.passwordLlavePrivada, "SHA1");


        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("66666 Error al generar Firma :" + ex.Message + " - " + (ex.InnerException != null ? ex.InnerException.ToString() : "") + " - " + ex.Source);
            header.agregaError(new ErrorCode(-201, "Error al generar fingerprint :" + ex.Message));
            FirmaDigital = null;

        }

    }

    public Boolean cifraCveSession()
    {
        try
        {
            X509Certificate certificado = Crypto.cargaCertificadoPEMoDER(VariablesGlobales.certificadoCliente);
          

            this.header.cveSesion = Convert.ToBase64String(Crypto.EncryptX509Certificate(certificado, this.header.cveSesion));

            return true;
        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("Error al cifrar los datos con el certificado del cliente :" + ex.Message);
            header.agregaError(new ErrorCode(-210, "Error al cifrar los datos con el certificado del cliente :" + ex.Message));
            this.header.cveSesion = null;
            return false;
           
        }

    }

    public String cifraAES(String datos)
    {

        try
        {
            String datosRes = Convert.ToBase64String(Crypto.encripta_AES(datos, this.header.cveSesion));

            return datosRes;
        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("Error al cifrar los datos con método AES :" + ex.Message);
            header.agregaError(new ErrorCode(-301, "Error al cifrar los datos con método AES :" + ex.Message));
            this.header.cveSesion = null;
            return null;
        }

    }

    /// <summary>
    /// Unlike the response version, this also encrypts cveDispositivo and cveRefDisp in place with
    /// the session key. After cifraRequest those header fields hold ciphertext instead of the plain
    /// ids.
    /// </summary>
    private void cifraDatos()
    {

        try
        {
            string data = Crypto.convierteStringtoStringBase64(this.body.datos);
           
            Byte[] datosARespuesta = Crypto.encripta_AES(data, this.header.cveSesion);

            this.body.datos = Crypto.convierteByteToBase64String(datosARespuesta);

            data = Crypto.convierteStringtoStringBase64(this.header.cveDispositivo);
           
            datosARespuesta = Crypto.encripta_AES(data, this.header.cveSesion);

            this.header.cveDispositivo = Crypto.convierteByteToBase64String(datosARespuesta);

            data = Crypto.convierteStringtoStringBase64(this.header.cveRefDisp);
           
            datosARespuesta = Crypto.encripta_AES(data, this.header.cveSesion);

            this.header.cveRefDisp = Crypto.convierteByteToBase64String(datosARespuesta); 

        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("Error al cifrar los datos con método AES :" + ex.Message);
            header.agregaError(new ErrorCode(-301, "Error al cifrar los datos con método AES :" + ex.Message));
            this.header.cveSesion = null;
        }

    }

    /// <summary>
    /// A new key is generated on every call, so a Request reused across sends gets a fresh key each
    /// time.
    /// </summary>
    public void cifraRequest()
    {

        try
        {
            this.header.cveSesion = Crypto.generaLlave();

            cifraDatos();
            cifraCveSession();
            generaFirma();

        }
        catch (Exception ex)
        {
            BasicLog.EscribeEntradaLog("Error al crifrar el Request :" + ex.Message);
            header.agregaError(new ErrorCode(-304, "Error al crifrar el Request"));
            this.header.cveSesion = null;
        }
    }

}

public class Response : ARespuesta
{
    private IProcesaResponse _procesaResponse;

    public IProcesaResponse _ProcesaRequest
    {
        get
        {
            return (_procesaResponse);
        }
        set
        {
            _procesaResponse = value;
        }

    }

    /// <summary>
    /// Passes this response to the assigned handler and returns true whatever the handler did.
    /// </summary>
    public Boolean ProcesaResponse()
    {
        _procesaResponse.procesaResponse(this);

        return true;
    }

    /// <summary>
    /// This runs after the ARespuesta constructor, so the header holding the generated key is
    /// replaced by an empty one; cifraResponse generates a new key before one is needed.
    /// </summary>
    public Response()
    {
        body = new Body();
        header = new HeaderR();
    }
}
