using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Vectir.ConfigTreeView
{
    /// <summary>
    /// Lets an imported configuration or profile file name only the types that such a file holds:
    /// the program's own, enums, and the framework's plain values, collections, images and the
    /// holders of types and delegates. Any other type is refused before an object of it is built.
    /// </summary>
    public class ImportedFileBinder : SerializationBinder
    {
        private static readonly Assembly[] programAssemblies =
        {
            typeof(Config.ConfigNode).Assembly,
            typeof(RemoteDesigner.Controls.SerializableMobileControl).Assembly,
            typeof(VectirInterface.IVectir).Assembly,
            typeof(Vectir.Plugins.PluginCommand).Assembly
        };

        private static readonly Type[] frameworkTypes =
        {
            typeof(string), typeof(decimal), typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(Version), typeof(Type),
            typeof(System.Drawing.Image), typeof(System.Drawing.Bitmap), typeof(System.Drawing.Color),
            typeof(Nullable<>), typeof(List<>), typeof(ObservableCollection<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>)
        };

        private static readonly string[] frameworkTypeNames =
        {
            "System.UnitySerializationHolder", "System.DelegateSerializationHolder", "System.DelegateSerializationHolder+DelegateEntry",
            "System.Reflection.MemberInfoSerializationHolder", "System.Collections.Generic.GenericEqualityComparer`1",
            "System.Collections.Generic.EnumEqualityComparer`1", "System.Collections.Generic.ObjectEqualityComparer`1"
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, true);
            if (!IsAllowed(type))
            {
                throw new SerializationException("The file holds a type that a configuration does not: " + type.FullName);
            }
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                return IsAllowed(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
            }
            return type.IsPrimitive || type.IsEnum || programAssemblies.Contains(type.Assembly)
                || frameworkTypes.Contains(type) || frameworkTypeNames.Contains(type.FullName);
        }
    }
}
