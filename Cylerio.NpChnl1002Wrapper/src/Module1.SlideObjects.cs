/*
 * Reads and writes fields of native slide objects, list nodes, iterators and GDI+ wrappers at
 * fixed byte offsets, alongside standalone rectangle, image-size and buffer helpers; defining
 * TRACE keeps the Trace.WriteLine diagnostics in TryGetImageDimensions active. Objects are built
 * by allocating a raw block with @new and handing it to a constructor routine, and the block is
 * deleted only if that routine throws. Holder structs receive a 4-byte block that stores the
 * holder's address, and the matching Free method for the holder type releases it. List and
 * container iterators are two words, a container word copied from the list and a node pointer, and
 * the comparison helpers require both iterators to carry the same nonzero container word. The GDI+
 * wrappers pass the native handle held in word 0 and record a failing status in word 1.
 */
#define TRACE
#pragma warning disable 0540

using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using NpLib;
using NpLib.Protected;

internal partial class Module1
{
    /// <summary>
    /// Deletes the find handle and always reports true, so the result never tells the caller
    /// whether anything was freed; the handle is dangling once this returns.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReleaseFindHandle(NpLib.Protected.CSlide* slide, void* pvFindHandle)
    {
        delete(pvFindHandle);
        return true;
    }
    /// <summary>
    /// iqa receives the address 132 bytes below slide, computed through a 32-bit int cast, together
    /// with the master-slide index unchanged.
    /// </summary>
    internal static unsafe NpLib.IDerivedSlide* GetDerivedSlideFromMaster(NpLib.Protected.CSlide* slide, uint uiIndexOfMasterSlide)
    {
        return iqa(((NpLib.Protected.CSlide*) (((int) slide) - 132)), uiIndexOfMasterSlide);
    }
    /// <summary>
    /// Fills a const iterator from the list: the list's first word becomes the iterator's container
    /// word, and the word at byte 20 of the list becomes the iterator's node pointer at offset 4.
    /// The comparison helpers reject iterators whose container words differ, so two iterators made
    /// from the same list can be compared.
    /// </summary>
    internal static unsafe Collections.ListHead.ConstListIterator* InitIteratorFromList(Collections.ListHead* list, Collections.ListHead.ConstListIterator* iterator)
    {
        *((int*) (((int) iterator) + 4)) = *((int*) (((int) list) + 20));
        *((int*) iterator) = *((int*) list);
        return iterator;
    }
    /// <summary>
    /// Same two-word copy as the const overload, for the mutable iterator; both iterator kinds
    /// share this layout, which is why the reset helpers can cast one to the other.
    /// </summary>
    internal static unsafe Collections.ListHead.ListIterator* InitIteratorFromList(Collections.ListHead* list, Collections.ListHead.ListIterator* iterator)
    {
        *((int*) (((int) iterator) + 4)) = *((int*) (((int) list) + 20));
        *((int*) iterator) = *((int*) list);
        return iterator;
    }
    /// <summary>
    /// Zeroes both words, giving an iterator with no container; IteratorEquals and CompareIterators
    /// call _invalid_parameter_noinfo when handed such an iterator.
    /// </summary>
    internal static unsafe Collections.ListHead.ListIterator* ResetListIterator(Collections.ListHead.ListIterator* iterator)
    {
        *((int*) iterator) = 0;
        *((int*) (((int) iterator) + 4)) = 0;
        return iterator;
    }
    /// <summary>
    /// Despite its name, returns true when the node words at offset 4 differ, so it answers "not
    /// equal". Both iterators must first carry the same nonzero container word, or
    /// _invalid_parameter_noinfo is called, and if that returns the node comparison still runs.
    /// Example: two iterators built from one list but sitting at different nodes give true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorEquals(Collections.ListHead.ListIterator* iterator, Collections.ListHead.ListIterator* _Right)
    {
        int container = *((int*) iterator);
        if ((container == 0) || (container != *((int*) _Right)))
        {
            _invalid_parameter_noinfo();
        }
        return *((int*) (((int) iterator) + 4)) != *((int*) (((int) _Right) + 4));
    }
    /// <summary>
    /// The holder is passed to gvj as a ListIterator, so its leading bytes must match the
    /// iterator's two-word layout.
    /// </summary>
    internal static unsafe Collections.ListIteratorHolder* InitListIteratorWrapper(Collections.ListIteratorHolder* holder)
    {
        gvj((Collections.ListHead.ListIterator*) holder);
        return holder;
    }
    /// <summary>
    /// Frees the block whose address sits in the holder's first word, which is the block
    /// AllocAuxHolder linked in; the word itself is left unchanged, so the holder must not be freed
    /// twice.
    /// </summary>
    internal static unsafe void FreeAllocHolder(Collections.AllocHolder* holder)
    {
        delete((void*) *(((int*) holder)));
    }
    /// <summary>
    /// Clears only the first word; nothing is freed, so any block still referenced there must
    /// already have been released.
    /// </summary>
    internal static unsafe Collections.HandleHolder* ResetHolderPtr(Collections.HandleHolder* holder)
    {
        *((int*) holder) = 0;
        return holder;
    }
    /// <summary>
    /// Releases the block linked in by AllocAfnHolder.
    /// </summary>
    internal static unsafe void FreeAllocHolderN(Collections.AllocHolderN* holder)
    {
        delete((void*) *(((int*) holder)));
    }
    /// <summary>
    /// Releases the block linked in by AllocAfoHolder.
    /// </summary>
    internal static unsafe void FreeAllocHolderO(Collections.AllocHolderO* holder)
    {
        delete((void*) *(((int*) holder)));
    }
    internal static unsafe Collections.HandleHolderP* ResetHolderPtrP(Collections.HandleHolderP* holder)
    {
        *((int*) holder) = 0;
        return holder;
    }
    /// <summary>
    /// Releases the block linked in by AllocAfqHolder.
    /// </summary>
    internal static unsafe void FreeAllocHolderQ(Collections.AllocHolderQ* holder)
    {
        delete((void*) *(((int*) holder)));
    }
    /// <summary>
    /// Frees the 4-byte block that AllocAfrHolder stored in this node holder's first word.
    /// </summary>
    internal static unsafe void FreeNodeHolder(Collections.NodeHolder2* holder)
    {
        delete((void*) *(((int*) holder)));
    }
    /// <summary>
    /// Frees the 4-byte block that AllocAfsHolder stored in this node holder's first word.
    /// </summary>
    internal static unsafe void FreeNodeHolderS(Collections.NodeHolderS* holder)
    {
        delete((void*) *(((int*) holder)));
    }
    /// <summary>
    /// Node layout: bytes 0 and 4 each hold a node pointer (see GetNodeNextPtr), and byte 8 holds
    /// the element; this returns the link slot at byte 0.
    /// </summary>
    internal static unsafe Collections.NodeHolder2._Node** CastNodeToNodePtr(Collections.NodeHolder2._Node* _Pnode)
    {
        return ((Collections.NodeHolder2._Node**) _Pnode);
    }
    /// <summary>
    /// Address of the ISlideObject pointer stored at byte 8 of a list node; writing through it
    /// replaces the element without touching the links at bytes 0 and 4.
    /// </summary>
    internal static unsafe NpLib.ISlideObject** GetNodeValuePtr(Collections.NodeHolder2._Node* _Pnode)
    {
        return ((NpLib.ISlideObject**) (((int) _Pnode) + 8));
    }
    /// <summary>
    /// Allocates a 4-byte block, writes the holder's own address into it, then stores the block's
    /// address in the holder's first word, so holder and block point at each other. FreeAllocHolder
    /// releases this block. The _Al allocator is not consulted.
    /// </summary>
    internal static unsafe Collections.AllocHolder* AllocAuxHolder(Collections.AllocHolder* holder, Collections.AllocatorBase* _Al)
    {
        void* pvFrameHandle = @new(4);
        Collections._Aux_cont* auxCont = null;
        bool constructed = false;
        try
        {
            // A null block is tolerated: auxCont stays null and the holder's first word receives 0
            // below.
            if (pvFrameHandle != null)
            {
                *((int*) pvFrameHandle) = (int) holder;
                auxCont = (Collections._Aux_cont*) pvFrameHandle;
            }
            constructed = true;
        }
        finally
        {
            // constructed is false here only when an exception left the try block; on normal exit
            // the block is kept and linked into the holder.
            if (!constructed)
            {
                delete(pvFrameHandle, pvFrameHandle);
            }
        }
        *((int*) holder) = (int) auxCont;
        return holder;
    }
    /// <summary>
    /// Frees the block linked in by AllocAftHolder.
    /// </summary>
    internal static unsafe void FreeAllocHolderT(Collections.AllocHolderT* holder)
    {
        delete((void*) *(((int*) holder)));
    }
    /// <summary>
    /// The allocator types carry no state here, so initialising and assigning them only return the
    /// target pointer.
    /// </summary>
    internal static unsafe Collections.AllocatorBase* InitAllocatorBase(Collections.AllocatorBase* allocator)
    {
        return allocator;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe Collections.AllocatorBase* AssignAllocatorBase(Collections.AllocatorBase* allocator, Collections.AllocatorBase* other)
    {
        return allocator;
    }
    /// <summary>
    /// Builds an iterator at a given node: the container word is cleared, the node pointer stored,
    /// then the container word copied from _Plist's first word. The copy follows the null check, so
    /// _Plist must be non-null by the time it runs.
    /// </summary>
    internal static unsafe Collections.ListHead.ListIterator* InitListIteratorFromNode(Collections.ListHead.ListIterator* iterator, Collections.NodeHolder2._Node* _Pnode, Collections.ListHead* _Plist)
    {
        *((int*) iterator) = 0;
        *((int*) (((int) iterator) + 4)) = (int) _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *((int*) iterator) = *((int*) _Plist);
        return iterator;
    }
    /// <summary>
    /// Returns true when both iterators point at the same node, under the same container
    /// precondition as IteratorEquals, which returns the opposite result for the same inputs.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CompareIterators(Collections.ListHead.ListIterator* iterator, Collections.ListHead.ListIterator* _Right)
    {
        int container = *((int*) iterator);
        if ((container == 0) || (container != *((int*) _Right)))
        {
            _invalid_parameter_noinfo();
        }
        return *((int*) (((int) iterator) + 4)) == *((int*) (((int) _Right) + 4));
    }
    /// <summary>
    /// Const counterpart of InitListIteratorFromNode, with the same order of writes and the same
    /// non-null requirement on _Plist.
    /// </summary>
    internal static unsafe Collections.ListHead.ConstListIterator* InitConstIteratorFromNode(Collections.ListHead.ConstListIterator* iterator, Collections.NodeHolder2._Node* _Pnode, Collections.ListHead* _Plist)
    {
        *((int*) iterator) = 0;
        *((int*) (((int) iterator) + 4)) = (int) _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *((int*) iterator) = *((int*) _Plist);
        return iterator;
    }
    /// <summary>
    /// gvj receives the const iterator through a cast, so it must keep ListIterator's layout.
    /// </summary>
    internal static unsafe Collections.ListHead.ConstListIterator* ResetConstIterator(Collections.ListHead.ConstListIterator* iterator)
    {
        gvj((Collections.ListHead.ListIterator*) iterator);
        return iterator;
    }
    /// <summary>
    /// Same cast as ResetConstIterator; the holder must begin with a ListIterator layout.
    /// </summary>
    internal static unsafe Collections.IteratorHolderA* ResetHolderA(Collections.IteratorHolderA* holder)
    {
        gvj((Collections.ListHead.ListIterator*) holder);
        return holder;
    }
    /// <summary>
    /// Same copy as InitIteratorFromList, for ContainerBase: word 0 becomes the container word, and
    /// the word at byte 20 becomes the node pointer.
    /// </summary>
    internal static unsafe Collections.ContainerBase.ContainerConstIterator* InitContainerIterator(Collections.ContainerBase* container, Collections.ContainerBase.ContainerConstIterator* iterator)
    {
        *((int*) (((int) iterator) + 4)) = *((int*) (((int) container) + 20));
        *((int*) iterator) = *((int*) container);
        return iterator;
    }
    internal static unsafe Collections.ContainerBase.ContainerIterator* InitContainerIterator(Collections.ContainerBase* container, Collections.ContainerBase.ContainerIterator* iterator)
    {
        *((int*) (((int) iterator) + 4)) = *((int*) (((int) container) + 20));
        *((int*) iterator) = *((int*) container);
        return iterator;
    }
    /// <summary>
    /// Same mutual-link allocation as AllocAuxHolder, for AllocHolderN; FreeAllocHolderN releases
    /// the block.
    /// </summary>
    internal static unsafe Collections.AllocHolderN* AllocAfnHolder(Collections.AllocHolderN* holder, Collections.AllocatorI* _Al)
    {
        void* pvFrameHandle = @new(4);
        Collections._Aux_cont* auxCont = null;
        bool constructed = false;
        try
        {
            if (pvFrameHandle != null)
            {
                *((int*) pvFrameHandle) = (int) holder;
                auxCont = (Collections._Aux_cont*) pvFrameHandle;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(pvFrameHandle, pvFrameHandle);
            }
        }
        *((int*) holder) = (int) auxCont;
        return holder;
    }
    /// <summary>
    /// Frees the block linked in by AllocAfuHolder.
    /// </summary>
    internal static unsafe void FreeAfuHolder(Collections.AllocHolderU* holder)
    {
        delete((void*) *(((int*) holder)));
    }
    internal static unsafe Collections.AllocatorI* InitAllocatorI(Collections.AllocatorI* allocator)
    {
        return allocator;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe Collections.AllocatorI* AssignAllocatorI(Collections.AllocatorI* allocator, Collections.AllocatorI* other)
    {
        return allocator;
    }
    /// <summary>
    /// Returns the link slot at byte 4 of a node; together with CastNodeToNodePtr's slot at byte 0,
    /// these are a node's two links.
    /// </summary>
    internal static unsafe Collections.NodeHolder2._Node** GetNodeNextPtr(Collections.NodeHolder2._Node* _Pnode)
    {
        return ((Collections.NodeHolder2._Node**) (((int) _Pnode) + 4));
    }
    /// <summary>
    /// Same mutual-link allocation as AllocAuxHolder, for AllocHolderO; FreeAllocHolderO releases
    /// the block.
    /// </summary>
    internal static unsafe Collections.AllocHolderO* AllocAfoHolder(Collections.AllocHolderO* holder, Collections.AllocatorBase* _Al)
    {
        void* pvFrameHandle = @new(4);
        Collections._Aux_cont* auxCont = null;
        bool constructed = false;
        try
        {
            if (pvFrameHandle != null)
            {
                *((int*) pvFrameHandle) = (int) holder;
                auxCont = (Collections._Aux_cont*) pvFrameHandle;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(pvFrameHandle, pvFrameHandle);
            }
        }
        *((int*) holder) = (int) auxCont;
        return holder;
    }
    internal static unsafe void FreeNodeAfv(Collections.AllocatorV* allocator, Collections.NodeHolder2._Node* _Ptr, uint count)
    {
        delete((void*) ((int) _Ptr));
    }
    internal static unsafe void NoopNodeRelease(Collections.AllocatorV* allocator, Collections.NodeHolder2._Node* _Ptr)
    {
    }
    /// <summary>
    /// Copies the 32-bit node pointer held at _Val into the slot at _Ptr; a null _Ptr makes the
    /// call do nothing, while _Val is read whenever _Ptr is non-null.
    /// </summary>
    internal static unsafe void AssignNodePtr(Collections.AllocatorW* allocator, Collections.NodeHolder2._Node** _Ptr, Collections.NodeHolder2._Node** _Val)
    {
        if (_Ptr != null)
        {
            *((int*) _Ptr) = *((int*) _Val);
        }
    }
    internal static unsafe void NoopNodePtr(Collections.AllocatorW* allocator, Collections.NodeHolder2._Node** _Ptr)
    {
    }
    /// <summary>
    /// Reads the node pointer from the iterator's second word, which InitIteratorFromList copies
    /// from the list's byte-20 word.
    /// </summary>
    internal static unsafe Collections.NodeHolder2._Node* GetIteratorNode(Collections.ListHead.ListIterator* iterator)
    {
        return ((Collections.NodeHolder2._Node*) *((int*) (((int) iterator) + 4)));
    }
    /// <summary>
    /// NodeHolderS nodes share the link layout of NodeHolder2 nodes, with link slots at bytes 0 and
    /// 4; their payload at byte 8 is a tagRECT (see GetRectFromNode).
    /// </summary>
    internal static unsafe Collections.NodeHolderS._Node** CastAfsNode(Collections.NodeHolderS._Node* _Pnode)
    {
        return ((Collections.NodeHolderS._Node**) _Pnode);
    }
    internal static unsafe Collections.NodeHolderS._Node** GetAfsNodeNextPtr(Collections.NodeHolderS._Node* _Pnode)
    {
        return ((Collections.NodeHolderS._Node**) (((int) _Pnode) + 4));
    }
    /// <summary>
    /// Same mutual-link allocation as AllocAuxHolder, for AllocHolderQ; FreeAllocHolderQ releases
    /// the block.
    /// </summary>
    internal static unsafe Collections.AllocHolderQ* AllocAfqHolder(Collections.AllocHolderQ* holder, Collections.AllocatorI* _Al)
    {
        void* pvFrameHandle = @new(4);
        Collections._Aux_cont* auxCont = null;
        bool constructed = false;
        try
        {
            if (pvFrameHandle != null)
            {
                *((int*) pvFrameHandle) = (int) holder;
                auxCont = (Collections._Aux_cont*) pvFrameHandle;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(pvFrameHandle, pvFrameHandle);
            }
        }
        *((int*) holder) = (int) auxCont;
        return holder;
    }
    internal static unsafe void FreeAfxNode(Collections.AllocatorX* allocator, Collections.NodeHolderS._Node* _Ptr, uint count)
    {
        delete((void*) ((int) _Ptr));
    }
    /// <summary>
    /// Same null-guarded copy as AssignNodePtr, applied to NodeHolderS node slots.
    /// </summary>
    internal static unsafe void AssignAfsNodePtr(Collections.AllocatorY* allocator, Collections.NodeHolderS._Node** _Ptr, Collections.NodeHolderS._Node** _Val)
    {
        if (_Ptr != null)
        {
            *((int*) _Ptr) = *((int*) _Val);
        }
    }
    internal static unsafe void NoopAfsNodePtr(Collections.AllocatorY* allocator, Collections.NodeHolderS._Node** _Ptr)
    {
    }
    /// <summary>
    /// Like InitConstIteratorFromNode, but for ContainerBase iterators over NodeHolderS nodes;
    /// _Plist must be non-null before its first word is copied.
    /// </summary>
    internal static unsafe Collections.ContainerBase.ContainerConstIterator* InitAeyFromNode(Collections.ContainerBase.ContainerConstIterator* iterator, Collections.NodeHolderS._Node* _Pnode, Collections.ContainerBase* _Plist)
    {
        *((int*) iterator) = 0;
        *((int*) (((int) iterator) + 4)) = (int) _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *((int*) iterator) = *((int*) _Plist);
        return iterator;
    }
    /// <summary>
    /// Mutable twin of InitAeyFromNode, with the same order of writes.
    /// </summary>
    internal static unsafe Collections.ContainerBase.ContainerIterator* InitAexFromNode(Collections.ContainerBase.ContainerIterator* iterator, Collections.NodeHolderS._Node* _Pnode, Collections.ContainerBase* _Plist)
    {
        *((int*) iterator) = 0;
        *((int*) (((int) iterator) + 4)) = (int) _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *((int*) iterator) = *((int*) _Plist);
        return iterator;
    }
    /// <summary>
    /// Reads the NodeHolderS node pointer from the iterator's second word.
    /// </summary>
    internal static unsafe Collections.NodeHolderS._Node* GetAexNode(Collections.ContainerBase.ContainerIterator* iterator)
    {
        return ((Collections.NodeHolderS._Node*) *((int*) (((int) iterator) + 4)));
    }
    /// <summary>
    /// Clears the first word only, without freeing anything.
    /// </summary>
    internal static unsafe Collections.HolderZ* ResetAfzHolder(Collections.HolderZ* holder)
    {
        *((int*) holder) = 0;
        return holder;
    }
    internal static unsafe Collections.HolderA2* ResetAgaHolder(Collections.HolderA2* holder)
    {
        *((int*) holder) = 0;
        return holder;
    }
    /// <summary>
    /// Returns the fixed limit 0x3fffffff whatever list is passed; MaxSizeAfb returns the same
    /// value, while MaxSizeAew and MaxSizeAfi return 0xfffffff.
    /// </summary>
    internal static unsafe uint MaxListSizeAet(Collections.ListHead* list)
    {
        return 0x3fffffff;
    }
    /// <summary>
    /// Same mutual-link allocation as AllocAuxHolder, applied to a NodeHolder2; FreeNodeHolder
    /// releases the block.
    /// </summary>
    internal static unsafe Collections.NodeHolder2* AllocAfrHolder(Collections.NodeHolder2* holder, Collections.AllocatorBase* _Al)
    {
        void* pvFrameHandle = @new(4);
        Collections._Aux_cont* auxCont = null;
        bool constructed = false;
        try
        {
            if (pvFrameHandle != null)
            {
                *((int*) pvFrameHandle) = (int) holder;
                auxCont = (Collections._Aux_cont*) pvFrameHandle;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(pvFrameHandle, pvFrameHandle);
            }
        }
        *((int*) holder) = (int) auxCont;
        return holder;
    }
    /// <summary>
    /// Same null-guarded pointer copy as AssignNodePtr, for an ISlideObject pointer slot.
    /// </summary>
    internal static unsafe void AssignSlideObjectPtr(Collections.AllocatorBase* allocator, NpLib.ISlideObject** _Ptr, NpLib.ISlideObject** _Val)
    {
        if (_Ptr != null)
        {
            *((int*) _Ptr) = *((int*) _Val);
        }
    }
    /// <summary>
    /// Returns the tagRECT payload at byte 8 of a NodeHolderS node by address, so writes through it
    /// change the node in place.
    /// </summary>
    internal static unsafe tagRECT* GetRectFromNode(Collections.NodeHolderS._Node* _Pnode)
    {
        return ((tagRECT*) (((int) _Pnode) + 8));
    }
    internal static unsafe uint MaxSizeAew(Collections.ContainerBase* container)
    {
        return 0xfffffff;
    }
    /// <summary>
    /// Same mutual-link allocation as AllocAuxHolder, for a NodeHolderS; FreeNodeHolderS releases
    /// the block.
    /// </summary>
    internal static unsafe Collections.NodeHolderS* AllocAfsHolder(Collections.NodeHolderS* holder, Collections.AllocatorI* _Al)
    {
        void* pvFrameHandle = @new(4);
        Collections._Aux_cont* auxCont = null;
        bool constructed = false;
        try
        {
            if (pvFrameHandle != null)
            {
                *((int*) pvFrameHandle) = (int) holder;
                auxCont = (Collections._Aux_cont*) pvFrameHandle;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(pvFrameHandle, pvFrameHandle);
            }
        }
        *((int*) holder) = (int) auxCont;
        return holder;
    }
    internal static unsafe void NoopAfxNodePtr(Collections.AllocatorX* _Charalloc, Collections.NodeHolderS._Node* _Ptr)
    {
    }
    /// <summary>
    /// Same mutual-link allocation as AllocAuxHolder, for AllocHolderT; FreeAllocHolderT releases
    /// the block.
    /// </summary>
    internal static unsafe Collections.AllocHolderT* AllocAftHolder(Collections.AllocHolderT* holder, Collections.AllocatorBase* _Al)
    {
        void* pvFrameHandle = @new(4);
        Collections._Aux_cont* auxCont = null;
        bool constructed = false;
        try
        {
            if (pvFrameHandle != null)
            {
                *((int*) pvFrameHandle) = (int) holder;
                auxCont = (Collections._Aux_cont*) pvFrameHandle;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(pvFrameHandle, pvFrameHandle);
            }
        }
        *((int*) holder) = (int) auxCont;
        return holder;
    }
    internal static unsafe uint MaxSizeAfb(Collections.AllocatorBase* allocator)
    {
        return 0x3fffffff;
    }
    /// <summary>
    /// Same mutual-link allocation as AllocAuxHolder, for AllocHolderU; FreeAfuHolder releases the
    /// block.
    /// </summary>
    internal static unsafe Collections.AllocHolderU* AllocAfuHolder(Collections.AllocHolderU* holder, Collections.AllocatorI* _Al)
    {
        void* pvFrameHandle = @new(4);
        Collections._Aux_cont* auxCont = null;
        bool constructed = false;
        try
        {
            if (pvFrameHandle != null)
            {
                *((int*) pvFrameHandle) = (int) holder;
                auxCont = (Collections._Aux_cont*) pvFrameHandle;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(pvFrameHandle, pvFrameHandle);
            }
        }
        *((int*) holder) = (int) auxCont;
        return holder;
    }
    internal static unsafe uint MaxSizeAfi(Collections.AllocatorI* allocator)
    {
        return 0xfffffff;
    }
    /// <summary>
    /// The three iterators are passed to gxg by value, together with a fresh forward_iterator_tag.
    /// </summary>
    internal static unsafe void InsertRangeAew(Collections.ContainerBase* container, Collections.ContainerBase.ContainerIterator _Where, Collections.ContainerBase.ContainerIterator _First, Collections.ContainerBase.ContainerIterator _Last)
    {
        Collections.forward_iterator_tag tag = new Collections.forward_iterator_tag();
        gxg(container, _Where, _First, _Last, tag);
    }
    internal static unsafe Collections.AllocatorW* GetAfwAllocator(Collections.AllocatorW* allocator, Collections.AllocatorBase* other)
    {
        return allocator;
    }
    internal static unsafe void NoopAfrNode(Collections.NodeHolder2._Node* _Ptr)
    {
    }
    /// <summary>
    /// Allocator-free form of AssignNodePtr: the pointer at _Val is copied only when _Ptr is
    /// non-null.
    /// </summary>
    internal static unsafe void AssignAfrNodePtr(Collections.NodeHolder2._Node** _Ptr, Collections.NodeHolder2._Node** _Val)
    {
        if (_Ptr != null)
        {
            *((int*) _Ptr) = *((int*) _Val);
        }
    }
    internal static unsafe void NoopAfrNodePtr(Collections.NodeHolder2._Node** _Ptr)
    {
    }
    internal static unsafe Collections.AllocatorY* GetAfyAllocator(Collections.AllocatorY* allocator, Collections.AllocatorI* other)
    {
        return allocator;
    }
    /// <summary>
    /// Allocator-free null-guarded copy for NodeHolderS node slots.
    /// </summary>
    internal static unsafe void AssignAfsNodeSlot(Collections.NodeHolderS._Node** _Ptr, Collections.NodeHolderS._Node** _Val)
    {
        if (_Ptr != null)
        {
            *((int*) _Ptr) = *((int*) _Val);
        }
    }
    internal static unsafe void NoopAfsNodeSlot(Collections.NodeHolderS._Node** _Ptr)
    {
    }
    internal static unsafe Collections.AllocatorV* GetAfvAllocator(Collections.AllocatorV* allocator, Collections.AllocatorBase* other)
    {
        return allocator;
    }
    /// <summary>
    /// Allocator-free null-guarded copy for ISlideObject pointer slots.
    /// </summary>
    internal static unsafe void AssignSlideObjectSlot(NpLib.ISlideObject** _Ptr, NpLib.ISlideObject** _Val)
    {
        if (_Ptr != null)
        {
            *((int*) _Ptr) = *((int*) _Val);
        }
    }
    internal static unsafe Collections.AllocatorX* GetAfxAllocator(Collections.AllocatorX* allocator, Collections.AllocatorI* other)
    {
        return allocator;
    }
    internal static unsafe void NoopAfsNode(Collections.NodeHolderS._Node* _Ptr)
    {
    }
    /// <summary>
    /// Both overloads return the pool pointer they were given, whichever allocator is passed.
    /// </summary>
    internal static unsafe Collections.PresentationPool* GetUpAllocatorB(Collections.PresentationPool* pool, Collections.AllocatorBase* allocator)
    {
        return pool;
    }
    internal static unsafe Collections.PresentationPool* GetUpAllocatorI(Collections.PresentationPool* pool, Collections.AllocatorI* allocator)
    {
        return pool;
    }
    internal static unsafe Collections.bidirectional_iterator_tag* GetBidirectionalAex(Collections.bidirectional_iterator_tag* tag, Collections.ContainerBase.ContainerIterator* iterator)
    {
        return tag;
    }
    /// <summary>
    /// Inequality test for ContainerBase iterators: returns true when the node words differ, after
    /// the same nonzero, matching container check as IteratorEquals.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AexEquals(Collections.ContainerBase.ContainerIterator* iterator, Collections.ContainerBase.ContainerIterator* _Right)
    {
        int container = *((int*) iterator);
        if ((container == 0) || (container != *((int*) _Right)))
        {
            _invalid_parameter_noinfo();
        }
        return *((int*) (((int) iterator) + 4)) != *((int*) (((int) _Right) + 4));
    }
    /// <summary>
    /// Equality counterpart of AexEquals: returns true when the node words match.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AexIteratorsEqual(Collections.ContainerBase.ContainerIterator* iterator, Collections.ContainerBase.ContainerIterator* _Right)
    {
        int container = *((int*) iterator);
        if ((container == 0) || (container != *((int*) _Right)))
        {
            _invalid_parameter_noinfo();
        }
        return *((int*) (((int) iterator) + 4)) == *((int*) (((int) _Right) + 4));
    }
    /// <summary>
    /// Tests a GDI+ integer Rect laid out as X, Y, Width, Height at bytes 0, 4, 8 and 12. The range
    /// is half-open, so the left and top edges are inside and the right and bottom edges outside.
    /// Example: X=10 and Width=5 accept x from 10 to 14 and reject x=15. A width or height of zero
    /// or less contains no point. Returns 1 or 0 rather than a bool.
    /// </summary>
    internal static unsafe int RectContainsPoint(Gdiplus.Rect* rect, int x, int y)
    {
        int left = *((int*) rect);
        if ((x >= left) && 
            (x < (*((int*) (((int) rect) + 8)) + left)))
        {
            int top = *((int*) (((int) rect) + 4));
            if ((y >= top) && 
                (y < (*((int*) (((int) rect) + 12)) + top)))
            {
                return 1;
            }
        }
        return 0;
    }
    /// <summary>
    /// Bounding union of two RectF values: it takes the larger right and bottom edges and the
    /// smaller left and top edges, then rebuilds width and height from them. Example: (0,0,10,10)
    /// and (5,5,10,10) give (0,0,15,15) and return 1. Every input is read before result is written,
    /// so result may be the same pointer as first or second.
    /// </summary>
    internal static unsafe int UnionRectF(Gdiplus.RectF* result, Gdiplus.RectF* first, Gdiplus.RectF* second)
    {
        float right;
        float bottom;
        float left;
        float top;
        float firstRight = *((float*) (((int) first) + 8)) + *((float*) first);
        float secondRight = *((float*) (((int) second) + 8)) + *((float*) second);
        if (firstRight > secondRight)
        {
            right = firstRight;
        }
        else
        {
            right = secondRight;
        }
        float firstBottom = *((float*) (((int) first) + 12)) + *((float*) (((int) first) + 4));
        float secondBottom = *((float*) (((int) second) + 12)) + *((float*) (((int) second) + 4));
        if (firstBottom > secondBottom)
        {
            bottom = firstBottom;
        }
        else
        {
            bottom = secondBottom;
        }
        if (*((float*) first) < *((float*) second))
        {
            left = *((float*) first);
        }
        else
        {
            left = *((float*) second);
        }
        if (*((float*) (((int) first) + 4)) < *((float*) (((int) second) + 4)))
        {
            top = *((float*) (((int) first) + 4));
        }
        else
        {
            top = *((float*) (((int) second) + 4));
        }
        *((float*) result) = left;
        *((float*) (((int) result) + 4)) = top;
        float width = right - left;
        *((float*) (((int) result) + 8)) = width;
        float height = bottom - top;
        *((float*) (((int) result) + 12)) = height;
        // Returns 1 only when both sizes exceed 1.1920929E-07f, the float epsilon; the result
        // rectangle has been written either way.
        return (!(width <= 1.1920929E-07f) && !(height <= 1.1920929E-07f)) ? 1 : 0;
    }
    /// <summary>
    /// Right edge as X plus Width; X=2.5 with Width=4 gives 6.5.
    /// </summary>
    internal static unsafe float RectFRight(Gdiplus.RectF* rect)
    {
        return *((float*) (((int) rect) + 8)) + *((float*) rect);
    }
    /// <summary>
    /// Bottom edge as Y plus Height, computed the same way as RectFRight.
    /// </summary>
    internal static unsafe float RectFBottom(Gdiplus.RectF* rect)
    {
        return *((float*) (((int) rect) + 12)) + *((float*) (((int) rect) + 4));
    }
    internal static unsafe float RectFLeft(Gdiplus.RectF* rect)
    {
        return *((float*) rect);
    }
    internal static unsafe float RectFTop(Gdiplus.RectF* rect)
    {
        return *((float*) (((int) rect) + 4));
    }
    /// <summary>
    /// Returns 1, meaning empty, when the width or height is at most 1.1920929E-07f, negative sizes
    /// included; Width=0 with Height=10 gives 1. This is the inverse of the success value of
    /// UnionRectF and IntersectRectF.
    /// </summary>
    internal static unsafe int RectFIsEmpty(Gdiplus.RectF* rect)
    {
        return (!(*((float*) (((int) rect) + 8)) <= 1.1920929E-07f) && 
            !(*((float*) (((int) rect) + 12)) <= 1.1920929E-07f)) ? 0 : 1;
    }
    /// <summary>
    /// Overlap of two RectF values: it takes the smaller right and bottom edges and the larger left
    /// and top edges. Example: (0,0,10,10) and (5,5,10,10) give (5,5,5,5) and return 1. Disjoint
    /// inputs such as (0,0,2,2) and (5,5,2,2) still write (5,5,-3,-3) and return 0, so check the
    /// return before using result. Every input is read before result is written, so result may
    /// alias an input.
    /// </summary>
    internal static unsafe int IntersectRectF(Gdiplus.RectF* result, Gdiplus.RectF* first, Gdiplus.RectF* second)
    {
        float right;
        float bottom;
        float left;
        float top;
        float firstRight = *((float*) (((int) first) + 8)) + *((float*) first);
        float secondRight = *((float*) (((int) second) + 8)) + *((float*) second);
        if (firstRight < secondRight)
        {
            right = firstRight;
        }
        else
        {
            right = secondRight;
        }
        float firstBottom = *((float*) (((int) first) + 12)) + *((float*) (((int) first) + 4));
        float secondBottom = *((float*) (((int) second) + 12)) + *((float*) (((int) second) + 4));
        if (firstBottom < secondBottom)
        {
            bottom = firstBottom;
        }
        else
        {
            bottom = secondBottom;
        }
        if (*((float*) first) > *((float*) second))
        {
            left = *((float*) first);
        }
        else
        {
            left = *((float*) second);
        }
        if (*((float*) (((int) first) + 4)) > *((float*) (((int) second) + 4)))
        {
            top = *((float*) (((int) first) + 4));
        }
        else
        {
            top = *((float*) (((int) second) + 4));
        }
        *((float*) result) = left;
        *((float*) (((int) result) + 4)) = top;
        float width = right - left;
        *((float*) (((int) result) + 8)) = width;
        float height = bottom - top;
        *((float*) (((int) result) + 12)) = height;
        return (!(width <= 1.1920929E-07f) && !(height <= 1.1920929E-07f)) ? 1 : 0;
    }
    internal static double AbsoluteValue(double _X)
    {
        return System.Math.Abs(_X);
    }
    /// <summary>
    /// Stores a double at byte 0x40; SetSecondsBeforeErasing uses the next 8 bytes at 0x48, so the
    /// two values sit side by side without overlapping.
    /// </summary>
    internal static unsafe void SetSecondsBeforeShowing(NpLib.Protected.CObj* obj, double dbSecondsBeforeShowing)
    {
        *(double*)(((int) obj) + 0x40) = dbSecondsBeforeShowing;
    }
    internal static unsafe void SetSecondsBeforeErasing(NpLib.Protected.CObj* obj, double dbSecondsBeforeErasing)
    {
        *(double*)(((int) obj) + 0x48) = dbSecondsBeforeErasing;
    }
    /// <summary>
    /// Sets the byte at 0x68 (104) to 1; nothing in this code clears it again.
    /// </summary>
    internal static unsafe void SetFlag104(NpLib.Protected.CObj* obj)
    {
        *((sbyte*) (((int) obj) + 0x68)) = 1;
    }
    /// <summary>
    /// Accepts only .jpg, .bmp, .gif, .png, .tiff and .tif, compared after lowering case, so
    /// "Photo.PNG" passes while ".jpeg" returns false without the file being opened. On success
    /// both outputs hold the image size, and true is returned even when a dimension is zero, which
    /// is only traced. An exception while loading is traced between "-o-o-" lines and gives false.
    /// The image is disposed before the method returns.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetImageDimensions(char* pwszImageFile, int* piWidth, int* piHeight)
    {
        // pwszImageFile must be a NUL-terminated UTF-16 string; new string(char*) reads up to the
        // first NUL.
        string imageFile = new string(pwszImageFile);
        string extension = Path.GetExtension(imageFile).ToLower();
        if ((string.Compare(extension, ".jpg") != 0) && 
            ((string.Compare(extension, ".bmp") != 0) && 
            ((string.Compare(extension, ".gif") != 0) && 
            ((string.Compare(extension, ".png") != 0) && 
            ((string.Compare(extension, ".tiff") != 0) && 
            (string.Compare(extension, ".tif") != 0))))))
        {
            return false;
        }
        try
        {
            using (Image image = Image.FromFile(imageFile))
            {
                if (image == null)
                {
                    Trace.WriteLine("Cannot load image");
                    return false;
                }
                *piWidth = image.Width;
                int height = image.Height;
                *piHeight = height;
                // Zero dimensions are reported through Trace but still count as success.
                if ((*piWidth == 0) || 
                    (height == 0))
                {
                    Trace.WriteLine(string.Format("Cannot load image {0}", imageFile));
                }
                return true;
            }
        }
        catch (Exception exception)
        {
            // Any exception from Image.FromFile or the size reads ends up here; the outputs are
            // written only after the image has loaded.
            Trace.WriteLine("-o-o-");
            Trace.WriteLine(string.Format("GetBitmapDimensions({0})", imageFile));
            Trace.WriteLine(exception.ToString());
            Trace.WriteLine("-o-o-");
        }
        return false;
    }
    internal static unsafe CObj* CreateCObjFromSource(CObj* source)
    {
        CObj* pCo = ((CObj*)@new(0xb0));
        CObj* result = null;
        bool constructed = false;
        try
        {
            if (pCo != null)
            {
                result = hac(pCo, source);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*) pCo);
            }
        }
        return result;
    }
    /// <summary>
    /// The three SetObjectContents overloads write different int slots: the image at byte 48 (0x30,
    /// read back by GetContentsImage), the file text at byte 52, and the multimedia at byte 36
    /// (0x24, read back by GetMultiMedia). Setting one leaves the others as they were.
    /// </summary>
    internal static unsafe void SetObjectContents(NpLib.Protected.CObj* obj, IObjContentsImage* piContentImage)
    {
        *(((int*) obj) + 12) = (int) piContentImage;
    }
    internal static unsafe void SetObjectContents(NpLib.Protected.CObj* obj, IObjContentsFromFileText* piFromFileText)
    {
        *(((int*) obj) + 13) = (int) piFromFileText;
    }
    internal static unsafe void SetObjectContents(NpLib.Protected.CObj* obj, IObjMultiMedia* piMultimedia)
    {
        *(((int*) obj) + 9) = (int) piMultimedia;
    }
    /// <summary>
    /// Border style and thickness go to adjacent int slots at bytes 84 and 88; the uint thickness
    /// is stored through an int cast, which keeps its bits.
    /// </summary>
    internal static unsafe void SetBorderStyle(NpLib.Protected.CObj* obj, EnBorderStyle enBorderStyle, uint uiThickness)
    {
        *(((int*) obj) + 0x15) = (int) enBorderStyle;
        *(((int*) obj) + 0x16) = (int) uiThickness;
    }
    /// <summary>
    /// The name lives at byte 4, and SetObjectName hands this same slot to jqj.
    /// </summary>
    internal static unsafe Collections.KeyValue* GetObjNameSlot(NpLib.Protected.CObj* obj)
    {
        return ((Collections.KeyValue*) (((int) obj) + 4));
    }
    internal static unsafe IObjContentsImage* GetContentsImage(NpLib.Protected.CObj* obj)
    {
        return *((IObjContentsImage**) (((int) obj) + 0x30));
    }
    internal static unsafe IObjMultiMedia* GetMultiMedia(NpLib.Protected.CObj* obj)
    {
        return *((IObjMultiMedia**) (((int) obj) + 0x24));
    }
    /// <summary>
    /// Reads the pointer word at byte 60, which is int slot 15.
    /// </summary>
    internal static unsafe IEffect* GetEffect(NpLib.Protected.CObj* obj)
    {
        return *((IEffect**) (((int) obj) + 60));
    }
    internal static unsafe void DrawObject(NpLib.Protected.CObj* obj, HWND__* hWndDrawTarget, HDC__* hScreenDC, int iZOrder, float fXScale, float fYScale, [MarshalAs(UnmanagedType.U1)] bool bEffectsStarted, [MarshalAs(UnmanagedType.U1)] bool bAnimations, [MarshalAs(UnmanagedType.U1)] bool bInvalidate, IFindIntersectingObjects* piFinder)
    {
    }
    internal static unsafe void SetObjectName(NpLib.Protected.CObj* obj, char* pwszName)
    {
        jqj((Collections.KeyValue*) (((int) obj) + 4), pwszName);
    }
    /// <summary>
    /// Stores the shape pointer at byte 32, which is int slot 8, just below the multimedia slot at
    /// byte 36.
    /// </summary>
    internal static unsafe void SetShape(NpLib.Protected.CObj* obj, IObjShape* piShape)
    {
        *(((int*) obj) + 8) = (int) piShape;
    }
    /// <summary>
    /// Sets byte 168. Objects created here are 176 bytes, so this byte lies in the last 8 bytes,
    /// beside SetChannelMapFlags' int at byte 172.
    /// </summary>
    internal static unsafe void SetFlag168(NpLib.Protected.CObj* obj)
    {
        *(((sbyte*) obj) + 168) = 1;
    }
    /// <summary>
    /// Width and height are right minus left and bottom minus top, and hbz is called only when both
    /// are nonzero. A RECT with left=10 and right=10 is skipped, while left=10 and right=9 gives
    /// -1, which the uint cast turns into 4294967295.
    /// </summary>
    internal static unsafe void SetBoundsFromRect(NpLib.Protected.CObj* obj, tagRECT* r)
    {
        int width = r->right - r->left;
        int height = r->bottom - r->top;
        if ((width != 0) && 
            (height != 0))
        {
            hbz(obj, (uint) width, (uint) height);
        }
    }
    /// <summary>
    /// The slot at byte 96 holds a memory DC and the slot at byte 100 the object to select back
    /// into it. Selecting that object returns the one currently selected, which is then deleted,
    /// since GDI cannot delete a bitmap while a DC has it selected. The DC itself is deleted next
    /// and its slot zeroed, so a second call does nothing.
    /// </summary>
    internal static unsafe void ReleaseBitmapDc(NpLib.Protected.CObj* obj)
    {
        uint bitmapDc = *(((uint*) obj) + 0x18);
        if (bitmapDc != 0)
        {
            HBITMAP__* previousBitmap = (HBITMAP__*) SelectObject(bitmapDc, *(((int*) obj) + 0x19));
            if (previousBitmap != null)
            {
                DeleteObject((void*) previousBitmap);
            }
            DeleteDC(*(((int*) obj) + 0x18));
            *(((int*) obj) + 0x18) = 0;
        }
    }
    /// <summary>
    /// Writes int slot 43, which is byte 172.
    /// </summary>
    internal static unsafe void SetChannelMapFlags(NpLib.Protected.CObj* obj, int channelMapFlags)
    {
        *(((int*) obj) + 0x2b) = channelMapFlags;
    }
    /// <summary>
    /// Same guarded allocation as CreateCObjFromSource, but hac receives a name string. The CObj
    /// pointer is returned cast to ISlideObject*, so the interface must begin at the object's
    /// start.
    /// </summary>
    internal static unsafe ISlideObject* CreateNamedSlideObject(char* pszName)
    {
        CObj* pObj = ((CObj*)@new(0xb0));
        CObj* result = null;
        bool constructed = false;
        try
        {
            if (pObj != null)
            {
                result = hac(pObj, pszName);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*) pObj);
            }
        }
        return (ISlideObject*) result;
    }
    /// <summary>
    /// The Graphics layout has the native GDI+ handle in word 0 and the last failing status in word
    /// 1. A failure is recorded there and returned, while success returns Ok without clearing an
    /// earlier recorded error. DrawRectangle, TranslateWorldTransform and GetWorldTransform follow
    /// the same pattern.
    /// </summary>
    internal static unsafe Gdiplus.Status SetWorldTransform(Gdiplus.Graphics* graphics, Gdiplus.Matrix* matrix)
    {
        Gdiplus.Status status = GdipSetWorldTransform(*((int*) graphics), *((int*) matrix));
        if (status != Gdiplus.Status.Ok)
        {
            *((int*) (((int) graphics) + 4)) = (int) status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }
    internal static unsafe Gdiplus.Status DrawRectangle(Gdiplus.Graphics* graphics, Gdiplus.Pen* pen, float x, float y, float width, float height)
    {
        Gdiplus.Status status = GdipDrawRectangle(*((int*) graphics), *((int*) pen), x, y, width, height);
        if (status != Gdiplus.Status.Ok)
        {
            *((int*) (((int) graphics) + 4)) = (int) status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }
    /// <summary>
    /// Unpacks the RectF as X, Y, Width, Height from four consecutive floats before the native
    /// call.
    /// </summary>
    internal static unsafe Gdiplus.Status DrawRectangle(Gdiplus.Graphics* graphics, Gdiplus.Pen* pen, Gdiplus.RectF* rect)
    {
        Gdiplus.Status status = GdipDrawRectangle(*((int*) graphics), *((int*) pen), *(((float*) rect)), *(((float*) rect) + 1), *(((float*) rect) + 2), *(((float*) rect) + 3));
        if (status != Gdiplus.Status.Ok)
        {
            *((int*) (((int) graphics) + 4)) = (int) status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }
    /// <summary>
    /// Deletes the native pen in word 0 without clearing the word, so call it once per created pen.
    /// </summary>
    internal static unsafe void DeletePen(Gdiplus.Pen* pen)
    {
        GdipDeletePen(*(((int*) pen)));
    }
    /// <summary>
    /// Clears the native handle word, then lets GdipCreatePen1 write the new handle into it, with
    /// the width in world units. The returned status is stored in word 1 whether or not creation
    /// succeeded. The color's first 4 bytes are passed as its ARGB value.
    /// </summary>
    internal static unsafe Gdiplus.Pen* CreatePen2(Gdiplus.Pen* pen, Gdiplus.Color* color, float width)
    {
        *(((int*) pen)) = 0;
        uint argb = *((uint*) color);
        *(((int*) pen) + 1) = (int) GdipCreatePen1(argb, width, Gdiplus.Unit.UnitWorld, (Gdiplus.GpPen**) pen);
        return pen;
    }
    internal static unsafe Gdiplus.Status TranslateWorldTransform(Gdiplus.Graphics* graphics, float dx, float dy, Gdiplus.MatrixOrder order)
    {
        Gdiplus.Status status = GdipTranslateWorldTransform(*((int*) graphics), dx, dy, order);
        if (status != Gdiplus.Status.Ok)
        {
            *((int*) (((int) graphics) + 4)) = (int) status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }
    internal static unsafe Gdiplus.Status GetWorldTransform(Gdiplus.Graphics* graphics, Gdiplus.Matrix* matrix)
    {
        Gdiplus.Status status = GdipGetWorldTransform(*((int*) graphics), *((int*) matrix));
        if (status != Gdiplus.Status.Ok)
        {
            *((int*) (((int) graphics) + 4)) = (int) status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }
    /// <summary>
    /// Frees the native matrix held in word 0 without clearing the word, so call it once per
    /// handle.
    /// </summary>
    internal static unsafe void DeleteMatrix(Gdiplus.Matrix* matrix)
    {
        GdipDeleteMatrix(*(((int*) matrix)));
    }
    /// <summary>
    /// Stores the given pointer as the matrix's native handle word; DeleteMatrix later frees
    /// whatever is stored there.
    /// </summary>
    internal static unsafe void SetMatrixHandle(Gdiplus.Matrix* matrix, Gdiplus.Matrix* nativeMatrix)
    {
        *(((int*) matrix)) = (int) nativeMatrix;
    }
    internal static unsafe NpLib.ISchedule* Create_CSchedule(ushort* ausBlocks)
    {
        o.CSchedule* pCo = ((o.CSchedule*)@new(0x34));
        o.CSchedule* result = null;
        bool constructed = false;
        try
        {
            if (pCo != null)
            {
                result = hcv(pCo, ausBlocks);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*) pCo);
            }
        }
        return (NpLib.ISchedule*) result;
    }
    internal static unsafe void UpdateScheduleTime(o.CSchedule* schedule, long i64TimeNow, bool* pbShow, long* pi64TimeEvent)
    {
    }
    internal static unsafe void ScheduleNotify(o.CSchedule* schedule, Collections.NarrowStringBuilder* sfPattern)
    {
    }
    /// <summary>
    /// Writes 'X' into each byte below iSize-1, stopping after at most 336 of them, then writes a
    /// terminating NUL where it stopped. Example: iSize=5 gives "XXXX" plus NUL in 5 bytes, and
    /// iSize=1000 gives 336 X's with the NUL at index 336, so 337 bytes are written. With iSize of
    /// 1 or less only pszBuf[0] is written, so the buffer needs at least one byte.
    /// </summary>
    internal static unsafe sbyte* FillBufferWithX(sbyte* pszBuf, int iSize)
    {
        int index = 0;
        int limit = iSize - 1;
        while (index < limit)
        {
            pszBuf[index] = (sbyte) 'X';
            index++;
            if (index >= 336)
            {
                break;
            }
        }
        pszBuf[index] = (sbyte) '\0';
        return pszBuf;
    }
}
