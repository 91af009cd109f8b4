/*
 * Saves a form's window state and normal bounds to the current user's registry when the form
 * closes, and applies them again before it is shown. Resize and Move handlers keep the last
 * non-minimized state and the bounds last seen in Normal state, so closing while maximized still
 * saves the restored rectangle. Bounds are stored as fractions of the containing screen's working
 * area, together with that screen's device name, and are rescaled onto that screen when read back.
 * Parent and RegistryPath must be set, and Restore must be called while the form is hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Microsoft.Win32;
using System.Windows.Forms;

namespace JalmeTro.AppServices {
	/// <include file='Extern.xml' path='docs/doc[@for="PersistentWindowState"]/*' />
	public class PersistentWindowState : Component {
		private Form _parent;
		private string _regPath;
		/// <summary>
		/// Minimized state and empty bounds mean nothing has been captured yet; ParentClosed writes
		/// nothing in that case.
		/// </summary>
		private FormWindowState _state = FormWindowState.Minimized;
		private Rectangle _bounds = Rectangle.Empty;

		/// <include file='Extern.xml' path='docs/doc[@for="PersistentWindowState.PersistentWindowState"]/*' />
		public PersistentWindowState(){
		}

		/// <include file='Extern.xml' path='docs/doc[@for="PersistentWindowState.PersistentWindowState1"]/*' />
		public PersistentWindowState(IContainer container){
			container.Add(this);
		}

		/// <include file='Extern.xml' path='docs/doc[@for="PersistentWindowState.Parent"]/*' />
		public Form Parent {
			get { return this._parent; }
			// The handlers run at once to capture the new form's current state and bounds before
			// any event fires.
			set {
				Form oldParent = this._parent;
				this._parent = value;
				if(oldParent != null){
					oldParent.Resize -= new EventHandler(this.ParentResized);
					oldParent.Move -= new EventHandler(this.ParentMoved);
					oldParent.Closed -= new EventHandler(this.ParentClosed);
				}
				if(value != null){
					value.Resize += new EventHandler(this.ParentResized);
					value.Move += new EventHandler(this.ParentMoved);
					value.Closed += new EventHandler(this.ParentClosed);
					this.ParentResized(this.Parent, EventArgs.Empty);
					this.ParentMoved(this.Parent, EventArgs.Empty);
				}
			}
		}

		public string RegistryPath {
			get { return _regPath; }
			set { _regPath = value; }
		}

		/// <summary>
		/// Serialize the state as a string.
		/// </summary>
		private string DeparseState(FormWindowState state, Rectangle bounds) {
			// Example: a working area of 0,0 1600x1200 and bounds of 400,300 800x600 give "Normal:
			// .2500000,.2500000,.5000000,.5000000," followed by the device name. A zero-size area
			// is widened to 1 so the fractions stay finite.
			Screen screen = Screen.FromRectangle(bounds);
			Rectangle r = screen.WorkingArea;
			if(r.Width <= 0){
				r.Width = 1;
			}
			if(r.Height <= 0){
				r.Height = 1;
			}
			RectangleF relative = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			relative = new RectangleF((relative.Left - r.Left) / r.Width, (relative.Top - r.Top) / r.Height, relative.Width / r.Width, relative.Height / r.Height);
			return state.ToString() + ": " + relative.Left.ToString(".0000000", CultureInfo.InvariantCulture) + "," + relative.Top.ToString(".0000000", CultureInfo.InvariantCulture) + "," + relative.Width.ToString(".0000000", CultureInfo.InvariantCulture) + "," + relative.Height.ToString(".0000000", CultureInfo.InvariantCulture) + "," + GetFixedDeviceName(screen);
		}

		private static string GetFixedDeviceName(Screen screen) {
			string name = screen.DeviceName;
			// Cut at the first NUL, so saved names and current names compare by their text alone.
			int index = name.IndexOf('\0');
			if(index >= 0){
				name = name.Substring(0, index);
			}
			return name;
		}

		/// <summary>
		/// Unserialize the state from a string.
		/// </summary>
		private bool TryParseState(string s, out FormWindowState state, out Rectangle bounds) {
			state = FormWindowState.Minimized;
			bounds = Rectangle.Empty;
			if(s == null){
				return false;
			}
			int colon = s.IndexOf(": ");
			if(colon == -1){
				return false;
			}
			FormWindowState parsedState;
			try {
				parsedState = (FormWindowState)Enum.Parse(typeof(FormWindowState), s.Substring(0, colon));
			}catch(ArgumentException){
				return false;
			}
			string args = s.Substring(colon + 2);
			// Split into at most five parts, so any commas in the device name stay in the last
			// part.
			string[] a = args.Split(new Char[] { ',' }, 5);
			if(a.Length != 5){
				return false;
			}
			string deviceName = a[4];
			Screen screen = null;
			foreach(Screen check in Screen.AllScreens){
				if(GetFixedDeviceName(check) == deviceName){
					screen = check;
					break;
				}
			}
			// The saved screen is no longer present, so the entry counts as missing.
			if(screen == null){
				return false;
			}
			PointF relative;
			SizeF relativeSize;
			try {
				relative = new PointF(
					float.Parse(a[0], NumberFormatInfo.InvariantInfo),
					float.Parse(a[1], NumberFormatInfo.InvariantInfo));
				relativeSize = new SizeF(
					float.Parse(a[2], NumberFormatInfo.InvariantInfo),
					float.Parse(a[3], NumberFormatInfo.InvariantInfo));
			}catch(FormatException){
				return false;
			}
			Rectangle workLocation = screen.WorkingArea;
			state = parsedState;
			// Reverses DeparseState: on a 1920x1080 area at 0,0, the fractions .25,.25,.5,.5 give
			// 480,270 960x540.
			bounds = new Rectangle(
				(int)Math.Round(workLocation.Left + (workLocation.Width * relative.X)),
				(int)Math.Round(workLocation.Top + (workLocation.Height * relative.Y)),
				(int)Math.Round(workLocation.Width * relativeSize.Width),
				(int)Math.Round(workLocation.Height * relativeSize.Height)
			);
			return true;
		}

		private void ParentMoved(object sender, EventArgs e) {
			// A minimized form keeps the previous state, and only Normal state updates the bounds,
			// so the saved rectangle is always the restored one.
			if(Parent.WindowState != FormWindowState.Minimized){
				_state = Parent.WindowState;
			}
			if(Parent.WindowState == FormWindowState.Normal){
				_bounds.Location = Parent.Location;
			}
		}

		private void ParentResized(object sender, EventArgs e) {
			if(Parent.WindowState != FormWindowState.Minimized){
				_state = Parent.WindowState;
			}
			if(Parent.WindowState == FormWindowState.Normal){
				_bounds.Size = Parent.Size;
			}
		}

		/// <include file='Extern.xml' path='docs/doc[@for="PersistentWindowState.Restore"]/*' />
		public bool Restore() {
			if(RegistryPath == null){
				throw new InvalidOperationException("Cannot restore window state. RegistryPath not specified.");
			}
			if(Parent == null){
				throw new InvalidOperationException("Cannot restore window state. Window not specified.");
			}
			if(Parent.Visible){
				throw new InvalidOperationException("Cannot restore window state of a window which is visible.");
			}

			// A missing key means no saved state, so the fallback below runs.
			RegistryKey key = Registry.CurrentUser.OpenSubKey(_regPath);
			if(key != null){
				try {
					FormWindowState state;
					Rectangle bounds;
					// A value of another registry type fails the string cast, and the
					// InvalidCastException is caught so the fallback runs.
					if(TryParseState((string)key.GetValue(Parent.Name), out state, out bounds)){
						// Saved sizes below the form's MinimumSize are raised to that minimum.
						Size minimumSize = Parent.MinimumSize;
						if(bounds.Width < minimumSize.Width){
							bounds.Width = minimumSize.Width;
						}
						if(bounds.Height < minimumSize.Height){
							bounds.Height = minimumSize.Height;
						}
						// Manual start position keeps the saved location from being overridden on
						// show. Bounds are applied only in Normal state.
						Parent.StartPosition = FormStartPosition.Manual;
						Parent.WindowState = state;
						if(state == FormWindowState.Normal){
							Parent.Bounds = bounds;
						}
						return true;
					}
				}catch(InvalidCastException){
				}
			}
			Size size = Parent.Size;
			Size screenSize = Screen.PrimaryScreen.WorkingArea.Size;
			// Fallback by area: a 1280x1024 form (1,310,720) on a 1280x984 working area
			// (1,259,520) starts maximized.
			if(size.Height*size.Width > screenSize.Height*screenSize.Width){
				Parent.WindowState = FormWindowState.Maximized;
			}

			return false;
		}

		private void ParentClosed(object sender, EventArgs e) {
			if(_regPath != null){
				if(!_bounds.Size.IsEmpty && _state != FormWindowState.Minimized){
					// CreateSubKey opens the key or creates it if missing, and the value is named
					// after the form's Name.
					RegistryKey key = Registry.CurrentUser.CreateSubKey(_regPath);
					key.SetValue(Parent.Name, DeparseState(_state, _bounds));
				}
			}
		}
	}
}
