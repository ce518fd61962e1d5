// The data types and event types of the FDM web service client (FdmServiceServiceService.cs), the second half
// of the wsdl-generated file, written from the client's operations and InfoServeWebAccessService.
namespace Jalvirio.Fdm.Common.WebAccessService {

/// <remarks>The data of one device upload: the device, its configuration and the values per channel.</remarks>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.landezo.com/fdm")]
public class DeviceDataType {
    public string DeviceName { get; set; }
    public string SerialNumber { get; set; }
    public string DeviceType { get; set; }
    public long ConfigurationId { get; set; }
    [System.Xml.Serialization.XmlElementAttribute("Channel")]
    public ChannelDataType[] Channel { get; set; }
}

/// <remarks>One channel and its values.</remarks>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.landezo.com/fdm")]
public class ChannelDataType {
    public int Number { get; set; }
    public string Tag { get; set; }
    public string Unit { get; set; }
    [System.Xml.Serialization.XmlElementAttribute("Value")]
    public ValueDataType[] Value { get; set; }
}

/// <remarks>One value: its time, its kind (Instantaneous, Min, Max, Average, Counter, TotalCounter) and the report period.</remarks>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.landezo.com/fdm")]
public class ValueDataType {
    public System.DateTime Timestamp { get; set; }
    public string Type { get; set; }
    public string Period { get; set; }
    public double Value { get; set; }
}

/// <remarks>The server's answer to an upload.</remarks>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.landezo.com/fdm")]
public class FdmResponseType {
    public bool Success { get; set; }
    public string Message { get; set; }
    public string MessageId { get; set; }
}

public delegate void PingCompletedEventHandler(object sender, PingCompletedEventArgs e);

public delegate void UploadDataCompletedEventHandler(object sender, UploadDataCompletedEventArgs e);

public delegate void UploadDataBulkCompletedEventHandler(object sender, UploadDataBulkCompletedEventArgs e);

public class PingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal PingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        this.results = results;
    }

    public string Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((string)(this.results[0]));
        }
    }
}

public class UploadDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal UploadDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        this.results = results;
    }

    public FdmResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((FdmResponseType)(this.results[0]));
        }
    }
}

public class UploadDataBulkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;

    internal UploadDataBulkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        this.results = results;
    }

    public FdmResponseType Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((FdmResponseType)(this.results[0]));
        }
    }
}
}
