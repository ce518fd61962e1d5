namespace LANLAVAN.Fdm.Common.Branding.Properties {
    /// <summary>
    ///   The branding resources under their second name: hands every member on to
    ///   <see cref="EH.Fdm.Common.Branding.Properties.Resources"/>.
    /// </summary>
    public class Resources : global::EH.Fdm.Common.Branding.Properties.Resources {
        
        internal Resources() {
        }
    }
}
