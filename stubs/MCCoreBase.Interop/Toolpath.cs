// Stand-in for the host program's other interop library (MCCoreBase.Interop): the canned text,
// canned text option and coolant collections of the change-at-point dialog, and the NCLocation
// choices. Only what ManagedUI calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MCCoreBase.Interop.Toolpath
{
    public class CannedTextReferenceViewModel
    {
        public enum NCLocation
        {
            Before,
            With,
            After,
        }
    }

    /// <summary>
    /// The texts of a host list of text entries, as they are when the collection is built. It
    /// holds a reference to the list until it is disposed.
    /// </summary>
    public abstract unsafe class TextReferenceViewModelCollection : ReadOnlyCollection<string>, IDisposable
    {
        private HostList* m_List;

        protected TextReferenceViewModelCollection(HostList* list)
            : base(ReadTexts(list))
        {
            m_List = list;
            Host.AddRef(&list->Proxy);
        }

        public void Dispose()
        {
            Host.Release(&m_List->Proxy);
            m_List = null;
        }

        private static List<string> ReadTexts(HostList* list)
        {
            var texts = new List<string>();
            for (int i = 0; i < list->Count; i++)
            {
                texts.Add(Host.GetText(((ITextReference*)list->Items[i])->Text));
            }
            return texts;
        }
    }

    public unsafe class CannedTextReferenceViewModelCollection : TextReferenceViewModelCollection
    {
        public CannedTextReferenceViewModelCollection(HostList* list) : base(list) { }
    }

    public unsafe class CannedTextOptionReferenceViewModelCollection : TextReferenceViewModelCollection
    {
        public CannedTextOptionReferenceViewModelCollection(HostList* list) : base(list) { }
    }

    public unsafe class CoolantReferenceViewModelCollection : TextReferenceViewModelCollection
    {
        public CoolantReferenceViewModelCollection(HostList* list) : base(list) { }
    }
}
