#pragma warning disable 1591

// The xsd-generated data classes of the BPI server's dashboard and connection lists, written from what
// BpiDashboard, BpiConnection and the list serializers read.
using System.Xml.Serialization;

[XmlRoot("dashboardList", Namespace="", IsNullable=false)]
public partial class DashboardList {

    /// <summary>
    /// XmlElement without XmlArray means the dashboard elements sit directly under the root, with
    /// no wrapper element around them.
    /// </summary>
    [XmlElement("dashboard")]
    public DashboardListDashboard[] dashboard { get; set; }
}

[XmlType(AnonymousType=true)]
public partial class DashboardListDashboard {

    public string name { get; set; }

    public string objectUId { get; set; }

    public string owner { get; set; }

    public string modifiedAt { get; set; }

    public string isUserDashboard { get; set; }
}

[XmlType(AnonymousType=true)]
[XmlRoot(Namespace="", IsNullable=false)]
public partial class connectionList {

    /// <summary>
    /// Each dbconnection element fills one entry. It sits under a root named connectionList, taken
    /// from the class name because XmlRoot gives no name. The property name Items never appears in
    /// the XML.
    /// </summary>
    [XmlElement("dbconnection")]
    public connectionListDbconnection[] Items { get; set; }
}

[XmlType(AnonymousType=true)]
[XmlRoot("dbconnection", Namespace="", IsNullable=false)]
public partial class connectionListDbconnection {

    public string host { get; set; }

    public string port { get; set; }

    public string userName { get; set; }

    public string password { get; set; }

    public string driver { get; set; }

    public string datasource { get; set; }

    public string dbname { get; set; }

    public string options { get; set; }

    public string filename { get; set; }

    public string project { get; set; }

    public string profile { get; set; }
}

#pragma warning restore 1591
