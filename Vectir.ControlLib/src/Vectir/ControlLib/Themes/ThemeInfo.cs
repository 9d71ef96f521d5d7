using System.Windows;

// The default styles of VectirWindow, ImageButton and SearchTextBox are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
