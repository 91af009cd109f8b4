/*
 * Base alert dialog that carries the application name its subclasses format into their text.
 */
using System.Windows.Forms;

namespace JalmeTro.AppServices {
   internal class ExceptionAlert: Dialog {
      public string ApplicationName {
         get { return _applicationName; }
         set { _applicationName = value; }
      }

      private string _applicationName;
   }
}
