/*
 * Exception tied to a data source: both constructors copy the source's SchemaName into a read-only
 * field, exposed through the SchemaName property, with or without an inner exception.
 */
using System;

using JalmeTro.Data;

namespace JalmeTro.Data {
    [Serializable]
    class DataSourceInitializationException : Exception {
        public DataSourceInitializationException(string message, DataSource dataSource) : base(message) {
            _schemaName = dataSource.SchemaName;
        }

        public DataSourceInitializationException(string message, Exception innerException, DataSource dataSource) : base(message, innerException) {
            _schemaName = dataSource.SchemaName;
        }

        public string SchemaName {
            get { return _schemaName; }
        }
        readonly string _schemaName;
    }
}
