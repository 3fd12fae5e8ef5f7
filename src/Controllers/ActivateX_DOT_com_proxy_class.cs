using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace GoldLimiterShared.Controllers {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ActivateServiceBinding", Namespace="http://www.axiomcoders.com/")]
    public class ActivateService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback ActivateOperationCompleted;
        
        /// <remarks/>
        public ActivateService() {
            this.Url = "http://localhost/simple_activation/activate.php";
        }
        public ActivateService(string url) {
            this.Url = url;
        }

        /// <remarks/>
        public event ActivateCompletedEventHandler ActivateCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://localhost/simple_activation/activate.php/Activate", RequestNamespace="http://soapinterop.org/", ResponseNamespace="http://soapinterop.org/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public int Activate(string user, string productName, string majorVersion, string minorVersion, string buildNumber, string fullname, string company, string email) {
            object[] results = this.Invoke("Activate", new object[] {
                        user,
                        productName,
                        majorVersion,
                        minorVersion,
                        buildNumber,
                        fullname,
                        company,
                        email});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginActivate(string user, string productName, string majorVersion, string minorVersion, string buildNumber, string fullname, string company, string email, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Activate", new object[] {
                        user,
                        productName,
                        majorVersion,
                        minorVersion,
                        buildNumber,
                        fullname,
                        company,
                        email}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndActivate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void ActivateAsync(string user, string productName, string majorVersion, string minorVersion, string buildNumber, string fullname, string company, string email) {
            this.ActivateAsync(user, productName, majorVersion, minorVersion, buildNumber, fullname, company, email, null);
        }
        
        /// <remarks/>
        public void ActivateAsync(string user, string productName, string majorVersion, string minorVersion, string buildNumber, string fullname, string company, string email, object userState) {
            if ((this.ActivateOperationCompleted == null)) {
                this.ActivateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateOperationCompleted);
            }
            this.InvokeAsync("Activate", new object[] {
                        user,
                        productName,
                        majorVersion,
                        minorVersion,
                        buildNumber,
                        fullname,
                        company,
                        email}, this.ActivateOperationCompleted, userState);
        }
        
        private void OnActivateOperationCompleted(object arg) {
            if ((this.ActivateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActivateCompleted(this, new ActivateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ActivateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
}
