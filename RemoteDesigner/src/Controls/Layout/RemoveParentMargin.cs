namespace RemoteDesigner.Controls.Layout
{
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// This is a support class for the toolbox so that it can remove the default margin from the visual parent of each control
    /// </summary>
	public class RemoveParentMargin : Decorator
	{
        protected override void OnVisualParentChanged(DependencyObject oldParent)  
        {
            base.OnVisualParentChanged(oldParent);
            FrameworkElement parentControl = VisualTreeHelper.GetParent(this) as FrameworkElement;            
            if (parentControl != null)
            {
                parentControl.Margin = new Thickness(0);
            }
        }
	}
}
