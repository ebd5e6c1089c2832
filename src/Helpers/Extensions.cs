/*
 * Left-pads a string with '0' characters up to a minimum length.
 */
using System;
using System.Text;

namespace SmartAccessKey.Helpers
{
   public static class Extensions
   {
        /// <summary>
        /// For example, "42" with 5 gives "00042". A string already at least that long, or a count
        /// of zero or less, is returned unchanged.
        /// </summary>
        public static string AddLeadZeros(this string stringToEdit, int correctDigitsCount)
      {
         if (stringToEdit == null)
         {
            throw new ArgumentNullException(nameof(stringToEdit), "[NullGuard] stringToEdit is null.");
         }

         if (stringToEdit.Length < correctDigitsCount)
         {
            StringBuilder sb = new StringBuilder();
            sb.Append(new string('0', correctDigitsCount - stringToEdit.Length));
            sb.Append(stringToEdit);
            return sb.ToString();
         }
         return stringToEdit;
      }
   }
}
