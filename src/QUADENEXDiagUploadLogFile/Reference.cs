#pragma warning disable 1591

namespace ZenteNor.QUADENEXDiagUploadLogFile {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Service1Soap", Namespace="http://tempuri.org/")]
    public partial class Service1 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback CreateAttachToIncidentOperationCompleted;
        
        /// <remarks/>
        public event CreateAttachToIncidentCompletedEventHandler CreateAttachToIncidentCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UploadSpeedTest", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UploadSpeedTest([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] data) {
            object[] results = this.Invoke("UploadSpeedTest", new object[] {
                        data});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CreateAttachToIncident", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreateAttachToIncident(string ticket, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] logFile, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] pingTestFile, string screenshotName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] screenshot) {
            object[] results = this.Invoke("CreateAttachToIncident", new object[] {
                        ticket,
                        logFile,
                        pingTestFile,
                        screenshotName,
                        screenshot});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CreateAttachToIncidentAsync(string ticket, byte[] logFile, byte[] pingTestFile, string screenshotName, byte[] screenshot) {
            if ((this.CreateAttachToIncidentOperationCompleted == null)) {
                this.CreateAttachToIncidentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateAttachToIncidentOperationCompleted);
            }
            this.InvokeAsync("CreateAttachToIncident", new object[] {
                        ticket,
                        logFile,
                        pingTestFile,
                        screenshotName,
                        screenshot}, this.CreateAttachToIncidentOperationCompleted, null);
        }
        
        private void OnCreateAttachToIncidentOperationCompleted(object arg) {
            if ((this.CreateAttachToIncidentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateAttachToIncidentCompleted(this, new CreateAttachToIncidentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UploadSpeedTestCompletedEventHandler(object sender, UploadSpeedTestCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UploadSpeedTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal UploadSpeedTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateAttachToIncidentCompletedEventHandler(object sender, CreateAttachToIncidentCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CreateAttachToIncidentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateAttachToIncidentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
