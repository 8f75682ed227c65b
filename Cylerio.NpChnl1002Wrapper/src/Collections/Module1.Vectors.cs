/*
 * Supplies pointer-level helpers for a native channel layer: slot readers and zeroers for ATL
 * holder objects, a channel parse wrapped around a short-lived factory, a mapping between two
 * bandwidth-mode enums, and a keyword path finder. Most of the code is a hand-laid vector of
 * KeyValue* elements whose allocator sits at offset 8 and whose first, last and end pointers sit
 * at offsets 12, 16 and 20. Iterators over it keep their element pointer at offset 4 and check
 * every position against the container's first and last before reading or moving. Reserve and
 * clear set and reset the three pointers, while the fill and move helpers copy whole pointer
 * slots. The structs at the end expose fixed-size copy and destroy hooks that forward to native
 * routines.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.CompilerServices;
using Collections;

internal unsafe partial class Module1
{
    /// <summary>
    /// Reads the pointer held in the holder's first field; nothing is released or counted, so the
    /// holder keeps ownership.
    /// </summary>
    internal static unsafe ATL.HandleValue* ReadHandle(ATL.MediaEventHolder* a)
    {
        return *(ATL.HandleValue**)a;
    }

    /// <summary>
    /// Compares the stored pointer with pT by address only, so the result is true exactly when the
    /// holder's first field equals pT.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HandleEquals(ATL.MediaEventHolder* a, IMediaEvent* pT)
    {
        return *(IMediaEvent**)a == pT;
    }

    internal static unsafe ATL.HandleValueX* ReadHandleX(ATL.HandleSlotB* a)
    {
        return *(ATL.HandleValueX**)a;
    }

    /// <summary>
    /// True when the slot's first pointer field is null, which is the state the ZeroSlot helpers
    /// leave behind.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsHandleNull(ATL.HandleSlotB* a)
    {
        return *(void**)a == null;
    }

    internal static unsafe ATL.HandleValueZ* ReadSlot(ATL.HandleSlotC* a)
    {
        return *(ATL.HandleValueZ**)a;
    }

    /// <summary>
    /// Overwrites the first pointer field with null without releasing whatever it held, then
    /// returns the same address so the call can be chained. The other ZeroSlot helpers do the same
    /// for their holder types.
    /// </summary>
    internal static unsafe ATL.GraphBuilderHolder* ZeroSlotM(ATL.GraphBuilderHolder* a)
    {
        *(void**)a = null;
        return a;
    }

    internal static unsafe ATL.BaseFilterHolder* ZeroSlotO(ATL.BaseFilterHolder* a)
    {
        *(void**)a = null;
        return a;
    }

    internal static unsafe ATL.SampleGrabberHolder* ZeroSlotQ(ATL.SampleGrabberHolder* a)
    {
        *(void**)a = null;
        return a;
    }

    internal static unsafe ATL.MediaControlHolder* ZeroSlotS(ATL.MediaControlHolder* a)
    {
        *(void**)a = null;
        return a;
    }

    internal static unsafe ATL.MediaEventHolder* ZeroSlotU(ATL.MediaEventHolder* a)
    {
        *(void**)a = null;
        return a;
    }

    internal static unsafe ATL.HandleSlotK* ZeroSlotK(ATL.HandleSlotK* a)
    {
        *(void**)a = null;
        return a;
    }

    internal static unsafe ATL.HandleSlotL* ZeroSlotL(ATL.HandleSlotL* a)
    {
        *(void**)a = null;
        return a;
    }

    internal static unsafe ATL.HandleSlotB* ZeroSlotW(ATL.HandleSlotB* a)
    {
        *(void**)a = null;
        return a;
    }

    internal static unsafe ATL.HandleSlotC* ZeroSlotY(ATL.HandleSlotC* a)
    {
        *(void**)a = null;
        return a;
    }

    internal static unsafe ATL.HandleSlotSa* ZeroSlotSa(ATL.HandleSlotSa* a)
    {
        *(void**)a = null;
        return a;
    }

    /// <summary>
    /// Returns the value in the slot, whereas CastToIMediaDetPtr below returns the slot's address
    /// so a caller can write a new pointer into it.
    /// </summary>
    internal static unsafe IMediaDet* ReadIMediaDet(ATL.IteratorSlot* a)
    {
        return *(IMediaDet**)a;
    }

    internal static unsafe IMediaDet** CastToIMediaDetPtr(ATL.IteratorSlot* a)
    {
        return (IMediaDet**)a;
    }

    internal static unsafe ATL.IteratorValue* ReadIteratorValue(ATL.IteratorSlot* a)
    {
        return *(ATL.IteratorValue**)a;
    }

    internal static unsafe ATL.IteratorSlot* ZeroIteratorSlot(ATL.IteratorSlot* a)
    {
        *(void**)a = null;
        return a;
    }

    /// <summary>
    /// The factory from erv is needed only during Parse and is deleted right after, so the returned
    /// channel must not depend on it afterwards. The bandwidth mode passes through unchanged and
    /// the third Parse argument is always null; the caller owns the returned channel.
    /// </summary>
    internal static unsafe NpLib.IChannel* ParseChannel(string sInChannel, Cylerio.NpChnl1002Wrapper.EnBandwidthOptimizationType enBandwidthOptimizationType)
    {
        NpLib.INpFactory* factory = erv();
        NpLib.IChannel* pChannel = Cylerio.NpChnl1002Wrapper.Chnl1002Wrapper.Parse(factory, sInChannel, null, enBandwidthOptimizationType);

        delete((void*)factory);
        return pChannel;
    }

    /// <summary>
    /// Maps each wrapper mode to the NpLib mode of the same name; any value outside the three
    /// cases, for example a cast 7, falls through to NotSet.
    /// </summary>
    internal static NpLib.EnBandwidthOptimizationType ConvertBandwidthOptions(Cylerio.NpChnl1002Wrapper.EnBandwidthOptimizationType enBandwidthOptimizationType)
    {
        switch (enBandwidthOptimizationType)
        {
            case Cylerio.NpChnl1002Wrapper.EnBandwidthOptimizationType.NotSet:
                {
                    return NpLib.EnBandwidthOptimizationType.NotSet;
                }
            case Cylerio.NpChnl1002Wrapper.EnBandwidthOptimizationType.Publisher:
                {
                    return NpLib.EnBandwidthOptimizationType.Publisher;
                }
            case Cylerio.NpChnl1002Wrapper.EnBandwidthOptimizationType.Consumer:
                {
                    return NpLib.EnBandwidthOptimizationType.Consumer;
                }
        }
        return NpLib.EnBandwidthOptimizationType.NotSet;
    }

    /// <summary>
    /// Stores the two pointers rather than copying what they point to, so the keyword vector and
    /// menu keyword must outlive the finder. The layout is keywords at offset 0, menu keyword at 4
    /// and an int counter at 8, which starts at zero.
    /// </summary>
    internal static unsafe ab.CXmlPathFinder* InitPathFinder(ab.CXmlPathFinder* a, VectorCore* rvsKeywords, KeyValue* rsMenuKeyword)
    {
        *(VectorCore**)a = rvsKeywords;
        *(KeyValue**)((byte*)a + 4) = rsMenuKeyword;
        *(int*)((byte*)a + 8) = 0;
        return a;
    }

    /// <summary>
    /// Delegates entirely to MatchPath with the finder set up by InitPathFinder.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FindPath(ab.CXmlPathFinder* pThis, NpLib.ISlideObject* pISlideObject)
    {
        return MatchPath(pThis, pISlideObject);
    }

    /// <summary>
    /// Runs jpv on the object, then frees its storage only when bit 0 of flags is set; other bits
    /// are ignored. When bit 0 is set, the returned pointer refers to freed memory.
    /// </summary>
    internal static unsafe void* ReleaseBuffer(KeyValue* a, uint flags)
    {
        jpv(a);
        if ((flags & 1u) != 0u)
        {
            delete((void*)a);
        }
        return (void*)a;
    }

    /// <summary>
    /// Builds an iterator in b at the vector's first pointer (offset 12); CopyVectorIterEnd does
    /// the same at the last pointer (offset 16).
    /// </summary>
    internal static unsafe VectorHandle* CopyVectorIterBegin(VectorCore* a, VectorHandle* b)
    {
        InitVectorBase(b, *(KeyValue***)((byte*)a + 12), (_Container_base_aux*)a);
        return b;
    }

    internal static unsafe VectorHandle* CopyVectorIterEnd(VectorCore* a, VectorHandle* b)
    {
        InitVectorBase(b, *(KeyValue***)((byte*)a + 16), (_Container_base_aux*)a);
        return b;
    }

    /// <summary>
    /// Reading is allowed only strictly below the container's last pointer, read at offset 16 of
    /// what GetIteratorContainer returns. With three elements at p..p+2, an iterator at p+3 makes the call reach
    /// _invalid_parameter_noinfo.
    /// </summary>
    internal static unsafe KeyValue** GetIteratorPtr(VectorIterator2* a)
    {
        if (!IteratorHasContainer((_Iterator_base_aux*)a))
        {
            _invalid_parameter_noinfo();
        }
        KeyValue** ptr = *(KeyValue***)((byte*)a + 4);
        if (ptr >= *(KeyValue***)((byte*)GetIteratorContainer((_Iterator_base_aux*)a) + 16))
        {
            _invalid_parameter_noinfo();
        }
        return ptr;
    }

    /// <summary>
    /// Applies the same position check as GetIteratorPtr before stepping, so an iterator may step
    /// onto last but not past it.
    /// </summary>
    internal static unsafe VectorIterator2* AdvanceIterator(VectorIterator2* a)
    {
        if (!IteratorHasContainer((_Iterator_base_aux*)a))
        {
            _invalid_parameter_noinfo();
        }
        KeyValue** ptr = *(KeyValue***)((byte*)a + 4);
        if (ptr >= *(KeyValue***)((byte*)GetIteratorContainer((_Iterator_base_aux*)a) + 16))
        {
            _invalid_parameter_noinfo();
        }
        *(KeyValue***)((byte*)a + 4) = ptr + 1;
        return a;
    }

    /// <summary>
    /// Both iterators must pass IteratorHasContainer and IteratorSameContainer before their element pointers at offset 4 are compared
    /// by address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorEquals(VectorIterator2* a, VectorIterator2* _Right)
    {
        if (!IteratorHasContainer((_Iterator_base_aux*)a) || !IteratorSameContainer((_Iterator_base_aux*)a, (_Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        return *(KeyValue***)((byte*)a + 4) == *(KeyValue***)((byte*)_Right + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorNotEquals(VectorIterator2* a, VectorIterator2* _Right)
    {
        return !IteratorEquals(a, _Right);
    }

    /// <summary>
    /// Goes through ResetVectorHolder and ResetVectorBase to RetreatIterator, so it moves the
    /// iterator back one element rather than clearing it.
    /// </summary>
    internal static unsafe VectorRef* InitVectorRef(VectorRef* a)
    {
        ResetVectorHolder((VectorBase*)a);
        return a;
    }

    internal static unsafe void DestroyVectorNode(VectorNodeJ* a)
    {
        jmp((VectorNodeK*)a);
    }

    /// <summary>
    /// Returns end minus first, i.e. allocated slots; a null first gives 0. After ReserveVector(a,
    /// 5) this is 5.
    /// </summary>
    internal static unsafe uint VectorCapacity(VectorCore* a)
    {
        KeyValue** first = *(KeyValue***)((byte*)a + 12);
        if (first == null)
        {
            return 0u;
        }
        return (uint)(*(KeyValue***)((byte*)a + 20) - first);
    }

    /// <summary>
    /// Subtracts first from last with no null check; this is the count of stored elements, not the
    /// allocated slots. After ReserveVector(a, 5) it is 0.
    /// </summary>
    internal static unsafe uint VectorCapacityRaw(VectorCore* a)
    {
        return (uint)(*(KeyValue***)((byte*)a + 16) - *(KeyValue***)((byte*)a + 12));
    }

    /// <summary>
    /// The three pointers are nulled first, so any earlier storage is not freed here and a zero
    /// request leaves the vector empty and returns false. When the request exceeds VectorMaxSize,
    /// ThrowLengthError is called and true is still returned. Otherwise first and last point to the new block
    /// and end is first plus _Capacity.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReserveVector(VectorCore* a, uint _Capacity)
    {
        *(KeyValue***)((byte*)a + 12) = null;
        *(KeyValue***)((byte*)a + 16) = null;
        *(KeyValue***)((byte*)a + 20) = null;
        if (_Capacity == 0u)
        {
            return false;
        }
        if (VectorMaxSize(a) < _Capacity)
        {
            ThrowLengthError();
        }
        else
        {
            KeyValue** first = AllocateVectorStorage((NativeOperand*)((byte*)a + 8), _Capacity);
            *(KeyValue***)((byte*)a + 12) = first;
            *(KeyValue***)((byte*)a + 16) = first;
            *(KeyValue***)((byte*)a + 20) = first + _Capacity;
        }
        return true;
    }

    /// <summary>
    /// Destroys the live range [first, last), then frees the block sized by end minus first.
    /// Because the pointers are nulled afterwards, a second call finds first null and only rewrites
    /// the nulls.
    /// </summary>
    internal static unsafe void ClearVector(VectorCore* a)
    {
        KeyValue** first = *(KeyValue***)((byte*)a + 12);
        if (first != null)
        {
            DestroyRange(a, first, *(KeyValue***)((byte*)a + 16));
            FreeVectorStorage((NativeOperand*)((byte*)a + 8), first, (uint)(*(KeyValue***)((byte*)a + 20) - first));
        }
        *(KeyValue***)((byte*)a + 12) = null;
        *(KeyValue***)((byte*)a + 16) = null;
        *(KeyValue***)((byte*)a + 20) = null;
    }

    /// <summary>
    /// UninitializedFill writes _Count copies of *_Val starting at _Ptr, and the pointer just past them is
    /// returned. For example, _Ptr p and _Count 3 give p+3.
    /// </summary>
    internal static unsafe KeyValue** UninitFillVector(VectorCore* a, KeyValue** _Ptr, uint _Count, KeyValue** _Val)
    {
        UninitializedFill(_Ptr, _Count, _Val, (NativeOperand*)((byte*)a + 8));
        return _Ptr + _Count;
    }

    /// <summary>
    /// Has no state to set up, so it returns its argument untouched; AssignNativeOperand likewise
    /// ignores b.
    /// </summary>
    internal static unsafe NativeOperand* InitNativeOperand(NativeOperand* a)
    {
        return a;
    }

    internal static unsafe NativeOperand* AssignNativeOperand(NativeOperand* a, NativeOperand* b)
    {
        return a;
    }

    internal static unsafe VectorHandle* InitVectorBase(VectorHandle* a, KeyValue** _Ptr, _Container_base_aux* _Pvector)
    {
        InitIterator((VectorIterator2*)a, _Ptr, _Pvector);
        return a;
    }

    /// <summary>
    /// Goes through GetIteratorPtr, so it carries the same below-last check and is not a raw data
    /// pointer read.
    /// </summary>
    internal static unsafe KeyValue** GetVectorData(VectorHandle* a)
    {
        return GetIteratorPtr((VectorIterator2*)a);
    }

    internal static unsafe VectorHandle* ResetVectorBase(VectorHandle* a)
    {
        RetreatIterator((VectorIterator2*)a);
        return a;
    }

    internal static unsafe VectorRef* AssignVectorRef(VectorRef* a, VectorHandle _Right)
    {
        jnh((VectorBase*)a, _Right);
        return a;
    }

    internal static unsafe VectorBase* ResetVectorHolder(VectorBase* a)
    {
        ResetVectorBase((VectorHandle*)a);
        return a;
    }

    /// <summary>
    /// The allocator argument plays no part, because MaxAllocationCount returns the same fixed
    /// count for any allocator.
    /// </summary>
    internal static unsafe uint VectorMaxSize(VectorCore* a)
    {
        return MaxAllocationCount((NativeOperand*)((byte*)a + 8));
    }

    internal static unsafe void DestroyRange(VectorCore* a, KeyValue** _First, KeyValue** _Last)
    {
        jnp(_First, _Last, (NativeOperand*)((byte*)a + 8));
    }

    /// <summary>
    /// Only _Ptr is used; the allocator and count are ignored and the whole block is deleted at
    /// once.
    /// </summary>
    internal static unsafe void FreeVectorStorage(NativeOperand* a, KeyValue** _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// AllocateElements is given the count and a null second argument, and its result becomes the vector's new
    /// first pointer.
    /// </summary>
    internal static unsafe KeyValue** AllocateVectorStorage(NativeOperand* a, uint _Count)
    {
        return AllocateElements(_Count, null);
    }

    /// <summary>
    /// _Ptr must lie in [first, last] of the container, so an end position equal to last is
    /// accepted. With elements at p..p+2, p+3 passes but p+4 or a null container reaches
    /// _invalid_parameter_noinfo. The link to the container is made through SetIteratorContainer before the pointer
    /// is stored at offset 4.
    /// </summary>
    internal static unsafe VectorIterator2* InitIterator(VectorIterator2* a, KeyValue** _Ptr, _Container_base_aux* _Pvector)
    {
        InitIteratorAdapter((IteratorAdapter*)a);
        if (_Pvector == null
            || *(KeyValue***)((byte*)_Pvector + 12) > _Ptr
            || _Ptr > *(KeyValue***)((byte*)_Pvector + 16))
        {
            _invalid_parameter_noinfo();
        }
        SetIteratorContainer((_Iterator_base_aux*)a, _Pvector);
        *(KeyValue***)((byte*)a + 4) = _Ptr;
        return a;
    }

    /// <summary>
    /// The pointer must be strictly above the container's first, so retreating from the first
    /// element is flagged; otherwise it drops by one element.
    /// </summary>
    internal static unsafe VectorIterator2* RetreatIterator(VectorIterator2* a)
    {
        if (!IteratorHasContainer((_Iterator_base_aux*)a))
        {
            _invalid_parameter_noinfo();
        }
        KeyValue** ptr = *(KeyValue***)((byte*)a + 4);
        if (ptr <= *(KeyValue***)((byte*)GetIteratorContainer((_Iterator_base_aux*)a) + 12))
        {
            _invalid_parameter_noinfo();
        }
        *(KeyValue***)((byte*)a + 4) = ptr - 1;
        return a;
    }

    /// <summary>
    /// Pointer subtraction counts elements, not bytes. Iterators at p+5 and p+2 give 3, and
    /// swapping them gives -3.
    /// </summary>
    internal static unsafe int IteratorDifference(VectorIterator2* a, VectorIterator2* _Right)
    {
        if (!IteratorHasContainer((_Iterator_base_aux*)a) || !IteratorSameContainer((_Iterator_base_aux*)a, (_Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        return (int)(*(KeyValue***)((byte*)a + 4) - *(KeyValue***)((byte*)_Right + 4));
    }

    internal static unsafe IteratorAdapter* InitIteratorAdapter(IteratorAdapter* a)
    {
        InitIteratorBase((IteratorBase2*)a);
        return a;
    }

    /// <summary>
    /// The base part is set up only through InitIteratorBase; InitIteratorAdapter adds nothing of its own.
    /// </summary>
    internal static unsafe IteratorBase2* InitIteratorBase(IteratorBase2* a)
    {
        InitIteratorBase((_Iterator_base_aux*)a);
        return a;
    }

    /// <summary>
    /// Always returns 1073741823, because the 0u &lt; count test always holds and the 1u branch is
    /// never taken.
    /// </summary>
    internal static unsafe uint MaxAllocationCount(NativeOperand* a)
    {
        uint count = 1073741823u;
        return 0u < count ? count : 1u;
    }

    internal static unsafe VectorHandle* OffsetVectorBase(VectorHandle* a, int _Off)
    {
        OffsetIterator((VectorIterator2*)a, _Off);
        return a;
    }

    /// <summary>
    /// The target may land anywhere in [first, last] inclusive. With elements at p..p+2 and the
    /// iterator at p+1, an offset of +2 reaches p+3 and is accepted, while +3 or -2 reaches
    /// _invalid_parameter_noinfo; the pointer is written even after that call.
    /// </summary>
    internal static unsafe VectorIterator2* OffsetIterator(VectorIterator2* a, int _Off)
    {
        if (!IteratorHasContainer((_Iterator_base_aux*)a))
        {
            _invalid_parameter_noinfo();
        }
        KeyValue** target = *(KeyValue***)((byte*)a + 4) + _Off;
        byte* container = (byte*)GetIteratorContainer((_Iterator_base_aux*)a);
        if (target > *(KeyValue***)(container + 16) || target < *(KeyValue***)(container + 12))
        {
            _invalid_parameter_noinfo();
        }
        *(KeyValue***)((byte*)a + 4) = target;
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VectorNotEquals(VectorRef* _Left, VectorRef* _Right)
    {
        return !VectorEquals(_Left, _Right);
    }

    /// <summary>
    /// jny does the work; the allocator at offset 8 of the vector is handed to it.
    /// </summary>
    internal static unsafe KeyValue** EraseRange(VectorCore* a, KeyValue** _First, KeyValue** _Last, KeyValue** _Ptr)
    {
        return jny(_First, _Last, _Ptr, (NativeOperand*)((byte*)a + 8));
    }

    internal static unsafe PresentationPool* InitAllocatorRef(PresentationPool* a, NativeOperand* b)
    {
        return a;
    }

    /// <summary>
    /// Equality is decided entirely by VectorBaseEquals on the two vectors; VectorNotEquals is its negation.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VectorEquals(VectorRef* _Left, VectorRef* _Right)
    {
        return VectorBaseEquals((VectorBase*)_Left, (VectorBase*)_Right);
    }

    /// <summary>
    /// The returned empty tag carries no data and only serves to select an overload;
    /// MakeUndefinedMoveTag and MakeRandomAccessTag work the same way.
    /// </summary>
    internal static unsafe _Scalar_ptr_iterator_tag MakeScalarTag(KeyValue*** a, KeyValue*** b)
    {
        return default(_Scalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Only the range and value reach FillN; the allocator and both tags are dropped.
    /// </summary>
    internal static unsafe void FillCheckedRange(KeyValue** _First, uint _Count, KeyValue** _Val, NativeOperand* allocator, _Scalar_ptr_iterator_tag scalarTag, _Range_checked_iterator_tag checkedTag)
    {
        FillN(_First, _Count, _Val);
    }

    /// <summary>
    /// Does nothing, so destroying a range of pointer slots leaves the memory and what it points to
    /// untouched.
    /// </summary>
    internal static unsafe void NoOpRangeDestroy(KeyValue** _First, KeyValue** _Last, NativeOperand* _Al, _Scalar_ptr_iterator_tag scalarTag)
    {
    }

    /// <summary>
    /// Forwards to the tagged overload, which just dereferences _It to yield the raw element
    /// pointer.
    /// </summary>
    internal static unsafe KeyValue** UnwrapIterator(KeyValue*** _It)
    {
        return UnwrapIterator(_It, default(_Unchanged_checked_iterator_base_type_tag));
    }

    /// <summary>
    /// Despite the name, this writes the single value *_Val into every slot of [_First, _Last); an
    /// empty range writes nothing.
    /// </summary>
    internal static unsafe void CopyRangeForward(KeyValue** _First, KeyValue** _Last, KeyValue** _Val)
    {
        while (_First != _Last)
        {
            *_First = *_Val;
            _First++;
        }
    }

    internal static unsafe random_access_iterator_tag* MakeRandomAccessTag(random_access_iterator_tag* a, KeyValue*** b, KeyValue*** c)
    {
        return a;
    }

    internal static unsafe _Undefined_move_tag MakeUndefinedMoveTag(KeyValue*** a)
    {
        return default(_Undefined_move_tag);
    }

    internal static unsafe KeyValue** MoveRangeUndefined(KeyValue** _First, KeyValue** _Last, KeyValue** _Dest, NativeOperand* _Al, _Undefined_move_tag moveTag, _Range_checked_iterator_tag checkedTag)
    {
        return jol(_First, _Last, _Dest, _Al);
    }

    internal static unsafe KeyValue** UnwrapIterator(KeyValue*** _It, _Unchanged_checked_iterator_base_type_tag baseTag)
    {
        return *_It;
    }

    /// <summary>
    /// Copies [_First, _Last) so that it ends just before _Dest and returns where it now starts.
    /// Three elements with _Dest at p+10 give start p+7 and 12 bytes with 4-byte pointers.
    /// memmove_s keeps overlapping ranges intact, and an empty range copies nothing but still
    /// returns _Dest.
    /// </summary>
    internal static unsafe KeyValue** MoveRangeBackward(KeyValue** _First, KeyValue** _Last, KeyValue** _Dest, random_access_iterator_tag iteratorTag, _Scalar_ptr_iterator_tag scalarTag, _Range_checked_iterator_tag checkedTag)
    {
        int count = (int)(_Last - _First);
        KeyValue** start = _Dest - count;
        if (count > 0)
        {
            uint bytes = (uint)(count * sizeof(KeyValue*));
            memmove_s((void*)start, bytes, (void*)_First, bytes);
        }
        return start;
    }

    internal static unsafe random_access_iterator_tag* PassRandomAccessTag(random_access_iterator_tag* a, KeyValue*** b)
    {
        return a;
    }

    /// <summary>
    /// Same fill as CopyRangeForward, but driven by a count; _Count 0 writes nothing.
    /// </summary>
    internal static unsafe void FillRangeChecked(KeyValue** _First, uint _Count, KeyValue** _Val, _Range_checked_iterator_tag checkedTag)
    {
        while (0u < _Count)
        {
            *_First = *_Val;
            _Count--;
            _First++;
        }
    }

    /// <summary>
    /// Copies [_First, _Last) to start at _Dest and returns the slot just past the copy. Two
    /// elements copied to q give q+2. memmove_s keeps overlapping ranges intact.
    /// </summary>
    internal static unsafe KeyValue** MoveRangeForward(KeyValue** _First, KeyValue** _Last, KeyValue** _Dest, NativeOperand* allocator, _Scalar_ptr_iterator_tag scalarTag, _Range_checked_iterator_tag checkedTag)
    {
        uint count = (uint)(_Last - _First);
        KeyValue** end = _Dest + count;
        if (count > 0u)
        {
            uint bytes = (uint)(count * sizeof(KeyValue*));
            memmove_s((void*)_Dest, bytes, (void*)_First, bytes);
        }
        return end;
    }
}

namespace Collections
{
    /// <summary>
    /// Fixed at 28 bytes; copying and teardown are done by CopyConstructTextSource and DestructTextSource, which ValueWrapper reuses
    /// for its inner part.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct TextSource
    {
        public static unsafe void CopyElement(TextSource* a, TextSource* b)
        {
            Module1.CopyConstructTextSource(a, b);
        }

        public static unsafe void DestroyElement(TextSource* a)
        {
            Module1.DestructTextSource(a);
        }
    }

    /// <summary>
    /// Copying this holder does nothing, as with the other empty NoOpCopy structs below.
    /// </summary>
    internal struct PlainHolderU
    {
        public static unsafe void NoOpCopyU(PlainHolderU* a, PlainHolderU* b)
        {
        }
    }

    /// <summary>
    /// Copying goes through CopyConstructPair with destination first and source second.
    /// </summary>
    internal struct PairHolder
    {
        public static unsafe void CopyPair(PairHolder* a, PairHolder* b)
        {
            Module1.CopyConstructPair(a, b);
        }
    }

    internal struct ValueRef
    {
        public static unsafe void CopyRange(ValueRef* a, ValueRef* b)
        {
            Module1.CopyValueRef(a, b);
        }
    }

    internal struct Allocator
    {
        public static unsafe void NoOpCopyYj(Allocator* a, Allocator* b)
        {
        }
    }

    internal struct NodeAllocatorSlot
    {
        public static unsafe void NoOpCopyZv(NodeAllocatorSlot* a, NodeAllocatorSlot* b)
        {
        }
    }

    internal struct AllocatorRef
    {
        public static unsafe void NoOpCopyAac(AllocatorRef* a, AllocatorRef* b)
        {
        }
    }

    internal struct RefHolder
    {
        public static unsafe void NoOpCopyAaw(RefHolder* a, RefHolder* b)
        {
        }
    }

    internal struct MarkerHolderAbr
    {
        public static unsafe void NoOpCopyAbr(MarkerHolderAbr* a, MarkerHolderAbr* b)
        {
        }
    }

    /// <summary>
    /// 32 bytes: one byte at offset 0, then a 28-byte TextSource at offset 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct ValueWrapper
    {
        /// <summary>
        /// The leading byte is copied directly, and the TextSource at offset 4 is copied through
        /// CopyConstructTextSource.
        /// </summary>
        public static unsafe void CopyValueWrapper(ValueWrapper* a, ValueWrapper* b)
        {
            *(byte*)a = *(byte*)b;
            Module1.CopyConstructTextSource((TextSource*)((byte*)a + 4), (TextSource*)((byte*)b + 4));
        }

        /// <summary>
        /// Only the TextSource at offset 4 needs teardown; the leading byte has none.
        /// </summary>
        public static unsafe void DestroyValueWrapper(ValueWrapper* a)
        {
            Module1.DestructTextSource((TextSource*)((byte*)a + 4));
        }
    }

    internal struct StdStringRef
    {
        public static unsafe void NoOpCopyAcy(StdStringRef* a, StdStringRef* b)
        {
        }
    }

    internal struct MarkerHolderAdv
    {
        public static unsafe void NoOpCopyAdv(MarkerHolderAdv* a, MarkerHolderAdv* b)
        {
        }
    }

    internal struct AllocatorBase
    {
        public static unsafe void NoOpCopyAfb(AllocatorBase* a, AllocatorBase* b)
        {
        }
    }

    internal struct AllocatorI
    {
        public static unsafe void NoOpCopyAfi(AllocatorI* a, AllocatorI* b)
        {
        }
    }

    internal struct MarkerHolderAhc
    {
        public static unsafe void NoOpCopyAhc(MarkerHolderAhc* a, MarkerHolderAhc* b)
        {
        }
    }

    internal struct MarkerHolderAig
    {
        public static unsafe void NoOpCopyAig(MarkerHolderAig* a, MarkerHolderAig* b)
        {
        }
    }

    internal struct MarkerHolderAim
    {
        public static unsafe void NoOpCopyAim(MarkerHolderAim* a, MarkerHolderAim* b)
        {
        }
    }

    internal struct MarkerHolderAis
    {
        public static unsafe void NoOpCopyAis(MarkerHolderAis* a, MarkerHolderAis* b)
        {
        }
    }

    internal struct MarkerHolderAiy
    {
        public static unsafe void NoOpCopyAiy(MarkerHolderAiy* a, MarkerHolderAiy* b)
        {
        }
    }

    internal struct MarkerHolderAlr
    {
        public static unsafe void NoOpCopyAlr(MarkerHolderAlr* a, MarkerHolderAlr* b)
        {
        }
    }

    internal struct MarkerHolderAmb
    {
        public static unsafe void NoOpCopyAmb(MarkerHolderAmb* a, MarkerHolderAmb* b)
        {
        }
    }

    internal struct MarkerHolderAml
    {
        public static unsafe void NoOpCopyAml(MarkerHolderAml* a, MarkerHolderAml* b)
        {
        }
    }

    internal struct MarkerHolderAnl
    {
        public static unsafe void NoOpCopyAnl(MarkerHolderAnl* a, MarkerHolderAnl* b)
        {
        }
    }

    internal struct MarkerHolderAno
    {
        public static unsafe void NoOpCopyAno(MarkerHolderAno* a, MarkerHolderAno* b)
        {
        }
    }

    internal struct MarkerHolderAoe
    {
        public static unsafe void NoOpCopyAoe(MarkerHolderAoe* a, MarkerHolderAoe* b)
        {
        }
    }

    internal struct RegionHolder
    {
        /// <summary>
        /// Copying is done by AssignAllocator from b into a.
        /// </summary>
        public static unsafe void CopyRegion(RegionHolder* a, RegionHolder* b)
        {
            Module1.AssignAllocator(a, b);
        }
    }
}

namespace htmlcxx.HTML
{
    /// <summary>
    /// Fixed at 128 bytes; CopyConstructHtmlNode copies and DestructHtmlNode tears down.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 128)]
    internal struct Node
    {
        public static unsafe void CopyHtmlNode(Node* a, Node* b)
        {
            Module1.CopyConstructHtmlNode(a, b);
        }

        public static unsafe void DestroyHtmlNode(Node* a)
        {
            Module1.DestructHtmlNode(a);
        }
    }
}

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct AtlString
    {
        /// <summary>
        /// ATL CString keeps its character pointer just past its CStringData header. The code steps
        /// back 16 bytes from b's pointer to that header, passes the header to CloneStringData, and stores in a
        /// the character area of the header CloneStringData returns.
        /// </summary>
        public static unsafe void AssignStringPointer(AtlString* a, AtlString* b)
        {
            CStringData* data = Module1.CloneStringData((CStringData*)(*(byte**)b - 16));
            *(byte**)a = (byte*)data + 16;
        }
    }
}

/// <summary>
/// Fixed at 156 bytes; CopyConstructTextBlock copies and DestructTextBlock tears down.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 156)]
internal struct TextBlock
{
    public static unsafe void CopyTextBlock(TextBlock* a, TextBlock* b)
    {
        Module1.CopyConstructTextBlock(a, b);
    }

    public static unsafe void DestroyTextBlock(TextBlock* a)
    {
        Module1.DestructTextBlock(a);
    }
}
