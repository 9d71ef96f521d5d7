using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Serialization;

namespace Vectir.ConfigTreeView
{
    /// <summary>
    /// Writes an ObservableCollection&lt;T&gt; of the configuration as the array of its items and
    /// reads it back into a new collection, so the saved configuration holds no collection
    /// internals or handlers.
    /// </summary>
    public class ObjectSurrogate<T> : ISerializationSurrogate
    {
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            ObservableCollection<T> collection = (ObservableCollection<T>)obj;
            T[] items = new T[collection.Count];
            collection.CopyTo(items, 0);
            info.AddValue("Items", items);
        }

        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            ObservableCollection<T> collection = (ObservableCollection<T>)obj;
            typeof(ObservableCollection<T>).GetConstructor(Type.EmptyTypes).Invoke(collection, null);
            foreach (T item in (T[])info.GetValue("Items", typeof(T[])))
            {
                collection.Add(item);
            }
            return collection;
        }
    }
}
