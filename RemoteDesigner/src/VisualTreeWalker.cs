using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace RemoteDesigner
{
  /// <summary>
  /// Exposes methods for class instances to navigate the element tree
  /// </summary>
  public static class VisualTreeWalker
  {
    /// <summary>
    /// Instead of travelling only the logical tree, travel visual as well as logical I.E.
    /// go into tempaltes etc. as well as logical but searches up not down.
    /// </summary>
    public static DependencyObject FindVisualTreeRoot<T>(DependencyObject initial) where T:FrameworkElement
    {
      DependencyObject current = initial;
      DependencyObject result = initial;
      int steps = 0;
      while (current != null && steps++ < 100) //Arbitrary guard to stop infinite loop
      {
        result = current;

        var t = current as T;
        if (t != null)
        {
          return t as DependencyObject;
        }
        if (current is Visual || current is Visual3D)
        {
          current = VisualTreeHelper.GetParent(current);
        }
        else
        {
          // maybe it's a framework level element that doesn't have visual parent
          current = LogicalTreeHelper.GetParent(current);
        }
      }
      return result;
    }
  }
}
