/*
 * Raw-memory helpers over fixed byte offsets. They keep a growable array of 8-byte points with
 * range-checked iterators, and rectangle and rounded-rectangle shapes that scale their double
 * bounds and draw borders through GDI. Multimedia, web and slide objects are built by allocating
 * and then constructing, and are read or set through field accessors. XML writers emit a media
 * element and an opacity trigger tree. Array headers hold an owner word at offset 0, an allocator
 * at 8, and first, last and end pointers at 12, 16 and 20. Iterators hold an owner word and a
 * current pointer, and two iterators are compared only when their owners match.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class Module1 {

    // Vector iterators and storage

    internal static unsafe Collections.VectorView* CopyRange(Collections.VectorHeader* vector, Collections.VectorView* result) {
        // Builds an iterator at the last pointer, which is one past the final stored point. It
        // fails through _invalid_parameter_noinfo when first is above last, then copies the owner
        // word from offset 0 of the header.
        Gdiplus.PointF* last = *(Gdiplus.PointF**)((byte*)vector + 16);
        *(void**)result = null;
        // An empty array has first equal to last and passes this check. Two null pointers after
        // ReleaseStorage also pass.
        if (!(*(Gdiplus.PointF**)((byte*)vector + 12) <= last)) {
            _invalid_parameter_noinfo();
        }
        *(void**)result = *(void**)vector;
        *(Gdiplus.PointF**)((byte*)result + 4) = last;
        return result;
    }

    /// <summary>
    /// Counts stored points from the first and last pointers.
    /// </summary>
    internal static unsafe uint GetSize(Collections.VectorHeader* vector) {
        byte* first = *(byte**)((byte*)vector + 12);
        byte* last = *(byte**)((byte*)vector + 16);
        // Each PointF is two floats, so it takes 8 bytes and the byte distance is shifted right by
        // 3. For example, first 0x1000 and last 0x1018 give 24 bytes, which is 3 points.
        return (uint)((last - first) >> 3);
    }

    /// <summary>
    /// Returns a pointer to the point at position after a bounds check against GetSize. Any
    /// position of GetSize or more, including every position on an empty array, goes to
    /// _invalid_parameter_noinfo.
    /// </summary>
    internal static unsafe Gdiplus.PointF* GetElementAt(Collections.VectorHeader* vector, uint position) {
        if (position >= GetSize(vector)) {
            _invalid_parameter_noinfo();
        }
        return (Gdiplus.PointF*)(*(byte**)((byte*)vector + 12) + position * 8u);
    }

    /// <summary>
    /// Does the same bounds check and pointer arithmetic as GetElementAt.
    /// </summary>
    internal static unsafe Gdiplus.PointF* GetElementAtChecked(Collections.VectorHeader* vector, uint position) {
        if (position >= GetSize(vector)) {
            _invalid_parameter_noinfo();
        }
        return (Gdiplus.PointF*)(*(byte**)((byte*)vector + 12) + position * 8u);
    }

    /// <summary>
    /// Reports whether two iterators point at different elements. Both iterators must carry the
    /// same non-null owner word.
    /// </summary>
    internal static unsafe bool IsIteratorNotEqual(Collections.VectorView* iterator, Collections.VectorView* other) {
        void* owner = *(void**)iterator;
        // The check stops comparisons between iterators of different arrays and comparisons
        // involving an iterator with no owner.
        if (owner == null || owner != *(void**)other) {
            _invalid_parameter_noinfo();
        }
        return *(Gdiplus.PointF**)((byte*)iterator + 4) != *(Gdiplus.PointF**)((byte*)other + 4);
    }

    /// <summary>
    /// Frees the block whose address is stored in the holder's first word.
    /// </summary>
    internal static unsafe void FreeBuffer(Collections.AuxContainerHolder* holder) {
        delete(*(void**)holder);
    }

    /// <summary>
    /// Gives the allocated room in points, counted from first up to the end pointer at offset 20.
    /// </summary>
    internal static unsafe uint GetCapacity(Collections.VectorHeader* vector) {
        byte* first = *(byte**)((byte*)vector + 12);
        // Before any allocation, or after ReleaseStorage, first is null and the capacity is 0.
        if (first == null) {
            return 0u;
        }
        byte* end = *(byte**)((byte*)vector + 20);
        return (uint)((end - first) >> 3);
    }

    /// <summary>
    /// Same as the mutable CopyRange: it returns a read-only iterator at the last pointer, checked
    /// so that first is not above last.
    /// </summary>
    internal static unsafe Collections.ConstVectorView* CopyRange(Collections.VectorHeader* vector, Collections.ConstVectorView* result) {
        Gdiplus.PointF* last = *(Gdiplus.PointF**)((byte*)vector + 16);
        *(void**)result = null;
        if (!(*(Gdiplus.PointF**)((byte*)vector + 12) <= last)) {
            _invalid_parameter_noinfo();
        }
        *(void**)result = *(void**)vector;
        *(Gdiplus.PointF**)((byte*)result + 4) = last;
        return result;
    }

    /// <summary>
    /// Resets all three pointers and then allocates room for capacity points. It returns false for
    /// a zero capacity, leaving the array empty with null pointers.
    /// </summary>
    internal static unsafe bool AllocateStorage(Collections.VectorHeader* vector, uint capacity) {
        *(Gdiplus.PointF**)((byte*)vector + 12) = null;
        *(Gdiplus.PointF**)((byte*)vector + 16) = null;
        *(Gdiplus.PointF**)((byte*)vector + 20) = null;
        // Zero capacity allocates nothing, so first stays null and GetCapacity reports 0.
        if (capacity == 0u) {
            return false;
        }
        // 536870911 is the largest count whose byte size, count times 8, still fits in 32 bits. A
        // larger count would wrap the end-pointer arithmetic below.
        if (capacity > 536870911u) {
            ThrowLengthError();
        }
        // The new array starts empty: first and last are equal, and end marks capacity times 8
        // bytes further on. For example, a capacity of 4 puts end 32 bytes past first.
        Gdiplus.PointF* storage = AllocatePoints((Collections.PointAllocator*)((byte*)vector + 8), capacity);
        *(Gdiplus.PointF**)((byte*)vector + 12) = storage;
        *(Gdiplus.PointF**)((byte*)vector + 16) = storage;
        *(Gdiplus.PointF**)((byte*)vector + 20) = (Gdiplus.PointF*)((byte*)storage + capacity * 8u);
        return true;
    }

    /// <summary>
    /// Frees the point buffer if there is one, then nulls all three pointers. Calling it twice is
    /// harmless, because the second call sees a null first.
    /// </summary>
    internal static unsafe void ReleaseStorage(Collections.VectorHeader* vector) {
        void* first = *(void**)((byte*)vector + 12);
        if (first != null) {
            delete(first);
        }
        *(Gdiplus.PointF**)((byte*)vector + 12) = null;
        *(Gdiplus.PointF**)((byte*)vector + 16) = null;
        *(Gdiplus.PointF**)((byte*)vector + 20) = null;
    }

    /// <summary>
    /// Allocates a 4-byte block, writes the holder's address into it and stores the block in the
    /// holder's first word. A failed allocation leaves null there.
    /// </summary>
    internal static unsafe Collections.AuxContainerHolder* AllocateAuxContainer(Collections.AuxContainerHolder* holder, Collections.PointAllocator* allocator) {
        void* memory = @new(4u);
        bool constructed = false;
        Collections._Aux_cont* aux;
        // The try/finally frees the block if anything before the flag assignment throws, so a
        // partly built block is not leaked.
        try {
            if (memory != null) {
                *(void**)memory = holder;
                aux = (Collections._Aux_cont*)memory;
            } else {
                aux = null;
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete(memory, memory);
            }
        }
        *(Collections._Aux_cont**)holder = aux;
        return holder;
    }

    /// <summary>
    /// Frees the block whose address the wrapper's first word holds. This matches
    /// AllocateAuxWrapper.
    /// </summary>
    internal static unsafe void FreeAuxContainer(Collections.AuxContainerWrapper* wrapper) {
        delete(*(void**)wrapper);
    }

    internal static unsafe Collections.PointAllocator* ConvertAllocator(Collections.PointAllocator* allocator) {
        return allocator;
    }

    internal static unsafe Collections.PointAllocator* ConvertAllocator(Collections.PointAllocator* allocator, Collections.PointAllocator* other) {
        return allocator;
    }

    /// <summary>
    /// Builds an iterator at pointer for the array described by owner. The pointer must lie within
    /// first..last inclusive, so the one-past-last position is allowed.
    /// </summary>
    internal static unsafe Collections.VectorView* MakeIterator(Collections.VectorView* iterator, Gdiplus.PointF* pointer, Collections._Container_base_aux* owner) {
        *(void**)iterator = null;
        // A null owner, or a pointer below first or above last, goes to _invalid_parameter_noinfo.
        // The iterator's owner word was already nulled above.
        if (owner == null || *(Gdiplus.PointF**)((byte*)owner + 12) > pointer || !(pointer <= *(Gdiplus.PointF**)((byte*)owner + 16))) {
            _invalid_parameter_noinfo();
        }
        *(void**)iterator = *(void**)owner;
        *(Gdiplus.PointF**)((byte*)iterator + 4) = pointer;
        return iterator;
    }

    /// <summary>
    /// The counterpart of IsIteratorNotEqual, with the same same-owner precondition. It compares
    /// only the current pointers.
    /// </summary>
    internal static unsafe bool IsIteratorEqual(Collections.VectorView* iterator, Collections.VectorView* other) {
        void* owner = *(void**)iterator;
        if (owner == null || owner != *(void**)other) {
            _invalid_parameter_noinfo();
        }
        return *(Gdiplus.PointF**)((byte*)iterator + 4) == *(Gdiplus.PointF**)((byte*)other + 4);
    }

    internal static unsafe Collections.ContainerProxy* InitEmpty(Collections.ContainerProxy* proxy) {
        *(void**)proxy = null;
        return proxy;
    }

    internal static unsafe Collections.IteratorBaseProxy* InitEmpty(Collections.IteratorBaseProxy* proxy) {
        *(void**)proxy = null;
        return proxy;
    }

    /// <summary>
    /// Builds a read-only iterator at the first pointer, after the same first-not-above-last check
    /// used by CopyRange.
    /// </summary>
    internal static unsafe Collections.ConstVectorView* GetBeginIterator(Collections.VectorHeader* vector, Collections.ConstVectorView* result) {
        Gdiplus.PointF* first = *(Gdiplus.PointF**)((byte*)vector + 12);
        *(void**)result = null;
        if (!(first <= *(Gdiplus.PointF**)((byte*)vector + 16))) {
            _invalid_parameter_noinfo();
        }
        *(void**)result = *(void**)vector;
        *(Gdiplus.PointF**)((byte*)result + 4) = first;
        return result;
    }

    /// <summary>
    /// Reports the same 32-bit limit that AllocateStorage enforces.
    /// </summary>
    internal static unsafe uint GetMaxSize(Collections.VectorHeader* vector) {
        return 536870911u;
    }

    internal static unsafe void ReleaseRange(Collections.VectorHeader* vector, Gdiplus.PointF* first, Gdiplus.PointF* last) {
    }

    internal static unsafe Collections.AuxContainerWrapper* AllocateAuxWrapper(Collections.AuxContainerWrapper* wrapper, Collections.PointAllocator* allocator) {
        void* memory = @new(4u);
        bool constructed = false;
        Collections._Aux_cont* aux;
        try {
            if (memory != null) {
                *(void**)memory = wrapper;
                aux = (Collections._Aux_cont*)memory;
            } else {
                aux = null;
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete(memory, memory);
            }
        }
        *(Collections._Aux_cont**)wrapper = aux;
        return wrapper;
    }

    internal static unsafe void DeallocatePoints(Collections.PointAllocator* allocator, Gdiplus.PointF* pointer, uint count) {
        delete((void*)pointer);
    }

    /// <summary>
    /// Gives the signed number of points from other to iterator. Both iterators must share the same
    /// non-null owner.
    /// </summary>
    internal static unsafe int GetIteratorDistance(Collections.VectorView* iterator, Collections.VectorView* other) {
        void* owner = *(void**)iterator;
        if (owner == null || owner != *(void**)other) {
            _invalid_parameter_noinfo();
        }
        byte* left = *(byte**)((byte*)iterator + 4);
        byte* right = *(byte**)((byte*)other + 4);
        // The signed byte difference is shifted by 3 to count 8-byte points. For example, left
        // 0x1010 and right 0x1000 give 2, and swapping them gives -2.
        return (int)((left - right) >> 3);
    }

    /// <summary>
    /// The read-only form of MakeIterator, with the same owner and range checks.
    /// </summary>
    internal static unsafe Collections.ConstVectorView* MakeConstIterator(Collections.ConstVectorView* iterator, Gdiplus.PointF* pointer, Collections._Container_base_aux* owner) {
        *(void**)iterator = null;
        if (owner == null || *(Gdiplus.PointF**)((byte*)owner + 12) > pointer || !(pointer <= *(Gdiplus.PointF**)((byte*)owner + 16))) {
            _invalid_parameter_noinfo();
        }
        *(void**)iterator = *(void**)owner;
        *(Gdiplus.PointF**)((byte*)iterator + 4) = pointer;
        return iterator;
    }

    internal static unsafe uint GetMaxAllocationSize(Collections.PointAllocator* allocator) {
        return 536870911u;
    }

    /// <summary>
    /// Moves the iterator by offset points through AdvanceIterator, reusing the mutable iterator
    /// code through a cast, and returns the same iterator.
    /// </summary>
    internal static unsafe Collections.ConstVectorView* OffsetIterator(Collections.ConstVectorView* iterator, int offset) {
        AdvanceIterator((Collections.VectorView*)iterator, offset);
        return iterator;
    }

    internal static unsafe void DestroyRange(Gdiplus.PointF* first, Gdiplus.PointF* last, Collections.PointAllocator* allocator) {
    }

    internal static unsafe Collections.PresentationPool* GetAllocatorRef(Collections.PresentationPool* pool, Collections.PointAllocator* allocator) {
        return pool;
    }

    internal static unsafe Collections._Nonscalar_ptr_iterator_tag GetIteratorCategory(Gdiplus.PointF** first, Gdiplus.PointF** last) {
        return default(Collections._Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe void DestroyRange(Gdiplus.PointF* first, Gdiplus.PointF* last, Collections.PointAllocator* allocator, Collections._Nonscalar_ptr_iterator_tag tag) {
    }

    internal static unsafe Gdiplus.PointF* UnwrapIterator(Gdiplus.PointF** iterator) {
        return *iterator;
    }

    internal static unsafe Collections.random_access_iterator_tag* GetRandomAccessTag(Collections.random_access_iterator_tag* tag, Gdiplus.PointF** first, Gdiplus.PointF** last) {
        return tag;
    }

    internal static unsafe Collections._Undefined_move_tag GetMoveTag(Gdiplus.PointF** iterator) {
        return default(Collections._Undefined_move_tag);
    }

    /// <summary>
    /// Copies x and then y from value into target when target is not null. If the copy throws, the
    /// finally block calls delete with the target address.
    /// </summary>
    internal static unsafe void ConstructPoint(Collections.PointAllocator* allocator, Gdiplus.PointF* target, Gdiplus.PointF* value) {
        void* memory = (void*)target;
        bool constructed = false;
        try {
            if (target != null) {
                *(float*)target = *(float*)value;
                *(float*)((byte*)target + 4) = *(float*)((byte*)value + 4);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)target, memory);
            }
        }
    }

    /// <summary>
    /// Destroying a point does nothing, because PointF holds only two floats.
    /// </summary>
    internal static unsafe void DestroyPoint(Collections.PointAllocator* allocator, Gdiplus.PointF* pointer) {
    }

    /// <summary>
    /// Reads the current pointer stored at offset 4 of an iterator.
    /// </summary>
    internal static unsafe Gdiplus.PointF* GetIteratorPointer(Collections.VectorView* iterator) {
        return *(Gdiplus.PointF**)((byte*)iterator + 4);
    }

    internal static unsafe Collections._Nonscalar_ptr_iterator_tag GetCheckedCategory(Collections.VectorView* iterator, Gdiplus.PointF** pointer) {
        return default(Collections._Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe Gdiplus.PointF* UnwrapIterator(Gdiplus.PointF** iterator, Collections._Unchanged_checked_iterator_base_type_tag tag) {
        return *iterator;
    }

    /// <summary>
    /// The allocator-free overload. It copies the two floats with the same null check and cleanup.
    /// </summary>
    internal static unsafe void ConstructPoint(Gdiplus.PointF* target, Gdiplus.PointF* value) {
        void* memory = (void*)target;
        bool constructed = false;
        try {
            if (target != null) {
                *(float*)target = *(float*)value;
                *(float*)((byte*)target + 4) = *(float*)((byte*)value + 4);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)target, memory);
            }
        }
    }

    internal static unsafe void DestroyPoint(Gdiplus.PointF* pointer) {
    }

    internal static unsafe Gdiplus.PointF* UnwrapCheckedIterator(Collections.VectorView* iterator, Collections._Different_checked_iterator_base_type_tag tag) {
        return *(Gdiplus.PointF**)((byte*)iterator + 4);
    }

    internal static unsafe Gdiplus.PointF* GetIteratorCurrent(Collections.VectorView* iterator) {
        return *(Gdiplus.PointF**)((byte*)iterator + 4);
    }

    /// <summary>
    /// Writes x at offset 0 and y at offset 4 and returns the same pointer, so the call can be
    /// chained.
    /// </summary>
    internal static unsafe Gdiplus.PointF* InitPoint(Gdiplus.PointF* point, float x, float y) {
        *(float*)point = x;
        *(float*)((byte*)point + 4) = y;
        return point;
    }

    // Rectangle shape

    internal static unsafe void SetScale(Shapes.CObjShapeRectangle* shape, float fXScale, float fYScale) {
        *(float*)((byte*)shape + 40) = fXScale;
        *(float*)((byte*)shape + 44) = fYScale;
    }

    /// <summary>
    /// Draws the outline inset by half the pen width, so that a thick pen stays inside the scaled
    /// bounds. For Dashed or Dotted styles, it then paints over the outline in white, clipped to a
    /// region from CreateBorderRegion.
    /// </summary>
    internal static unsafe void DrawRectangleBorder(Shapes.CObjShapeRectangle* shape, HDC__* hdc, NpLib.EnBorderStyle borderStyle, uint uiBorderThickness) {
        // The shift truncates. For example, a thickness of 5 gives an inset of 2 and a thickness
        // of 4 also gives 2.
        int halfThickness = (int)(uiBorderThickness >> 1);
        // Gives 1 for an even thickness and 0 for an odd one. For example, 4 gives ~4 & 1 = 1,
        // while 5 gives 0.
        int evenAdjust = (int)(~uiBorderThickness & 1u);
        float xScale = *(float*)((byte*)shape + 40);
        float yScale = *(float*)((byte*)shape + 44);
        // Bounds are doubles scaled by the float factors at offsets 40 and 44, then truncated to
        // int. For example, left 10.0 at x scale 1.5 gives 15.
        int left = (int)(*(double*)((byte*)shape + 8) * xScale);
        int top = (int)(*(double*)((byte*)shape + 16) * yScale);
        int right = (int)(*(double*)((byte*)shape + 24) * xScale);
        int bottom = (int)(*(double*)((byte*)shape + 32) * yScale);
        int innerLeft = halfThickness + left;
        int innerTop = halfThickness + top;
        int innerRight = right - halfThickness;
        int innerBottom = bottom - halfThickness;
        // The first pass draws with whatever pen and brush the DC already has. Right and bottom
        // grow by evenAdjust when the thickness is even.
        Rectangle(hdc, innerLeft, innerTop, innerRight + evenAdjust, innerBottom + evenAdjust);
        // Both styles share one path. Only CreateBorderRegion receives the style, and the white
        // pass uses the same inset rectangle without evenAdjust.
        if (borderStyle == NpLib.EnBorderStyle.Dashed || borderStyle == NpLib.EnBorderStyle.Dotted) {
            HRGN__* region = CreateBorderRegion(borderStyle, left, top, right, bottom, uiBorderThickness);
            if (region != null) {
                // The clip must be selected before the white Rectangle call, so that the repaint
                // is limited to the region.
                SelectClipRgn(hdc, region);
                // Pen style 0 is solid, and the COLORREF 0xFFFFFF is white. The width matches the
                // border thickness.
                HPEN__* pen = CreatePen(0, (int)uiBorderThickness, 0xFFFFFFu);
                HPEN__* oldPen = (HPEN__*)SelectObject(hdc, (void*)pen);
                Rectangle(hdc, innerLeft, innerTop, innerRight, innerBottom);
                // The previous pen is selected back before the new pen is deleted, so the DC never
                // holds a deleted pen.
                SelectObject(hdc, (void*)oldPen);
                DeleteObject((void*)pen);
                // The clip is cleared before the region is deleted. SelectClipRgn works on a copy,
                // so the deletion does not affect the DC.
                SelectClipRgn(hdc, null);
                DeleteObject((void*)region);
            }
        }
    }

    /// <summary>
    /// Returns a GDI region covering the scaled and truncated bounds. The caller owns the handle
    /// and must delete it.
    /// </summary>
    internal static unsafe HRGN__* CreateRectangleRegion(Shapes.CObjShapeRectangle* shape) {
        float xScale = *(float*)((byte*)shape + 40);
        float yScale = *(float*)((byte*)shape + 44);
        return CreateRectRgn(
            (int)(*(double*)((byte*)shape + 8) * xScale),
            (int)(*(double*)((byte*)shape + 16) * yScale),
            (int)(*(double*)((byte*)shape + 24) * xScale),
            (int)(*(double*)((byte*)shape + 32) * yScale));
    }

    /// <summary>
    /// Moves the shape vertically by changing top and bottom by the same delta, so the height is
    /// kept.
    /// </summary>
    internal static unsafe void OffsetRectangleY(Shapes.CObjShapeRectangle* shape, double dbDeltaY) {
        *(double*)((byte*)shape + 16) += dbDeltaY;
        *(double*)((byte*)shape + 32) += dbDeltaY;
    }

    /// <summary>
    /// Stores the shape as edges, not size. For example, x 10, y 20, w 30 and h 40 give left 10,
    /// top 20, right 40 and bottom 60.
    /// </summary>
    internal static unsafe void SetRectangleBounds(Shapes.CObjShapeRectangle* shape, double x, double y, double w, double h) {
        *(double*)((byte*)shape + 8) = x;
        *(double*)((byte*)shape + 16) = y;
        *(double*)((byte*)shape + 24) = x + w;
        *(double*)((byte*)shape + 32) = y + h;
    }

    /// <summary>
    /// Lists the stored left, top, right and bottom values unscaled, formatted with the current
    /// culture.
    /// </summary>
    internal static unsafe string FormatBounds(Shapes.CObjShapeRectangle* shape) {
        return string.Format("{0}, {1}, {2}, {3}",
            *(double*)((byte*)shape + 8),
            *(double*)((byte*)shape + 16),
            *(double*)((byte*)shape + 24),
            *(double*)((byte*)shape + 32));
    }

    /// <summary>
    /// Copies the four unscaled edges into a RECTF. A null destination is ignored.
    /// </summary>
    internal static unsafe void CopyBoundsTo(Shapes.CObjShapeRectangle* shape, NpLib.RECTF* bounds) {
        if (bounds != null) {
            *(double*)bounds = *(double*)((byte*)shape + 8);
            *(double*)((byte*)bounds + 8) = *(double*)((byte*)shape + 16);
            *(double*)((byte*)bounds + 16) = *(double*)((byte*)shape + 24);
            *(double*)((byte*)bounds + 24) = *(double*)((byte*)shape + 32);
        }
    }

    /// <summary>
    /// Copies unscaled edges into integer fields. The casts truncate toward zero, so 12.7 becomes
    /// 12 and -3.5 becomes -3.
    /// </summary>
    internal static unsafe void CopyBoundsTo(Shapes.CObjShapeRectangle* shape, tagRECT* bounds) {
        if (bounds != null) {
            *(int*)bounds = (int)*(double*)((byte*)shape + 8);
            *(int*)((byte*)bounds + 4) = (int)*(double*)((byte*)shape + 16);
            *(int*)((byte*)bounds + 8) = (int)*(double*)((byte*)shape + 24);
            *(int*)((byte*)bounds + 12) = (int)*(double*)((byte*)shape + 32);
        }
    }

    // Rounded rectangle shape

    internal static unsafe void SetRoundedScale(Shapes.CObjShapeRoundedRectangle* shape, float fXScale, float fYScale) {
        *(float*)((byte*)shape + 56) = fXScale;
        *(float*)((byte*)shape + 60) = fYScale;
    }

    internal static unsafe string GetEmptyText(Shapes.CObjShapeRoundedRectangle* shape) {
        return "";
    }

    /// <summary>
    /// Works like DrawRectangleBorder, but it uses RoundRect with scaled corner sizes and has no
    /// even-thickness adjustment.
    /// </summary>
    internal static unsafe void DrawRoundedRectangleBorder(Shapes.CObjShapeRoundedRectangle* shape, HDC__* hdc, NpLib.EnBorderStyle borderStyle, uint uiBorderThickness) {
        // A None style draws nothing, not even the first outline.
        if (borderStyle == NpLib.EnBorderStyle.None) {
            return;
        }
        int halfThickness = (int)(uiBorderThickness >> 1);
        float xScale = *(float*)((byte*)shape + 56);
        float yScale = *(float*)((byte*)shape + 60);
        int left = (int)(*(double*)((byte*)shape + 8) * xScale);
        int top = (int)(*(double*)((byte*)shape + 16) * yScale);
        int right = (int)(*(double*)((byte*)shape + 24) * xScale);
        int bottom = (int)(*(double*)((byte*)shape + 32) * yScale);
        // The corner ellipse width and height at offsets 40 and 48 are scaled by the same factors
        // as the edges. In this shape, the scale factors sit at offsets 56 and 60.
        int cornerWidth = (int)(*(double*)((byte*)shape + 40) * xScale);
        int cornerHeight = (int)(*(double*)((byte*)shape + 48) * yScale);
        int innerLeft = halfThickness + left;
        int innerTop = halfThickness + top;
        int innerRight = right - halfThickness;
        int innerBottom = bottom - halfThickness;
        // The first pass uses the DC's current pen and brush. The white pass below repeats the
        // same call under the clip region.
        RoundRect(hdc, innerLeft, innerTop, innerRight, innerBottom, cornerWidth, cornerHeight);
        if (borderStyle == NpLib.EnBorderStyle.Dashed || borderStyle == NpLib.EnBorderStyle.Dotted) {
            HRGN__* region = CreateBorderRegion(borderStyle, left, top, right, bottom, uiBorderThickness);
            if (region != null) {
                SelectClipRgn(hdc, region);
                HPEN__* pen = CreatePen(0, (int)uiBorderThickness, 0xFFFFFFu);
                HPEN__* oldPen = (HPEN__*)SelectObject(hdc, (void*)pen);
                RoundRect(hdc, innerLeft, innerTop, innerRight, innerBottom, cornerWidth, cornerHeight);
                SelectObject(hdc, (void*)oldPen);
                DeleteObject((void*)pen);
                SelectClipRgn(hdc, null);
                DeleteObject((void*)region);
            }
        }
    }

    /// <summary>
    /// Returns a rounded region built from the scaled edges and corner sizes. The caller must
    /// delete the handle.
    /// </summary>
    internal static unsafe HRGN__* CreateRoundedRectangleRegion(Shapes.CObjShapeRoundedRectangle* shape) {
        float xScale = *(float*)((byte*)shape + 56);
        float yScale = *(float*)((byte*)shape + 60);
        return CreateRoundRectRgn(
            (int)(*(double*)((byte*)shape + 8) * xScale),
            (int)(*(double*)((byte*)shape + 16) * yScale),
            (int)(*(double*)((byte*)shape + 24) * xScale),
            (int)(*(double*)((byte*)shape + 32) * yScale),
            (int)(*(double*)((byte*)shape + 40) * xScale),
            (int)(*(double*)((byte*)shape + 48) * yScale));
    }

    internal static unsafe void OffsetRoundedRectangleY(Shapes.CObjShapeRoundedRectangle* shape, double dbDeltaY) {
        *(double*)((byte*)shape + 16) += dbDeltaY;
        *(double*)((byte*)shape + 32) += dbDeltaY;
    }

    internal static unsafe void SetRoundedBounds(Shapes.CObjShapeRoundedRectangle* shape, double x, double y, double w, double h) {
    }

    /// <summary>
    /// Copies the four unscaled edges into a RECTF. A null destination is ignored.
    /// </summary>
    internal static unsafe void CopyBoundsTo(Shapes.CObjShapeRoundedRectangle* shape, NpLib.RECTF* bounds) {
        if (bounds != null) {
            *(double*)bounds = *(double*)((byte*)shape + 8);
            *(double*)((byte*)bounds + 8) = *(double*)((byte*)shape + 16);
            *(double*)((byte*)bounds + 16) = *(double*)((byte*)shape + 24);
            *(double*)((byte*)bounds + 24) = *(double*)((byte*)shape + 32);
        }
    }

    /// <summary>
    /// Copies the four unscaled edges into integer fields, truncated toward zero. A null
    /// destination is ignored.
    /// </summary>
    internal static unsafe void CopyBoundsTo(Shapes.CObjShapeRoundedRectangle* shape, tagRECT* bounds) {
        if (bounds != null) {
            *(int*)bounds = (int)*(double*)((byte*)shape + 8);
            *(int*)((byte*)bounds + 4) = (int)*(double*)((byte*)shape + 16);
            *(int*)((byte*)bounds + 8) = (int)*(double*)((byte*)shape + 24);
            *(int*)((byte*)bounds + 12) = (int)*(double*)((byte*)shape + 32);
        }
    }

    // Multimedia contents

    internal static unsafe void ResetMultimedia(NpLib.IObjMultiMedia* multimedia) {
    }

    /// <summary>
    /// Works back from the contents pointer, 32 bytes and then 36 more, to the string 68 bytes
    /// before it, and destroys that string.
    /// </summary>
    internal static unsafe void DisposeMultimediaContents(Contents.CObjContentsFromFileMultimedia* contents) {
        NpLib.CObjContentsFromFile* file = (NpLib.CObjContentsFromFile*)((byte*)contents - 32);
        DestroyString((Collections.KeyValue*)((byte*)file - 36));
    }

    /// <summary>
    /// Allocates 100 bytes and builds a multimedia object from source with ConstructMultimedia.
    /// </summary>
    internal static unsafe Contents.CObjContentsFromFileMultimedia* CreateMultimedia(Contents.CObjContentsFromFileMultimedia* source) {
        Contents.CObjContentsFromFileMultimedia* memory = (Contents.CObjContentsFromFileMultimedia*)@new(100u);
        bool constructed = false;
        Contents.CObjContentsFromFileMultimedia* result;
        try {
            // A null allocation gives a null result without calling the constructor.
            result = memory != null ? ConstructMultimedia(memory, source, 1) : null;
            constructed = true;
        } finally {
            // Frees the raw block only when the constructor throws. On success the caller owns the
            // object.
            if (!constructed) {
                delete((void*)memory);
            }
        }
        return result;
    }

    internal static unsafe void UpdateWindowBounds(Contents.CObjContentsFromFileMultimedia* contents, HWND__* hwnd, tagRECT* rect) {
    }

    /// <summary>
    /// The five flag setters write single bytes at offsets 48 to 52 of the object.
    /// </summary>
    internal static unsafe void SetLoopEnabled(Contents.CObjContentsFromFileMultimedia* contents, bool bSet) {
        *(bool*)((byte*)contents + 48) = bSet;
    }

    internal static unsafe void SetMuted(Contents.CObjContentsFromFileMultimedia* contents, bool bSet) {
        *(bool*)((byte*)contents + 49) = bSet;
    }

    internal static unsafe void SetAutoPlay(Contents.CObjContentsFromFileMultimedia* contents, bool bSet) {
        *(bool*)((byte*)contents + 50) = bSet;
    }

    internal static unsafe void SetFullScreen(Contents.CObjContentsFromFileMultimedia* contents, bool bSet) {
        *(bool*)((byte*)contents + 51) = bSet;
    }

    internal static unsafe void SetStretched(Contents.CObjContentsFromFileMultimedia* contents, bool bSet) {
        *(bool*)((byte*)contents + 52) = bSet;
    }

    /// <summary>
    /// Stores the event value as an int at offset 72.
    /// </summary>
    internal static unsafe void SetMultimediaEventValue(Contents.CObjContentsFromFileMultimedia* contents, NpLib.EnMultimediaEventValue enEventValue) {
        *(int*)((byte*)contents + 72) = (int)enEventValue;
    }

    /// <summary>
    /// Stores the start and end times in seconds, as doubles at offsets 56 and 64. No ordering
    /// between them is checked.
    /// </summary>
    internal static unsafe void SetPlaybackRange(Contents.CObjContentsFromFileMultimedia* contents, double dbSecsStart, double dbSecsEnd) {
        *(double*)((byte*)contents + 56) = dbSecsStart;
        *(double*)((byte*)contents + 64) = dbSecsEnd;
    }

    /// <summary>
    /// Packs the state bytes that sit 40 to 48 bytes before the contents pointer into one bit mask.
    /// </summary>
    internal static unsafe uint GetMultimediaFlags(Contents.CObjContentsFromFileMultimedia* contents) {
        uint flags = 0u;
        byte* fields = (byte*)contents;
        // When the string 76 bytes back is empty, the result is 0 and no state byte is read.
        if (!IsStringEmpty((Collections.KeyValue*)(fields - 76))) {
            // This is a plain assignment, but flags is still 0 at this point, so it acts like an
            // OR.
            if (*(fields - 48) != 0) {
                flags = 0x80u;
            }
            // This test is inverted: the bit is set when the byte is zero. For example, the byte
            // at -48 set and every other byte zero give 0x80 | 0x40000 = 0x40080.
            if (*(fields - 47) == 0) {
                flags |= 0x40000u;
            }
            if (*(fields - 46) != 0) {
                flags |= 0x80000u;
            }
            if (*(fields - 43) != 0) {
                flags |= 0x100000u;
            }
            if (*(fields - 42) != 0) {
                flags |= 0x200000u;
            }
            if (*(fields - 44) != 0) {
                flags |= 0x1u;
            }
            if (*(fields - 41) != 0) {
                flags |= 0x400000u;
            }
            if (*(fields - 40) != 0) {
                flags |= 0x800000u;
            }
        }
        return flags;
    }

    internal static unsafe void ClearMultimediaState(Contents.CObjContentsFromFileMultimedia* contents) {
    }

    /// <summary>
    /// Writes one MediaElement. Its position and size come from the bounds argument, formatted with
    /// culture, and the bounds must not be null.
    /// </summary>
    internal static unsafe void WriteMediaElement(Contents.CObjContentsFromFileMultimedia* contents, XmlWriter writer, CultureInfo culture, uint uiIndex, NpLib.RECTF* bounds, TimeSpan tsStartTime, TimeSpan tsSlideDuration, TimeSpan tsChannelDuration, TimeSpan tsBeforeShowing, TimeSpan tsBeforeErasing, int iFlags) {
        writer.WriteStartElement("MediaElement");
        double left = *(double*)bounds;
        writer.WriteAttributeString("Canvas.Left", left.ToString(culture));
        double top = *(double*)((byte*)bounds + 8);
        writer.WriteAttributeString("Canvas.Top", top.ToString(culture));
        // The bounds hold edges, so width is right minus left. For example, left 10 and right 110
        // give 100.
        double width = *(double*)((byte*)bounds + 16) - *(double*)bounds;
        writer.WriteAttributeString("Width", width.ToString(culture));
        double height = *(double*)((byte*)bounds + 24) - *(double*)((byte*)bounds + 8);
        writer.WriteAttributeString("Height", height.ToString(culture));
        // A non-zero start time names the element Video, using the x prefix, instead of setting
        // Source. The MediaTimeline written by WriteSlideTriggers targets that name.
        if (tsStartTime != TimeSpan.FromTicks(0L)) {
            writer.WriteAttributeString("x", "Name", null, "Video");
        } else {
            // Uses only the file name of the stored path. For example, C:\clips\intro.mp4 becomes
            // Media/intro.mp4.
            string mediaPath = new string(GetStringBuffer((Collections.KeyValue*)((byte*)contents + 16)));
            writer.WriteAttributeString("Source", "Media/" + Path.GetFileName(mediaPath));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Allocates 100 bytes and builds the object from a path and an event value. As in
    /// CreateMultimedia, a failed constructor frees the block and a null allocation returns null.
    /// </summary>
    internal static unsafe NpLib.IObjMultiMedia* CreateMultimediaFromPath(Collections.KeyValue* rsImagePath, NpLib.EnMultimediaEventValue enMultimediaEventValue) {
        Contents.CObjContentsFromFileMultimedia* memory = (Contents.CObjContentsFromFileMultimedia*)@new(100u);
        bool constructed = false;
        Contents.CObjContentsFromFileMultimedia* result;
        try {
            result = memory != null ? ConstructMultimedia(memory, rsImagePath, enMultimediaEventValue, 1) : null;
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)memory);
            }
        }
        return (NpLib.IObjMultiMedia*)result;
    }

    // Web contents

    internal static unsafe void* DisposeUrlParameters(NpUtils.CUrlParameters* parameters, uint flags) {
        // The parameters are always released first. The object's own memory is freed only when bit
        // 0 of flags is set.
        FreeUrlParameters(parameters);
        if ((flags & 1u) != 0u) {
            delete((void*)parameters);
        }
        // Returns the same address even after it has been freed, so callers must not use it when
        // bit 0 was set.
        return (void*)parameters;
    }

    internal static unsafe bool IsWebContentValid(Contents.CObjContentsFromWeb* contents) {
        return true;
    }

    internal static unsafe void UpdateWebClientRect(Contents.CObjContentsFromWeb* contents, HWND__* hwnd, tagRECT* pRectClient) {
    }

    /// <summary>
    /// Allocates 12 bytes and builds a web content object for the URL. A null allocation gives
    /// null, and a constructor that throws frees the block.
    /// </summary>
    internal static unsafe NpLib.IObjWeb* CreateWebContents(char* pwszUrl) {
        Contents.CObjContentsFromWeb* memory = (Contents.CObjContentsFromWeb*)@new(12u);
        bool constructed = false;
        Contents.CObjContentsFromWeb* result;
        try {
            result = memory != null ? ConstructWebContents(memory, pwszUrl) : null;
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)memory);
            }
        }
        return (NpLib.IObjWeb*)result;
    }

    // Slide

    internal static unsafe double GetDisplayTime(NpLib.Protected.CSlide* slide) {
        // Slide fields sit at negative offsets from this pointer. The display time is a double 76
        // bytes back.
        return *(double*)((byte*)slide - 76);
    }

    /// <summary>
    /// Reads the id 92 bytes back. SetSlideId writes the same field.
    /// </summary>
    internal static unsafe uint GetSlideId(NpLib.Protected.CSlide* slide) {
        return *(uint*)((byte*)slide - 92);
    }

    internal static unsafe uint GetSlideFlags(NpLib.Protected.CSlide* slide) {
        return *(uint*)((byte*)slide - 32);
    }

    /// <summary>
    /// Returns the address of the string 120 bytes back, not a copy. SetSlideName assigns into this
    /// same string.
    /// </summary>
    internal static unsafe Collections.KeyValue* GetSlideContents(NpLib.Protected.CSlide* slide) {
        return (Collections.KeyValue*)((byte*)slide - 120);
    }

    internal static unsafe uint GetSlideState(NpLib.Protected.CSlide* slide) {
        return *(uint*)((byte*)slide - 36);
    }

    internal static unsafe void SetDisplayTime(NpLib.Protected.CSlide* slide, double dbDisplayTime) {
        *(double*)((byte*)slide - 76) = dbDisplayTime;
    }

    internal static unsafe void SetSlideId(NpLib.Protected.CSlide* slide, uint uiId) {
        *(uint*)((byte*)slide - 92) = uiId;
    }

    internal static unsafe void SetAlert(NpLib.Protected.CSlide* slide, bool bAlert) {
        *(bool*)((byte*)slide - 83) = bAlert;
    }

    internal static unsafe void SetHidden(NpLib.Protected.CSlide* slide, bool bHide) {
        *(bool*)((byte*)slide - 84) = bHide;
    }

    internal static unsafe void SetSlideName(NpLib.Protected.CSlide* slide, char* pwszName) {
        // Assigns the name into the string that GetSlideContents returns.
        AssignString((Collections.KeyValue*)((byte*)slide - 120), pwszName);
    }

    internal static unsafe void SetPriority(NpLib.Protected.CSlide* slide, uint uiPriority) {
        *(uint*)((byte*)slide - 88) = uiPriority;
    }

    /// <summary>
    /// Stores the width and height ratio parts side by side, 28 and 24 bytes back.
    /// </summary>
    internal static unsafe void SetRatio(NpLib.Protected.CSlide* slide, uint uiRatioWidth, uint uiRatioHeight) {
        *(uint*)((byte*)slide - 28) = uiRatioWidth;
        *(uint*)((byte*)slide - 24) = uiRatioHeight;
    }

    /// <summary>
    /// Stores only the pointer. Nothing here takes ownership of the schedule or checks it for null.
    /// </summary>
    internal static unsafe void SetSchedule(NpLib.Protected.CSlide* slide, NpLib.ISchedule* schedule) {
        *(NpLib.ISchedule**)((byte*)slide - 68) = schedule;
    }

    /// <summary>
    /// Sets the flag 14 bytes back to 1. The rect argument is not read.
    /// </summary>
    internal static unsafe void SetInitialized(NpLib.Protected.CSlide* slide, tagRECT* rect) {
        *(sbyte*)((byte*)slide - 14) = 1;
    }

    /// <summary>
    /// Always clears the byte 13 bytes back before storing the animation flag 12 bytes back.
    /// </summary>
    internal static unsafe void SetAnimations(NpLib.Protected.CSlide* slide, bool bAnimations) {
        *(sbyte*)((byte*)slide - 13) = 0;
        *(bool*)((byte*)slide - 12) = bAnimations;
    }

    /// <summary>
    /// Writes a trigger that starts a storyboard when the canvas loads. The storyboard loops the
    /// canvas opacity and, optionally, a media timeline.
    /// </summary>
    internal static unsafe void WriteSlideTriggers(XmlWriter w, TimeSpan tsStartTime, TimeSpan tsSlideDuration, TimeSpan tsChannelDuration, char* pszMediaFile, int iFlags) {
        w.WriteStartElement("Canvas.Triggers");
        w.WriteStartElement("EventTrigger");
        w.WriteAttributeString("RoutedEvent", "Canvas.Loaded");
        w.WriteStartElement("BeginStoryboard");
        w.WriteStartElement("Storyboard");
        w.WriteAttributeString("TargetProperty", "Opacity");

        // Keyframes shown visible from the start time until start plus slide duration, inside a
        // loop of channel duration. For example, start 0:0:10, slide 0:0:5 and channel 0:0:30 give
        // 0 at 0:0:0, 1 at 00:00:10, 0 at 00:00:15, repeating every 30 seconds.
        w.WriteStartElement("DoubleAnimationUsingKeyFrames");
        w.WriteAttributeString("Duration", tsChannelDuration.ToString());
        w.WriteAttributeString("RepeatBehavior", "Forever");
        // With a zero start, the leading zero keyframe is skipped, because the keyframe written
        // with 1 also falls at time zero.
        if (tsStartTime != TimeSpan.FromTicks(0L)) {
            WriteDiscreteKeyFrame(w, "0", "0:0:0");
        }
        // TimeSpan.ToString uses the culture-independent format. For example, 10 seconds gives
        // 00:00:10.
        WriteDiscreteKeyFrame(w, "1", tsStartTime.ToString());
        TimeSpan endTime = tsStartTime + tsSlideDuration;
        WriteDiscreteKeyFrame(w, "0", endTime.ToString());
        w.WriteEndElement();

        // A null or empty media path writes no MediaTimeline.
        if (pszMediaFile != null && *pszMediaFile != '\0') {
            w.WriteStartElement("MediaTimeline");
            w.WriteAttributeString("Source", new string(pszMediaFile));
            // Targets the element that WriteMediaElement names Video when the start time is
            // non-zero.
            w.WriteAttributeString("Storyboard.TargetName", "Video");
            w.WriteAttributeString("BeginTime", tsStartTime.ToString());
            w.WriteAttributeString("RepeatBehavior", "Forever");
            w.WriteEndElement();
        }

        // These four calls close, in order, Storyboard, BeginStoryboard, EventTrigger and
        // Canvas.Triggers, matching the starts written above.
        w.WriteEndElement();
        w.WriteEndElement();
        w.WriteEndElement();
        w.WriteEndElement();
    }
}
