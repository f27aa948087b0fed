#pragma warning disable 1591

namespace CodePlex.RightsManagement.TemplateSync.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"ht" +
            "tp://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSche" +
            "ma\">\r\n  <string>HKEY_CURRENT_USER\\Software\\Microsoft\\Office\\12.0\\Common\\DRM</stri" +
            "ng>\r\n  <string>HKEY_CURRENT_USER\\Software\\Microsoft\\Office\\11.0\\Common\\DRM</string>" +
            "\r\n  <string>HKEY_CURRENT_USER\\Software\\Microsoft\\XPSViewer\\Common\\DRM</string>\r\n" +
            "</ArrayOfString>")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RegistryLocations {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RegistryLocations"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("%userprofile%\\Local Settings\\Application Data\\Microsoft\\DRM\\Templates")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string TemplateLocationDefault {
            get {
                return ((string)(this["TemplateLocationDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/_wmcs/licensing/TemplateDistribution.asmx")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string WebServicePath {
            get {
                return ((string)(this["WebServicePath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("serviceBindingInformation")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ScpDirectoryAttribute {
            get {
                return ((string)(this["ScpDirectoryAttribute"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CN=SCP,CN=RightsManagementServices,CN=Services,CN=Configuration")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ScpLocation {
            get {
                return ((string)(this["ScpLocation"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string MinimumVersion {
            get {
                return ((string)(this["MinimumVersion"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string MaximumVersion {
            get {
                return ((string)(this["MaximumVersion"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("xml")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string TemplateFileExtension {
            get {
                return ((string)(this["TemplateFileExtension"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"ht" +
            "tp://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSche" +
            "ma\">\r\n  <string>&lt;XrML xmlns=\"\" version=\"1.2\"&gt;</string>\r\n</ArrayOfString>")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection ValidTemplateTags {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ValidTemplateTags"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DeleteUnmanagedTemplates {
            get {
                return ((bool)(this["DeleteUnmanagedTemplates"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"AdminTemplatePath")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string TemplateLocationKeyName {
            get {
                return ((string)(this["TemplateLocationKeyName"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"ht" +
            "tp://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSche" +
            "ma\">\r\n  <string>CachedCorpLicenseServer</string>\r\n  <string>CorpLicenseServer</st" +
            "ring>\r\n  <string>CorpCertificationServer</string>\r\n</ArrayOfString>")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection ClusterLocationKeyNames {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ClusterLocationKeyNames"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("25")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int MaximumTemplatesPerRequest {
            get {
                return ((int)(this["MaximumTemplatesPerRequest"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool EventLogEnabled {
            get {
                return ((bool)(this["EventLogEnabled"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int LogLevel {
            get {
                return ((int)(this["LogLevel"]));
            }
        }
    }
}

#pragma warning restore 1591
