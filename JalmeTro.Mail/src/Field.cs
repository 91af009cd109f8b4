namespace JalmeTro.Mail {
    /// <summary>
    /// An immutable name and value pair. A default instance has both set to null.
    /// </summary>
    public struct Field {

        private string _name;

        private string _value;

        public Field(string name, string value) {
            _name = name;
            _value = value;
        }

        /// <summary>
        /// The name of the field.
        /// </summary>

        public string Name {
            get {
                return _name;
            }
        }

        /// <summary>
        /// The value of the field.
        /// </summary>

        public string Value {
            get {
                return _value;
            }
        }
    }

}
