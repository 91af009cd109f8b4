/*
 * Holds one patch description as plain data: From and To strings, a Checksum string and an integer
 * Bytes count, each a settable property over its own field with no validation.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;

using JalmeTro.Util;

namespace JalmeTro.AppServices {
   public class Patch {
      public string From {
         get { return _from; }
         set { _from = value; }
      }

      public string To {
         get { return _to; }
         set { _to = value; }
      }

      public string Checksum {
         get { return _checksum; }
         set { _checksum = value; }
      }

      public int Bytes {
         get { return _bytes; }
         set { _bytes = value; }
      }

      private string _from;
      private string _to;
      private string _checksum;
      private int _bytes;
   }
}
