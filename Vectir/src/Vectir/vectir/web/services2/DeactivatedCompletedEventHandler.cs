namespace Vectir.vectir.web.services2
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    public delegate void DeactivatedCompletedEventHandler(object sender, DeactivatedCompletedEventArgs e);
}
