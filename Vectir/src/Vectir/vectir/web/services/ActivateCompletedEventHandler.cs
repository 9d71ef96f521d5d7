namespace Vectir.vectir.web.services
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
	public delegate void ActivateCompletedEventHandler(object sender, ActivateCompletedEventArgs e);
}
