#pragma warning disable 1591

namespace ZenteNor.QUADENEXDiagUploadLogFile {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UploadSpeedTestCompletedEventHandler(object sender, UploadSpeedTestCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateAttachToIncidentCompletedEventHandler(object sender, CreateAttachToIncidentCompletedEventArgs e);
}

#pragma warning restore 1591
