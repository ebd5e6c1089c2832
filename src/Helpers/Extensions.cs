using System;
using System.Text;

namespace SmartAccessKey.Helpers
{
   public static class Extensions
   {
        public static string AddLeadZeros(this string stringToEdit, int correctDigitsCount)
      {
         if (stringToEdit == null)
         {
            throw new ArgumentNullException(nameof(stringToEdit), "[NullGuard] stringToEdit is null.");
         }

         if (stringToEdit != null && stringToEdit.Length < correctDigitsCount)
         {
            StringBuilder sb = new StringBuilder();
            sb.Append(new string('0', correctDigitsCount - stringToEdit.Length));
            sb.Append(stringToEdit);
            return sb.ToString() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String SmartAccessKey.Helpers.Extensions::AddLeadZeros(System.String,System.Int32)' is null.");
         }
         return stringToEdit ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String SmartAccessKey.Helpers.Extensions::AddLeadZeros(System.String,System.Int32)' is null.");
      }
   }
}
