/*
 * RSA-encrypts short strings with a public key and decrypts them with a private key, each read
 * from a file holding an XML-serialized RSAParameters.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.IO;

namespace ADISREGParser {
    class EncryptionClass
    {


        public static void CreateKeys()
        {
        }




        /// <summary>
        /// Appends FLAG to str, ASCII-encodes the result and encrypts it with PKCS#1 v1.5 padding
        /// (the false argument), returning Base64. This padding limits plaintext to the key size in
        /// bytes minus 11, for example 117 bytes for a 1024-bit key. A 32-character MD5 hex string
        /// plus FLAG must fit, or Encrypt throws CryptographicException.
        /// </summary>
        public static string Encrypt(string keystore, string str, string FLAG)
        {


                RSACryptoServiceProvider csp = new RSACryptoServiceProvider();


                RSAParameters info;
                using (Stream pubKey = new FileStream(keystore, FileMode.Open, FileAccess.Read))
                {
                    Type[] extraTypes =
                    {
                        typeof(RSAParameters)
                    };

                    XmlSerializer infoSerializer = XmlSerializer.FromTypes(extraTypes)[0];
                    info = (RSAParameters)infoSerializer.Deserialize(pubKey);

                }

                csp.ImportParameters(info);

   


            return Convert.ToBase64String(csp.Encrypt(Encoding.ASCII.GetBytes(str + FLAG), false));
        }

        /// <summary>
        /// Reverses Encrypt with the same padding, using the private key file at a fixed path. The
        /// returned text still ends with the FLAG suffix.
        /// </summary>
        public static string Decrypt(string str) {

            RSACryptoServiceProvider csp = new RSACryptoServiceProvider();


            RSAParameters info;
            using (Stream priKey = new FileStream(@"C:\PrivateKey.keystore", FileMode.Open, FileAccess.Read))
            {
                XmlSerializer infoSerializer = new XmlSerializer(typeof(RSAParameters));
                info = (RSAParameters)infoSerializer.Deserialize(priKey);        
            }

            csp.ImportParameters(info);

            return Encoding.ASCII.GetString(csp.Decrypt(Convert.FromBase64String(str), false));

        }
    }
}
