using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

namespace JalmeTro.AppServices {
   /// <summary>
   /// Lays-out controls in a form.
   /// 
   /// In a form, using reflow:
   ///   - Visible controls are arranged one after another in the
   ///     chosen orientation.
   ///   - Control sizes are unchanged
   ///   - If autoscroll is false, the form will grow or shrink as necessary
   ///     to fit the controls.
   /// </summary>
   public class FlowLayout: Component {
      public FlowLayout() {
      }

      /// <summary>
      /// Joining the container means the component is disposed along with the form's components.
      /// </summary>
      public FlowLayout(IContainer container) {
         container.Add(this);
      }

      [DefaultValue(FlowOrientation.Downward)]
      public FlowOrientation Orientation {
         get {
            return this._orientation;
         }
         set {
            if (value != this._orientation) {
               _orientation = value;
               if (this.Parent != null) {
                  this.Parent.PerformLayout();
               }
            }
         }
      }

      public int Margin {
         get {
            return this.margin;
         }
         set {
            this.margin = value;
            if (this.Parent != null) {
               // Re-runs the parent layout even when the value is unchanged.
               this.Parent.PerformLayout();
            }
         }
      }

      public int Padding {
         get {
            return this.padding;
         }
         set {
            this.padding = value;
            if (this.Parent != null) {
               this.Parent.PerformLayout();
            }
         }
      }

      public ScrollableControl Parent {
         get {
            return this._parent;
         }
         set {
            if (value != this._parent) {
               if (this._layoutHandler == null) {
                  // Created once and reused, so the same delegate can be detached from the old
                  // parent.
                  this._layoutHandler =
                     new LayoutEventHandler(this.HandleParentLayout);
               }

               Control oldParent = this._parent;
               this._parent = value;

               if (oldParent != null) {
                  oldParent.Layout -= this._layoutHandler;
               }
               if (value != null) {
                  value.Layout += this._layoutHandler;
                  // Forces a layout pass so controls are placed as soon as the parent is set.
                  value.PerformLayout();
               }
            }
         }
      }

      private void HandleParentLayout(
                              object sender,
                              LayoutEventArgs  e)
      {
         ScrollableControl parent = this.Parent;
         if (sender != parent) {
            // This shouldn't happen, but if it does, avoid causing
            // more havoc
            return;
         }

         Trace.Write("Beginning reflow of " + parent.Name + new StackTrace(true).ToString());
         if (e.AffectedControl != null) {
            Trace.WriteLine("  reflow due to control " + e.AffectedControl.Name);
         }
         if (e.AffectedProperty != null) {
            Trace.WriteLine("  reflow due to property change " + e.AffectedProperty);
         }

         int margin = this.Margin;
         int padding = this.Padding;

         bool any = false;

         int pos = margin;
         if (parent.HasChildren) {
            // Controls are placed in Controls collection order. Hidden controls take no space and
            // no padding.
            foreach (Control child in parent.Controls) {
               if (child.Visible) {
                  this.MoveControl(child, ref pos);
                  pos = pos + padding;
                  any = true;
               }
            }
         }

         if (any) {
            // Example: margin 12, padding 8, heights 17 and 32 place controls at 12 and 37, and
            // pos ends at 12+17+8+32+8-8+12 = 81. With no visible controls, the extent is just the
            // margin.
            pos = pos - padding + margin;
         }

         // Update the size of the parent, so that the form will expand
         // to fit or contract so that there's no dead space

         if (!parent.AutoScroll) {
            this.SizeParent(pos);
         }
         Trace.WriteLine("Finishing reflow of " + parent.Name);
      }

      private void MoveControl(Control control, ref int position) {
         // Upward and Leftward place controls like Downward and Rightward; only SizeParent differs
         // for them.
         switch (this.Orientation) {
         case FlowOrientation.Downward:
         case FlowOrientation.Upward:
            // Assigning only on change avoids raising further layout events on the parent.
            if (control.Top != position) {
               Trace.WriteLine("  moving control " + control.Name);
               control.Top = position;
            }
            position = position + control.Height;
            break;

         case FlowOrientation.Rightward:
         case FlowOrientation.Leftward:
            if (control.Left != position) {
               Trace.WriteLine("  moving control " + control.Name);
               control.Left = position;
            }
            position = position + control.Width;
            break;
         }
      }

      private void SizeParent(int size) {
         // size is the wanted client extent; the non-client part is bounds minus client size.
         // Example: bounds height 150, client 117 and size 81 give 33+81 = 114.
         Rectangle parentBounds = this.Parent.Bounds;
         Size clientSize = this.Parent.ClientSize;
         switch (this.Orientation) {
         case FlowOrientation.Downward:
            // Calculate size in terms of bounds size after subtracting client size
            parentBounds.Height = parentBounds.Height - clientSize.Height;
            parentBounds.Height = parentBounds.Height + size;
            break;

         case FlowOrientation.Rightward:
             // Calculate size in terms of bounds size after subtracting client size
            parentBounds.Width = parentBounds.Width - clientSize.Width;
            parentBounds.Width = parentBounds.Width + size;
            break;

         case FlowOrientation.Upward:
             // Calculate size in terms of bounds size after subtracting client size
            parentBounds.Y = parentBounds.Y + clientSize.Height;

            parentBounds.Height = parentBounds.Height - clientSize.Height;
            parentBounds.Height = parentBounds.Height + size;

            parentBounds.Y = parentBounds.Y - size;
            break;

         case FlowOrientation.Leftward:
            // Calculate size in terms of bounds size after subtracting client size
            parentBounds.X = parentBounds.X + clientSize.Width;

            parentBounds.Width = parentBounds.Width - clientSize.Width;
            parentBounds.Width = parentBounds.Width + size;

            parentBounds.X = parentBounds.X - size;
            break;
         }

         // Setting Bounds raises the parent's Layout again. The next pass computes the same
         // bounds, so the check ends the repeat.
         if (this.Parent.Bounds != parentBounds) {
            Trace.WriteLine("  resizing " + this.Parent.Name);
            this.Parent.Bounds = parentBounds;
         }
      }

      private ScrollableControl _parent;

      private LayoutEventHandler _layoutHandler;

      private int margin;

      private int padding;

      private FlowOrientation _orientation;
   }
}
