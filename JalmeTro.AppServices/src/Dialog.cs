/*
 * Gives modal dialogs a shared base form. The constructor fixes the border, hides the control box,
 * taskbar entry and minimize and maximize buttons, centers the form on its parent and sets a
 * Trebuchet MS 10 font.
 */
using System;
using System.Net.Mail;
using System.Drawing;
using System.Windows.Forms;

using JalmeTro.Util;

namespace JalmeTro.AppServices {
   public class Dialog: Form {
      public Dialog() {
         this.FormBorderStyle = FormBorderStyle.FixedDialog;
         this.ControlBox = false;
         this.ShowInTaskbar = false;
         this.MinimizeBox = false;
         this.MaximizeBox = false;
         this.StartPosition = FormStartPosition.CenterParent;
         this.Font = new Font("Trebuchet MS", 10);
      }

      /// <summary>
      /// The Windows Forms designer finds these methods by name, and each returns true only when
      /// its property differs from the constructor's value, so derived forms store only real
      /// changes.
      /// </summary>
      private bool ShouldSerializeFormBorderStyle() {
         return FormBorderStyle != FormBorderStyle.FixedDialog;
      }

      private bool ShouldSerializeControlBox() {
         return this.ControlBox;
      }

      private bool ShouldSerializeShowInTaskbar() {
         return this.ShowInTaskbar;
      }

      private bool ShouldSerializeMinimizeBox() {
         return this.MinimizeBox;
      }

      private bool ShouldSerializeMaximizeBox() {
         return this.MaximizeBox;
      }

      private bool ShouldSerializeStartPosition() {
         return this.StartPosition != FormStartPosition.CenterParent;
      }

      private bool ShouldSerializeFont() {
         return !this.Font.Equals(new Font("Trebuchet MS", 10));
      }

      protected override Size DefaultSize {
         get {
            return new Size(450, 250);
         }
      }
   }
}
