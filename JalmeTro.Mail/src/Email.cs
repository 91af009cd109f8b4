namespace JalmeTro.Mail {
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Text;
    using JalmeTro.Mail.RFC822;
    using JalmeTro.Testing;

    /// <summary>
    /// An internet e-mail address.
    /// </summary>
    /// <remarks>
    /// This class parses and deparses internet e-mail addresses as 
    /// defined by RFC822 and its subsequent updates. This supports
    /// address fields in mail messages and the extended SMTP RCPT
    /// TO and from commands.
    /// </remarks>
    public class Email {
        /// <summary>
        /// Create an empty address.
        /// </summary>
        /// <remarks>
        /// A default-constructed address is the “null sender” used in 
        /// bounce messages. It has a null Name, User, Domain and
        /// e-mail Comment but a non-null <see cref="Route"/> and
        /// <see cref="Addresses"/>.
        /// </remarks>
        public Email() {
        }

        [TestCase]
        static void TestCtor() {
            Email answer = new Email();
            Test.Eq(true, answer.IsNull);
        }

        /// <summary>
        /// Create an address specification from a string.
        /// </summary>
        /// <param name="address">
        /// The address to parse.
        /// </param>
        /// <exception cref="System.FormatException">
        /// The string doesn't contain just a valid address specification.
        /// </exception>
        /// <seealso cref="ParseAddressSpec(string)"/>
        public Email(string address) {
            if(!ParseAddressSpec(address)) {
                throw new FormatException("Invalid e-mail address format.");
            }
        }

        [TestCase(6)]
        static void TestStringCtor() {
            Email answer = new Email("test@example.com");
            Test.Eq("test", answer.User);
            Test.Eq("example.com", answer.Domain);
            Test.Eq("test@example.com", answer.ToString());

            answer = new Email("wibble@wobble.example.com");
            Test.Eq("wibble", answer.User);
            Test.Eq("wobble.example.com", answer.Domain);
            Test.Eq("wibble@wobble.example.com", answer.ToString());
        }

        /// <summary>
        /// Create a mailbox from a string and full name comment.
        /// </summary>
        /// <param name="name">
        /// The full name for the user in <paramref name="email"/>.
        /// </param>
        /// <param name="email">
        /// A complete e-mail address specification.
        /// </param>
        /// <exception cref="System.FormatException">
        /// <paramref name="email"/> contains an invalid specification.
        /// </exception>
        /// <seealso cref="ParseAddressSpec(string)"/>
        public Email(string name, string email) {
            if(!ParseAddressSpec(email)) {
                throw new FormatException("Invalid e-mail address format.");
            }

            Name = name;
        }

        [TestCase(12)]
        static void TestStringStringCtor() {
            Email answer = new Email("Testy Testem", "test@example.com");
            Test.Eq("Testy Testem", answer.Name);
            Test.Eq("test", answer.User);
            Test.Eq("example.com", answer.Domain);
            Test.Eq("Testy Testem <test@example.com>", answer.ToString());

            answer = new Email("Wibble T. Wobble", "wtwobble@eg.com");
            Test.Eq("Wibble T. Wobble", answer.Name);
            Test.Eq("wtwobble", answer.User);
            Test.Eq("eg.com", answer.Domain);
            Test.Eq("\"Wibble T. Wobble\" <wtwobble@eg.com>", answer.ToString());

            Test.Eq("\"Doe, Jane Q.\" <jqdoe@mail.example>",
                    new Email("Doe, Jane Q.",
                              "jqdoe@mail.example").ToString());
            Test.Eq("\"Jane Q. Doe\" <jqdoe@mail.example>",
                    new Email("Jane Q. Doe",
                              "jqdoe@mail.example").ToString());
            Test.Eq("Alice and Bob Sample <absample@mail.example>",
                    new Email("Alice and Bob Sample",
                              "absample@mail.example").ToString());
            Test.Eq("Alice & Bob Sample <absample@mail.example>",
                    new Email("Alice & Bob Sample",
                              "absample@mail.example").ToString());
        }

        /// <summary>
        /// Create a mailbox from a full name and user and domain parts.
        /// </summary>
        /// <param name="name">
        /// The full name for the user.
        /// </param>
        /// <param name="user">
        /// The user part of an e-mail address specification.
        /// </param>
        /// <param name="domain">
        /// The host or domain part of an e-mail address specification.
        /// </param>
        public Email(string name, string user, string domain) {
            Name = name;
            User = user;
            Domain = domain;
        }

        [TestCase(8)]
        static void TestStringStringStringCtor() {
            Email answer = new Email("Full Name", "test", "example.com");
            Test.Eq("Full Name", answer.Name);
            Test.Eq("test", answer.User);
            Test.Eq("example.com", answer.Domain);
            Test.Eq("Full Name <test@example.com>", answer.ToString());

            answer = new Email(null, "test", "example.com");
            Test.Eq(null, answer.Name);
            Test.Eq("test", answer.User);
            Test.Eq("example.com", answer.Domain);
            Test.Eq("test@example.com", answer.ToString());
        }

        /// <summary>
        /// Create a mailbox group.
        /// </summary>
        /// <remarks>
        /// This is deprecated in RFC1123 and unsupported in
        /// RFC2822. Only use it if you must read existing messages that
        /// contain groups. Do not generate new messages with groups.
        /// </remarks>
        public Email(string name, ICollection addresses) {
            // Setting IsGroup first means an empty collection still yields a group. Adding the
            // members would also set it, but only when there is at least one.
            Name = name;
            IsGroup = true;
            Addresses.CopyFrom(addresses);
        }

        [TestCase(6)]
        static void TestStringICollectionCtor() {
            Email answer = new Email("group 1", new EmailCollection());
            Test.Eq("group 1", answer.Name);
            Test.Eq(true, answer.IsGroup);
            Test.Eq(0, answer.Addresses.Count);

            EmailCollection addys = new EmailCollection();
            addys.Add(new Email());
            answer = new Email("group 3", addys);
            Test.Eq("group 3", answer.Name);
            Test.Eq(true, answer.IsGroup);
            Test.Eq(1, answer.Addresses.Count);
        }

        /// <summary>
        /// Create a mailbox group.
        /// </summary>
        /// <remarks>
        /// This is deprecated in RFC1123 and unsupported in
        /// RFC2822. Only use it if you must read existing messages that
        /// contain groups. Do not generate new messages with groups.
        /// </remarks>
        public Email(string name, Email[] addresses) {
            Name = name;
            IsGroup = true;
            Addresses.CopyFrom(addresses);
        }

        [TestCase(6)]
        static void TestStringEmailArrayCtor() {
            Email answer = new Email("group 2", new Email[0]);
            Test.Eq("group 2", answer.Name);
            Test.Eq(true, answer.IsGroup);
            Test.Eq(0, answer.Addresses.Count);
            answer = new Email("group 4", new Email[] { new Email() });
            Test.Eq("group 4", answer.Name);
            Test.Eq(true, answer.IsGroup);
            Test.Eq(1, answer.Addresses.Count);
        }

        /// <summary>
        /// Copy all properties from peer.
        /// </summary>
        public void CopyFrom(Email peer) {
            BeginChanges();
            try {
                Clear();
                this.Name = peer.Name;
                this.User = peer.User;
                this.Domain = peer.Domain;
                this.Comment = peer.Comment;
                if(peer.HasRoute) {
                    this.Route.CopyFrom(peer.Route);
                }
                // The group flag is assigned before the members are copied. The route and group
                // state are copied only when peer actually has them, so empty lazy collections are
                // not created.
                if((this.IsGroup = peer.IsGroup) == true) {
                    this.Addresses.CopyFrom(peer.Addresses);
                }
            }
            finally {
                EndChanges();
            }
        }

        /// <summary>
        /// Raised by any mutating method before any change.
        /// </summary>
        /// <remarks>
        /// This event sequence is nestable and allows observers
        /// to use the state of this object independent of how many
        /// changes are pending. If you write to <see
        /// cref="ParseMailbox(FieldLexer, bool)"/> or call any other method that
        /// clears and rewrites the state of this object, then either
        /// it or its event handlers should bracket these steps in an event
        /// nesting using <see cref="BeginChanges"/> and <see
        /// cref="EndChanges"/>.
        /// </remarks>
        public event EventHandler WillChange;

        /// <summary>
        /// Raised by any mutating method after any change.
        /// </summary>
        /// <remarks>
        /// This event sequence is nestable and allows observers
        /// to use the state of this object independent of how many
        /// changes are pending. If you write to
        /// <see cref="ParseMailbox(FieldLexer, bool)"/> or call any
        /// other method that clears and rewrites the state of this
        /// object, then either it or its event handlers should bracket
        /// these steps in an event nesting using <see
        /// cref="BeginChanges"/> and <see cref="EndChanges"/>.
        /// </remarks>
        public event EventHandler Changed;

        /// <summary>
        /// WillChange fires before the counter is raised, so only the outermost BeginChanges
        /// (counter still 0) notifies observers. Nested calls from setters and sub-parsers are
        /// silent.
        /// </summary>
        private void BeginChanges() {
            // fire event
            OnWillChange();
            // increment tranCount
            _tranCount ++;
        }
        /// <summary>
        /// This fires only when no change bracket is open. Collection edits made inside a parse
        /// therefore do not notify observers separately.
        /// </summary>
        private void OnWillChange() {
            if(_tranCount <= 0)
                if(WillChange != null) {
                    WillChange(this, EventArgs.Empty);
                }
        }
        private void OnChanged() {
            if(_tranCount <= 0)
                if(Changed != null) {
                    Changed(this, EventArgs.Empty);
                }
        }

        /// <summary>
        /// The counter is lowered before OnChanged, so Changed fires only when the outermost
        /// EndChanges brings it back to 0. Every BeginChanges must be paired with exactly one
        /// EndChanges, which is why every caller uses try/finally. Otherwise events stop for good,
        /// or fire in the middle of an edit.
        /// </summary>
        private void EndChanges() {
            // decrement tranCount
            _tranCount --;
            // fire event
            OnChanged();
        }

        private string _name;
        private string _user;
        private string _domain;
        private string _comment;
        private StringCollection _route;

        private bool _isGroup;
        /// <summary>
        /// The number of groups that contain this address.
        /// </summary>
        private int _groupCount;
        private EmailCollection _addresses;
        /// <summary>
        /// This is the nesting depth of BeginChanges/EndChanges. It is a byte, so it allows at most
        /// 255 open levels. ParseFull reaches about five levels (ParseFull, ParseMailbox,
        /// ParseAddressSpec, Clear, a setter) yet still raises one WillChange and one Changed, as
        /// TestParseFull checks.
        /// </summary>
        private byte _tranCount;

        /// <summary>
        /// The user part of an email address.
        /// </summary>
        /// <remarks>
        /// This sets the <see cref="IsGroup"/> property to false.
        /// </remarks>
        public string User {
            get {
                return _user;
            }
            set {
                BeginChanges();
                try {
                    // Assigning a user part turns a group back into a mailbox, and that also
                    // clears Addresses.
                    if(IsGroup) {
                        IsGroup = false;
                    }
                    _user = value;
                } finally { EndChanges(); }
            }
        }

        /// <summary>
        /// Return the local parts of the user (the parts 
        /// between the dots).
        /// </summary>
        public string[] GetLocalParts() {
            // The user text is re-lexed and dots are dropped. "a.b" yields {"a","b"}, and a null
            // or empty User yields an empty array.
            IList parts = new ArrayList();
            FieldLexer scan = new FieldLexer(User);
            while (scan.Expect(Tokens.RFC822)) {
                if(scan.Token != Tokens.Dot) {
                    parts.Add(scan.TokenText);
                }
            }
            string[] atname = new string[parts.Count];
            parts.CopyTo(atname, 0);
            return atname;
        }

        /// <summary>
        /// The domain part of an e-mail address.
        /// </summary>
        /// <remarks>
        /// This sets the <see cref="IsGroup"/> property to false.
        /// </remarks>
        public string Domain {
            get {
                return _domain;
            }
            set {
                BeginChanges();
                try {
                    // Assigning a domain turns a group back into a mailbox, and that also clears
                    // Addresses.
                    if(IsGroup) {
                        IsGroup = false;
                    }
                    _domain = value;
                } finally { EndChanges(); }
            }
        }

        /// <summary>
        /// Return the local parts of the host or domain (the parts 
        /// between the dots).
        /// </summary>
        public string[] GetDomainParts() {
            // This is the same split for the domain. "wobble.example.com" yields
            // {"wobble","example","com"}.
            ArrayList parts = new ArrayList();
            FieldLexer scan = new FieldLexer(Domain);
            while (scan.Expect(Tokens.RFC822)) {
                if(scan.Token != Tokens.Dot) {
                    parts.Add(scan.TokenText);
                }
            }
            string[] atname = new string[parts.Count];
            parts.CopyTo(atname, 0);
            return atname;
        }

        /// <summary>
        /// The full name of the e-mail address’s owner.
        /// </summary>
        public string Name {
            get {
                return _name;
            }
            set {
                BeginChanges();
                try {
                    _name = value;
                } finally { EndChanges(); }
            }
        }

        [TestCase(2)]
        void TestName() {
            Name = "ABC123";
            Test.OK(Name == "ABC123");
            Name = null;
            Test.OK(Name == null);
        }

        /// <summary>
        /// An e-mail address comment.
        /// </summary>
        public string Comment {
            get {
                return _comment;
            }
            set {
                BeginChanges();
                try {
                    _comment = value;
                } finally { EndChanges(); }
            }
        }

        [TestCase(2)]
        void TestComment() {
            Comment = "ABC123";
            Test.OK(Comment == "ABC123");
            Comment = null;
            Test.OK(Comment == null);
        }

        /// <summary>
        /// Make this object a group.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Only mailboxes can be put in groups using <see
        /// cref="IsGroup"/>.
        /// Mailbox groups can not contain other groups or be contained in
        /// a group.
        /// </para>
        /// <para>
        /// This method attempts to clean up properly if any of the mailbox
        /// properties are set before adding this one to a group. This 
        /// would be used internally in an exception handler, not by your
        /// program!
        /// </para>
        /// </remarks>
        public bool IsGroup {
            get { return _isGroup; }
            set {
                if(_isGroup != value) {
                    // An address that sits in some group may not change its group state. The check
                    // runs before BeginChanges, so a throw leaves no unmatched event bracket.
                    if (_groupCount != 0) {
                        throw new InvalidOperationException("Address "
                                                            + "groups "
                                                            + "(like "
                                                            + "“group "
                                                            + "name: "
                                                            + "one@example.com, "
                                                            + "two@exmple.com;”) "
                                                            + "cannot "
                                                            + "contain "
                                                            + "other "
                                                            + "address "
                                                            + "groups.");
                    }
                    BeginChanges();
                    try {
                        _isGroup = value;
                        // Leaving group mode discards the member list. A mailbox never keeps stale
                        // members.
                        if (!value) {
                            Addresses.Clear();
                        }
                    } finally { EndChanges(); }
                }
            }
        }

        [TestCase(5)]
        void TestRobustGroups() {
            bool exceptioned = false;
            try {
                Addresses.Add(new Email("blah", new Email[0]));
            }
            catch(InvalidOperationException) {
                exceptioned = true;
            }
            Test.OK(exceptioned);
            Test.Eq(0, Addresses.Count);
            Addresses.Add(new Email());
            exceptioned = false;
            try {
                Addresses[0].IsGroup = true;
            }
            catch(InvalidOperationException) {
                exceptioned = true;
            }
            Test.OK(exceptioned);
            Test.Eq(false, Addresses[0].IsGroup);
            Email addy = Addresses[0];
            Addresses.RemoveAt(0);
            addy.IsGroup = true;
            Test.Eq(true, addy.IsGroup);
        }

        /// <summary>
        /// The group’s addresses.
        /// </summary>
        /// <remarks>
        /// Any attempt to add a group to this collection will result in
        /// an <see cref="System.InvalidOperationException"/>.
        /// </remarks>
        public EmailCollection Addresses {
            get {
                if (_addresses == null) {
                    _addresses = new GroupedEmailCollection(this);
                }
                return _addresses;
            }
        }

        /// <summary>
        /// This is the member list of a group. It keeps the owner's events and each member's
        /// _groupCount in step with every insert, removal and replacement. It also turns its owner
        /// into a group when the first member is added.
        /// </summary>
        private class GroupedEmailCollection: EmailCollection {
            private Email _mom;

            public GroupedEmailCollection(Email mom) {
                _mom = mom;
            }

            public override void Insert(int index, Email value) {
                // Validation runs before base.Insert. A rejected group member therefore never
                // enters the list, and the count stays at 0, as TestRobustGroups shows.
                OnWillChange(null, value);
                base.Insert (index, value);
                OnChanged(null, value);
            }

            public override void RemoveAt(int index) {
                Email removed = this[index];
                OnWillChange(removed, null);
                base.RemoveAt(index);
                OnChanged(removed, null);
            }

            protected override void UpdateAt(int index, Email value) {
                Email removed = this[index];
                OnWillChange(removed, value);
                base.UpdateAt (index, value);
                OnChanged(removed, value);
            }

            /// <summary>
            /// Any addition is rejected when the owner is itself inside a group, or when the new
            /// entry is a group. This enforces the one-level nesting rule from both sides. Removals
            /// are never rejected.
            /// </summary>
            private void OnWillChange(Email willRemove, Email willAdd) {
                if(willAdd != null) {
                    if (_mom._groupCount != 0) {
                        throw new InvalidOperationException("Address "
                                + "groups "
                                + "(like "
                                + "“group "
                                + "name: "
                                + "one@example.com, "
                                + "two@exmple.com;”) "
                                + "cannot "
                                + "contain "
                                + "other "
                                + "address "
                                + "groups.");
                    }
                    if (willAdd != null && willAdd.IsGroup) {
                        throw new InvalidOperationException("Address "
                                + "groups "
                                + "(like "
                                + "“group "
                                + "name: "
                                + "one@example.com, "
                                + "two@exmple.com;”) "
                                + "cannot "
                                + "contain "
                                + "other "
                                + "address "
                                + "groups.");
                    }
                }
                _mom.OnWillChange();
            }
            /// <summary>
            /// The counts are adjusted only after the base list has changed. A replacement moves
            /// one reference from the old entry to the new one.
            /// </summary>
            private void OnChanged(Email removed, Email added) {                
                if(added != null) {
                    added._groupCount ++;
                }
                if(removed != null) {
                    removed._groupCount --;
                }
                // Adding a member implies group mode. This call is nested inside the owner's
                // bracket, so it raises no extra events.
                if(added != null && !_mom.IsGroup) {
                    _mom.IsGroup = true;
                }
                _mom.OnChanged();
            }
        }

        /// <summary>
        /// The source route of this address.
        /// </summary>
        /// <remarks>
        /// This holds the hosts of an internet style route like
        /// "&lt;@host1,@host2:user@example.com&gt;".
        /// </remarks>
        public StringCollection Route {
            get {
                if (_route == null) {
                    _route = new RouteCollection(this);
                }
                return _route;
            }
        }

        /// <summary>
        /// These are the relay hosts of a source route. Every edit is reported through the owner's
        /// change events, but only outside an open change bracket.
        /// </summary>
        private class RouteCollection: StringCollection {
            private Email _mom;

            public RouteCollection(Email mom) {
                _mom = mom;
            }

            public override void Insert(int index, string value) {
                _mom.OnWillChange();
                base.Insert (index, value);
                _mom.OnChanged();
            }

            public override void RemoveAt(int index) {
                _mom.OnWillChange();
                base.RemoveAt(index);
                _mom.OnChanged();
            }

            protected override void UpdateAt(int index, string value) {
                _mom.OnWillChange();
                base.UpdateAt (index, value);
                _mom.OnChanged();
            }
        }

        /// <summary>
        /// Test whether there is a route in this object.
        /// </summary>
        public bool HasRoute {
            get {
                return (_route != null && _route.Count != 0);
            }
            // Setting HasRoute to true is refused, because a route needs its hosts. Setting it to
            // false empties the route without creating the collection when none exists yet.
            set {
                if(value) {
                    throw new InvalidOperationException("Call Route.Add(relay)"
                                                        + " instead.");
                } else if (_route != null) {
                    Route.Clear();
                }
            }
        }

        /// <summary>
        /// Parse the data from a mailbox group or mailbox and copy it to 
        /// this object.
        /// </summary>
        /// <param name="data">The address to parse</param>
        /// <returns>true iff the address was parsed correctly</returns>
        public bool ParseFull(string data) {
            // The whole string must be one address. Trailing text makes the parse fail.
            return ParseFull(new FieldLexer(data), true);
        }

        /// <summary>
        /// Parse a mailbox or a mailbox group from a lexer and copy it to
        /// this object.
        /// </summary>
        /// <param name="lexer">
        /// The lexer from which to parse the address.
        /// </param>
        /// <param name="expectEnd">
        /// True iff there must be nothing in the buffer after the address.
        /// </param>
        /// <returns>true iff the address was parsed correctly</returns>
        public bool ParseFull(FieldLexer lexer, bool expectEnd) {
            BeginChanges();
            try {
                // A mailbox is tried before a group. Each parser restores the lexer when it fails,
                // so the group parse starts from the same position.
                return ParseMailbox(lexer, expectEnd) ||
                    ParseGroup(lexer, expectEnd);
            } finally { EndChanges(); }
        }

        [TestCase(3)]
        void TestParseFull() {
            TestParseFull("Nobody <nobody@example.com>",
                          "XX", "Nobody", "nobody", "example.com", null);
            TestParseFull("nobody@example.com (Nobody)",
                          "\0\0", null, "nobody", "example.com", "Nobody");
            TestParseFull("No <nobody@example.com> (body)",
                          "-xxx", "No", "nobody", "example.com", "body");
        }

        void TestParseFull(string deparsed, string garbage,
                           string name, string user, string domain,
                           string comment) {
            EventCounter beginCount = new EventCounter();
            EventCounter finshCount = new EventCounter();
            WillChange += beginCount.Handler;
            Changed += finshCount.Handler;

            Test sub = Test.Current.StartSubtest(18);
            try {
                Test.Name("Parse");
                Test.OK(ParseFull(new FieldLexer(deparsed), true));
                Test.Name("Name");
                Test.Eq(name, Name);
                Test.Name("IsGroup");
                Test.Eq (false, IsGroup);
                Test.Name ("User");
                Test.Eq (user, User);
                Test.Name ("Domain");
                Test.Eq (domain, Domain);
                Test.Name ("Comment");
                Test.Eq (comment, Comment);
                Test.Name ("ToString");
                Test.Eq (deparsed, ToString ());
                Test.Name("WillChange count");
                Test.Eq(1, beginCount.Count);
                Test.Name("Changed count");
                Test.Eq(1, finshCount.Count);

                // The counts are reset so that the second parse is checked on its own for exactly
                // one event pair.
                beginCount.Count = 0;
                finshCount.Count = 0;
                Test.Name ("Parse w/ trailing garbage");
                Test.OK(ParseFull(new FieldLexer(deparsed + garbage), false));
                Test.Name("Name");
                Test.Eq(name, Name);
                Test.Name ("IsGroup");
                Test.Eq (false, IsGroup);
                Test.Name ("User");
                Test.Eq (user, User);
                Test.Name ("Domain");
                Test.Eq (domain, Domain);
                Test.Name ("Comment");
                Test.Eq (comment, Comment);
                Test.Name ("ToString");
                Test.Eq (deparsed, ToString ());
                Test.Name("WillChange count");
                Test.Eq(1, beginCount.Count);
                Test.Name("Changed count");
                Test.Eq(1, finshCount.Count);
            }
            catch(Exception e) {
                Test.Except(e);
            }
            finally {
                sub.End(deparsed);
            }
            WillChange -= beginCount.Handler;
            Changed -= finshCount.Handler;
        }

        /// <summary>
        /// Parse a mailbox from a string with or without a full name comment.
        /// </summary>
        /// <remarks>
        /// It is expected that the entire string must contain a mailbox
        /// and that nothing else will trail in the data. To account for that,
        /// this method clears the properties of this object and attempts to
        /// parse <paramref name="data"/> as a mailbox. It returns true if that
        /// succeeds. If this method fails somewhere in the middle of parsing,
        /// then no changes will be visible when it returns. This== method
        /// is transactional.
        /// </remarks>
        /// <param name="data">
        /// The string in which to search for the mailbox.
        /// </param>
        public bool ParseMailbox(string data) {
            return ParseMailbox(new FieldLexer(data), true);
        }

        [TestCase(6)]
        void TestParseMailboxString() {
            Test.Name("parse: nobody@example.com");
            Test.OK(ParseMailbox("nobody@example.com"));
            Test.Eq("nobody@example.com", ToString());
            Test.Name("parse: No Body <nobody@example.com>");
            Test.OK(ParseMailbox("No Body <nobody@example.com>"));
            Test.Eq("No Body <nobody@example.com>", ToString());
            Test.Name("parse: <nobody@example.com>");
            Test.OK(ParseMailbox("<nobody@example.com>"));
            Test.Eq("<nobody@example.com>", ToString());
        }

        /// <summary>
        /// Parse and copy data from an RFC822 field lexer.
        /// </summary>
        /// <remarks>
        /// It is expected that the entire string must contain a mailbox
        /// and that nothing else will trail in the data. To account for that,
        /// this method clears the properties of this object and attempts to
        /// parse <paramref name="lexer"/> as a mailbox. It returns true if that
        /// succeeds. If this method fails somewhere in the middle of parsing,
        /// then no changes will be visible when it returns. This== method
        /// is transactional.
        /// </remarks>
        /// <param name="lexer">
        /// The lexer from which to parse the mailbox.
        /// </param>
        /// <param name="expectEnd">
        /// True if the mailbox can only be what is lexer’s input.
        /// </param>
        public bool ParseMailbox(FieldLexer lexer, bool expectEnd) {
            BeginChanges();
            try {
                // A bare addr-spec is tried first, then "phrase <addr-spec>". Each failed attempt
                // restores the lexer before the next one.
                return ParseAddressSpec(lexer, expectEnd) ||
                    ParseNamedAddress(lexer, expectEnd);
            } finally { EndChanges(); }
        }

        [TestCase(9)]
        void TestParseMailboxFieldLexer() {
            Test.OK(ParseMailbox(new FieldLexer("nobody@example.com"), true),
                    "parse:   nobody@example.com");
            Test.Eq("nobody@example.com", ToString());
            Test.OK(ParseMailbox(new FieldLexer("No Body <nobody@example.com>"),
                                 true),
                    "parse:   No Body <nobody@example.com>");
            Test.Eq("No Body <nobody@example.com>", ToString());
            Test.OK(ParseMailbox(new FieldLexer("<nobody@example.com>"), true),
                    "parse:   <nobody@example.com>");
            Test.Eq("<nobody@example.com>", ToString());
            Test.OK(ParseMailbox(new FieldLexer("nobody@example.com xxx"),
                                 false),
                    "parse:   nobody@example.com xxx");
            Test.Eq("nobody@example.com", ToString());
            Test.OK(!ParseMailbox(new FieldLexer("nobody@example.com xxx"),
                                 true),
                    "parse:   nobody@example.com xxx");
        }

        /// <summary>
        /// Parse and copy data from a lexer.
        /// </summary>
        /// <remarks>
        /// It is expected that the entire string must contain an anamed mailbox
        /// and that nothing else will trail in the data. To account for that,
        /// this method clears the properties of this object and attempts to
        /// parse <paramref name="lexer"/> as a mailbox. It returns true if that
        /// succeeds. If this method fails somewhere in the middle of parsing,
        /// then no changes will be visible when it returns. This== method
        /// is transactional.
        /// </remarks>
        /// <param name="lexer">
        /// The lexer from which to search for the mailbox.
        /// </param>
        /// <returns>
        /// True iff data has a named mailbox.
        /// </returns>
        public bool ParseNamedAddress(FieldLexer lexer, bool expectEnd) {
            BeginChanges();
            try {
                // Properties are cleared before parsing. On failure the lexer is restored, but the
                // cleared properties are not put back.
                Clear();
                
                bool ok = false;
                FieldLexer.State rollback = lexer.Save();
                try {
                    // An absent phrase yields "", never null. So "<a@b>" parses with Name "" and
                    // deparses with its angle brackets kept.
                    string name = ParseName(lexer);
                    if(!ParseRouteAddress(lexer, false, false)) {return ok = false;}
                    // preserve atoms from comments, if any
                    if(lexer.Expect(Tokens.Comment)) {Comment = lexer.TokenText;}
                    if (expectEnd && !lexer.Expect(Tokens.End)) {return ok = false;}
                    
                    // Name is assigned last, after ParseRouteAddress has cleared and refilled the
                    // other properties. Setting it earlier would be wiped out.
                    Name = name;
                    return ok = true;
                }
                finally {
                    if (!ok) {
                        rollback.Restore(lexer);
                    }
                }
            } finally { EndChanges(); }
        }

        [TestCase(9)]
        void TestParseNamedAddressFieldLexer() {
            Test.OK(ParseNamedAddress(new FieldLexer("No Body <nobody@example.com>"), true),
                    "parse:   No Body <nobody@example.com>");
            Test.Eq("No Body <nobody@example.com>", ToString());
            Test.OK(ParseNamedAddress(new FieldLexer("<nobody@example.com>"), true),
                    "parse:   <nobody@example.com>");
            Test.Eq("<nobody@example.com>", ToString());
            Test.OK(ParseNamedAddress(new FieldLexer("<nobody@example.com> xxx"), false),
                    "parse:   <nobody@example.com> xxx");
            Test.Eq("<nobody@example.com>", ToString());
            Test.OK(ParseNamedAddress(new FieldLexer("\".\" <nobody@example.com>"), true),
                    "parse:   \".\" nobody@example.com");
            Test.Eq("\".\" <nobody@example.com>", ToString());
            Test.OK(!ParseNamedAddress(new FieldLexer("<nobody@example.com> xxx"), true),
                    "parse:   nobody@example.com xxx");
        }

        /// <summary>
        /// Parse and copy data from a lexer that contains a route address.
        /// </summary>
        /// <remarks>
        /// It is expected that the entire string must contain a route address
        /// and that nothing else will trail in the data. To support incremental
        /// use, the <paramref name="expectEnd"/> allows you to indicate whether
        /// nothing else can trail the data.
        /// </remarks>
        /// <param name="lexer">
        /// The lexer from which to search for the mailbox.
        /// </param>
        /// <param name="expectEnd">
        /// True iff there must be nothing in the buffer after the mailbox
        /// specification.
        /// </param>
        /// <param name="emptyOK">
        /// True iff an empty route address "&lt;&gt;" is accepted.
        /// </param>
        /// <returns>
        /// True iff lexer has a route mailbox.
        /// </returns>
        public bool ParseRouteAddress(FieldLexer lexer, bool expectEnd, bool
                                      emptyOK) {
            BeginChanges();
            try {
                bool ok = false;
                FieldLexer.State rollback = lexer.Save();
                try {
                    StringCollection route = null;
                    // A route address must open with '<'. Otherwise nothing is consumed.
                    if(!lexer.Expect(Tokens.LeftAngle)) {return ok = false;}
                    // "<>" is accepted only when emptyOK is true. ParseNamedAddress passes false,
                    // so it never accepts an empty bracket pair.
                    if(!emptyOK || !lexer.Expect(Tokens.RightAngle)) {
                        // After '<', a leading '@' may start a route. If no ':' ends it, the lexer
                        // is rewound to this point and the text is parsed as a plain addr-spec.
                        if(lexer.Expect(Tokens.At)) {
                            bool routed = false;
                            FieldLexer.State routeRollback = lexer.Save();
                            try {
                                FieldWriter routePom = new FieldWriter();
                                route = new StringCollection();
                                do {
                                    if(!lexer.Expect(Tokens.At | Tokens.Colon |
                                                     Tokens.DomainLiteral |
                                                     Tokens.Atom | Tokens.Dot))
                                    {
                                        return ok = routed = false;
                                    }
                                    // The tokens asked for exclude '>', so this branch only
                                    // matches if the lexer can return a token outside the
                                    // requested set.
                                    if(lexer.Token == Tokens.RightAngle) {
                                        // oops; we jumped too far
                                        break;
                                    }
                                    switch(lexer.Token) {
                                    case Tokens.DomainLiteral:
                                    case Tokens.Atom:
                                    case Tokens.Dot:
                                        // accumulate all of these
                                        // in hope sure they’re really a route
                                        routePom.CopyOneToken(lexer);
                                        break;
                                    // Each '@' or ':' closes the element accumulated so far. The
                                    // leading '@' was consumed before the loop, so the first
                                    // element is the first host.
                                    case Tokens.At:
                                    case Tokens.Colon:
                                        // add the atom and start a new one
                                        route.Add(routePom.ToString());
                                        routePom.Reset();
                                        break;
                                    }
                                } while(lexer.Token != Tokens.Colon);
                                routed = lexer.Token == Tokens.Colon;
                            }
                            finally {
                                if(!routed) {
                                    routeRollback.Restore(lexer);
                                }
                            }
                        }
                        // The addr-spec calls Clear. The route is gathered in a local collection
                        // and copied into Route only after the parse has succeeded.
                        if(!ParseAddressSpec(lexer, false)) {return ok = false;}
                        if(!lexer.Expect(Tokens.RightAngle)) {return ok = false;}
                    }
                    // preserve atoms from comments, if any
                    if(lexer.Expect(Tokens.Comment)) {Comment = lexer.TokenText;}
                    if (expectEnd && !lexer.Expect(Tokens.End)) {return ok = false;}
                    
                    // Route is replaced rather than appended to, so parsing again into the same
                    // object never stacks routes.
                    Route.Clear();
                    if(route != null) {
                        foreach (string atom in route) {
                            Route.Add(atom);
                        }
                    }
                    return ok = true;
                }
                finally {
                    if (!ok) {
                        rollback.Restore(lexer);
                    }
                }
            } finally { EndChanges(); }
        }

        /// <summary>
        /// Parse and copy data from a lexer.
        /// </summary>
        /// <remarks>
        /// It is expected that the entire string must contain a mailbox
        /// and that nothing else will trail in the data. To account for that,
        /// this method clears the properties of this object and attempts to
        /// parse <paramref name="lexer"/> as a mailbox. It returns true if that
        /// succeeds. If this method fails somewhere in the middle of parsing,
        /// then no changes will be visible when it returns. This== method
        /// is transactional.
        /// </remarks>
        /// <param name="lexer">
        /// The lexer from which to search for the mailbox.
        /// </param>
        /// <returns>
        /// True iff lexer has a group mailbox.
        /// </returns>
        public bool ParseGroup(FieldLexer lexer, bool expectEnd) {
            BeginChanges();
            try {
                Clear();
                FieldLexer.State rollback = lexer.Save();
                bool ok = false;
                try {
                    // The group name may be several words, joined with single spaces. For "JalmeTro
                    // \"Inc.\": ;" this gives "JalmeTro Inc.".
                    string name = ParseName(lexer);
                    if(!lexer.Expect(Tokens.Colon)) {return ok = false;}
                    // A ':' followed directly by ';' is an empty group, for example "recipients
                    // not shown: ;".
                    if(!lexer.Expect(Tokens.Semicolon)) {
                        Email addy;
                        do {
                            addy = new Email();
                            // Members must be bare addr-specs. Named or routed mailboxes inside a
                            // group make the parse fail.
                            if(!addy.ParseAddressSpec(lexer, false)) {
                                // ok stays false here, so the finally block still rewinds the
                                // lexer.
                                return false;
                            }
                            Addresses.Add(addy);
                            if(!lexer.Expect(Tokens.Comma |
                                             Tokens.Semicolon)) {
                                return ok = false;
                            }
                        } while (lexer.Token != Tokens.Semicolon);
                    }
                    // preserve atoms from comments, if any
                    if(lexer.Expect(Tokens.Comment)) {Comment = lexer.TokenText;}
                    if (expectEnd && !lexer.Expect(Tokens.End)) {return ok = false;}
                    
                    Name = name;
                    // Group mode is set explicitly, so an empty group is still a group even though
                    // no member was added.
                    IsGroup = true;
                    return ok = true;
                }
                finally {
                    if (!ok) {
                        rollback.Restore(lexer);
                    }
                }
            } finally { EndChanges(); }
        }

        [TestCase(22)]
        void TestParseGroup() {
            Test.OK(ParseGroup(new FieldLexer("recipients not shown: ;"),
                               true));
            Test.OK(!IsNull);
            Test.OK(IsGroup);
            Test.OK(Addresses.Count == 0);
            Test.OK(ToString() == "\"recipients not shown\":;");
            
            Test.OK(ParseGroup(new FieldLexer("engineering: test@example.com, "
                                              +"gordon@example.com, "
                                              +"root@example.com;"),
                               true));
            Test.OK(!IsNull);
            Test.OK(IsGroup);
            Test.OK(Addresses.Count == 3);
            Test.OK(ToString() == "engineering: test@example.com, "
                    +"gordon@example.com, "
                    +"root@example.com;");

            Test.OK(ParseGroup(new FieldLexer("engineering: test@example.com;"),
                               true));
            Test.OK(!IsNull);
            Test.OK(IsGroup);
            Test.OK(Addresses.Count == 1);
            Test.OK(ToString() == "engineering: test@example.com;");

            Test.OK(ParseGroup(new FieldLexer("JalmeTro \"Inc.\": ;"), false));
            Test.OK(!IsNull);
            Test.OK(IsGroup);
            Test.OK(Addresses.Count == 0);
            Test.OK(ToString() == "\"JalmeTro Inc.\":;");
            
            Test.OK(ParseGroup(new FieldLexer("name: ; and some garbage"),
                               false));
            Test.OK(!ParseGroup(new FieldLexer("name: ; and some garbage"),
                               true));
        }

        /// <summary>
        /// This reads one or more atoms or quoted strings and joins their texts with one space
        /// each. It returns "" when the first token is neither.
        /// </summary>
        string ParseName(FieldLexer lexer) {
            if (!lexer.Expect(Tokens.QuotedString | Tokens.Atom)) {
                return "";
            }
            StringBuilder username = new StringBuilder();
            Tokens prev = Tokens.None;
            do {
                if(prev != Tokens.None) {
                    username.Append(" ");
                }
                username.Append(lexer.TokenText);
                prev = lexer.Token;
            } while (lexer.Expect(Tokens.QuotedString | Tokens.Atom));                
            return username.ToString();
        }
        
        /// <summary>
        /// Parse an non-empty address specification (not a mailbox route or
        /// name) from a string.
        /// </summary>
        /// <remarks>
        /// It is expected that the entire string must contain an address
        /// specification and that nothing else will trail in the
        /// data. To account for that, this method clears the properties
        /// of this object and attempts to parse <paramref name="data"/>
        /// as an address specification. It returns true if that
        /// succeeds. If this method fails somewhere in the middle of
        /// parsing, then no changes will be visible when it
        /// returns. This method is transactional.
        /// </remarks>
        /// <param name="data">
        /// The string in which to search for the specification.
        /// </param>
        /// <returns>
        /// True iff data has an address specification.
        /// </returns>
        public bool ParseAddressSpec(string data) {
            return ParseAddressSpec(new FieldLexer(data), true);
        }

        /// <summary>
        /// Parse and copy data from a lexer.
        /// </summary>
        /// <remarks>
        /// It is expected that the entire string must contain an address
        /// specification and that nothing else will trail in the data. To 
        /// support incremental use, the <paramref name="expectEnd"/> allows
        /// you to indicate whether nothing else can trail the data.
        /// </remarks>
        /// <param name="lexer">
        /// The lexer from which to search for the specification.
        /// </param>
        /// <param name="expectEnd">
        /// True iff there must be nothing in the buffer after the specification.
        /// </param>
        /// <returns>
        /// True iff lexer has a address specification.
        /// </returns>
        public bool ParseAddressSpec(FieldLexer lexer, bool expectEnd) {
            BeginChanges();
            try {
                Clear();
                bool ok = false;
                FieldLexer.State rollback = lexer.Save();
                try {
                    // get local part
                    FieldWriter localPart = new FieldWriter();
                    while (true) {
                        // The local part is one or more words separated by dots. A dot that is not
                        // followed by a word fails the parse.
                        if (!lexer.Expect(Tokens.QuotedString | Tokens.Atom)) {
                            return ok = false;
                        }
                        localPart.WriteWord(lexer.TokenText);
                        if(!lexer.Expect(Tokens.Dot)) {break;}
                        localPart.WriteSpecial(Tokens.Dot);
                    }
                    
                    // check for @
                    if(!lexer.Expect(Tokens.At)) {return ok = false;}

                    // get domain
                    FieldWriter domain = new FieldWriter();
                    if(!lexer.Expect(Tokens.DomainLiteral | Tokens.Atom)) {
                        return ok = false;
                    }
                    // A domain literal is taken as one token. Otherwise the dotted atoms are
                    // collected below.
                    if(lexer.Token == Tokens.DomainLiteral) {
                        domain.CopyOneToken(lexer);
                    }
                    else {
                        while(true) {
                            domain.WriteAtom(lexer.TokenText);
                            FieldLexer.State forward = lexer.Save();
                            bool broken = false;
                            try {
                                if (!lexer.Expect(Tokens.Dot)) {break;}
                                if (!lexer.Expect(Tokens.Atom)) {
                                    // put them back
                                    broken = true;
                                    break;
                                }
                                domain.WriteSpecial(Tokens.Dot);
                            }
                            finally {
                                if(broken) {
                                    forward.Restore(lexer);
                                }
                            }
                        }
                    }
                    
                    // preserve atoms from comments, if any
                    if(lexer.Expect(Tokens.Comment)) {
                        // Comment is set before the end check. If that check then fails, the
                        // comment stays on the object even though the parse reports failure.
                        Comment = lexer.TokenText;
                    }
                    if (expectEnd && !lexer.Expect(Tokens.End)) {
                        return ok = false;
                    }
                    
                    // User and Domain are set only once the whole specification and the end check
                    // have succeeded.
                    User = localPart.ToString();
                    Domain = domain.ToString();
                    return ok = true;
                }
                finally {
                    if (!ok) {
                        rollback.Restore(lexer);
                    }
                }
            } finally { EndChanges(); }
        }

        /// <summary>
        /// True iff this mailbox point to nobody.
        /// </summary>
        public bool IsNull {
            get {
                // A group never counts as null. A mailbox is null only when both User and Domain
                // are null; Name and Comment do not count.
                return User == null && Domain == null && !IsGroup;
            }
        }

        /// <summary>
        /// Clear the data inside this object.
        /// </summary>
        public void Clear()
        {
            BeginChanges();
            try {
                Name = null;
                User = null;
                Domain = null;
                Comment = null;
                // The Route collection is created lazily. HasRoute avoids creating it just to
                // clear it.
                if(HasRoute) {
                    Route.Clear();
                }
                if(IsGroup) {
                    Addresses.Clear();
                }
                // This runs after the members are cleared. Setting the flag to false clears
                // Addresses anyway.
                IsGroup = false;
            } finally { EndChanges(); }
        }

        [TestCase(6)]
        void TestClear() {
            Name = "ABC123";
            User = "nobody";
            Domain = "example.com";
            Comment = "No Body";
            IsGroup = true;
            Addresses.Add(new Email("nobody@example.com"));
            
            Clear();
            Test.Name("Name == null");
            Test.Eq(null, Name);
            Test.Name("User == null");
            Test.Eq(null, User);
            Test.Name("Doman == null");
            Test.Eq(null, Domain);
            Test.Name("Comment == null");
            Test.Eq(null, Comment);
            Test.Name("IsGroup == false");
            Test.Eq(false, IsGroup);
            Test.Name("Addresses.Count == 0");
            Test.Eq(0, Addresses.Count);
        }

        /// <summary>
        /// Deparse this object as a RFC822 address mailbox and group
        /// specification.
        /// </summary>
        /// <returns>
        /// A syntactically valid RFC822 address field string that represents the
        /// content of this EmailAddress.
        /// </returns>
        public override string ToString() {
            FieldWriter render = new FieldWriter();
            Deparse(render);
            return render.ToString();
        }

        [TestCase(4)] static void TestToString() {
            Test.Eq("test@example.com", new Email(null, "test", "example.com")
                    .ToString());
            Test.Eq("", new Email().ToString());
            Test.Eq("<test@example.com>", new Email("", "test", "example.com")
                    .ToString());
            Test.Eq("<>", new Email("", null, null).ToString());
        }

        /// <summary>
        /// Write this object as a RFC822 address mailbox and group specification
        /// to a text writer.
        /// </summary>
        /// <param name="writer">
        /// The <see cref="System.IO.TextWriter"/> to write this address into.
        /// </param>
        public void Deparse(System.IO.TextWriter writer) {
            Deparse(new FieldWriter(writer));
        }

        /// <summary>
        /// Write this object as a RFC822 address mailbox and group specification
        /// to a field writer.
        /// </summary>
        /// <param name="writer">
        /// The <see cref="FieldWriter"/> to write this address into.
        /// </param>
        public void Deparse(FieldWriter writer) {
            if(IsGroup == false) {
                // Any non-null Name, even "", makes the output "name <user@domain>". A null Name
                // gives the bare "user@domain". So new Email("", null, null) prints "<>", while
                // new Email() prints "".
                if (Name != null) {
                    writer.WritePhrase(Name);
                    writer.WriteSpecial(Tokens.LeftAngle);
                }
                // User and Domain are copied token by token through a lexer, so their stored text
                // is written out in its lexed form.
                FieldLexer scanln = new FieldLexer();
                scanln.Reset(User);
                writer.CopyAllTokens(scanln);
                // '@' is written only when a domain exists, so a user without a domain prints as
                // just the user.
                if(Domain != null) {
                    writer.WriteSpecial(Tokens.At);
                }
                scanln.Reset(Domain);
                writer.CopyAllTokens(scanln);
                if (Name != null) {
                    writer.WriteSpecial(Tokens.RightAngle);
                }
            }
            else {
                // A group always writes its name (or "") and a ':', then its members separated by
                // commas, then ';'. The writer decides the quoting, as with "\"recipients not
                // shown\":;".
                writer.WriteWord(Name == null ? "" : Name);
                writer.WriteSpecial(Tokens.Colon);
                for(int i = 0; i < Addresses.Count; i ++) {
                    if(i != 0) {
                        writer.WriteSpecial(Tokens.Comma);
                    }
                    Addresses[i].Deparse(writer);
                }
                writer.WriteSpecial(Tokens.Semicolon);
            }
            if (Comment != null) {
                writer.WriteComment(Comment);
            }
        }

        /// <summary>
        /// Parse an address from an SMTP RCPT TO command or other
        /// specification that handles path-relative-mailbox atoms.
        /// </summary>
        /// <param name="buffer">The buffer in which the data resides.</param>
        /// <param name="start">The first byte of the content.</param>
        /// <param name="length">
        /// The number of bytes to consider &#8212; this does not have to
        /// subtract CRLF.
        /// </param>
        /// <returns>
        /// The number of bytes consumed from the buffer.
        /// </returns>
        public int ParseSMTPPath(byte[] buffer, int start, int length) {
            BeginChanges();
            try {
                Clear();
                StringBuilder piece = null;
                int ch;
                int where = start;
                int max = where + length;
                // ParseSMTPPath reads bytes as ASCII. 0x20 is a space, 0x3c is '<', 0x40 is '@',
                // 0x5c is '\', 0x5b and 0x5d are '[' and ']', 0x3a is ':', 0x2c is ',', 0x22 is
                // '"' and 0x3e is '>'. A path that starts with a space, or an empty range, parses
                // as the null sender with only Name set.
                if(where < max && buffer[where] != 0x20) {
                    char foil;
                    // The closing delimiter ("foil") depends on the opening one. For "<...>" the
                    // path ends at '>'. For a bare path it ends at the first space, so ESMTP
                    // parameters such as " SIZE=1234" are left for the caller.
                    if (buffer[where] == 0x3c) {
                        where ++;
                        foil = '>';
                    }
                    else {
                        foil = ' ';
                    }
                    // A leading '@' after the opening delimiter may start a source route such as
                    // "@host1,@host2:". The route loop runs only in that case.
                    if(where < max && buffer[where] == 0x40) {
                        // This is the restore point if the '@' turns out to begin a plain address,
                        // as in "<@example.com>".
                        int was = where;
                        piece = new StringBuilder();
                        bool empty = true;
                        bool quoted = false;
                        bool escaped = false;
                        bool routed = true;
                        while(where < max) {
                            ch = buffer[where ++];
                            // A backslash makes the next byte literal, including ',', '@', ':' and
                            // the closing delimiter.
                            if(escaped) {
                                piece.Append((char)ch);
                                escaped = false;
                            }
                            else if(ch == 0x5c) {
                                empty = false;
                                escaped = true;
                            }
                            else if(ch == 0x5b && !quoted) {
                                empty = false;
                                quoted = true;
                            }
                            else if(ch == 0x5d && quoted) {
                                quoted = false;
                            }
                            else {
                                // The ':' that ends the route is consumed, so the mailbox scan
                                // below starts right after it.
                                if(!quoted && ch == 0x3a) {
                                    break;
                                }
                                // Separators that follow each other add nothing. "@a,@b" yields
                                // {"a","b"}, with no empty elements between them.
                                if(!quoted && (ch == 0x2c || ch == 0x40)) {
                                    // a comma or at sign ends an element
                                    if(!empty) {
                                        Route.Add(piece.ToString());
                                        piece.Length = 0;
                                        empty = true;
                                    }
                                    continue;
                                }
                                // Reaching the closing delimiter before any ':' means there was no
                                // route. Scanning restarts at the '@' and any partial route is
                                // dropped, so "<@example.com>" gives no route, an empty User and
                                // Domain "example.com".
                                if(!quoted && ch == foil) {
                                    // not a route after all
                                    where = was;
                                    Route.Clear();
                                    routed = false;
                                    break;
                                }
                                piece.Append((char)ch);
                                empty = false;
                            }
                        }
                        // If the input ends without ':' or the foil, the last accumulated element
                        // is still added to the route.
                        if (routed && !empty) {
                            Route.Add(piece.ToString());
                            piece.Length = 0;
                            empty = true;
                        }
                    }
                    // Double quotes toggle this flag, so a foil inside a quoted local part does
                    // not end the path.
                    bool quotedString = false;
                    // The mailbox starts here, after the opening '<' and after any route.
                    int atsign = where;
                    // Only the last '@' counts as the user/domain separator. An '@' inside a
                    // quoted local part is therefore kept in User.
                    int lastat = -1;
                    int lim;
                    while(true) {
                        // Running out of bytes without a foil ends the mailbox at the range limit.
                        // Nothing is rejected; the return value then covers the whole range.
                        if(where >= max) {
                            lim = where;
                            break;
                        }
                        ch = buffer[where ++];
                        if(ch == 0x40) {
                            lastat = where - 1;
                        }
                        if(ch == 0x22) {
                            quotedString = !quotedString;
                        }
                        else if(!quotedString && ch == foil) {
                            lim = where - 1;
                            // The '>' is counted as consumed. A trailing space is not, so the
                            // caller's parameter scan starts at that space.
                            if(ch != 0x3e) {
                                // leave the trailing space unconsumed
                                where --;
                            }
                            break;
                        }
                    }
                    // Without any '@' the whole mailbox is the user part and Domain stays null.
                    // For example, "<Postmaster>" gives User "Postmaster". For "<>" the mailbox is
                    // empty, so User stays null and the result IsNull.
                    if(lastat == -1) {
                        lastat = lim;
                    }
                    else {
                        Domain = Encoding.ASCII.GetString(buffer, lastat + 1,
                                                          lim - lastat - 
                                                          1);
                    }
                    // User is set whenever there is text before the last '@', or a domain exists
                    // at all. So "@example.com" sets User to "" rather than leaving it null.
                    if(atsign != lastat || Domain != null) {
                        if (piece == null) {
                            piece = new StringBuilder();
                        }
                        else {
                            piece.Length = 0;
                        }
                        while(atsign < lastat) {
                            ch = buffer[atsign++];
                            // Quote characters are stripped from the local part here. The user
                            // text is stored unquoted.
                            if(ch != 0x22) {
                                piece.Append((char)ch);
                            }
                        }
                        User = piece.ToString();
                    }
                }
                Name = "";
                return where - start;
            } finally { EndChanges(); }
        }

        [TestCase(18)]
        void TestParsePath() {
            String data = "<test@example.com>";
            byte[] databuf = Encoding.ASCII.GetBytes(data);
            Test.Eq(data.Length, ParseSMTPPath(databuf, 0, databuf.Length));
            Test.Eq(data, ToString());
            data = "<>";
            databuf = Encoding.ASCII.GetBytes(data);
            Test.Eq(data.Length, ParseSMTPPath(databuf, 0, databuf.Length));
            Test.Eq(data, ToString());
            Test.OK(IsNull);

            data = "<test@example.com> SIZE=1234";
            databuf = Encoding.ASCII.GetBytes(data);
            Test.Eq("<test@example.com>".Length,
                    ParseSMTPPath(databuf, 0, databuf.Length));
            Test.Eq("<test@example.com>", ToString());

            data = "RCPT TO:<user@fake.demo>\r\n";
            databuf = Encoding.ASCII.GetBytes(data);
            Test.Eq("<user@fake.demo>".Length,
                    ParseSMTPPath(databuf, "RCPT TO:".Length, databuf.Length -
                                  "RCPT TO:\r\n".Length));
            Test.Eq("<user@fake.demo>", ToString());

            data = "test@example.com XPARAM";
            databuf = Encoding.ASCII.GetBytes(data);
            Test.Eq("test@example.com".Length,
                    ParseSMTPPath(databuf, 0, databuf.Length));
            Test.Eq("<test@example.com>", ToString());

            data = "<Postmaster>";
            databuf = Encoding.ASCII.GetBytes(data);
            Test.Eq(databuf.Length, ParseSMTPPath(databuf, 0, databuf.Length));
            Test.OK(User == "Postmaster" && Domain == null);

            data = "<@host1,@host2:test@example.com>";
            databuf = Encoding.ASCII.GetBytes(data);
            Test.Eq(databuf.Length, ParseSMTPPath(databuf, 0, databuf.Length));
            Test.Eq("<test@example.com>", ToString());
            
            data = "<@example.com>";
            databuf = Encoding.ASCII.GetBytes(data);
            Test.Eq(databuf.Length, ParseSMTPPath(databuf, 0, databuf.Length));
            Test.Eq(0, Route.Count);
            Test.Eq("", User);
        }
        
        /// <summary>
        /// Compare two addresses to order them; just their e-mail addresses are
        /// compared, not the names.
        /// </summary>
        /// <remarks>
        /// Addresses are compared member-wise with case-insensitive
        /// comparison, that is the System.Globalization.CultureInfo.CurrentCulture
        /// culture is used with ingnoreCase set to true.
        /// </remarks>
        /// <param name="address1">The first mailbox to compare.</param>
        /// <param name="address2">The second mailbox to compare.</param>
        /// <returns>
        /// <para>
        /// 0 if the two address are the same</para>
        /// <para>
        /// negative if <paramref name="address1"/> is smaller than <paramref
        /// name="address2"/>
        /// </para>
        /// <para>
        /// positive if <paramref name="address1"/> is greater than
        /// <paramref name="address2"/>
        /// </para>
        /// </returns>
        /// <seealso cref="CompareAddresses(Email, Email, bool, CultureInfo)"/>
        public static int CompareAddresses(Email address1, Email address2) {
            return CompareAddresses(address1, address2, true,
                                    System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Compare two addresses to order them; just their e-mail addresses are
        /// compared, not the names.
        /// </summary>
        /// <remarks>
        /// Addresses are compared member-wise, that is, personal names are 
        /// explicitly not compared.
        /// </remarks>
        /// <param name="address1">The first mailbox to compare.</param>
        /// <param name="address2">The second mailbox to compare.</param>
        /// <param name="ignoreCase">Whether to ignore case in the comparison.</param>
        /// <param name="culture">The culture to be used when comparing.</param>
        /// <returns>
        /// <para>
        /// 0 if the two address are the same
        /// </para>
        /// <para>
        /// negative if <paramref name="address1"/> is smaller than <paramref
        /// name="address2"/>
        /// </para>
        /// <para>
        /// positive if <paramref name="address1"/> is greater than
        /// <paramref name="address2"/>
        /// </para>
        /// </returns>
        public static int CompareAddresses(Email address1, Email address2,
                                           bool ignoreCase, CultureInfo culture) {
            // Null sorts before any address. Two nulls, or the same object, compare equal.
            if (ReferenceEquals(address1, address2)) { return 0; }
            if (ReferenceEquals(address1, null)) { return -1; }
            if (ReferenceEquals(address2, null)) { return 1; }
            int ordering = 0;
            // Any mailbox sorts before any group. Groups are ordered by their member lists.
            if (address1.IsGroup == false) {
                if (address2.IsGroup == false) {
                    ordering = string.Compare(address1.User, address2.User,
                            ignoreCase, culture);
                    if (ordering == 0) {
                        // The domain is always compared without regard to case, whatever
                        // ignoreCase says. Only the user part follows the flag.
                        ordering = string.Compare(address1.Domain,
                                address2.Domain, true, culture);
                    }
                }
                else {
                    ordering = -1;
                }
            }
            else if (address2.IsGroup == false) {
                ordering = 1;
            }
            else {
                ordering = EmailCollection.Compare(address1.Addresses, address2.Addresses);
            }
            return ordering;
        }

        /// <summary>
        /// Compare two addresses to order them; just their personal names are
        /// compared, not the e-mail addresses.
        /// </summary>
        /// <remarks>
        /// Personal names are compared with case-insensitive comparison, that is
        /// the System.Globalization.CultureInfo.CurrentCulture culture is used
        /// with ingnoreCase set to true.
        /// </remarks>
        /// <param name="address1">The first mailbox to compare.</param>
        /// <param name="address2">The second mailbox to compare.</param>
        /// <returns>
        /// <para>
        /// 0 if the two address are the same</para>
        /// <para>
        /// negative if <paramref name="address1"/> is smaller than <paramref
        /// name="address2"/>
        /// </para>
        /// <para>
        /// positive if <paramref name="address1"/> is greater than
        /// <paramref name="address2"/>
        /// </para>
        /// </returns>
        /// <seealso cref="CompareAddresses(Email, Email, bool, CultureInfo)"/>
        public static int CompareNames(Email address1, Email address2) {
            return CompareNames(address1, address2, true,
                                    System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Compare two addresses to order them; just their personal names are
        /// compared, not the e-mail addresses.
        /// </summary>
        /// <remarks>
        /// Personal names are compared.
        /// </remarks>
        /// <param name="address1">The first mailbox to compare.</param>
        /// <param name="address2">The second mailbox to compare.</param>
        /// <param name="ignoreCase">Whether to ignore case in the comparison.</param>
        /// <param name="culture">The culture to be used when comparing.</param>
        /// <returns>
        /// <para>
        /// 0 if the two address are the same
        /// </para>
        /// <para>
        /// negative if <paramref name="address1"/> is smaller than <paramref
        /// name="address2"/>
        /// </para>
        /// <para>
        /// positive if <paramref name="address1"/> is greater than
        /// <paramref name="address2"/>
        /// </para>
        /// </returns>
        public static int CompareNames(Email address1, Email address2,
                                           bool ignoreCase, CultureInfo culture) {
            if (ReferenceEquals(address1, address2)) { return 0; }
            if (ReferenceEquals(address1, null)) { return -1; }
            if (ReferenceEquals(address2, null)) { return 1; }
            int ordering = 0;
            string name1 = address1.Name;
            string name2 = address2.Name;
            string comm1 = address1.Comment;
            string comm2 = address2.Comment;
            if (name1 == null) {
                name1 = comm1;
                comm1 = null;
            }
            if (name2 == null) {
                name2 = comm2;
                comm2 = null;
            }
            ordering = string.Compare(name1, name2, ignoreCase, culture);
            // Comments break ties only between addresses whose comment was not used as the name.
            if (ordering == 0) {
                ordering = string.Compare(comm1, comm2, ignoreCase, culture);
            }
            return ordering;
        }

        /// <summary>
        /// Compare two addresses to order them; just their e-mail addresses are
        /// compared, personal names are only compared if the e-mail addresses
        /// are equal.
        /// </summary>
        /// <remarks>
        /// Addresses and personal names are compared with case-insensitive
        /// comparison, that is the
        /// System.Globalization.CultureInfo.CurrentCulture culture is used with
        /// ingnoreCase set to true.
        /// </remarks>
        /// <param name="address1">The first mailbox to compare.</param>
        /// <param name="address2">The second mailbox to compare.</param>
        /// <returns>
        /// <para>
        /// 0 if the two address are the same</para>
        /// <para>
        /// negative if <paramref name="address1"/> is smaller than <paramref
        /// name="address2"/>
        /// </para>
        /// <para>
        /// positive if <paramref name="address1"/> is greater than
        /// <paramref name="address2"/>
        /// </para>
        /// </returns>
        /// <seealso cref="Compare(Email, Email, bool, CultureInfo)"/>
        public static int Compare(Email address1, Email address2) {
            // Unlike CompareAddresses and CompareNames, this overload uses the invariant culture.
            return Compare(address1, address2, true,
                           System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Compare two addresses to order them; just their e-mail addresses are
        /// compared, personal names are only compared if the e-mail addresses
        /// are equal.
        /// </summary>
        /// <remarks>
        /// Addresses are compared member-wise, that is the user parts are
        /// compared first, then the domains.
        /// </remarks>
        /// <param name="address1">The first mailbox to compare.</param>
        /// <param name="address2">The second mailbox to compare.</param>
        /// <param name="ignoreCase">Whether to ignore case in the comparison.</param>
        /// <param name="culture">The culture to be used when comparing.</param>
        /// <returns>
        /// <para>
        /// 0 if the two address are the same
        /// </para>
        /// <para>
        /// negative if <paramref name="address1"/> is smaller than <paramref
        /// name="address2"/>
        /// </para>
        /// <para>
        /// positive if <paramref name="address1"/> is greater than
        /// <paramref name="address2"/>
        /// </para>
        /// </returns>
        public static int Compare(Email address1, Email address2,
                                           bool ignoreCase, CultureInfo culture) {
            int ordering = CompareNames(address1, address2, ignoreCase, culture);
            if(ordering == 0)
                ordering = CompareAddresses(address1, address2, ignoreCase,
                                           culture);
            return ordering;
        }

        [TestCase(6)]
        static void TestCompare() {
            TestCompareHelper(0, 0, 0, 0,
                              "nobody@EXAMPLE.COM", "nobody@example.com");
            TestCompareHelper(0, -1, 1, 1,
                              "<nobody@EXAMPLE.COM>", "NOBODY@example.com");
            TestCompareHelper(-1, -1, -1, -1,
                              "simple@example.com", "undisclosed:;");
            TestCompareHelper(1, 1, -1, -1,
                              "Alpha <zed@alpha.com>", "Zed <alpha@zed.com>");
            TestCompareHelper(0, 0, 0, 0,
                              "<@x@y:a@b.com>", "<a@b.com>");
            TestCompareHelper(-1, -1, 1, 1,
                              "Yu <a@eg.com>", "Ho <ho@ho.ho>");
        }
        static void TestCompareHelper(int addrI, int addrC, int nameI, int nameC,
                                      string a, string b) {
            Email mina = new Email();
            Email mib = new Email();
            Test sub = Test.Current.StartSubtest (13);
            try {
                Test.OK(mina.ParseFull(new FieldLexer(a), true) && 
                        mib.ParseFull(new FieldLexer(b), true));
                
                CultureInfo invariant = CultureInfo.InvariantCulture;
                Test.Name("addresses, case insensitive");
                Test.Eq(addrI, CompareAddresses(mina, mib, true, invariant));
                Test.Name("addresses, case sensitive");
                Test.Eq(addrC, CompareAddresses(mina, mib, false, invariant));
                Test.Name("names, case insensitive");
                Test.Eq(nameI, CompareNames(mina, mib, true, invariant));
                Test.Name("names, case sensitive");
                Test.Eq(nameC, CompareNames(mina, mib, false, invariant));
                Test.Name("full, case insensitive");
                Test.Eq(nameI != 0 ? nameI : addrI,
                        Compare(mina, mib, true, invariant));
                Test.Name("full, case sensitive");
                Test.Eq(nameC != 0 ? nameC : addrC,
                        Compare(mina, mib, false, invariant));

                addrI = 0 - addrI;
                addrC = 0 - addrC;
                nameI = 0 - nameI;
                nameC = 0 - nameC;

                Test.Name("addresses, case insensitive");
                Test.Eq(addrI, CompareAddresses(mib, mina, true, invariant));
                Test.Name("addresses, case sensitive");
                Test.Eq(addrC, CompareAddresses(mib, mina, false, invariant));
                Test.Name("names, case insensitive");
                Test.Eq(nameI, CompareNames(mib, mina, true, invariant));
                Test.Name("names, case sensitive");
                Test.Eq(nameC, CompareNames(mib, mina, false, invariant));
                Test.Name("full, case insensitive");
                Test.Eq(nameI != 0 ? nameI : addrI,
                        Compare(mib, mina, true, invariant));
                Test.Name("full, case sensitive");
                Test.Eq(nameC != 0 ? nameC : addrC,
                        Compare(mib, mina, false, invariant));
            }
            catch(Exception e) {
                Test.Except(e);
            }
            finally {
                sub.End(string.Format(CultureInfo.InvariantCulture, "{0} <=> {1}",
                                      a, b));
            }
        }

        /// <summary>
        /// This counts how many times an event fires. The tests use it to check that one parse
        /// raises exactly one event pair.
        /// </summary>
        private class EventCounter {
            public int Count;
            public readonly EventHandler Handler;
            public EventCounter() {
                Handler = new EventHandler(HandleEvent);
            }
            private void HandleEvent(object sender, EventArgs e) {
                Count ++;
            }
        }

        /// <summary>
        /// The bare address specification of this mailbox.
        /// </summary>
        /// <remarks>
        /// The returned address has the user and domain of this one, but no
        /// name, comment or route.
        /// </remarks>
        public Email Address {
            get {
                // Each read builds a new unnamed mailbox. Changing the result never changes this
                // object.
                return new Email(null, User, Domain);
            }
        }
    }
}
