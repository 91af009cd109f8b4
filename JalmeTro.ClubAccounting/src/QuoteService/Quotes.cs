using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace JalmeTro.ClubAccounting.QuoteService {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.5420")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="QuotesSoap", Namespace="http://quotes.example/webservices/2005/quotes/")]
    public partial class Quotes : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Quotes() {
            this.Url = global::JalmeTro.ClubAccounting.Properties.Settings.Default.JalmeTro_ClubAccounting_QuoteService_Quotes;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://quotes.example/webservices/2005/quotes/LookupSecurity", RequestNamespace="http://quotes.example/webservices/2005/quotes/", ResponseNamespace="http://quotes.example/webservices/2005/quotes/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void LookupSecurity(string date, string type, string exchange, string symbol, string name, int securityID, out SecurityProfile[] profiles, out bool overflow) {
            object[] results = this.Invoke("LookupSecurity", new object[] {
                        date,
                        type,
                        exchange,
                        symbol,
                        name,
                        securityID});
            profiles = ((SecurityProfile[])(results[0]));
            overflow = ((bool)(results[1]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://quotes.example/webservices/2005/quotes/LookupQuotes", RequestNamespace="http://quotes.example/webservices/2005/quotes/", ResponseNamespace="http://quotes.example/webservices/2005/quotes/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void LookupQuotes(string date, int[] securityIDs, out Quote[] quotes) {
            object[] results = this.Invoke("LookupQuotes", new object[] {
                        date,
                        securityIDs});
            quotes = ((Quote[])(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.5420")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://quotes.example/webservices/2005/quotes/")]
    public partial class SoftwareVersion {
        
        /// <remarks/>
        public string vendor;
        
        /// <remarks/>
        public string product;
        
        /// <remarks/>
        public int major;
        
        /// <remarks/>
        public int minor;
        
        /// <remarks/>
        public int bugfix;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.5420")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://quotes.example/webservices/2005/quotes/")]
    public partial class SecurityProfile {
        
        /// <remarks/>
        public int securityID;
        
        /// <remarks/>
        public string name;
        
        /// <remarks/>
        public string exchange;
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.5420")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://quotes.example/webservices/2005/quotes/")]
    public partial class Quote {
        
        /// <remarks/>
        public string date;
        
        /// <remarks/>
        public decimal price;
    }
}
