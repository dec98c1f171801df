using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ManagedUI.Interop
{
    /// <summary>
    /// Keeps a collection's items in step with the host list it wraps: fills them through the
    /// collection's item factory, then applies each insert, removal, replacement, move or reset the
    /// list reports to its observer. The view model of a removed item is disposed.
    /// </summary>
    internal static unsafe class NativeListItems
    {
        /// <summary>
        /// Fills items from list and returns the observer that keeps them in step.
        /// </summary>
        public static HostObserver* Follow<T>(IList<T> items, void* list, Func<IntPtr, T> wrap) where T : IDisposable
        {
            HostList* hostList = (HostList*)list;
            Fill(items, hostList, wrap);
            return NativeModule.Observe(&hostList->Proxy, (change, index, other) => Apply((ObservableCollection<T>)items, hostList, change, index, other, wrap));
        }

        private static void Fill<T>(IList<T> items, HostList* list, Func<IntPtr, T> wrap)
        {
            for (int i = 0; i < list->Count; i++)
            {
                items.Add(wrap((IntPtr)list->Items[i]));
            }
        }

        private static void Apply<T>(ObservableCollection<T> items, HostList* list, HostChange change, int index, int other, Func<IntPtr, T> wrap) where T : IDisposable
        {
            T old;
            switch (change)
            {
                case HostChange.Inserted:
                    items.Insert(index, wrap((IntPtr)list->Items[index]));
                    break;
                case HostChange.Removed:
                    old = items[index];
                    items.RemoveAt(index);
                    old?.Dispose();
                    break;
                case HostChange.Replaced:
                    old = items[index];
                    items[index] = wrap((IntPtr)list->Items[index]);
                    old?.Dispose();
                    break;
                case HostChange.Moved:
                    items.Move(index, other);
                    break;
                case HostChange.Reset:
                    var removed = new List<T>(items);
                    items.Clear();
                    removed.ForEach(item => item?.Dispose());
                    Fill(items, list, wrap);
                    break;
            }
        }
    }
}
