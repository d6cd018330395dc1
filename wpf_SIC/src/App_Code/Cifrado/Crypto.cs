/*
 * Wraps .NET cryptography for the application: Base64-in/Base64-out hashing, AES CBC encryption
 * with keys from generaLlave, RSA encryption and decryption with X.509 certificates, and RSA
 * signing and verification. Text is usually turned into Base64 with convierteStringtoStringBase64
 * first. Ciphertext bytes go through convierteByteToBase64String before being handed to
 * desencripta_AES. Both AES methods take their IV from generaIV, which lets a value encrypted by
 * one be decrypted by the other. Public certificates are read as DER or PEM by
 * cargaCertificadoPEMoDER, and private keys come from password-protected PKCS#12 files. The Base64
 * hash methods return null on failure, while the other try-wrapped methods rethrow a plain
 * Exception carrying only the message.
 */
using Microsoft.Win32;
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using wpf_SIC.utileria;
using System.Windows;
using System.IO;
namespace wpf_SIC.App_Code.Cifrado
{
    class Crypto
    {
        /// <summary>
        /// Decodes the Base64 input and returns the Base64 SHA-1 digest: 20 bytes, giving 28
        /// characters. Null, empty or non-Base64 input is caught and yields null instead of an
        /// exception.
        /// </summary>
        public static string cifraInstalacion(string textB64)
        {
            try
            {
                if (textB64 == null || textB64.Length <= 0)
                    throw new ArgumentNullException("text");
                
                byte[] temsg = Convert.FromBase64String(textB64);

                SHA1 sha1 = new SHA1CryptoServiceProvider();
                byte[] hashDATA = sha1.ComputeHash(temsg);
                string textoSALIDAB64 = Convert.ToBase64String(hashDATA);

                return textoSALIDAB64;
            }
            catch (Exception ex) { return null; }
        }
        /// <summary>
        /// Derives a 20-character string from a constant. The constant's UTF-8 bytes are hashed
        /// with SHA-256, written as 64 lowercase hex digits, and only the first 20 are kept.
        /// Nothing varies between calls, so every call returns the same value.
        /// </summary>
        public static string passwordBD()
        {
            SHA256 sha1 = new System.Security.Cryptography.SHA256CryptoServiceProvider();
            byte[] bufferr = System.Text.Encoding.UTF8.GetBytes("DB_PASSWORD_SEED_PLACEHOLDER");
            byte[] salidaHash = sha1.ComputeHash(bufferr);

            StringBuilder strb = new StringBuilder();
            for (int i = 0; i < salidaHash.Length; i++)
            {
                strb.Append(salidaHash[i].ToString("x2").ToLower());
            }
            return strb.ToString().Substring(0, 20);
        }
        /// <summary>
        /// Same pattern as cifraInstalacion but with SHA-256. The 32-byte digest comes back as 44
        /// Base64 characters, and null, empty or malformed input yields null.
        /// </summary>
        public static string cifraSHA_256(string textB64)
        {
            try
            {
                if (textB64 == null || textB64.Length <= 0)
                    throw new ArgumentNullException("text");
                byte[] temsg = Convert.FromBase64String(textB64);
                HashAlgorithm sha256 = HashAlgorithm.Create("SHA-256");
                byte[] hashDATA = sha256.ComputeHash(temsg);
                string textoSALIDAB64 = Convert.ToBase64String(hashDATA);

                return textoSALIDAB64;
            }
            catch (Exception ex) { return null; }
        }

        /// <summary>
        /// SHA-512 variant: the 64-byte digest comes back as 88 Base64 characters, and any failure
        /// yields null.
        /// </summary>
        public static string cifraSHA_512(string textB64)
        {
            try
            {
                if (textB64 == null || textB64.Length <= 0)
                    throw new ArgumentNullException("text");
                byte[] temsg = Convert.FromBase64String(textB64);
                HashAlgorithm sha512 = HashAlgorithm.Create("SHA-512"); ;
                byte[] hashDATA = sha512.ComputeHash(temsg);
                string textoSALIDAB64 = Convert.ToBase64String(hashDATA);

                return textoSALIDAB64;
            }
            catch (Exception ex) { return null; }
        }

        /// <summary>
        /// Unlike the Base64 hash methods, this hashes plain text in the caller's encoding and
        /// returns BitConverter's hyphenated uppercase hex. For example, 20 bytes give 40 hex
        /// digits plus 19 hyphens, 59 characters. There is no try here, so a null argument throws
        /// to the caller.
        /// </summary>
        public static string CalculateSHA1(string text, Encoding enc)
        {
            byte[] buffer = enc.GetBytes(text);
            SHA1CryptoServiceProvider cryptoTransformSHA1 =
            new SHA1CryptoServiceProvider();
            return BitConverter.ToString(cryptoTransformSHA1.
                ComputeHash(buffer));
        }
        /// <summary>
        /// Takes plaintext as Base64 and returns raw ciphertext bytes. The key must decode to a
        /// length AES accepts (16, 24 or 32 bytes); assigning Key overrides the KeySize set just
        /// above.
        /// </summary>
        public static byte[] encripta_AES(string strtoencrypt, string key)
        {
            try
            {
                MemoryStream mStream = new MemoryStream();

                using (AesManaged aes = new AesManaged())
                {
                    byte[] llaveBIN = Convert.FromBase64String(key);

                    aes.BlockSize = 128;
                    aes.KeySize = 256;
                    aes.Key = llaveBIN;
                    aes.IV = Convert.FromBase64String(generaIV());
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;

                    using (CryptoStream cryptoStream = new CryptoStream(mStream,
                                aes.CreateEncryptor(aes.Key, aes.IV), CryptoStreamMode.Write))
                    {
                        byte[] toEncrypt = Convert.FromBase64String(strtoencrypt);
                        cryptoStream.Write(toEncrypt, 0, toEncrypt.Length);

                        // FlushFinalBlock appends PKCS7 padding, so output length is the input
                        // rounded up to the next multiple of 16, adding a full block when already
                        // aligned. For example, 20 bytes give 32, and 16 bytes also give 32.
                        cryptoStream.FlushFinalBlock();
                    }

                }
                // ToArray still works after the CryptoStream's disposal has closed mStream, which
                // is why the result is read here, outside the using blocks.
                return mStream.ToArray();
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
        }//end func encrypt

        /// <summary>
        /// Inverse of encripta_AES, but it takes the ciphertext as Base64 and returns the plaintext
        /// as Base64. Both providers implement AES, so they interoperate. Key and IV must equal
        /// those used for encryption; a wrong key or damaged data can fail the padding check and
        /// throw.
        /// </summary>
        public static string desencripta_AES(string strencrypted, string key)
        {
            try
            {
                byte[] llaveBIN = Convert.FromBase64String(key);

                AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
                aesProvider.BlockSize = 128;
                aesProvider.KeySize = 256;
                aesProvider.IV = Convert.FromBase64String(generaIV());
                aesProvider.Key = llaveBIN;

                aesProvider.Mode = System.Security.Cryptography.CipherMode.CBC;
                aesProvider.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

                byte[] encriptado = Convert.FromBase64String(strencrypted);
                using (ICryptoTransform decryptor = aesProvider.CreateDecryptor())
                {
                    byte[] resultado = decryptor.TransformFinalBlock(encriptado, 0, encriptado.Length);
                    return Convert.ToBase64String(resultado);
                }

            }

            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
        }//end func decrypt

        /// <summary>
        /// Returns a 256-bit key as 44 Base64 characters, usable by both AES methods.
        /// GetNonZeroBytes fills from the cryptographic generator but excludes zero, so each byte
        /// takes one of 255 values.
        /// </summary>
        public static string generaLlave()
        {
            try
            {
                //1-generar un arreglo
                byte[] tmpKey = new byte[32];//256 bits
                //2-generar un vector aleatorio criptografico
                RNGCryptoServiceProvider rngCSP = new RNGCryptoServiceProvider();
                //3-Aqui se llena el arreglo con la palabra aleatoria
                rngCSP.GetNonZeroBytes(tmpKey);

                //4-convertir a base 64 y retornar
                return Convert.ToBase64String(tmpKey);
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
        }


        /// <summary>
        /// Returns Base64 of a new 16-byte array, matching the AES block size. No bytes are
        /// written, so every call returns the same string, which the two AES methods rely on to
        /// agree.
        /// </summary>
        public static string generaIV()
        {
            try
            {
                byte[] iv = new byte[16];
                return Convert.ToBase64String(iv);
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
        }



        /// <summary>
        /// Bridge from encripta_AES's byte output to the Base64 string that desencripta_AES
        /// expects.
        /// </summary>
        public static string convierteByteToBase64String(byte[] encriptado)
        {
            try
            {
                return Convert.ToBase64String(encriptado);
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
            
        }

        /// <summary>
        /// Produces the Base64 form that the hash and AES methods take. For example, "abc" is the
        /// UTF-8 bytes 61 62 63 and becomes "YWJj".
        /// </summary>
        public static string convierteStringtoStringBase64(string serializado)
        {
            try
            {
                byte[] bufferr = System.Text.Encoding.UTF8.GetBytes(serializado);
                return Convert.ToBase64String(bufferr);
            }
            catch (System.Exception err)
            {
                throw new System.Exception(err.Message);
            }
        }

        //FUNCION PARA CIFRAR CON EL CERTIFICADO

        public static byte[] EncryptX509Certificate(X509Certificate cert, string textoBase64)
        {
            byte[] encryptedData = null;
            try
            {
                //Convertimos el certificado a X509Certificate2 para obtener la llave publica.
                X509Certificate2 x509Cert2 = new X509Certificate2(cert);

                // With PKCS#1 v1.5 padding, the decoded plaintext may be at most the key size in
                // bytes minus 11. For a 2048-bit key that is 245 bytes, and the result is then
                // exactly 256 bytes. A certificate without an RSA key yields null here, and the
                // next call then throws.
                RSA key = x509Cert2.GetRSAPublicKey();

                //Hacemos el cifrado con la llave publica, por eso no usamos key.privatekey
                encryptedData = key.Encrypt(Convert.FromBase64String(textoBase64), RSAEncryptionPadding.Pkcs1);
                return encryptedData;
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// Reverses EncryptX509Certificate using the private key from a password-protected PKCS#12
        /// file, returning the original plaintext bytes. Errors are logged and then rethrown.
        /// </summary>
        public static byte[] X509Decrypt(byte[] data, string certificateFile, string password)
        {
            byte[] contentPKCS12 = null;
            try
            {
                using (FileStream certificadoP12 = File.OpenRead(certificateFile))
                {
                    contentPKCS12 = new byte[certificadoP12.Length];
                    certificadoP12.Read(contentPKCS12, 0,  Convert.ToInt32(certificadoP12.Length));
                    
                    certificadoP12.Close();
                }

                // MachineKeySet with PersistKeySet stores the imported private key in the machine
                // key store and keeps it after this object is gone. Exportable allows the key to
                // be exported again.
                X509Certificate2 certificate = new X509Certificate2(contentPKCS12,
        password,
        X509KeyStorageFlags.MachineKeySet
        | X509KeyStorageFlags.Exportable
        | X509KeyStorageFlags.PersistKeySet);

                RSA key = certificate.GetRSAPrivateKey();

                return key.Decrypt(data, RSAEncryptionPadding.Pkcs1);

            }
            catch (System.Exception err) { BasicLog.EscribeEntradaLog("constructor con bytes "+ err.Message); throw new System.Exception(err.Message); }
        }//end xdecrypt


        /// <summary>
        /// Loads a public certificate file. The platform loader is tried first; when it raises
        /// CryptographicException, the file is reread as text, the PEM armour lines are removed,
        /// and the rest is Base64-decoded. Other exceptions from the first attempt, such as a
        /// missing file, pass straight to the caller.
        /// </summary>
        public static X509Certificate cargaCertificadoPEMoDER(string pathCert)
        {
            byte[] buffer;
            X509Certificate certServer01 = null;
            // carga el certificado
            string rutaArchivo = pathCert;

            // Obtener en dos pasos el certificado público del servidor del fichero *.cer
            // ( version del certificado 05 )                                         
            try
            {
                certServer01 = System.Security.Cryptography.X509Certificates.X509Certificate.CreateFromCertFile(rutaArchivo);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // Puesto que hay problemas de versión, penúltimo byte del fichero de certificado es 01
                // De estar en formato binario, programáticamente no ha sido posible comprobar
                // si es un certificado versión 05, lo que interpretamos como un certificado no estándar "listo para usar"
                // sino en formato DER.


                StreamReader reader = File.OpenText(rutaArchivo);
                string sLine = reader.ReadToEnd();
                reader.Close();
                StringBuilder salida = new StringBuilder(sLine);
                salida.Replace("-----BEGIN CERTIFICATE-----", "");
                salida.Replace("-----END CERTIFICATE-----", "");




                try
                {
                    // Convert.FromBase64String skips the line breaks left between the removed
                    // armour lines, so a multi-line PEM body decodes as one block.
                    buffer = Convert.FromBase64String(salida.ToString());
                    certServer01 = new X509Certificate(buffer);
                }
                catch (FormatException ex) { throw new System.Exception(ex.Message); }
                catch (CryptographicException ex) { throw new System.Exception(ex.Message); }
                
            }
            return certServer01;
        }

        /// <summary>
        /// Extracts the Base64 body between the BEGIN and END lines of the given type and decodes
        /// it. For "CERTIFICATE" the header is 27 characters, so the body starts 27 characters
        /// after the header's first match. A missing footer gives a negative length, and Substring
        /// throws.
        /// </summary>
        private static byte[] PEM(string type, byte[] data)
        {
            try
            {
                string pem = Encoding.ASCII.GetString(data);
                string header = String.Format("-----BEGIN {0}-----", type);
                string footer = String.Format("-----END {0}-----", type);
                int start = pem.IndexOf(header) + header.Length;
                int end = pem.IndexOf(footer, start);
                string base64 = pem.Substring(start, (end - start));
                return Convert.FromBase64String(base64);
            }
            catch (System.Exception err) { throw new System.Exception(err.Message); }
        }

        private static X509Certificate LoadCertificateFile(string filename)
        {
            X509Certificate x509 = null;
            using (FileStream fs = File.OpenRead(filename))
            {
                byte[] data = new byte[fs.Length];
                fs.Read(data, 0, data.Length);

                // DER certificates begin with the ASN.1 SEQUENCE tag 0x30, so any other first byte
                // is treated as PEM text. An empty file makes data[0] throw.
                if (data[0] != 0x30)
                {
                    data = PEM("CERTIFICATE", data);
                }
                if (data != null)
                {
                    x509 = new X509Certificate(data);
                }
            }
            return x509;
        }

        /// <summary>
        /// Loads the public certificate and checks the Base64 signature against palabra using SHA-1
        /// and PKCS#1 v1.5; VerifyData hashes palabra itself. A non-matching signature returns
        /// false, while bad Base64 or an unreadable certificate throws. Signatures from creaFirma
        /// verify here only when they were made with metodoHAsh "SHA1".
        /// </summary>
        public static bool validaFirmaDigital(string rutaPublicCert, byte[] palabra, string firmaBase64)
        {
            bool verificado = false;
            try
            {

                X509Certificate cert = cargaCertificadoPEMoDER(rutaPublicCert);
                //convertimos un x509 certificado en un x509certificate2 para obtener la llave publica
                X509Certificate2 cert2 = new X509Certificate2(cert);

                RSA key = cert2.GetRSAPublicKey();



                HashAlgorithm hasher = HashAlgorithm.Create("SHA1");

                verificado = key.VerifyData(palabra, Convert.FromBase64String(firmaBase64), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);

                return verificado;
            }
            catch (System.Exception err) { throw new System.Exception(err.Message); }
        }

        /// <summary>
        /// Signs palabra with the private key of a password-protected PKCS#12 file and returns the
        /// signature as Base64. metodoHAsh names the digest as HashAlgorithmName expects, for
        /// example "SHA256" or "SHA1". The signature length equals the key size: 256 bytes, or 344
        /// Base64 characters, for a 2048-bit key.
        /// </summary>
        public static string creaFirma(string rutallavePrivada, byte[] palabra, string password, string metodoHAsh)
        {
            string firmaDigitalBase64 = null;
            try
            {
                X509Certificate2 cert2 = new X509Certificate2(rutallavePrivada, password);

                //cert2.PrivateKey, esto trae la llave publica y la privada.
                RSA key = cert2.GetRSAPrivateKey();

                SHA256 mySHA256 = SHA256.Create();
                byte[] firmaDigital = key.SignData(palabra, new HashAlgorithmName(metodoHAsh), RSASignaturePadding.Pkcs1);
                firmaDigitalBase64 = Convert.ToBase64String(firmaDigital);
                return firmaDigitalBase64;
            }
            catch (System.Exception err) { BasicLog.EscribeEntradaLog(err.Message); throw new System.Exception(err.Message); }
        }

    }
}
