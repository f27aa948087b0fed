namespace CodePlex.RightsManagement.TemplateSync.WebService {
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4918")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="TemplateDistributionWebServiceSoap", Namespace="http://microsoft.com/DRM/TemplateDistributionService")]
    public class TemplateDistributionWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        private VersionData versionDataValueField;
        
        private System.Threading.SendOrPostCallback AcquireTemplateInformationOperationCompleted;
        
        private System.Threading.SendOrPostCallback AcquireTemplatesOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public TemplateDistributionWebService() {
            this.useDefaultCredentialsSetExplicitly = true;
        }
        
        /// <remarks/>
        public VersionData VersionDataValue {
            get {
                return this.versionDataValueField;
            }
            set {
                this.versionDataValueField = value;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event AcquireTemplateInformationCompletedEventHandler AcquireTemplateInformationCompleted;
        
        /// <remarks/>
        public event AcquireTemplatesCompletedEventHandler AcquireTemplatesCompleted;

        /// <remarks/>
        [SoapHeader("VersionDataValue", Direction=SoapHeaderDirection.InOut)]
        [SoapDocumentMethodAttribute("http://microsoft.com/DRM/TemplateDistributionService/AcquireTemplateInformation", RequestNamespace="http://microsoft.com/DRM/TemplateDistributionService", ResponseNamespace="http://microsoft.com/DRM/TemplateDistributionService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TemplateInformation AcquireTemplateInformation() {
            object[] results = this.Invoke("AcquireTemplateInformation", new object[0]);
            return ((TemplateInformation)(results[0]));
        }
        
        /// <remarks/>
        public void AcquireTemplateInformationAsync() {
            this.AcquireTemplateInformationAsync(null);
        }
        
        /// <remarks/>
        public void AcquireTemplateInformationAsync(object userState) {
            if ((this.AcquireTemplateInformationOperationCompleted == null)) {
                this.AcquireTemplateInformationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAcquireTemplateInformationOperationCompleted);
            }
            this.InvokeAsync("AcquireTemplateInformation", new object[0], this.AcquireTemplateInformationOperationCompleted, userState);
        }
        
        private void OnAcquireTemplateInformationOperationCompleted(object arg) {
            if ((this.AcquireTemplateInformationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AcquireTemplateInformationCompleted(this, new AcquireTemplateInformationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapHeader("VersionDataValue", Direction=SoapHeaderDirection.InOut)]
        [SoapDocumentMethodAttribute("http://microsoft.com/DRM/TemplateDistributionService/AcquireTemplates", RequestNamespace="http://microsoft.com/DRM/TemplateDistributionService", ResponseNamespace="http://microsoft.com/DRM/TemplateDistributionService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GuidTemplate[] AcquireTemplates(string[] guids) {
            object[] results = this.Invoke("AcquireTemplates", new object[] {
                        guids});
            return ((GuidTemplate[])(results[0]));
        }
        
        /// <remarks/>
        public void AcquireTemplatesAsync(string[] guids) {
            this.AcquireTemplatesAsync(guids, null);
        }
        
        /// <remarks/>
        public void AcquireTemplatesAsync(string[] guids, object userState) {
            if ((this.AcquireTemplatesOperationCompleted == null)) {
                this.AcquireTemplatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAcquireTemplatesOperationCompleted);
            }
            this.InvokeAsync("AcquireTemplates", new object[] {
                        guids}, this.AcquireTemplatesOperationCompleted, userState);
        }
        
        private void OnAcquireTemplatesOperationCompleted(object arg) {
            if ((this.AcquireTemplatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AcquireTemplatesCompleted(this, new AcquireTemplatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [XmlRootAttribute(Namespace="http://microsoft.com/DRM/TemplateDistributionService", IsNullable=false)]
    [XmlTypeAttribute(Namespace="http://microsoft.com/DRM/TemplateDistributionService")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.4918")]
    [SerializableAttribute()]
    public class VersionData : SoapHeader {
        
        /// <remarks/>
        private string minimumVersionField;
        
        /// <remarks/>
        private string maximumVersionField;
        
        /// <remarks/>
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        public string MinimumVersion {
            get {
                return this.minimumVersionField;
            }
            set {
                this.minimumVersionField = value;
            }
        }
        
        /// <remarks/>
        public string MaximumVersion {
            get {
                return this.maximumVersionField;
            }
            set {
                this.maximumVersionField = value;
            }
        }
        
        /// <remarks/>
        [XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
    
    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://microsoft.com/DRM/TemplateDistributionService")]
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.4918")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [SerializableAttribute()]
    public class GuidTemplate {
        
        /// <remarks/>
        private string guidField;

        /// <remarks/>
        private string hashField;
        
        /// <remarks/>
        private string templateField;
        
        /// <remarks/>
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        /// <remarks/>
        public string Hash {
            get {
                return this.hashField;
            }
            set {
                this.hashField = value;
            }
        }
        
        /// <remarks/>
        public string Template {
            get {
                return this.templateField;
            }
            set {
                this.templateField = value;
            }
        }
    }
    
    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://microsoft.com/DRM/TemplateDistributionService")]
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.4918")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [SerializableAttribute()]
    public class GuidHash {
        
        /// <remarks/>
        private string guidField;
        
        /// <remarks/>
        private string hashField;
        
        /// <remarks/>
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        /// <remarks/>
        public string Hash {
            get {
                return this.hashField;
            }
            set {
                this.hashField = value;
            }
        }
    }
    
    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://microsoft.com/DRM/TemplateDistributionService")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCodeAttribute("System.Xml", "2.0.50727.4918")]
    [SerializableAttribute()]
    public class TemplateInformation {
        
        /// <remarks/>
        private string serverPublicKeyField;
        
        /// <remarks/>
        private int guidHashCountField;
        
        /// <remarks/>
        private GuidHash[] guidHashField;
        
        /// <remarks/>
        public string ServerPublicKey {
            get {
                return this.serverPublicKeyField;
            }
            set {
                this.serverPublicKeyField = value;
            }
        }
        
        /// <remarks/>
        public int GuidHashCount {
            get {
                return this.guidHashCountField;
            }
            set {
                this.guidHashCountField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute("GuidHash")]
        public GuidHash[] GuidHash {
            get {
                return this.guidHashField;
            }
            set {
                this.guidHashField = value;
            }
        }
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4918")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class AcquireTemplateInformationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal AcquireTemplateInformationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public TemplateInformation Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((TemplateInformation)(this.results[0]));
            }
        }
    }
}
