using System;
using System.Collections;
using System.Text;
using System.Runtime.CompilerServices;
using JalmeTro.Testing;

namespace JalmeTro.Mail.SMTP {
	/// <summary>Represents an SMTP command.</summary>
	/// <remarks>This class represents an SMTP command, which can come from a
	/// client or a server.  Each SMTP command has three components: 1) a 
	/// first word, called the verb; 2) an optional second word, called the
	/// parameter; 3) an optional sequence of additional parameters, called
	/// extended parameters.</remarks>
	public class SMTPCommand {
		/// <summary>
		/// Verb and Parameter start as empty strings and their setters reject null, so ToString and
		/// Is never see null.
		/// </summary>
		private string _verb = "";
		private string _param = "";
		/// <summary>
		/// Created on first read of Path. HasAddress checks this field directly so that asking does
		/// not create an address.
		/// </summary>
		private Email _route;
		private FieldCollection _esmtp;
		private bool _isSynthetic;
		/// <summary>
		/// Nesting depth of BundleChanges calls. While it is above zero, both change events are
		/// suppressed.
		/// </summary>
		private int _bundleDepth;
		private EventHandler _willChange;
		private EventHandler _changed;
		/// <summary>The verb of this command.</summary>
		public string Verb {
			get { return _verb; }
			set {
				if(value == null)
					throw new ArgumentNullException("Verb");
				OnWillChange();
				_verb = value;
				OnChanged();
			}
		}

		/// <summary>Compares the <see cref="Verb"/> of this SMTP command with
		/// the <paramref name="verb"/> verb.</summary>
		/// <param name="verb">Other verb to be compared with this command's
		/// verb.</param>
		/// <returns>True, if this command's verb and <paramref name="verb"/>
		/// are equal.  False, otherwise.</returns>
		/// <remarks>Since <see cref="Verb"/> verbs are always case-insensitive, 
		/// this method is the preferred way to check if a verb is equal to a 
		/// specified verb.</remarks>
		public bool Is(string verb) {
			// The comparison is case-insensitive and uses the invariant culture, so a verb of
			// "RcpT" matches "RCPT".
			return CaseInsensitiveComparer.DefaultInvariant.Compare(Verb, verb)
				== 0;
		}

		/// <summary>The first (optional) parameter of this command.</summary>
		public string Parameter {
			get { return _param; }
			set {
				if(value == null)
					throw new ArgumentNullException("Parameter");
				OnWillChange();
				_param = value;
				OnChanged();
			}
		}

		/// <summary>The route (required, if <see cref="Verb"/> is "MAIL" or 
		/// "RCPT", otherwise unused) of this command.</summary>
		public Email Path {
			get {
				// The address is subscribed once, at creation, so that changes it reports through
				// its own events are raised as this command's WillChange and Changed.
				if(_route == null) {
					Email url = new Email();
					url.WillChange += new EventHandler(HandleAddressWillChange);
					url.Changed += new EventHandler(HandleAddressChanged);
					_route = url;
				}
				return _route;
			}
			set {
				if(value == null)
					throw new ArgumentNullException();

				OnWillChange();
				// The setter never stores value itself. Its content goes into the existing Path
				// instance, so the forwarding subscriptions stay attached.
				Path.CopyFrom(value);
				OnChanged();
			}
		}
		[TestCase]
		void TestAddress() {
			Path = new Email("test@example.com");
			Test.Eq("test@example.com", Path.ToString());
		}

		/// <summary>Returns true, if this command contains an <see cref="Path"/></summary>
		public bool HasAddress { get { return _route != null &&
			!_route.IsNull; } }
		void HandleAddressWillChange(object sender, EventArgs e) {
			OnWillChange();
		}

		void HandleAddressChanged(object sender, EventArgs e) {
			OnChanged();
		}
		
		/// <summary>The optional extended parameters of this command.</summary>
		public FieldCollection ExtendedParameters {
			get {
				if(_esmtp == null)
					_esmtp = new ExtendedParametersCollection(this);
				return _esmtp;
			}
			set {
				if(value == null)
					throw new ArgumentNullException();
				ExtendedParameters.CopyFrom(value);
			}
		}

		/// <summary>Returns true, if this command contains extended 
		/// parameters.</summary>
		public bool IsExtended {
			// Reads the field rather than the property, so checking does not create an empty
			// collection.
			get { return _esmtp != null && _esmtp.Count > 0; }
		}

		/// <summary>Indicates whether this SMTP command is a synthetic 
		/// command.</summary>
		public bool IsSynthetic {
			get { return _isSynthetic; }
			set {
				OnWillChange();
				_isSynthetic = value;
				OnChanged();
			}
		}

		/// <summary>Initializes a new instance of this class.  The new instance's
		/// <see cref="Verb"/> and <see cref="Parameter"/> properties will be 
		/// strings of length 0.</summary>
		public SMTPCommand() {}
		[TestCase(5)]
		static void TestCtor() {
			SMTPCommand command = new SMTPCommand();
			Test.Eq("", command.Verb);
			Test.Eq("", command.Parameter);
			Test.Eq(true, command.Path.IsNull);
			Test.Eq(false, command.IsExtended);
			Test.Eq("", command.ToString());
		}

		/// <summary>Initializes a new instance of this class with the specified
		/// <paramref name="verb"/>.  The new instance's <see cref="Parameter"/> 
		/// property will be a string of length 0.</summary>
		/// <param name="verb"><see cref="Verb"/> for the new instance.  <see cref="Verb"/> 
		/// must not be null.</param>
		public SMTPCommand(string verb) {
			Verb = verb;
		}
		[TestCase(5)]
		static void TestStringCtor() {
			SMTPCommand command = new SMTPCommand("QUIT");
			Test.Eq("QUIT", command.Verb);
			Test.Eq("", command.Parameter);
			Test.Eq(true, command.Path.IsNull);
			Test.Eq(false, command.IsExtended);
			Test.Eq("QUIT", command.ToString());
		}

		/// <summary>Initializes a new instance of this class with the specified
		/// <paramref name="verb"/> and <paramref name="param"/> parameter.</summary>
		/// <param name="verb"><see cref="Verb"/> for the new instance.  <see cref="Verb"/> 
		/// must not be null.</param>
		/// <param name="parameter"><see cref="Parameter"/> for the new instance.  
		/// <see cref="Parameter"/> must not be null.</param>
		public SMTPCommand(string verb, string parameter) {
			Verb = verb;
			Parameter = parameter;
		}
		[TestCase(5)]
		static void TestStringStringCtor() {
			SMTPCommand command = new SMTPCommand("EHLO", "client.example");
			Test.Eq("EHLO", command.Verb);
			Test.Eq("client.example", command.Parameter);
			Test.Eq(true, command.Path.IsNull);
			Test.Eq(false, command.IsExtended);
			Test.Eq("EHLO client.example", command.ToString());
		}

		/// <summary>Initializes a new instance of this class with the specified
		/// <paramref name="verb"/>, <paramref name="param"/>, and 
		/// <paramref name="address"/> parameters.</summary>
		/// <param name="verb"><see cref="Verb"/> for the new instance.  <see cref="Verb"/>
		/// must not be null.</param>
		/// <param name="parameter"><see cref="Parameter"/> for the new instance.  
		/// <see cref="Parameter"/> must not be null.</param>
		/// <param name="address"><see cref="Path"/> for the new instance.</param>
		public SMTPCommand(string verb, string parameter, Email address) {
			Verb = verb;
			Parameter = parameter;
			Path = address;
		}
		[TestCase(5)]
		static void TestStringStringEmailCtor() {
			SMTPCommand command = new SMTPCommand(
				"MAIL",
				"FROM",
				new Email("test@example.com"));
			Test.Eq("MAIL", command.Verb);
			Test.Eq("FROM", command.Parameter);
			Test.Eq(false, command.IsExtended);
			Test.Eq("test@example.com", command.Path.ToString());
			Test.Eq("MAIL FROM:<test@example.com>", command.ToString());
		}

		/// <summary>This event is raised by this class' methods when they
		/// are about to change this instance.</summary>
		public event EventHandler WillChange {
			// Synchronized add and remove lock on this instance.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _willChange += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _willChange -= value; }
		}
		/// <summary>This event is raised by this class' methods when they
		/// have changed this instance.</summary>
		public event EventHandler Changed {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _changed += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _changed -= value; }
		}

		/// <summary>This method will cause <see cref="WillChange"/> and
		/// <see cref="Changed"/> events to be fired only once, after the next
		/// matching with a call to <see cref="ReleaseChanges"/>.</summary>
		void BundleChanges() {
			// Every BundleChanges needs a matching ReleaseChanges, or events stay suppressed for
			// the rest of this instance's life.
			_bundleDepth++;
		}
		/// <summary>This method will cause the <see cref="WillChange"/> event 
		/// to be fired, unless <see cref="BundleChanges"/> has been called.</summary>
		void OnWillChange() {
			if(_bundleDepth == 0 && _willChange != null)
				_willChange(this, EventArgs.Empty);
		}
		/// <summary>This method will cause the <see cref="Changed"/> event 
		/// to be fired, unless <see cref="BundleChanges"/> has been called.</summary>
		void OnChanged() {
			if(_bundleDepth == 0 && _changed != null)
				_changed(this, EventArgs.Empty);
		}
		/// <summary>This method will cause <see cref="WillChange"/> and
		/// <see cref="Changed"/> events, which would have been suppressed by 
		/// the corresponding call to <see cref="BundleChanges"/> to be 
		/// raised.</summary>
		void ReleaseChanges() {
			// Only the outermost release raises Changed, and only once. Parse bundles and then
			// calls Clear, which bundles again. Clear's release brings the depth to 1 and raises
			// nothing, and Parse's release raises the single Changed. WillChange is not raised
			// here, so callers raise it before bundling.
			_bundleDepth--;
			if(_bundleDepth == 0)
				OnChanged();
		}

		/// <summary>ReadOnly version of this command.</summary>
		/// <returns>New instance with identical content that is always ReadOnly.
		/// Any attempt to update the copy will result in an exception.</returns>
		/// <remarks>ReadOnly nested instances of this class in this instance will not
		/// be copied. Instead all nested structures will be ReadOnly themselves.
		/// This is a surface-deep copy.</remarks>
		public SMTPCommand ReadOnly {
			get {
				// The copy is filled before the throwing handler is attached, because each setter
				// raises WillChange. Changes that the copy's Path or ExtendedParameters report
				// through WillChange are forwarded to the copy and reach the same handler.
				SMTPCommand cmd = new SMTPCommand();
				cmd.Verb = this.Verb;
				cmd.Parameter = this.Parameter;
				cmd.Path = this.Path;

				// Extended parameters are copied only when present, so the source does not gain an
				// empty collection.
				if(IsExtended) {
					cmd.ExtendedParameters = this.ExtendedParameters;
				}
	
				// One shared delegate instance, created on first use.
				if(_readOnlyCommandWillChangeHandler == null) {
					_readOnlyCommandWillChangeHandler = new EventHandler(
						HandleReadOnlyCommandWillChange);
				}
				cmd._willChange += _readOnlyCommandWillChangeHandler;
	
				return cmd;
			}
		}
		private static EventHandler _readOnlyCommandWillChangeHandler;
		static void HandleReadOnlyCommandWillChange(object o, EventArgs args) {
			throw new InvalidOperationException("This SMTP command is read-only.");
		}

		#region Core Methods
		/// <summary>Clears the content of this instance.</summary>
		/// <remarks>This method resets <see cref="Verb"/> and <see cref="Parameter"/>
		/// to the empty string ("") and clears all elements of 
		/// <see cref="Path"/> and <see cref="ExtendedParameters"/>.</remarks>
		public void Clear() {
			// Bundling makes the four resets raise a single Changed. The finally block restores
			// the depth even if a setter throws.
			OnWillChange();
			BundleChanges();
			try {
				Verb = "";
				Parameter = "";
				Path.Clear();
				// Only an existing, non-empty collection is cleared, so none is created here.
				if(IsExtended)
					ExtendedParameters.Clear();
			}
			finally {
				ReleaseChanges();
			}
		}

		/// <summary>Copies the specified <paramref name="buffer"/>'s content to 
		/// this instance.</summary>
		/// <param name="buffer">Source of the command's content.</param>
		/// <param name="offset">Position in <paramref name="buffer"/> at which 
		/// copying shall begin.</param>
		/// <param name="length">Maximum number of bytes to be copied.</param>
		/// <remarks>This method does not perform any error checking.</remarks>
		public void Parse(byte[] buffer, int offset, int length) {
			int i = offset;
			// An offset equal to buffer.Length is accepted, provided length is 0. This reads
			// nothing and leaves a cleared command.
			if(i < 0 || i > buffer.Length)
				throw new IndexOutOfRangeException(System.String.Format(
					System.Globalization.CultureInfo.InvariantCulture,
					"Parameter “offset” (= {0}) falls outside of array bounds (0 - {1}).",
					i,
					buffer.Length));
			if(length < 0 || (buffer.Length - i) < length) {
				throw new IndexOutOfRangeException(System.String.Format(
					System.Globalization.CultureInfo.InvariantCulture,
					"Parameter “offset” (= {0}) falls outside of allowable range (0 - {1}).",
					i,
					(buffer.Length - i)));
			}
			
			// Exclusive end of the input. For example, offset 2 and length 5 stop before index 7.
			int citeMax = i + length;

			// This method reads from a buffer.  Since it is possible that any 
			// method called by this method then in turn raises the events 
			// WillChange or Changed, we need to raise them here, before going
			// actually ahead and change anything.
			OnWillChange();
			// From here on, Clear, the setters and Add raise no events. ReleaseChanges in the
			// finally block raises one Changed.
			BundleChanges();
			try {
				Clear();

				// Verb
				int start = i;
				// The verb is every byte up to the first space. Input with no space becomes a verb
				// with an empty parameter.
				while(i < citeMax && buffer[i] != (byte)' ')
					i++;
				this.Verb = Encoding.ASCII.GetString(buffer, start, i - start);

				// The comparison is case-insensitive, so "RcpT" is treated as RCPT.
				IComparer caseSensitiveComparer =
					CaseInsensitiveComparer.DefaultInvariant;
				// Parameter
				string parameter;
				if(i < citeMax) {
					// Only one space is skipped, so any further spaces become part of the
					// parameter.
					i++; // Skipping token_SP
					if(caseSensitiveComparer.Compare(this.Verb, "MAIL") == 0 ||
						caseSensitiveComparer.Compare(this.Verb, "RCPT") == 0) {
						// Verbs with a <path>
						start = i;
						// For MAIL and RCPT, the parameter is the text before the colon, such as
						// "FROM".
						while(i < citeMax && buffer[i] != ':')
								i++;
						parameter = Encoding.ASCII.GetString(
							buffer, start, i - start);
						// The colon is optional. Without one, everything left becomes the
						// parameter and the path is parsed from an empty range.
						if(i < citeMax && buffer[i] == ':')
							i++;
						// The return value is added to i as the number of bytes the path took.
						i += Path.ParseSMTPPath(buffer, i, citeMax - i);
						// What follows the path is tokens separated by runs of spaces, each NAME
						// or NAME=VALUE. "CASE=STEAL BARE" gives (CASE, STEAL) and (BARE, "").
						while(i < citeMax) {
							if(buffer[i] == (byte)' ') {
								i++;
							}
							else {
								// Parsing extended parameter name
								start = i;
								while(i < citeMax && (
									buffer[i] != (byte)' ' &&
									buffer[i] != (byte)'='))
										i++;
								string name = Encoding.ASCII.GetString(
									buffer, start, i - start);

								if(i < citeMax && buffer[i] == (byte)'=') {
									// Parsing extended parameter value (if it
									// has a value)
									i++;
									start = i;
									while(i < citeMax && buffer[i] != (byte)' ')
										i++;
								}
								else {
									// A name without "=" gets a zero-length value, the empty
									// string.
									start = i;
								}
								string newData = Encoding.ASCII.GetString(
									buffer, start, i - start);

								this.ExtendedParameters.Add(name, newData);
							}
						}
					}
					else {
						// Verbs without a <path>
						parameter = Encoding.ASCII.GetString(buffer, i, citeMax - i);
						i = citeMax;
					}
				}
				else {
					parameter = "";
				}
				// The parameter is assigned last, still inside the bundle.
				Parameter = parameter;
			}
			finally {
				ReleaseChanges();
			}
		}
		[TestCase(23)]
		void TestParse() {
			// Example from RFC 1869
			string cmd1 = "xxMAIL FROM:<nobody@example.com> CASE=STEAL BOX=SNATCH BARExx";
			Parse(System.Text.Encoding.ASCII.GetBytes(cmd1), 2, cmd1.Length - 4);
			Test.Eq("MAIL", this.Verb);
			Test.Eq("FROM", this.Parameter);
			Test.Eq("<nobody@example.com>", this.Path.ToString());
			Test.Eq(true, this.IsExtended);
			Test.Eq(3, this.ExtendedParameters.Count);
			Test.Eq("CASE", this.ExtendedParameters[0].Name);
			Test.Eq("STEAL", this.ExtendedParameters[0].Value);
			Test.Eq("BOX", this.ExtendedParameters[1].Name);
			Test.Eq("SNATCH", this.ExtendedParameters[1].Value);
			Test.Eq("BARE", this.ExtendedParameters[2].Name);
			Test.Eq("", this.ExtendedParameters[2].Value);

			string ehlo = "EHLO client.example\0\0\0\0";
			Parse(System.Text.Encoding.ASCII.GetBytes(ehlo), 0, ehlo.Length - 4);
			Test.Eq("EHLO", Verb);
			Test.Eq("client.example", Parameter);
			Test.Eq(true, Path.IsNull);
			Test.Eq(false, IsExtended);

			string rcptTo = "ĨĨĨĨRcpT To:postmaster";
			// Encoding.ASCII writes each non-ASCII character as one '?' byte, so offset 4 skips
			// exactly the four leading characters.
			Parse(System.Text.Encoding.ASCII.GetBytes(rcptTo), 4, rcptTo.Length - 4);
			Test.Eq("RcpT", Verb);
			Test.Eq("To", Parameter);
			Test.Eq("<postmaster>", Path.ToString());
			Test.Eq(false, IsExtended);

			string quit = "ĨĨĨĨQUIT";
			Parse(System.Text.Encoding.ASCII.GetBytes(quit), 4, quit.Length - 4);
			Test.Eq("QUIT", Verb);
			Test.Eq("", Parameter);
			Test.Eq(true, Path.IsNull);
			Test.Eq(false, IsExtended);
		}

		/// <summary>Serializes this instance.</summary>
		/// <returns>Serialized, string representation of this instance.</returns>
		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			sb.Append(Verb);
			// An empty parameter is written without its separating space.
			if(Parameter != "") {
				sb.Append(' ');
				sb.Append(Parameter);
			}
			// For MAIL and RCPT, the path is always written after a colon in angle brackets.
			if(Is("MAIL") || Is("RCPT")) {
				sb.Append(":<");
				sb.Append(Path.Address);
				sb.Append('>');
			}
			// Reading ExtendedParameters here creates the collection if it does not exist yet.
			foreach(Field f in ExtendedParameters) {
				sb.Append(' ');
				sb.Append(f.Name);
				// An empty value is written as the bare name. A parameter with no value and one
				// with an empty value therefore serialize the same way.
				if(f.Value != "") {
					sb.Append('=');
					sb.Append(f.Value);
				}
			}
			return sb.ToString();
		}
		#endregion Core Methods

		private class ExtendedParametersCollection: FieldCollection {
			SMTPCommand _mom;
			public ExtendedParametersCollection(SMTPCommand mom) {
				_mom = mom;
			}
			protected override void OnWillChange() {
				base.OnWillChange();
				// If the parent's WillChange handler throws, as on a ReadOnly copy, the exception
				// propagates out of the collection's change call.
				_mom.OnWillChange();
			}

			protected override void OnChanged() {
				_mom.OnChanged();
				base.OnChanged();
			}
		}
	}
}
