using System.Collections.Generic;

// The string tables the program's texts and property names come from.

namespace Vectir.Resources
{
    internal static class WizardPageTitles
    {
        internal const string IRSetup = "Infrared Setup";
    }

    /// <summary>
    /// Names of the designer's control properties the configuration tree reads, and the names of
    /// the nodes it creates.
    /// </summary>
    internal static class ResourceElements
    {
        internal const string DataSink = "controlName";
        internal const string DataSource = "controlName";
        internal const string MobileControlDataBindingName = "controlName";
        internal const string MultipleDataSourceValue = "controlName";
        internal const string DataBindingsFolderSuffix = " Data Bindings";
        internal const string DefaultBackMessage = "Back";
        internal const string LaunchCommand = "Launch";
        internal const string CloseCommand = "Close";
        internal const string SearchCommand = "Search";
    }
}

namespace Vectir.Properties
{
    internal static class Resources
    {
        internal const string Wizard_SelectControlMode = "Select Control Mode";
    }

    internal static class GlobalResources
    {
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>
        {
            { "t_NewGroup", "New Group" },
            { "t_NamePlus", "New Group {0}" }
        };

        internal static string GetString(string key)
        {
            return strings[key];
        }
    }
}

namespace Vectir.MessageText
{
    internal static class CoreMessage
    {
        internal const string EnterEventMessage = "This node has no event yet: add an event first.";
        internal const string CannotDeleteProfileDialogMessage = "The dialogs of a profile cannot be deleted.";
        internal const string ThisCannotBeUndoneMessage = "? This cannot be undone.";
    }

    internal static class UI_Text
    {
        internal static class Manager
        {
            internal const string DeleteWarning = "Are you sure you want to delete ";
        }
    }
}

namespace Vectir.Events
{
    internal static class EventsRes
    {
        internal const string MsgEnterEventName = "Please enter an event name.";
        internal const string MsgEnterEventCode = "Please enter an event code.";
    }
}

namespace SetupLib.Languages
{
    internal static class L
    {
        internal const string NOT_COMPLETED_WARNING = "The setup is not complete. Close the setup wizard?";
    }
}
