/*
 * Low-level helpers for native channel objects and the containers they use, reading and writing
 * raw memory at fixed byte offsets. An iterator is two words: its owning container at offset 0 and
 * its current node at offset 4. The Init methods fill both words, and the Reset and Clear calls
 * empty them. The comparison methods call _invalid_parameter_noinfo when the left iterator's owner
 * is zero or differs from the right one's. Channel setters store text and flags inside the channel
 * block, while FindFirstSlide, FindNextSlide and CloseSlideSearch pass one search handle between
 * them.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;

internal unsafe partial class Module1
{
    /// <summary>
    /// Reads the unsigned element count kept at byte offset 24 of the list header.
    /// </summary>
    internal static uint GetSize(Collections.ListHeader* a) => *(uint*)((byte*)a + 24);

    /// <summary>
    /// Zeroes the owner word and the node word, leaving the iterator tied to no list. It returns
    /// the same pointer so calls can be chained.
    /// </summary>
    internal static Collections.ListHeader.ListIteratorBase* ResetIterator(Collections.ListHeader.ListIteratorBase* a)
    {
        *(int*)(a + 0) = 0;
        *(int*)((byte*)a + 4) = 0;
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNotEqual(Collections.ListHeader.ListIteratorBase* a, Collections.ListHeader.ListIteratorBase* _Right)
    {
        // b is the left iterator's owner word. A zero owner, or one that differs from the right
        // iterator's owner, makes the pair incomparable and calls _invalid_parameter_noinfo.
        uint b = *(uint*)a;
        sbyte c = 0;
        sbyte num = ((b == 0) ? c : (sbyte)1);
        if (num == 0 || (byte)((b == *(uint*)_Right) ? 1 : 0) == 0)
        {
            _invalid_parameter_noinfo();
        }

        // The node words at offset 4 decide the result. Two iterators on the same list at nodes
        // with different addresses give true.
        return (*(int*)((byte*)a + 4) != *(int*)((byte*)_Right + 4)) ? true : false;
    }

    /// <summary>
    /// Clears the handle as an iterator base through ClearIteratorBase. The handle's own memory is
    /// not freed here.
    /// </summary>
    internal static Collections.ListHandle* DisposeHandle(Collections.ListHandle* a)
    {
        ClearIteratorBase((Collections.ListHeader.ListIteratorBase*)a);
        return a;
    }

    /// <summary>
    /// Frees the block whose address sits in the box's first word. The box itself keeps that
    /// address afterwards.
    /// </summary>
    internal static void ReleaseSlotBox(Collections.SlotBox* a) => delete(*(void**)a);

    /// <summary>
    /// Zeroes the first four bytes, so the slot holds a null pointer.
    /// </summary>
    internal static Collections.PtrSlot* InitPtrSlot(Collections.PtrSlot* a)
    {
        *(int*)a = 0;
        return a;
    }

    internal static void ReleaseAllocPtr(Collections.AllocPtr* a) => delete(*(void**)a);

    internal static Collections.PointerSlot* InitPointerSlot(Collections.PointerSlot* a)
    {
        *(int*)a = 0;
        return a;
    }

    /// <summary>
    /// Frees the tree storage whose address is held in the first word.
    /// </summary>
    internal static void ReleaseNodeTree(Collections.NodeTree* a) => delete(*(void**)a);

    /// <summary>
    /// The node's first word is this pointer slot, so the node address doubles as the slot address.
    /// </summary>
    internal static Collections.NodeTree._Node** NodeAsPointer(Collections.NodeTree._Node* _Pnode) => (Collections.NodeTree._Node**)_Pnode;

    /// <summary>
    /// The presentation pointer is stored 8 bytes into the node, after the words at offsets 0 and
    /// 4.
    /// </summary>
    internal static Presentations.CPresentation** NodePresentationSlot(Collections.NodeTree._Node* _Pnode) => (Presentations.CPresentation**)((byte*)_Pnode + 8);

    internal static Collections.SlotBox* AllocateSlotBox(Collections.SlotBox* a, Collections.Allocator* _Al)
    {
        void* x;
        Collections._Aux_cont* result;
        Collections._Aux_cont* y = (Collections._Aux_cont*)(x = @new(4u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                *(void**)x = a;
                result = (Collections._Aux_cont*)x;
            }
            else
            {
                result = null;
            }
            // The flag is set only once the block is filled. The finally block therefore frees the
            // 4 bytes only when an exception escapes before this point.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y, x);
            }
        }
        *(Collections._Aux_cont**)a = result;
        return a;
    }

    internal static void ReleaseBuffer(Collections.Buffer* a) => delete(*(void**)a);

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static Collections.Allocator* GetAllocator(Collections.Allocator* a) => a;

    /// <summary>
    /// Returns the first allocator unchanged, and the second argument is not read.
    /// </summary>
    [SpecialName]
    internal static Collections.Allocator* CopyAllocator(Collections.Allocator* a, Collections.Allocator* b) => a;

    /// <summary>
    /// Stores the node at offset 4, then copies the list's first word into the owner word. A null
    /// list calls _invalid_parameter_noinfo before that read.
    /// </summary>
    internal static Collections.ListHeader.ListIteratorBase* InitIteratorAt(Collections.ListHeader.ListIteratorBase* a, Collections.NodeTree._Node* _Pnode, Collections.ListHeader* _Plist)
    {
        *(int*)a = 0;
        *(void**)((byte*)a + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(void**)a = *(void**)_Plist;
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsEqual(Collections.ListHeader.ListIteratorBase* a, Collections.ListHeader.ListIteratorBase* _Right)
    {
        uint b = *(uint*)a;
        sbyte c = 0;
        sbyte num = ((b == 0) ? c : (sbyte)1);
        if (num == 0 || (byte)((b == *(uint*)_Right) ? 1 : 0) == 0)
        {
            _invalid_parameter_noinfo();
        }

        // After the same owner check as IsNotEqual, this returns true only when both node words
        // match.
        return (*(int*)((byte*)a + 4) == *(int*)((byte*)_Right + 4)) ? true : false;
    }

    /// <summary>
    /// Builds a reverse iterator with the same two-word layout and null-list check as
    /// InitIteratorAt.
    /// </summary>
    internal static Collections.ListHeader.ListReverseIterator* InitReverseIteratorAt(Collections.ListHeader.ListReverseIterator* a, Collections.NodeTree._Node* _Pnode, Collections.ListHeader* _Plist)
    {
        *(int*)a = 0;
        *(void**)((byte*)a + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(void**)a = *(void**)_Plist;
        return a;
    }

    /// <summary>
    /// Clears the reverse iterator through the forward base helper, since both share the two-word
    /// layout.
    /// </summary>
    internal static Collections.ListHeader.ListReverseIterator* ResetReverseIterator(Collections.ListHeader.ListReverseIterator* a)
    {
        ClearIteratorBase((Collections.ListHeader.ListIteratorBase*)a);
        return a;
    }

    /// <summary>
    /// Clears the list slot as an iterator base, as DisposeHandle does.
    /// </summary>
    internal static Collections.ListSlot* ResetListSlot(Collections.ListSlot* a)
    {
        ClearIteratorBase((Collections.ListHeader.ListIteratorBase*)a);
        return a;
    }

    /// <summary>
    /// The next-node pointer sits at offset 4 of the node.
    /// </summary>
    internal static Collections.NodeTree._Node** NodeNextSlot(Collections.NodeTree._Node* _Pnode) => (Collections.NodeTree._Node**)((byte*)_Pnode + 4);

    /// <summary>
    /// Pairs the holder with a new 4-byte block exactly as AllocateSlotBox does.
    /// </summary>
    internal static Collections.AllocPtr* AllocatePtr(Collections.AllocPtr* a, Collections.Allocator* _Al)
    {
        void* x;
        Collections._Aux_cont* result;
        Collections._Aux_cont* y = (Collections._Aux_cont*)(x = @new(4u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                *(void**)x = a;
                result = (Collections._Aux_cont*)x;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y, x);
            }
        }
        *(Collections._Aux_cont**)a = result;
        return a;
    }

    /// <summary>
    /// Frees one node with delete, and the count argument is ignored.
    /// </summary>
    internal static void DeallocateNode(Collections.NodeAllocator2* a, Collections.NodeTree._Node* _Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Copies the node pointer held at _Val into _Ptr. A null target makes the call do nothing.
    /// </summary>
    internal static void ConstructNodePtr(Collections.NodeAllocatorBase* a, Collections.NodeTree._Node** _Ptr, Collections.NodeTree._Node** _Val)
    {
        if (_Ptr != null)
        {
            *(Collections.NodeTree._Node**)_Ptr = *(Collections.NodeTree._Node**)_Val;
        }
    }

    /// <summary>
    /// Does nothing, so the slot keeps whatever pointer value it held.
    /// </summary>
    internal static void DestroyNodePtr(Collections.NodeAllocatorBase* a, Collections.NodeTree._Node** _Ptr)
    {
    }

    /// <summary>
    /// Reads the current node from the iterator's offset 4.
    /// </summary>
    internal static Collections.NodeTree._Node* GetIteratorNode(Collections.ListHeader.ListIteratorBase* a) => *(Collections.NodeTree._Node**)((byte*)a + 4);

    /// <summary>
    /// Returns the same fixed limit whatever list is passed. GetMaxAllocSize returns the same
    /// value.
    /// </summary>
    internal static uint GetMaxSize(Collections.ListHeader* a) => 1073741823u;

    /// <summary>
    /// Pairs the tree holder with a 4-byte back-pointing block, as AllocateSlotBox does.
    /// </summary>
    internal static Collections.NodeTree* AllocateNodeTree(Collections.NodeTree* a, Collections.Allocator* _Al)
    {
        void* x;
        Collections._Aux_cont* result;
        Collections._Aux_cont* y = (Collections._Aux_cont*)(x = @new(4u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                *(void**)x = a;
                result = (Collections._Aux_cont*)x;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y, x);
            }
        }
        *(Collections._Aux_cont**)a = result;
        return a;
    }

    /// <summary>
    /// Copies the presentation pointer from _Val into _Ptr, skipping a null target.
    /// </summary>
    internal static void ConstructPresentationPtr(Collections.Allocator* a, Presentations.CPresentation** _Ptr, Presentations.CPresentation** _Val)
    {
        if (_Ptr != null)
        {
            *(Presentations.CPresentation**)_Ptr = *(Presentations.CPresentation**)_Val;
        }
    }

    internal static void DestroyNode(Collections.NodeAllocator2* a, Collections.NodeTree._Node* _Ptr)
    {
    }

    /// <summary>
    /// Same pairing as AllocateSlotBox, applied to a buffer holder.
    /// </summary>
    internal static Collections.Buffer* AllocateBuffer(Collections.Buffer* a, Collections.Allocator* _Al)
    {
        void* x;
        Collections._Aux_cont* result;
        Collections._Aux_cont* y = (Collections._Aux_cont*)(x = @new(4u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                *(void**)x = a;
                result = (Collections._Aux_cont*)x;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y, x);
            }
        }
        *(Collections._Aux_cont**)a = result;
        return a;
    }

    /// <summary>
    /// Matches GetMaxSize, so the list and allocator limits agree.
    /// </summary>
    internal static uint GetMaxAllocSize(Collections.Allocator* a) => 1073741823u;

    /// <summary>
    /// Returns the node allocator unchanged, without reading the allocator passed with it.
    /// </summary>
    internal static Collections.NodeAllocatorBase* CopyNodeAllocator(Collections.NodeAllocatorBase* a, Collections.Allocator* b) => a;

    /// <summary>
    /// Plain pointer assignment guarded against a null target.
    /// </summary>
    internal static void AssignNodePtr(Collections.NodeTree._Node** _Ptr, Collections.NodeTree._Node** _Val)
    {
        if (_Ptr != null)
        {
            *(Collections.NodeTree._Node**)_Ptr = *(Collections.NodeTree._Node**)_Val;
        }
    }

    /// <summary>
    /// Does nothing, so the slot keeps its pointer value.
    /// </summary>
    internal static void ClearNodePtr(Collections.NodeTree._Node** _Ptr)
    {
    }

    internal static Collections.NodeAllocator2* CopyNodeAllocatorWith(Collections.NodeAllocator2* a, Collections.Allocator* b) => a;

    /// <summary>
    /// Assigns the presentation pointer in place when the target is not null.
    /// </summary>
    internal static void AssignPresentationPtr(Presentations.CPresentation** _Ptr, Presentations.CPresentation** _Val)
    {
        if (_Ptr != null)
        {
            *(Presentations.CPresentation**)_Ptr = *(Presentations.CPresentation**)_Val;
        }
    }

    internal static void ClearNodeSlot(Collections.NodeTree._Node* _Ptr)
    {
    }

    /// <summary>
    /// Returns the pool unchanged, and the second argument is not read.
    /// </summary>
    internal static Collections.PresentationPool* CopyPresentationPool(Collections.PresentationPool* a, Collections.Allocator* b) => a;

    /// <summary>
    /// Zeroes the first six bytes of the text state one byte at a time. Bytes from offset 6 on are
    /// left untouched.
    /// </summary>
    internal static NpLib.CStateObjContentsText* ResetContentsText(NpLib.CStateObjContentsText* a)
    {
        *(sbyte*)a = 0;
        *((sbyte*)a + 1) = 0;
        *((sbyte*)a + 2) = 0;
        *((sbyte*)a + 3) = 0;
        *((sbyte*)a + 4) = 0;
        *((sbyte*)a + 5) = 0;
        return a;
    }

    /// <summary>
    /// Forwards to PublishCore with the same three arguments.
    /// </summary>
    internal static void Publish(NpLib.CChannel* a, char* pszChannelFileName, [MarshalAs(UnmanagedType.U1)] bool clearPublishFolder)
    {
        PublishCore(a, pszChannelFileName, clearPublishFolder);
    }

    /// <summary>
    /// The read-only flag is the byte at offset 150. It sits next to enabled at 148 and hidden at
    /// 149.
    /// </summary>
    internal static void SetReadOnly(NpLib.CChannel* a, [MarshalAs(UnmanagedType.U1)] bool bSet)
    {
        *(bool*)((byte*)a + 150) = bSet;
    }

    /// <summary>
    /// The five text setters go through AssignText at offsets 8, 36, 64, 92 and 120, which are 28
    /// bytes apart. The comment field is the last of them.
    /// </summary>
    internal static void SetComment(NpLib.CChannel* a, char* pwszComment)
    {
        AssignText((Collections.KeyValue*)((byte*)a + 120), pwszComment);
    }

    /// <summary>
    /// The title is the first text field, at offset 8.
    /// </summary>
    internal static void SetTitle(NpLib.CChannel* a, char* pwszTitle)
    {
        AssignText((Collections.KeyValue*)((byte*)a + 8), pwszTitle);
    }

    internal static void SetKeywords(NpLib.CChannel* a, char* pwszKeywords)
    {
        // Keywords are stored at offset 92.
        AssignText((Collections.KeyValue*)((byte*)a + 92), pwszKeywords);
    }

    internal static void SetDescription(NpLib.CChannel* a, char* pwszDescription)
    {
        // The description is stored at offset 64.
        AssignText((Collections.KeyValue*)((byte*)a + 64), pwszDescription);
    }

    internal static void SetAuthor(NpLib.CChannel* a, char* pwszAuthor)
    {
        // The author is stored at offset 36.
        AssignText((Collections.KeyValue*)((byte*)a + 36), pwszAuthor);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsEnabled(NpLib.CChannel* a)
    {
        // Any nonzero byte at offset 148 counts as enabled, the same byte that SetEnabled writes.
        return *((byte*)a + 148) != 0;
    }

    internal static void SetEnabled(NpLib.CChannel* a, [MarshalAs(UnmanagedType.U1)] bool bSet)
    {
        *(bool*)((byte*)a + 148) = bSet;
    }

    /// <summary>
    /// The hidden flag is the byte at offset 149.
    /// </summary>
    internal static void SetHidden(NpLib.CChannel* a, [MarshalAs(UnmanagedType.U1)] bool bSet)
    {
        *(bool*)((byte*)a + 149) = bSet;
    }

    /// <summary>
    /// Zeroes the first six bytes of the channel state, like ResetContentsText.
    /// </summary>
    internal static NpLib.CStateChannel* ResetChannelState(NpLib.CStateChannel* a)
    {
        *(sbyte*)a = 0;
        *((sbyte*)a + 1) = 0;
        *((sbyte*)a + 2) = 0;
        *((sbyte*)a + 3) = 0;
        *((sbyte*)a + 4) = 0;
        *((sbyte*)a + 5) = 0;
        return a;
    }

    /// <summary>
    /// Creates the XML file named by pszChannel with indented output, each attribute on its own
    /// line and no XML declaration. It then passes the writer and the file's folder to the other
    /// SaveToXml overload.
    /// </summary>
    internal static void SaveToXml(NpLib.CChannel* a, sbyte* pszChannel)
    {
        XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
        xmlWriterSettings.Indent = true;
        xmlWriterSettings.NewLineOnAttributes = true;
        xmlWriterSettings.OmitXmlDeclaration = true;
        XmlWriter xmlWriter = XmlWriter.Create(new string(pszChannel), xmlWriterSettings);
        // Closing the writer in finally releases the file even when writing the channel throws.
        try
        {
            SaveToXml(a, xmlWriter, Path.GetDirectoryName(new string(pszChannel)));
        }
        finally
        {
            xmlWriter.Close();
        }
    }

    /// <summary>
    /// Allocates a 296-byte block and copy-constructs a channel into it from a. A null allocation
    /// returns null. If ConstructChannel throws, the finally block frees the block.
    /// </summary>
    internal static NpLib.IChannel* CreateChannelCopy(NpLib.CChannel* a)
    {
        void* x;
        NpLib.CChannel* result;
        NpLib.CChannel* y = (NpLib.CChannel*)(x = @new(296u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                result = ConstructChannel((NpLib.CChannel*)x, a);
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y);
            }
        }
        return (NpLib.IChannel*)result;
    }

    /// <summary>
    /// Deletes the native graphics handle kept in the first word. When bit 0 of the flags is set,
    /// it also frees the wrapper with GdipFree. For example, flags 1 does both, while flags 0 only
    /// deletes the handle.
    /// </summary>
    internal static void* ReleaseGraphics(Gdiplus.Graphics* a, uint b)
    {
        GdipDeleteGraphics(*(void**)a);
        if ((b & 1) != 0)
        {
            GdipFree(a);
        }

        return a;
    }

    /// <summary>
    /// Builds a 28-byte search helper over the channel data at offsets 180 and 152, then asks
    /// FindFirstSlideCore for the first slide. The returned helper is the handle that FindNextSlide
    /// advances and CloseSlideSearch frees.
    /// </summary>
    internal static void* FindFirstSlide(NpLib.CChannel* a, NpLib.ISlide** ppISlide)
    {
        void* x;
        Channels.CFindSlideHelper* result;
        Channels.CFindSlideHelper* y = (Channels.CFindSlideHelper*)(x = @new(28u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                Channels.CFindSlideHelper* z = ConstructFindSlideHelper((Channels.CFindSlideHelper*)x, (Collections.SlideRef*)((byte*)a + 180), (Collections.SetBase*)((byte*)a + 152));
                result = z;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y);
            }
        }
        Channels.CFindSlideHelper* z2 = result;
        // When no first slide is found, the helper is deleted and null is returned, so there is no
        // handle to continue or close.
        if (!FindFirstSlideCore(result, ppISlide))
        {
            delete(z2);
            return null;
        }

        return z2;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool FindNextSlide(NpLib.CChannel* a, void* pvFindHandle, NpLib.ISlide** ppISlide)
    {
        // The channel argument is not read; the search state lives entirely in the handle.
        return FindNextSlideCore((Channels.CFindSlideHelper*)pvFindHandle, ppISlide);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CloseSlideSearch(NpLib.CChannel* a, void* pvFindHandle)
    {
        // Frees the handle and reports true whatever it held. Call it once per non-null handle
        // from FindFirstSlide.
        delete(pvFindHandle);
        return true;
    }

    /// <summary>
    /// Copy-constructs a sub channel into a 72-byte block, with the same null-allocation and
    /// exception handling as CreateChannelCopy.
    /// </summary>
    internal static NpLib.ISubChannel* CreateSubChannelCopy(Channels.CSubChannel* a)
    {
        void* x;
        Channels.CSubChannel* result;
        Channels.CSubChannel* y = (Channels.CSubChannel*)(x = @new(72u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                Channels.CSubChannel* z = ConstructSubChannel((Channels.CSubChannel*)x, a);
                result = z;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y);
            }
        }
        return (NpLib.ISubChannel*)result;
    }

    /// <summary>
    /// Default-constructs a channel in a 296-byte block, the same size CreateChannelCopy uses, with
    /// the same null and exception handling.
    /// </summary>
    internal static NpLib.IChannel* CreateChannel()
    {
        void* x;
        NpLib.CChannel* result;
        NpLib.CChannel* y = (NpLib.CChannel*)(x = @new(296u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                result = ConstructChannel((NpLib.CChannel*)x);
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y);
            }
        }
        return (NpLib.IChannel*)result;
    }

    /// <summary>
    /// Passes the name, location, schedule and flags straight to ConstructSubChannel inside a new
    /// 72-byte block.
    /// </summary>
    internal static NpLib.ISubChannel* CreateSubChannel(char* pwszName, char* pwszLocation, NpLib.ISchedule* pISchedule, uint uiChannelMapFlags)
    {
        void* x;
        Channels.CSubChannel* result;
        Channels.CSubChannel* y = (Channels.CSubChannel*)(x = @new(72u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                Channels.CSubChannel* z = ConstructSubChannel((Channels.CSubChannel*)x, pwszName, pwszLocation, pISchedule, uiChannelMapFlags);
                result = z;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y);
            }
        }
        return (NpLib.ISubChannel*)result;
    }

    /// <summary>
    /// Fills b from the set: b's owner word becomes the set's first word, and b's node word becomes
    /// the value at the set's offset 20.
    /// </summary>
    internal static Collections.SetBase.SetConstIterator* ConvertSetConstIterator(Collections.SetBase* a, Collections.SetBase.SetConstIterator* b)
    {
        *(int*)((byte*)b + 4) = *(int*)((byte*)a + 20);
        *(void**)b = *(void**)a;
        return b;
    }

    internal static Collections.SetBase.SetIterator* ConvertSetIterator(Collections.SetBase* a, Collections.SetBase.SetIterator* b)
    {
        *(int*)((byte*)b + 4) = *(int*)((byte*)a + 20);
        *(void**)b = *(void**)a;
        return b;
    }

    /// <summary>
    /// The set counts as empty when the pointer at offset 24 is null.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSetEmpty(Collections.SetBase* a)
    {
        return (*(void**)((byte*)a + 24) == null) ? true : false;
    }

    /// <summary>
    /// Map conversions read offset 24 of the map for the node word, where set conversions read
    /// offset 20.
    /// </summary>
    internal static Collections.MapBase.iterator* ConvertMapIterator(Collections.MapBase* a, Collections.MapBase.iterator* b)
    {
        *(int*)((byte*)b + 4) = *(int*)((byte*)a + 24);
        *(void**)b = *(void**)a;
        return b;
    }

    internal static Collections.MapBase.const_iterator* ConvertMapConstIterator(Collections.MapBase* a, Collections.MapBase.const_iterator* b)
    {
        *(int*)((byte*)b + 4) = *(int*)((byte*)a + 24);
        *(void**)b = *(void**)a;
        return b;
    }

    /// <summary>
    /// Multiset conversions use offset 20, like sets.
    /// </summary>
    internal static Collections.MultiBase.MultiIterator* ConvertMultiIterator(Collections.MultiBase* a, Collections.MultiBase.MultiIterator* b)
    {
        *(int*)((byte*)b + 4) = *(int*)((byte*)a + 20);
        *(void**)b = *(void**)a;
        return b;
    }

    internal static Collections.MultiBase.MultiConstIterator* ConvertMultiConstIterator(Collections.MultiBase* a, Collections.MultiBase.MultiConstIterator* b)
    {
        *(int*)((byte*)b + 4) = *(int*)((byte*)a + 20);
        *(void**)b = *(void**)a;
        return b;
    }

    /// <summary>
    /// Zeroes both the owner word and the node word of the set iterator.
    /// </summary>
    internal static Collections.SetBase.SetIterator* ResetSetIterator(Collections.SetBase.SetIterator* a)
    {
        *(int*)(a + 0) = 0;
        *(int*)((byte*)a + 4) = 0;
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSetIteratorEqual(Collections.SetBase.SetIterator* a, Collections.SetBase.SetIterator* _Right)
    {
        // Same owner check as the list iterators, applied before the node pointers at offset 4 are
        // compared.
        uint b = *(uint*)a;
        sbyte c = 0;
        sbyte num = ((b == 0) ? c : (sbyte)1);
        if (num == 0 || (byte)((b == *(uint*)_Right) ? 1 : 0) == 0)
        {
            _invalid_parameter_noinfo();
        }

        return (*(byte**)((byte*)a + 4) == *(byte**)((byte*)_Right + 4)) ? true : false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSetIteratorNotEqual(Collections.SetBase.SetIterator* a, Collections.SetBase.SetIterator* _Right)
    {
        uint b = *(uint*)a;
        sbyte c = 0;
        sbyte num = ((b == 0) ? c : (sbyte)1);
        if (num == 0 || (byte)((b == *(uint*)_Right) ? 1 : 0) == 0)
        {
            _invalid_parameter_noinfo();
        }

        // True when the node pointers differ, after the owner check.
        return (byte)((*(byte**)((byte*)a + 4) == *(byte**)((byte*)_Right + 4)) ? 1 : 0) == 0;
    }

    /// <summary>
    /// Zeroes both words of the multiset const iterator.
    /// </summary>
    internal static Collections.MultiBase.MultiConstIterator* ResetMultiConstIterator(Collections.MultiBase.MultiConstIterator* a)
    {
        *(int*)(a + 0) = 0;
        *(int*)((byte*)a + 4) = 0;
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsMultiConstIteratorNotEqual(Collections.MultiBase.MultiConstIterator* a, Collections.MultiBase.MultiConstIterator* _Right)
    {
        uint b = *(uint*)a;
        sbyte c = 0;
        sbyte num = ((b == 0) ? c : (sbyte)1);
        if (num == 0 || (byte)((b == *(uint*)_Right) ? 1 : 0) == 0)
        {
            _invalid_parameter_noinfo();
        }

        // True when the node pointers differ.
        return (byte)((*(byte**)((byte*)a + 4) == *(byte**)((byte*)_Right + 4)) ? 1 : 0) == 0;
    }

    /// <summary>
    /// Zeroes both words of the map const iterator.
    /// </summary>
    internal static Collections.MapBase.const_iterator* ResetMapConstIterator(Collections.MapBase.const_iterator* a)
    {
        *(int*)(a + 0) = 0;
        *(int*)((byte*)a + 4) = 0;
        return a;
    }

    internal static Collections.MapBase.const_iterator* IncrementMapConstIterator(Collections.MapBase.const_iterator* a)
    {
        // Advances in place through IncrementMapConstIteratorCore and returns the same iterator.
        IncrementMapConstIteratorCore((Collections.MapBase.const_iterator*)a);
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsMapConstIteratorEqual(Collections.MapBase.const_iterator* a, Collections.MapBase.const_iterator* _Right)
    {
        uint b = *(uint*)a;
        sbyte c = 0;
        sbyte num = ((b == 0) ? c : (sbyte)1);
        if (num == 0 || (byte)((b == *(uint*)_Right) ? 1 : 0) == 0)
        {
            _invalid_parameter_noinfo();
        }

        return (byte)((*(byte**)((byte*)a + 4) == *(byte**)((byte*)_Right + 4)) ? 1 : 0) == 0;
    }

    internal static Collections.SetIteratorSlot* ReleaseSetIteratorSlot(Collections.SetIteratorSlot* a)
    {
        // Clears the slot through the set iterator base helper.
        ClearSetIteratorBase((Collections.SetBase.SetIterator*)a);
        return a;
    }

    internal static Collections.SetConstSlot* ReleaseSetConstSlot(Collections.SetConstSlot* a)
    {
        // Clears this set slot through ClearMultiIteratorBase, the multiset helper, not the set
        // one.
        ClearMultiIteratorBase((Collections.MultiBase.MultiConstIterator*)a);
        return a;
    }

    /// <summary>
    /// Frees the storage held in the slot's first word and leaves the slot unchanged.
    /// </summary>
    internal static void ReleaseVecSlot(Collections.VecSlot* a) => delete(*(void**)a);

    internal static void ReleaseVecHolder(Collections.VecHolder* a) => delete(*(void**)a);

    internal static void ReleaseAssocHolder(Collections.AssocHolder* a) => delete(*(void**)a);

    /// <summary>
    /// Writes zero into the first word only.
    /// </summary>
    internal static Collections.AssocSlotA* ResetAssocSlotA(Collections.AssocSlotA* a)
    {
        *(int*)a = 0;
        return a;
    }

    internal static Collections.AssocSlotB* ResetAssocSlotB(Collections.AssocSlotB* a)
    {
        *(int*)a = 0;
        return a;
    }

    internal static Collections.AssocSlotC* ResetAssocSlotC(Collections.AssocSlotC* a)
    {
        *(int*)a = 0;
        return a;
    }

    internal static void ReleaseAssocNodeSlot(Collections.AssocNodeSlot* a) => delete(*(void**)a);

    internal static void ReleaseAssocNodeHolder(Collections.AssocNodeHolder* a) => delete(*(void**)a);

    internal static void ReleaseAssocNodeRef(Collections.AssocNodeRef* a) => delete(*(void**)a);

    internal static Collections.ListSlotA* ResetListSlotA(Collections.ListSlotA* a)
    {
        *(int*)a = 0;
        return a;
    }

    internal static Collections.ListSlotB* ResetListSlotB(Collections.ListSlotB* a)
    {
        *(int*)a = 0;
        return a;
    }

    internal static Collections.ListSlotC* ResetListSlotC(Collections.ListSlotC* a)
    {
        *(int*)a = 0;
        return a;
    }

    /// <summary>
    /// Frees the slide tree storage held in the first word.
    /// </summary>
    internal static void ReleaseSlideNodeTree(Collections.SlideNodeTree* a) => delete(*(void**)a);

    internal static void ReleaseChannelNodeTree(Collections.ChannelNodeTree* a) => delete(*(void**)a);

    internal static void ReleaseSubChannelNodeTree(Collections.SubChannelNodeTree* a) => delete(*(void**)a);

    internal static void ReleaseSubChannelSlot(Collections.SubChannelSlot* a) => delete(*(void**)a);

    /// <summary>
    /// A slide node's first word is this slot, so the node address serves as the slot address.
    /// </summary>
    internal static Collections.SlideNodeTree._Node** SlideNodeAsPointer(Collections.SlideNodeTree._Node* _Pnode) => (Collections.SlideNodeTree._Node**)_Pnode;

    /// <summary>
    /// The slide pointer is stored 8 bytes into the slide node.
    /// </summary>
    internal static NpLib.ISlide** SlideNodeSlideSlot(Collections.SlideNodeTree._Node* _Pnode) => (NpLib.ISlide**)((byte*)_Pnode + 8);

    /// <summary>
    /// Pairs the slot with a back-pointing 4-byte block, as AllocateSlotBox does. The node
    /// allocator argument is not read.
    /// </summary>
    internal static Collections.VecSlot* AllocateVecSlot(Collections.VecSlot* a, Collections.NodeAllocatorSlot* _Al)
    {
        void* x;
        Collections._Aux_cont* result;
        Collections._Aux_cont* y = (Collections._Aux_cont*)(x = @new(4u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                *(void**)x = a;
                result = (Collections._Aux_cont*)x;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y, x);
            }
        }
        *(Collections._Aux_cont**)a = result;
        return a;
    }

    internal static void ReleaseNodeHolder(Collections.NodeHolder* a) => delete(*(void**)a);

    /// <summary>
    /// Returns the allocator slot unchanged.
    /// </summary>
    internal static Collections.NodeAllocatorSlot* GetNodeAllocator(Collections.NodeAllocatorSlot* a) => a;

    [SpecialName]
    internal static Collections.NodeAllocatorSlot* CopyNodeAllocatorSlot(Collections.NodeAllocatorSlot* a, Collections.NodeAllocatorSlot* b) => a;

    /// <summary>
    /// The key and the pair both start at node offset 12, because the key is the pair's first
    /// member, as InitPairValue lays it out.
    /// </summary>
    internal static uint* ChannelNodeValuePtr(Collections.ChannelNodeTree._Node* _Pnode) => (uint*)((byte*)_Pnode + 12);

    internal static Collections.PairValue* ChannelNodePairPtr(Collections.ChannelNodeTree._Node* _Pnode) => (Collections.PairValue*)((byte*)_Pnode + 12);

    /// <summary>
    /// Wraps the node that LowerBoundNode returns for the key in an iterator owned by the map.
    /// Nothing here compares that node's key with the requested one.
    /// </summary>
    internal static Collections.MapBase.iterator* FindMapIterator(Collections.MapBase* a, Collections.MapBase.iterator* b, uint* _Keyval)
    {
        Collections.ChannelNodeTree._Node* a2 = LowerBoundNode(a, _Keyval);
        *(int*)(b + 0) = 0;
        *(void**)((byte*)b + 4) = a2;
        if (a == null)
        {
            _invalid_parameter_noinfo();
        }

        *(void**)b = *(void**)a;
        return b;
    }

    /// <summary>
    /// Const form of FindMapIterator, with the same lookup and iterator layout.
    /// </summary>
    internal static Collections.MapBase.const_iterator* FindMapConstIterator(Collections.MapBase* a, Collections.MapBase.const_iterator* b, uint* _Keyval)
    {
        Collections.ChannelNodeTree._Node* a2 = LowerBoundNode(a, _Keyval);
        *(int*)(b + 0) = 0;
        *(void**)((byte*)b + 4) = a2;
        if (a == null)
        {
            _invalid_parameter_noinfo();
        }

        *(void**)b = *(void**)a;
        return b;
    }

    /// <summary>
    /// Reads the root-node slot pointer kept at the map's offset 24.
    /// </summary>
    internal static Collections.ChannelNodeTree._Node** GetMapRootNode(Collections.MapBase* a) => *(Collections.ChannelNodeTree._Node***)((byte*)a + 24);

    internal static void ReleaseSetHolder(Collections.SetHolder* a) => delete(*(void**)a);

    internal static Collections.RefHolder* GetRefHolder(Collections.RefHolder* a) => a;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLessThan(Collections.LessComparer* a, uint* _Left, uint* _Right)
    {
        // Unsigned comparison of the two keys. For example, 3 and 7 give true, while 7 and 7 give
        // false, so equal keys are not less. The comparer object is not read.
        return (*(uint*)_Left < *(uint*)_Right) ? true : false;
    }

    internal static Collections.SubChannelNodeTree._Node** SubChannelNodeAsPointer(Collections.SubChannelNodeTree._Node* _Pnode) => (Collections.SubChannelNodeTree._Node**)_Pnode;

    internal static NpLib.ISubChannel** SubChannelNodeSlot(Collections.SubChannelNodeTree._Node* _Pnode) => (NpLib.ISubChannel**)((byte*)_Pnode + 8);

    /// <summary>
    /// Same back-pointing 4-byte pairing as AllocateSlotBox.
    /// </summary>
    internal static Collections.AssocHolder* AllocateAssocHolder(Collections.AssocHolder* a, Collections.AllocatorRef* _Al)
    {
        void* x;
        Collections._Aux_cont* result;
        Collections._Aux_cont* y = (Collections._Aux_cont*)(x = @new(4u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                *(void**)x = a;
                result = (Collections._Aux_cont*)x;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y, x);
            }
        }
        *(Collections._Aux_cont**)a = result;
        return a;
    }

    internal static void ReleaseMapHolder(Collections.MapHolder* a) => delete(*(void**)a);

    internal static Collections.AllocatorRef* GetAllocatorRef(Collections.AllocatorRef* a) => a;

    [SpecialName]
    internal static Collections.AllocatorRef* CopyAllocatorRef(Collections.AllocatorRef* a, Collections.AllocatorRef* b) => a;

    /// <summary>
    /// Sets the node word, checks the set for null, then copies the set's first word in as the
    /// owner.
    /// </summary>
    internal static Collections.SetBase.SetIterator* InitSetIteratorAt(Collections.SetBase.SetIterator* a, Collections.SlideNodeTree._Node* _Pnode, Collections.SetBase* _Plist)
    {
        *(int*)(a + 0) = 0;
        *(void**)((byte*)a + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(void**)a = *(void**)_Plist;
        return a;
    }

    /// <summary>
    /// Same construction as InitSetIteratorAt, for a multiset const iterator.
    /// </summary>
    internal static Collections.MultiBase.MultiConstIterator* InitMultiConstIteratorAt(Collections.MultiBase.MultiConstIterator* a, Collections.SubChannelNodeTree._Node* _Pnode, Collections.MultiBase* _Plist)
    {
        *(int*)(a + 0) = 0;
        *(void**)((byte*)a + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(void**)a = *(void**)_Plist;
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsMultiConstIteratorEqual(Collections.MultiBase.MultiConstIterator* a, Collections.MultiBase.MultiConstIterator* _Right)
    {
        uint b = *(uint*)a;
        sbyte c = 0;
        sbyte num = ((b == 0) ? c : (sbyte)1);
        if (num == 0 || (byte)((b == *(uint*)_Right) ? 1 : 0) == 0)
        {
            _invalid_parameter_noinfo();
        }

        // The node words are compared as ints after the owner check.
        return (*(int*)((byte*)a + 4) == *(int*)((byte*)_Right + 4)) ? true : false;
    }

    /// <summary>
    /// Binds a const iterator to the given map node. A null map calls _invalid_parameter_noinfo
    /// before its first word is read.
    /// </summary>
    internal static Collections.MapBase.const_iterator* InitMapConstIteratorAt(Collections.MapBase.const_iterator* a, Collections.ChannelNodeTree._Node* _Pnode, Collections.MapBase* _Plist)
    {
        *(int*)(a + 0) = 0;
        *(void**)((byte*)a + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(void**)a = *(void**)_Plist;
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsMapConstIteratorSame(Collections.MapBase.const_iterator* a, Collections.MapBase.const_iterator* _Right)
    {
        uint b = *(uint*)a;
        sbyte c = 0;
        sbyte num = ((b == 0) ? c : (sbyte)1);
        if (num == 0 || (byte)((b == *(uint*)_Right) ? 1 : 0) == 0)
        {
            _invalid_parameter_noinfo();
        }

        // True when the owners are valid and equal and both iterators sit on the same node.
        return (*(int*)((byte*)a + 4) == *(int*)((byte*)_Right + 4)) ? true : false;
    }

    /// <summary>
    /// Reads the current map node from offset 4.
    /// </summary>
    internal static Collections.ChannelNodeTree._Node* GetConstIteratorNode(Collections.MapBase.const_iterator* a) => *(Collections.ChannelNodeTree._Node**)((byte*)a + 4);

    /// <summary>
    /// Writes the key at offset 0 and the slide pointer at offset 4, the layout that
    /// ChannelNodePairPtr exposes at node offset 12.
    /// </summary>
    internal static Collections.PairValue* InitPairValue(Collections.PairValue* a, uint* _Val1, NpLib.ISlide** _Val2)
    {
        *(int*)a = *(int*)_Val1;
        *(void**)((byte*)a + 4) = *(void**)_Val2;
        return a;
    }

    /// <summary>
    /// Mutable counterpart of InitMultiConstIteratorAt, with the same two words and the same null
    /// check.
    /// </summary>
    internal static Collections.MultiBase.MultiIterator* InitMultiIteratorAt(Collections.MultiBase.MultiIterator* a, Collections.SubChannelNodeTree._Node* _Pnode, Collections.MultiBase* _Plist)
    {
        *(int*)(a + 0) = 0;
        *(void**)((byte*)a + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(void**)a = *(void**)_Plist;
        return a;
    }

    internal static Collections.MultiBase.MultiIterator* ResetMultiIterator(Collections.MultiBase.MultiIterator* a)
    {
        // Clears through the const-iterator helper, which the cast allows because both share one
        // layout.
        ClearMultiIteratorBase((Collections.MultiBase.MultiConstIterator*)a);
        return a;
    }

    internal static Collections.SetBase.SetConstIterator* InitSetConstIteratorAt(Collections.SetBase.SetConstIterator* a, Collections.SlideNodeTree._Node* _Pnode, Collections.SetBase* _Plist)
    {
        *(int*)(a + 0) = 0;
        *(void**)((byte*)a + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(void**)a = *(void**)_Plist;
        return a;
    }

    /// <summary>
    /// Casts to the set iterator so it can reuse ClearSetIteratorBase.
    /// </summary>
    internal static Collections.SetBase.SetConstIterator* ResetSetConstIterator(Collections.SetBase.SetConstIterator* a)
    {
        ClearSetIteratorBase((Collections.SetBase.SetIterator*)a);
        return a;
    }

    internal static Collections.SetSlot* ResetSetSlot(Collections.SetSlot* a)
    {
        ClearSetIteratorBase((Collections.SetBase.SetIterator*)a);
        return a;
    }

    internal static Collections.MapBase.iterator* InitMapIteratorAt(Collections.MapBase.iterator* a, Collections.ChannelNodeTree._Node* _Pnode, Collections.MapBase* _Plist)
    {
        *(int*)(a + 0) = 0;
        *(void**)((byte*)a + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(void**)a = *(void**)_Plist;
        return a;
    }

    internal static Collections.MapBase.iterator* IncrementMapIterator(Collections.MapBase.iterator* a)
    {
        // Reuses the const-iterator step through a cast, since both map iterator kinds share the
        // owner/node layout.
        IncrementMapConstIteratorCore((Collections.MapBase.const_iterator*)a);
        return a;
    }

    internal static Collections.MultiSlot* ResetMultiSlot(Collections.MultiSlot* a)
    {
        ClearMultiIteratorBase((Collections.MultiBase.MultiConstIterator*)a);
        return a;
    }

    /// <summary>
    /// The right child pointer of a slide node sits at offset 4.
    /// </summary>
    internal static Collections.SlideNodeTree._Node** SlideNodeRightPtr(Collections.SlideNodeTree._Node* _Pnode) => (Collections.SlideNodeTree._Node**)((byte*)_Pnode + 4);

    /// <summary>
    /// Pairs the node slot with a 4-byte block pointing back at it, as AllocateSlotBox does.
    /// </summary>
    internal static Collections.AssocNodeSlot* AllocateAssocNodeSlot(Collections.AssocNodeSlot* a, Collections.NodeAllocatorSlot* _Al)
    {
        void* x;
        Collections._Aux_cont* result;
        Collections._Aux_cont* y = (Collections._Aux_cont*)(x = @new(4u));
        bool constructed = false;
        try
        {
            if (x != null)
            {
                *(void**)x = a;
                result = (Collections._Aux_cont*)x;
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(y, x);
            }
        }
        *(Collections._Aux_cont**)a = result;
        return a;
    }

    internal static void DeallocateSlideNode(Collections.NodeDeallocator* a, Collections.SlideNodeTree._Node* _Ptr, uint __unnamed001)
    {
        // Frees one slide node, and the count argument is ignored.
        delete(_Ptr);
    }

    /// <summary>
    /// Copies the slide node pointer into _Ptr unless _Ptr is null.
    /// </summary>
    internal static void ConstructSlideNodePtr(Collections.NodeSlotHolder* a, Collections.SlideNodeTree._Node** _Ptr, Collections.SlideNodeTree._Node** _Val)
    {
        if (_Ptr != null)
        {
            *(Collections.SlideNodeTree._Node**)_Ptr = *(Collections.SlideNodeTree._Node**)_Val;
        }
    }

    /// <summary>
    /// Does nothing, so the slot keeps its pointer.
    /// </summary>
    internal static void DestroySlideNodePtr(Collections.NodeSlotHolder* a, Collections.SlideNodeTree._Node** _Ptr)
    {
    }

    /// <summary>
    /// Flag byte at offset 21 of a channel node, after the pair that starts at offset 12.
    /// </summary>
    internal static sbyte* ChannelNodeFlagPtr(Collections.ChannelNodeTree._Node* _Pnode) => (sbyte*)((byte*)_Pnode + 21);

    /// <summary>
    /// The left child is the node's first word, so the node address is also its left slot.
    /// </summary>
    internal static Collections.ChannelNodeTree._Node** ChannelNodeLeftPtr(Collections.ChannelNodeTree._Node* _Pnode) => (Collections.ChannelNodeTree._Node**)_Pnode;

    /// <summary>
    /// The right child pointer is at offset 4.
    /// </summary>
    internal static Collections.ChannelNodeTree._Node** ChannelNodeRightPtr(Collections.ChannelNodeTree._Node* _Pnode) => (Collections.ChannelNodeTree._Node**)((byte*)_Pnode + 4);

    /// <summary>
    /// The parent pointer is at offset 8, just before the pair that starts at offset 12.
    /// </summary>
    internal static Collections.ChannelNodeTree._Node** ChannelNodeParentPtr(Collections.ChannelNodeTree._Node* _Pnode) => (Collections.ChannelNodeTree._Node**)((byte*)_Pnode + 8);
}
