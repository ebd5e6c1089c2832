/*
 * Derives a lowercase hex HMAC-SHA256 string from a payload holding URL-like text. The payload is
 * decoded as UTF-8, and the text is cut after the first "://" and then after the next "//". The
 * first eight characters left are read as four hex bytes to form the key, and that key signs the
 * UserPassword constant.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;

namespace SmartAccessKey.Core
{
   static public class CryptoService
   {
      private const int Base = 16;
      private const string UserPassword = "USER_PASSWORD_PLACEHOLDER";

      static public string GetPasswordHash(byte[] payload)
      {
         if (payload == null)
         {
            throw new ArgumentNullException(nameof(payload), "[NullGuard] payload is null.");
         }

         var encodedKey = Encoding.UTF8.GetString(payload, 0, payload.Length);
         // If "://" is absent, IndexOf gives -1, so the cut starts at index 2.
         var remainingText = encodedKey.Substring(encodedKey.IndexOf("://") + 3);
         remainingText = remainingText.Substring(remainingText.IndexOf("//") + 2);

         // For example, "0a1b2c3d..." gives the key {0x0A,0x1B,0x2C,0x3D}. Fewer than eight
         // characters throws an index exception, and non-hex characters throw FormatException.
         var privateKey = new byte[] { GetHexByteFromSection(remainingText, 0), GetHexByteFromSection(remainingText, 2),
                                          GetHexByteFromSection(remainingText, 4), GetHexByteFromSection(remainingText, 6) };

         var mac = MacAlgorithmProvider.OpenAlgorithm("HMAC_SHA256");
         var key = mac.CreateKey(privateKey.AsBuffer());

         byte[] data_buff = Encoding.UTF8.GetBytes(UserPassword);

         IBuffer hash_result = CryptographicEngine.Sign(key, data_buff.AsBuffer());
         byte[] hash_result_array = hash_result.ToArray();
         StringBuilder sb = new StringBuilder();

         foreach (byte b in hash_result_array)
         {
            sb.Append(string.Format("{0:X2}", b));
         }

         // The 32-byte digest gives 64 characters, written as uppercase by X2 and then lowercased.
         return sb.ToString().ToLowerInvariant();
      }

      private static byte GetHexByteFromSection(string hashText, int fromIndex)
      {
         return Convert.ToByte(string.Format("{0}{1}", hashText[fromIndex], hashText[fromIndex + 1]), Base);
      }
   }
}
