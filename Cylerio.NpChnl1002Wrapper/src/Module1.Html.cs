/*
 * Parses HTML text into a node tree and backs it with raw-memory helpers. Node setters write at
 * fixed byte offsets. A pointer vector keeps three 32-bit words at offsets 12, 16 and 20, with its
 * allocator at offset 8 and 8-byte elements, and its checked iterators call
 * _invalid_parameter_noinfo when a position leaves the range those words bound. SkipComment and
 * SkipAttribute advance a scan pointer past comments and tag attributes, while ReadLine,
 * GetTrimmedLength and MeasureTextExtent prepare 24-byte LineInfo records that DrawLineInfos draws
 * on a device context. The last methods read and reset the module's shared load and unload state,
 * and OnDomainUnload and HandleUnloadException share the dzh counter, so whichever brings it to
 * zero calls jcd.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;
using htmlcxx.HTML;
using NpLibDesktopPlayerCompatibility;
using j;

internal partial class Module1
{
	/// <summary>
	/// Returns pool unchanged; marker is never read.
	/// </summary>
	internal static unsafe Collections.PresentationPool* ReturnFirstPointer(Collections.PresentationPool* pool, Collections.MarkerHolderAoe* marker)
	{
		Collections.PresentationPool* result = pool;
		return result;
	}

	/// <summary>
	/// Writes fixed values over the block: 24 at offset 4, 400 at offset 20, byte 1 at 27 and byte
	/// 6 at 30, zero everywhere else it touches. Bytes 0 to 3, 32 to 95, 130 and 132 to 135 are
	/// never written, so whatever they held survives the reset.
	/// </summary>
	internal static unsafe void ResetTextBlock(TextBlock* block)
	{
		*(int*)((byte*)block + 4) = 24;
		*(int*)((byte*)block + 8) = 0;
		*(int*)((byte*)block + 12) = 0;
		*(int*)((byte*)block + 16) = 0;
		*(int*)((byte*)block + 20) = 400;
		*(sbyte*)((byte*)block + 24) = 0;
		*(sbyte*)((byte*)block + 25) = 0;
		*(sbyte*)((byte*)block + 26) = 0;
		*(sbyte*)((byte*)block + 27) = 1;
		*(sbyte*)((byte*)block + 28) = 0;
		*(sbyte*)((byte*)block + 29) = 0;
		*(sbyte*)((byte*)block + 30) = 6;
		*(sbyte*)((byte*)block + 31) = 0;
		*(int*)((byte*)block + 96) = 0;
		*(sbyte*)((byte*)block + 128) = 0;
		*(sbyte*)((byte*)block + 131) = 0;
		*(int*)((byte*)block + 100) = 0;
		*(int*)((byte*)block + 104) = 0;
		*(sbyte*)((byte*)block + 129) = 0;
		*(int*)((byte*)block + 108) = 0;
		*(int*)((byte*)block + 112) = 0;
		*(int*)((byte*)block + 116) = 0;
		*(int*)((byte*)block + 120) = 0;
		*(int*)((byte*)block + 124) = 0;
		*(int*)((byte*)block + 136) = 0;
		*(int*)((byte*)block + 140) = 0;
		*(int*)((byte*)block + 144) = 0;
		*(int*)((byte*)block + 148) = 0;
		*(int*)((byte*)block + 152) = 0;
	}

	/// <summary>
	/// Node keeps string fields at byte offsets 0, 28 and 64; each setter hands the field at its
	/// offset and the source text to AssignTextSource.
	/// </summary>
	internal static unsafe void SetNodeText(Node* node, Collections.TextSource* text)
	{
		Module1.AssignTextSource((Collections.TextSource*)((byte*)node + 28), text);
	}

	/// <summary>
	/// Stores the value as a 32-bit int with the same bits, so GetOffset recovers it exactly: uint
	/// 3000000000 is stored as -1294967296 and reads back as 3000000000.
	/// </summary>
	internal static unsafe void SetOffset(Node* node, uint offset)
	{
		*(int*)((byte*)node + 56) = (int)offset;
	}

	internal static unsafe uint GetOffset(Node* node)
	{
		uint result = (uint)(*(int*)((byte*)node + 56));
		return result;
	}

	internal static unsafe void SetLength(Node* node, uint length)
	{
		*(int*)((byte*)node + 60) = (int)length;
	}

	internal static unsafe uint GetLength(Node* node)
	{
		uint result = (uint)(*(int*)((byte*)node + 60));
		return result;
	}

	/// <summary>
	/// The two flags sit in single bytes at offsets 124 and 125 and are marshalled as one-byte
	/// booleans.
	/// </summary>
	internal static unsafe void SetIsHtmlTag(Node* node, [MarshalAs(UnmanagedType.U1)] bool is_html_tag)
	{
		*(bool*)((byte*)node + 124) = is_html_tag;
	}

	internal static unsafe void SetIsComment(Node* node, [MarshalAs(UnmanagedType.U1)] bool comment)
	{
		*(bool*)((byte*)node + 125) = comment;
	}

	/// <summary>
	/// The tree is embedded in the parser at offset 16, so every call returns the same pointer, and
	/// it is valid only while the parser object lives.
	/// </summary>
	internal static unsafe TreeNodes* GetDomRoot(ParserDom* parser)
	{
		TreeNodes* result = (TreeNodes*)((byte*)parser + 16);
		return result;
	}

	/// <summary>
	/// Treats the DOM parser as its SAX base, parses the whole string, then returns the embedded
	/// tree; the pointer is returned even when the text holds no tags.
	/// </summary>
	internal static unsafe TreeNodes* ParseDom(ParserDom* parser, Collections.TextSource* html)
	{
		Module1.ParseHtmlString((ParserSax*)parser, html);
		TreeNodes* result = Module1.GetDomRoot(parser);
		return result;
	}

	/// <summary>
	/// Word 16 minus word 12, shifted right by 3 for 8-byte elements: 0x1000 and 0x1018 give 3, and
	/// two zero words give 0.
	/// </summary>
	internal static unsafe uint GetSize(Collections.PointerVector* vector)
	{
		return (uint)(*(int*)((byte*)vector + 16) - *(int*)((byte*)vector + 12) >> 3);
	}

	/// <summary>
	/// _Pos must be below GetSize, or _invalid_parameter_noinfo runs before the address is formed;
	/// the element lies at base + _Pos * 8, so _Pos 2 gives base + 16.
	/// </summary>
	internal static unsafe TreeNodes.pre_order_iterator* GetElementAt(Collections.PointerVector* vector, uint _Pos)
	{
		bool flag = _Pos >= Module1.GetSize(vector);
		if (flag)
		{
			Module1._invalid_parameter_noinfo();
		}
		TreeNodes.pre_order_iterator* result = (TreeNodes.pre_order_iterator*)(*(int*)((byte*)vector + 12) + (int)(_Pos * 8u));
		return result;
	}

	internal static unsafe void DisposeStorage(Collections.StorageBase* storage)
	{
		Module1.ixe((Collections.StorageCore*)storage);
	}

	internal static unsafe Collections.StdStringRef* PassThroughAcy(Collections.StdStringRef* text)
	{
		Collections.StdStringRef* result = text;
		return result;
	}

	/// <summary>
	/// Measures from word 12 to word 20 and returns 0 when word 12 is zero; right after
	/// AllocateVector(v, 5) it returns 5 while GetSize returns 0.
	/// </summary>
	internal static unsafe uint GetElementCount(Collections.PointerVector* vector)
	{
		int num = (*(int*)((byte*)vector + 12) == 0) ? 0 : (*(int*)((byte*)vector + 20) - *(int*)((byte*)vector + 12) >> 3);
		return (uint)num;
	}

	/// <summary>
	/// Positions the iterator at word 16; SetIteratorPosition then checks that it lies between
	/// words 12 and 16.
	/// </summary>
	internal static unsafe Collections.VectorIterator* InitBeginIterator(Collections.PointerVector* vector, Collections.VectorIterator* iterator)
	{
		Module1.InitIterator(iterator, (TreeNodes.pre_order_iterator*)(*(int*)((byte*)vector + 16)), (Collections._Container_base_aux*)vector);
		Collections.VectorIterator* result = iterator;
		return result;
	}

	/// <summary>
	/// Zeroes all three words first, so a zero capacity leaves an empty vector and returns false. A
	/// capacity above GetMaxSize goes to ThrowLengthError instead of allocating. Otherwise words 12 and 16 point
	/// at the new block and word 20 at its end; capacity 4 at 0x2000 sets 0x2000, 0x2000 and
	/// 0x2020.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AllocateVector(Collections.PointerVector* vector, uint _Capacity)
	{
		*(int*)((byte*)vector + 12) = 0;
		*(int*)((byte*)vector + 16) = 0;
		*(int*)((byte*)vector + 20) = 0;
		bool result;
		bool flag = _Capacity == 0u;
		if (flag)
		{
			result = false;
		}
		else
		{
			bool flag2 = Module1.GetMaxSize(vector) < _Capacity;
			if (flag2)
			{
				Module1.ThrowLengthError();
			}
			else
			{
				*(int*)((byte*)vector + 12) = (int)Module1.AllocateBlock((Collections.RegionHolder*)((byte*)vector + 8), _Capacity);
				*(int*)((byte*)vector + 16) = *(int*)((byte*)vector + 12);
				*(int*)((byte*)vector + 20) = *(int*)((byte*)vector + 12) + (int)_Capacity * 8;
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Walks [word 12, word 16), releases the block sized from words 20 and 12, then zeroes all
	/// three words; a second call finds word 12 zero and only rewrites the zeros.
	/// </summary>
	internal static unsafe void FreeVector(Collections.PointerVector* vector)
	{
		bool flag = *(int*)((byte*)vector + 12) != 0;
		if (flag)
		{
			Module1.DestroyRange(vector, (TreeNodes.pre_order_iterator*)(*(int*)((byte*)vector + 12)), (TreeNodes.pre_order_iterator*)(*(int*)((byte*)vector + 16)));
			Module1.DeallocateBlock((Collections.RegionHolder*)((byte*)vector + 8), (TreeNodes.pre_order_iterator*)(*(int*)((byte*)vector + 12)), (uint)(*(int*)((byte*)vector + 20) - *(int*)((byte*)vector + 12) >> 3));
		}
		*(int*)((byte*)vector + 12) = 0;
		*(int*)((byte*)vector + 16) = 0;
		*(int*)((byte*)vector + 20) = 0;
	}

	/// <summary>
	/// Hands the fill to UninitializedFill with the allocator at offset 8 and returns the slot just past it: 3
	/// elements from 0x3000 return 0x3018.
	/// </summary>
	internal static unsafe TreeNodes.pre_order_iterator* CopyRange(Collections.PointerVector* vector, TreeNodes.pre_order_iterator* _Ptr, uint _Count, TreeNodes.pre_order_iterator* _Val)
	{
		Module1.UninitializedFill(_Ptr, _Count, _Val, (Collections.RegionHolder*)((byte*)vector + 8));
		TreeNodes.pre_order_iterator* result = (TreeNodes.pre_order_iterator*)((byte*)_Ptr + (int)(_Count * 8u));
		return result;
	}

	internal static unsafe Collections.RegionHolder* GetAllocator(Collections.RegionHolder* allocator)
	{
		Collections.RegionHolder* result = allocator;
		return result;
	}

	/// <summary>
	/// Nothing is copied from other; the call only returns allocator.
	/// </summary>
	[SpecialName]
	internal static unsafe Collections.RegionHolder* AssignAllocator(Collections.RegionHolder* allocator, Collections.RegionHolder* other)
	{
		Collections.RegionHolder* result = allocator;
		return result;
	}

	/// <summary>
	/// Positions the iterator at word 12.
	/// </summary>
	internal static unsafe Collections.VectorIterator* InitEndIterator(Collections.PointerVector* vector, Collections.VectorIterator* iterator)
	{
		Module1.InitIterator(iterator, (TreeNodes.pre_order_iterator*)(*(int*)((byte*)vector + 12)), (Collections._Container_base_aux*)vector);
		Collections.VectorIterator* result = iterator;
		return result;
	}

	/// <summary>
	/// The limit comes from GetMaxSizeLimit, which never reads the allocator.
	/// </summary>
	internal static unsafe uint GetMaxSize(Collections.PointerVector* vector)
	{
		uint result = Module1.GetMaxSizeLimit((Collections.RegionHolder*)((byte*)vector + 8));
		return result;
	}

	/// <summary>
	/// DestroyElement does nothing per element, so this walk leaves memory as it was; only
	/// DeallocateBlock releases the block.
	/// </summary>
	internal static unsafe void DestroyRange(Collections.PointerVector* vector, TreeNodes.pre_order_iterator* _First, TreeNodes.pre_order_iterator* _Last)
	{
		Module1.DestroyElements(_First, _Last, (Collections.RegionHolder*)((byte*)vector + 8), default(Collections._Nonscalar_ptr_iterator_tag));
	}

	/// <summary>
	/// The block is freed with delete; allocator and count are never read, so count has no effect.
	/// </summary>
	internal static unsafe void DeallocateBlock(Collections.RegionHolder* allocator, TreeNodes.pre_order_iterator* _Ptr, uint count)
	{
		Module1.delete((void*)_Ptr);
	}

	/// <summary>
	/// Allocation goes to AllocateElements with _Count and a null second argument; the allocator is never read.
	/// </summary>
	internal static unsafe TreeNodes.pre_order_iterator* AllocateBlock(Collections.RegionHolder* allocator, uint _Count)
	{
		TreeNodes.pre_order_iterator* result = Module1.AllocateElements(_Count, (TreeNodes.pre_order_iterator*)null);
		return result;
	}

	internal static unsafe Collections.VectorIterator* InitIterator(Collections.VectorIterator* iterator, TreeNodes.pre_order_iterator* _Ptr, Collections._Container_base_aux* _Pvector)
	{
		Module1.SetIteratorPosition((Collections.IteratorBase*)iterator, _Ptr, _Pvector);
		return iterator;
	}

	/// <summary>
	/// Both IteratorHasContainer on iterator and IteratorSameContainer on the pair must hold, or _invalid_parameter_noinfo runs. The
	/// result is the byte distance between the positions at offset 4, divided by 8: 0x1020 and
	/// 0x1000 give 4, and reversed they give -4.
	/// </summary>
	internal static unsafe int IteratorDifference(Collections.IteratorBase* iterator, Collections.IteratorBase* _Right)
	{
		bool flag = !Module1.IteratorHasContainer((Collections._Iterator_base_aux*)iterator) || !Module1.IteratorSameContainer((Collections._Iterator_base_aux*)iterator, (Collections._Iterator_base_aux*)_Right);
		if (flag)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)iterator + 4) - *(int*)((byte*)_Right + 4) >> 3;
	}

	/// <summary>
	/// Returns the fixed constant; the fallback to 1 applies only to a zero constant, so it is
	/// never taken.
	/// </summary>
	internal static unsafe uint GetMaxSizeLimit(Collections.RegionHolder* allocator)
	{
		uint num = 536870911u;
		uint result = (num > 0u) ? num : 1u;
		return result;
	}

	internal static unsafe Collections.VectorIterator* AdvanceIterator(Collections.VectorIterator* iterator, int _Off)
	{
		Module1.MoveIteratorBy((Collections.IteratorBase*)iterator, _Off);
		Collections.VectorIterator* result = iterator;
		return result;
	}

	/// <summary>
	/// Clears the iterator first, then requires a non-null container and _Ptr between its words 12
	/// and 16 inclusive, so one past the last used slot is accepted. Only then does SetIteratorContainer attach the
	/// iterator and _Ptr go to offset 4.
	/// </summary>
	internal static unsafe Collections.IteratorBase* SetIteratorPosition(Collections.IteratorBase* iterator, TreeNodes.pre_order_iterator* _Ptr, Collections._Container_base_aux* _Pvector)
	{
		Module1.ClearIteratorBase((Collections.VectorIteratorCore*)iterator);
		bool flag = _Pvector == null || (uint)(*(int*)((byte*)_Pvector + 12)) > (uint)_Ptr || (uint)_Ptr > (uint)(*(int*)((byte*)_Pvector + 16));
		if (flag)
		{
			Module1._invalid_parameter_noinfo();
		}
		Module1.SetIteratorContainer((Collections._Iterator_base_aux*)iterator, _Pvector);
		*(int*)((byte*)iterator + 4) = (int)_Ptr;
		return iterator;
	}

	internal static unsafe Collections.VectorIteratorCore* ClearIteratorBase(Collections.VectorIteratorCore* iterator)
	{
		Module1.ClearIteratorState((Collections.IteratorState*)iterator);
		Collections.VectorIteratorCore* result = iterator;
		return result;
	}

	internal static unsafe Collections.IteratorState* ClearIteratorState(Collections.IteratorState* iterator)
	{
		Module1.InitIteratorBase((Collections._Iterator_base_aux*)iterator);
		Collections.IteratorState* result = iterator;
		return result;
	}

	/// <summary>
	/// The moved position, old + _Off * 8, must stay between container words 12 and 16 inclusive,
	/// compared as unsigned 32-bit values; _Off -1 from the first slot fails.
	/// </summary>
	internal static unsafe Collections.IteratorBase* MoveIteratorBy(Collections.IteratorBase* iterator, int _Off)
	{
		bool flag = !Module1.IteratorHasContainer((Collections._Iterator_base_aux*)iterator);
		if (flag)
		{
			Module1._invalid_parameter_noinfo();
		}
		bool flag2 = (uint)(*(int*)((byte*)iterator + 4) + _Off * 8) > (uint)(*(int*)((byte*)Module1.GetIteratorContainer((Collections._Iterator_base_aux*)iterator) + 16)) || (uint)(*(int*)((byte*)iterator + 4) + _Off * 8) < (uint)(*(int*)((byte*)Module1.GetIteratorContainer((Collections._Iterator_base_aux*)iterator) + 12));
		if (flag2)
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)((byte*)iterator + 4) = *(int*)((byte*)iterator + 4) + _Off * 8;
		Collections.IteratorBase* result = iterator;
		return result;
	}

	/// <summary>
	/// Delegates to iyh with the allocator at offset 8 and returns its result.
	/// </summary>
	internal static unsafe TreeNodes.pre_order_iterator* RelocateRange(Collections.PointerVector* vector, TreeNodes.pre_order_iterator* _First, TreeNodes.pre_order_iterator* _Last, TreeNodes.pre_order_iterator* _Ptr)
	{
		TreeNodes.pre_order_iterator* result = Module1.iyh(_First, _Last, _Ptr, (Collections.RegionHolder*)((byte*)vector + 8));
		return result;
	}

	internal static unsafe Collections.PresentationPool* PassThroughAllocator(Collections.PresentationPool* pool, Collections.RegionHolder* allocator)
	{
		Collections.PresentationPool* result = pool;
		return result;
	}

	/// <summary>
	/// Returns a default tag; neither argument is read.
	/// </summary>
	internal static unsafe Collections._Nonscalar_ptr_iterator_tag SelectIteratorTag(TreeNodes.pre_order_iterator** first, TreeNodes.pre_order_iterator** last)
	{
		Collections._Nonscalar_ptr_iterator_tag result = default(Collections._Nonscalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Steps 8 bytes at a time until _First equals _Last, so _Last must be reachable in such steps
	/// or the loop runs on.
	/// </summary>
	internal static unsafe void DestroyElements(TreeNodes.pre_order_iterator* _First, TreeNodes.pre_order_iterator* _Last, Collections.RegionHolder* _Al, Collections._Nonscalar_ptr_iterator_tag tag)
	{
		while (_First != _Last)
		{
			Module1.DestroyElement(_Al, _First);
			_First = (TreeNodes.pre_order_iterator*)((byte*)_First + 8);
		}
	}

	/// <summary>
	/// Performs no check and reads the 32-bit word at _It as the pointer.
	/// </summary>
	internal static unsafe TreeNodes.pre_order_iterator* DereferenceIterator(TreeNodes.pre_order_iterator** _It)
	{
		TreeNodes.pre_order_iterator* result = Module1.DereferenceUnchecked(_It, default(Collections._Unchanged_checked_iterator_base_type_tag));
		return result;
	}

	internal static unsafe Collections.random_access_iterator_tag* PassThroughRandomAccessTag(Collections.random_access_iterator_tag* tag, TreeNodes.pre_order_iterator** first, TreeNodes.pre_order_iterator** last)
	{
		Collections.random_access_iterator_tag* result = tag;
		return result;
	}

	internal static unsafe Collections._Undefined_move_tag SelectMoveTag(TreeNodes.pre_order_iterator** iterator)
	{
		Collections._Undefined_move_tag result = default(Collections._Undefined_move_tag);
		return result;
	}

	/// <summary>
	/// Delegates to ConstructValue; the allocator is never read.
	/// </summary>
	internal static unsafe void ConstructElement(Collections.RegionHolder* allocator, TreeNodes.pre_order_iterator* _Ptr, TreeNodes.pre_order_iterator* _Val)
	{
		Module1.ConstructValue(_Ptr, _Val);
	}

	internal static unsafe void DestroyElement(Collections.RegionHolder* allocator, TreeNodes.pre_order_iterator* _Ptr)
	{
		Module1.NoOpDestroy(_Ptr);
	}

	/// <summary>
	/// Delegates to iyt; neither tag is passed on.
	/// </summary>
	internal static unsafe TreeNodes.pre_order_iterator* MoveRange(TreeNodes.pre_order_iterator* _First, TreeNodes.pre_order_iterator* _Last, TreeNodes.pre_order_iterator* _Dest, Collections.RegionHolder* _Al, Collections._Undefined_move_tag moveTag, Collections._Range_checked_iterator_tag rangeTag)
	{
		TreeNodes.pre_order_iterator* result = Module1.iyt(_First, _Last, _Dest, _Al);
		return result;
	}

	internal static unsafe TreeNodes.pre_order_iterator* DereferenceUnchecked(TreeNodes.pre_order_iterator** _It, Collections._Unchanged_checked_iterator_base_type_tag tag)
	{
		TreeNodes.pre_order_iterator* result = (TreeNodes.pre_order_iterator*)(*(int*)_It);
		return result;
	}

	internal static unsafe void NoOpDestroy(TreeNodes.pre_order_iterator* _Ptr)
	{
	}

	/// <summary>
	/// A non-zero first word counts as valid; the position is not checked against any range.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsIteratorValid(Collections._Iterator_base_secure* iterator)
	{
		return *(int*)iterator != 0;
	}

	/// <summary>
	/// Returns false unless IsTag holds for both nodes; names are then compared with _stricmp, so
	/// "DIV" and "div" match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreTagNamesEqual(Node* node, Node* rhs)
	{
		bool result;
		bool flag = !Module1.IsTag(node) || !Module1.IsTag(rhs);
		if (flag)
		{
			result = false;
		}
		else
		{
			int num = Module1._stricmp(Module1.GetCString(Module1.GetTagName(node)), Module1.GetCString(Module1.GetTagName(rhs)));
			result = (num == 0);
		}
		return result;
	}

	/// <summary>
	/// Advances in place and returns the same iterator, so the caller sees the new position through
	/// both.
	/// </summary>
	internal static unsafe Collections.StringContainer.iterator* PreIncrementIterator(Collections.StringContainer.iterator* iterator)
	{
		Module1.IncrementConstIterator((Collections.StringContainer.const_iterator*)iterator);
		Collections.StringContainer.iterator* result = iterator;
		return result;
	}

	/// <summary>
	/// Reads the StdStringRef at offset 20, but GetStringMax ignores it and returns its constant.
	/// </summary>
	internal static unsafe uint GetStringMaxSize(Collections.StringContainer* container)
	{
		uint result = Module1.GetStringMax((Collections.StdStringRef*)((byte*)container + 20));
		return result;
	}

	internal static unsafe Collections.StringContainer.const_iterator* IncrementConstIterator(Collections.StringContainer.const_iterator* iterator)
	{
		Module1.IncrementTreeIterator(iterator);
		Collections.StringContainer.const_iterator* result = iterator;
		return result;
	}

	internal static unsafe uint GetStringMax(Collections.StdStringRef* text)
	{
		uint num = 76695844u;
		uint result = (num > 0u) ? num : 1u;
		return result;
	}

	/// <summary>
	/// Requires IteratorHasContainer, or _invalid_parameter_noinfo runs. The current node pointer is kept at offset
	/// 4 and is replaced step by step below.
	/// </summary>
	internal static unsafe void IncrementTreeIterator(Collections.StringContainer.const_iterator* iterator)
	{
		bool flag = !Module1.IteratorHasContainer((Collections._Iterator_base_aux*)iterator);
		if (flag)
		{
			Module1._invalid_parameter_noinfo();
		}
		// When ibe of the current node is nonzero, the position moves to the node that ibh
		// returns, and that node must have ibe zero.
		bool flag2 = *Module1.ibe((Collections.StringTree._Node*)(*(int*)((byte*)iterator + 4))) != 0;
		if (flag2)
		{
			*(int*)((byte*)iterator + 4) = *(int*)Module1.ibh((Collections.StringTree._Node*)(*(int*)((byte*)iterator + 4)));
			bool flag3 = *Module1.ibe((Collections.StringTree._Node*)(*(int*)((byte*)iterator + 4))) != 0;
			if (flag3)
			{
				Module1._invalid_parameter_noinfo();
			}
		}
		else
		{
			// When ibf of the current node has ibe zero, the next position is ibo of that node.
			bool flag4 = *Module1.ibe((Collections.StringTree._Node*)(*(int*)Module1.ibf((Collections.StringTree._Node*)(*(int*)((byte*)iterator + 4))))) == 0;
			if (flag4)
			{
				*(int*)((byte*)iterator + 4) = (int)Module1.ibo((Collections.StringTree._Node*)(*(int*)Module1.ibf((Collections.StringTree._Node*)(*(int*)((byte*)iterator + 4)))));
			}
			else
			{
				Collections.StringTree._Node* ptr;
				// Otherwise the loop climbs through ibg while the node reached has ibe zero and
				// the current node equals its ibf. The first node where either test fails becomes
				// the position, unless the node the climb stopped on has ibe nonzero.
				for (;;)
				{
					ptr = (Collections.StringTree._Node*)(*(int*)Module1.ibg((Collections.StringTree._Node*)(*(int*)((byte*)iterator + 4))));
					bool flag5 = *Module1.ibe(ptr) != 0 || *(int*)((byte*)iterator + 4) != *(int*)Module1.ibf(ptr);
					if (flag5)
					{
						break;
					}
					*(int*)((byte*)iterator + 4) = (int)ptr;
				}
				bool flag6 = *Module1.ibe((Collections.StringTree._Node*)(*(int*)((byte*)iterator + 4))) != 0;
				if (flag6)
				{
					Module1._invalid_parameter_noinfo();
				}
				else
				{
					*(int*)((byte*)iterator + 4) = (int)ptr;
				}
			}
		}
	}

	internal static unsafe sbyte* DereferenceStringPointer(sbyte** _It)
	{
		sbyte* result = Module1.DereferenceStringUnchecked(_It, default(Collections._Unchanged_checked_iterator_base_type_tag));
		return result;
	}

	internal static unsafe Collections.random_access_iterator_tag* PassThroughStringTag(Collections.random_access_iterator_tag* tag, sbyte** first, Collections.CharIterator* last)
	{
		Collections.random_access_iterator_tag* result = tag;
		return result;
	}

	internal static unsafe Collections.CharIterator* AdvanceStringIterator(Collections.CharIterator* iterator, int _Off)
	{
		Module1.izt((Collections.CharIteratorCore*)iterator, _Off);
		Collections.CharIterator* result = iterator;
		return result;
	}

	internal static unsafe sbyte* DereferenceStringUnchecked(sbyte** _It, Collections._Unchanged_checked_iterator_base_type_tag tag)
	{
		sbyte* result = (sbyte*)(*(int*)_It);
		return result;
	}

	/// <summary>
	/// The chain ends in ReadStringIteratorPointer, which reads the pointer at offset 4 with no
	/// check.
	/// </summary>
	internal static unsafe sbyte* GetStringIteratorPointer(Collections.CharIterator* _It)
	{
		return Module1.GetStringIteratorPointerChecked(_It, default(Collections._Different_checked_iterator_base_type_tag));
	}

	internal static unsafe sbyte* GetStringIteratorPointerChecked(Collections.CharIterator* _It, Collections._Different_checked_iterator_base_type_tag tag)
	{
		sbyte* result = Module1.ReadStringIteratorPointer(_It);
		return result;
	}

	internal static unsafe sbyte* ReadStringIteratorPointer(Collections.CharIterator* iterator)
	{
		sbyte* result = (sbyte*)(*(int*)((byte*)iterator + 4));
		return result;
	}

	internal static unsafe void SetNodeContent(Node* node, Collections.TextSource* text)
	{
		Module1.AssignTextSource((Collections.TextSource*)node, text);
	}

	internal static unsafe void SetTagName(Node* node, Collections.TextSource* tagname)
	{
		Module1.AssignTextSource((Collections.TextSource*)((byte*)node + 64), tagname);
	}

	/// <summary>
	/// Searches [c, end) with memchr and returns end instead of null when the quote is missing, so
	/// callers test against end; c equal to end searches zero bytes.
	/// </summary>
	internal static unsafe sbyte* FindClosingQuote(sbyte* c, sbyte* end, sbyte quote)
	{
		sbyte* ptr = (sbyte*)Module1.memchr((void*)c, quote, (uint)(end - c));
		sbyte* result;
		bool flag = ptr != null;
		if (flag)
		{
			result = ptr;
		}
		else
		{
			result = end;
		}
		return result;
	}

	/// <summary>
	/// The end pointer is the start from GetCString(html) plus GetTextSourceLength(html) bytes, and ParseHtmlRange receives that
	/// range.
	/// </summary>
	internal static unsafe void ParseHtmlString(ParserSax* parser, Collections.TextSource* html)
	{
		Module1.ParseHtmlRange(parser, Module1.GetCString(html), (sbyte*)((byte*)Module1.GetCString(html) + (int)Module1.GetTextSourceLength(html)));
	}

	/// <summary>
	/// Returns the position just after the first "--" that is followed, possibly after whitespace,
	/// by '&gt;', or end if none is found: "abc-- &gt;x" returns a pointer at 'x'.
	/// </summary>
	internal static unsafe sbyte* SkipComment(ParserSax* parser, sbyte* c, sbyte* end)
	{
		while (c != end)
		{
			sbyte current = *c;
			c++;
			bool flag = current == 45 && c != end && *c == 45;
			if (flag)
			{
				// ptr marks the second dash; on a mismatch the scan resumes there, so in "--->"
				// the second and third dashes still form the pair.
				sbyte* ptr = c;
				do
				{
					c++;
				}
				while (c != end && Module1.isspace(*c) != 0);
				bool flag2 = c == end;
				if (flag2)
				{
					break;
				}
				sbyte next = *c;
				c++;
				bool flag3 = next == 62;
				if (flag3)
				{
					break;
				}
				c = ptr;
			}
		}
		sbyte* result = c;
		return result;
	}

	/// <summary>
	/// Scans to the tag-closing '&gt;' and returns the position after it, or end. After '=' and any
	/// whitespace, a quoted value is skipped to its closing quote, so in a="x&gt;y"&gt; the inner
	/// '&gt;' does not end the tag.
	/// </summary>
	internal static unsafe sbyte* SkipAttribute(ParserSax* parser, sbyte* c, sbyte* end)
	{
		while (c != end && *c != 62)
		{
			bool flag = *c != 61;
			if (flag)
			{
				c++;
			}
			else
			{
				c++;
				while (c != end && Module1.isspace(*c) != 0)
				{
					c++;
				}
				bool flag2 = c == end;
				if (flag2)
				{
					break;
				}
				bool flag3 = *c == 34 || *c == 39;
				if (flag3)
				{
					sbyte* ptr = c;
					sbyte quote = *c;
					c++;
					c = Module1.FindClosingQuote(c, end, quote);
					bool flag4 = c != end;
					if (flag4)
					{
						c++;
					}
					else
					{
						c = ptr;
						c++;
					}
				}
			}
		}
		bool flag5 = c != end;
		if (flag5)
		{
			c++;
		}
		sbyte* result = c;
		return result;
	}

	/// <summary>
	/// Rejects null, empty and one-character paths, then accepts when eqg(pszPath, 0) holds or the
	/// first character is '@'. Only when IsChn is set, it also accepts a leading pair of
	/// backslashes, or a match of the first two characters with the parent channel's
	/// (case-insensitive) where the parent's second character is ':'. With parent "C:\ch",
	/// "c:\a.txt" is accepted for a channel and otherwise rejected unless eqg holds.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsValidPath(sbyte* pszPath, sbyte* pszParentChannel, [MarshalAs(UnmanagedType.U1)] bool IsChn)
	{
		bool result;
		bool flag = pszPath == null;
		if (flag)
		{
			result = false;
		}
		else
		{
			bool flag2 = *pszPath == 0;
			if (flag2)
			{
				result = false;
			}
			else
			{
				bool flag3 = Module1.strlen(pszPath) < 2u;
				if (flag3)
				{
					result = false;
				}
				else
				{
					bool flag4 = Module1.eqg(pszPath, 0);
					if (flag4)
					{
						result = true;
					}
					else
					{
						bool flag5 = *pszPath == 64;
						if (flag5)
						{
							result = true;
						}
						else
						{
							bool flag6 = IsChn;
							if (flag6)
							{
								bool flag7 = *pszPath == 92 && *(pszPath + 1) == 92;
								if (flag7)
								{
									result = true;
									return result;
								}
								bool flag8 = pszParentChannel != null && Module1._strnicmp(pszParentChannel, pszPath, 2u) == 0 && *(pszParentChannel + 1) == 58;
								if (flag8)
								{
									result = true;
									return result;
								}
							}
							result = false;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the CopyFileA result, nonzero on success; a nonzero bFailIfExists makes an existing
	/// target fail.
	/// </summary>
	internal static unsafe int CopyFile(sbyte* lpExistingFileName, sbyte* lpNewFileName, int bFailIfExists)
	{
		int num = Module1.CopyFileA(lpExistingFileName, lpNewFileName, bFailIfExists);
		return num;
	}

	/// <summary>
	/// True when bit 0x40 is clear: 0x41 gives false and 0x01 gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsFlagClear(uint dwFlags)
	{
		return (dwFlags & 64u) == 0u;
	}

	/// <summary>
	/// c is narrowed to a 16-bit char before the search.
	/// </summary>
	internal static unsafe char* strchr(char* psz, int c)
	{
		return Module1.CrtWcsChr(psz, (char)c);
	}

	/// <summary>
	/// With zero positions and a null array, no tab stops are passed to TabbedTextOutW.
	/// </summary>
	internal static unsafe int DrawTabbedText(HDC__* hDC, int X, int Y, char* lpString, int nCount, int nTabPositions, int* lpnTabStopPositions, int nTabOrigin)
	{
		int num = Module1.TabbedTextOutW(hDC, X, Y, lpString, nCount, nTabPositions, lpnTabStopPositions, nTabOrigin);
		return num;
	}

	internal static unsafe int DrawText(HDC__* hDC, int x, int y, char* p, int l)
	{
		int num = Module1.TextOutW(hDC, x, y, p, l);
		return num;
	}

	/// <summary>
	/// Returns the number of characters before the first NUL, separator, LF or CR, not counting the
	/// terminator. *ppszRemainingText gets the start of the next line, or null when the break is
	/// followed by NUL or the separator, or when no break was found.
	/// </summary>
	internal static unsafe uint ReadLine(char* pszText, char** ppszRemainingText, [MarshalAs(UnmanagedType.U2)] char cOptionalSeparator)
	{
		char* ptr = pszText;
		uint num = 0u;
		char c = *ptr;
		while (c != '\0' && c != cOptionalSeparator)
		{
			switch ((int)c)
			{
				case 10:
					if (ptr[1] != '\0' && ptr[1] != cOptionalSeparator)
					{
						*ppszRemainingText = ptr + 1;
					}
					else
					{
						*ppszRemainingText = null;
					}
					return num;
				// A CR swallows any further CRs and then one LF: "ab\r\r\ncd" returns 2 with the
				// rest at "cd", and "ab\r\n" returns 2 with null because NUL follows.
				case 13:
					while (ptr[1] == '\r')
					{
						ptr++;
					}
					if (ptr[1] == '\n')
					{
						ptr++;
					}
					if (ptr[1] != '\0' && ptr[1] != cOptionalSeparator)
					{
						*ppszRemainingText = ptr + 1;
					}
					else
					{
						*ppszRemainingText = null;
					}
					return num;
			}
			num += 1u;
			ptr++;
			c = *ptr;
		}
		*ppszRemainingText = null;
		return num;
	}

	/// <summary>
	/// Scans back from the last character to the last whitespace, then back over that whitespace
	/// run, and returns the length up to it. Trailing whitespace is dropped ("ab  " gives 2), but
	/// with none the last word is dropped as well ("ab cd" gives 2). Text with no whitespace after
	/// index 0, such as "abc", gives 0.
	/// </summary>
	internal static unsafe uint GetTrimmedLength(char* pszLinePiece, uint n)
	{
		uint result;
		bool flag = n == 0u;
		if (flag)
		{
			result = 0u;
		}
		else
		{
			uint num = n - 1u;
			while (Module1.iswspace(pszLinePiece[num]) == 0 && num > 0u)
			{
				num -= 1u;
			}
			bool flag2 = num == 0u;
			if (flag2)
			{
				result = 0u;
			}
			else
			{
				// When the run reaches index 0 and it is whitespace, num wraps to uint.MaxValue
				// and the result becomes 0, so "  a" gives 0.
				while (num != uint.MaxValue && Module1.iswspace(pszLinePiece[num]) != 0)
				{
					num -= 1u;
				}
				result = num + 1u;
			}
		}
		return result;
	}

	/// <summary>
	/// Tries the wide call first. On a zero return it converts the text into an AllocateArray buffer of nLen +
	/// 1 bytes, where uint.MaxValue asks wcstombs_s to truncate, measures with the ANSI call and
	/// frees the buffer with FreeArray. apDx is never passed on, and the result is the last call's
	/// return, nonzero on success.
	/// </summary>
	internal static unsafe int MeasureTextExtent(HDC__* hDC, char* pszStr, int nLen, int nMaxExtent, int* pnFit, int* apDx, tagSIZE* pSize)
	{
		int num = Module1.GetTextExtentExPointW(hDC, pszStr, nLen, nMaxExtent, pnFit, null, pSize);
		bool flag = num == 0;
		if (flag)
		{
			sbyte* ptr = (sbyte*)Module1.AllocateArray((uint)(nLen + 1));
			Module1.wcstombs_s(null, ptr, (uint)(nLen + 1), pszStr, uint.MaxValue);
			num = Module1.GetTextExtentExPointA(hDC, ptr, nLen, nMaxExtent, pnFit, null, pSize);
			Module1.FreeArray((void*)ptr);
		}
		int result = num;
		return result;
	}

	/// <summary>
	/// Each 24-byte record holds the text pointer at 0, the length at 4, x at 8 and y at 12.
	/// Records with null text or zero length are skipped but still advance y by nLineHeight, so
	/// blank lines keep their spacing; a null array draws nothing.
	/// </summary>
	internal static unsafe void DrawLineInfos(HDC__* hDC, int x, int y, LineInfo* apLineInfo, int nLinePieces, int nLineHeight, [MarshalAs(UnmanagedType.U1)] bool bUseLineInfoCoordinates)
	{
		bool flag = apLineInfo == null;
		if (!flag)
		{
			int i = 0;
			while (i < nLinePieces)
			{
				LineInfo* ptr = (LineInfo*)((byte*)apLineInfo + i * 24);
				bool flag2 = ptr != null && *(int*)ptr != 0 && (uint)(*(int*)((byte*)ptr + 4)) > 0u;
				if (flag2)
				{
					// Text containing a tab goes to the tabbed call and all other text to
					// TextOutW.
					bool flag3 = Module1.strchr((char*)(*(int*)ptr), 9) != null;
					if (flag3)
					{
						// With bUseLineInfoCoordinates set, each record's own x and y are used,
						// and the running y and the x argument are ignored.
						bool flag4 = bUseLineInfoCoordinates ? true : false;
						if (flag4)
						{
							Module1.DrawTabbedText(hDC, *(int*)((byte*)ptr + 8), *(int*)((byte*)ptr + 12), (char*)(*(int*)ptr), *(int*)((byte*)ptr + 4), 0, null, 0);
						}
						else
						{
							Module1.DrawTabbedText(hDC, x, y, (char*)(*(int*)ptr), *(int*)((byte*)ptr + 4), 0, null, 0);
						}
					}
					else
					{
						bool flag5 = bUseLineInfoCoordinates ? true : false;
						if (flag5)
						{
							Module1.DrawText(hDC, *(int*)((byte*)ptr + 8), *(int*)((byte*)ptr + 12), (char*)(*(int*)ptr), *(int*)((byte*)ptr + 4));
						}
						else
						{
							Module1.DrawText(hDC, x, y, (char*)(*(int*)ptr), *(int*)((byte*)ptr + 4));
						}
					}
				}
				y += nLineHeight;
				i++;
			}
		}
	}

	/// <summary>
	/// Clears all 24 bytes: the pointer, the length and the 16 bytes after them.
	/// </summary>
	internal static unsafe LineInfo* ResetLineInfo(LineInfo* lineInfo)
	{
		*(int*)lineInfo = 0;
		*(int*)((byte*)lineInfo + 4) = 0;
		Module1.memset((void*)((byte*)lineInfo + 8), 0, 16u);
		return lineInfo;
	}

	/// <summary>
	/// Bottom (offset 12) minus top (offset 4), divided by iLineHeight, with a floor of 1: top 10,
	/// bottom 100 and height 20 give 4, and a rect shorter than one line gives 1. iLineHeight must
	/// be nonzero.
	/// </summary>
	internal static unsafe int CalculateLineCount(tagRECT* rect, int iLineHeight)
	{
		int result;
		int num = (*(int*)((byte*)rect + 12) - *(int*)((byte*)rect + 4)) / iLineHeight;
		bool flag = num > 1;
		if (flag)
		{
			result = num;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// __native_dllmain_reason holds uint.MaxValue while unset, and 1 and 0 are the Win32 process
	/// attach and detach reasons.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeDllMainRun()
	{
		return Module1.__native_dllmain_reason != uint.MaxValue;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsProcessAttach()
	{
		return Module1.__native_dllmain_reason == 1u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsProcessDetach()
	{
		return Module1.__native_dllmain_reason == 0u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVcclrItRunning()
	{
		return Module1.__native_vcclrit_reason != uint.MaxValue;
	}

	/// <summary>
	/// True when the DllMain reason is unset, when the vcclrit reason is set, or when the reason is
	/// neither attach nor detach; false only for attach or detach with vcclrit unset.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsNativeShutdown()
	{
		bool flag = Module1.__native_dllmain_reason == uint.MaxValue;
		bool result;
		if (flag)
		{
			result = true;
		}
		else
		{
			bool flag2 = Module1.__native_vcclrit_reason != uint.MaxValue;
			if (flag2)
			{
				result = true;
			}
			else
			{
				result = Module1.__native_dllmain_reason != 1u && Module1.__native_dllmain_reason != 0u;
			}
		}
		return result;
	}

	/// <summary>
	/// Always returns 0 and changes no state.
	/// </summary>
	internal static unsafe int ExitCallbackNoop(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when jbi holds with dze clear, or when jbj holds with dzg clear and the startup state,
	/// read as an int, is 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldRunExitCallbacks()
	{
		return (Module1.jbi() && !Module1.dze) || (Module1.jbj() && !Module1.dzg && (int)Module1.__native_startup_state == 0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsUnloadPending()
	{
		return Module1.dzf;
	}

	/// <summary>
	/// A zero ProgressIndex makes OnDomainUnload skip its body.
	/// </summary>
	internal static void ResetExitCounter()
	{
		Module1.ProgressIndex = 0;
	}

	/// <summary>
	/// A zero ProgressCount re-arms the once-only guard in OnDomainUnload.
	/// </summary>
	internal static void ResetExitGuard()
	{
		Module1.ProgressCount = 0;
	}

	internal static void ResetExitFlag()
	{
		Module1.ProgressDone = false;
	}

	internal static void ResetSyncState()
	{
		Module1.ProgressStateThird = default(Progress.State);
	}

	internal static void ResetUnloadState()
	{
		Module1.ProgressStateAlt = default(Progress.State);
	}

	internal static void ResetWorkerState()
	{
		Module1.ProgressStateFourth = default(Progress.State);
	}

	internal static void ResetProgressState()
	{
		Module1.ProgressStateMain = default(Progress.State);
	}

	/// <summary>
	/// Stores the message in languageSupport, then calls jbm.
	/// </summary>
	internal static unsafe void ReportDefaultDomainFailure(LanguageSupport* languageSupport)
	{
		Module1.SetHandleTarget((ModuleHandleSlot*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		Module1.jbm();
	}

	/// <summary>
	/// The message describing this step is stored before RegisterDomainUnloadHandler registers OnDomainUnload as the
	/// handler.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe void RegisterUnloadEvents(LanguageSupport* languageSupport)
	{
		Module1.SetHandleTarget((ModuleHandleSlot*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
		Module1.RegisterDomainUnloadHandler(new EventHandler(Module1.OnDomainUnload));
	}

	internal static void RunAppExitCallback()
	{
		Module1._app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback and clears dze. If dzp is set it then calls _cexit, marks startup
	/// uninitialized and clears dzp, and finally clears dzg. Clearing dze and dzg changes what
	/// ShouldRunExitCallbacks reports afterwards.
	/// </summary>
	internal static unsafe int RunExitCallbacks(void* cookie)
	{
		Module1._exit_callback();
		Module1.dze = false;
		bool flag = Module1.dzp;
		if (flag)
		{
			Module1._cexit();
			Module1.__native_startup_state = __enative_startup_state.__uninitialized;
			Module1.dzp = false;
		}
		Module1.dzg = false;
		return 0;
	}

	/// <summary>
	/// Runs its body at most once while armed: ProgressIndex must be nonzero, and
	/// Interlocked.Exchange must flip ProgressCount from 0 to 1, so every later call sees 1 and
	/// returns.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void OnDomainUnload(object source, EventArgs arguments)
	{
		if (Module1.ProgressIndex != 0 && Interlocked.Exchange(ref Module1.ProgressCount, 1) == 0)
		{
			// The decrement comes before the app exit callback, and jcd runs only in the caller
			// whose decrement brought dzh to zero, after that callback.
			bool flag = Interlocked.Decrement(ref Module1.dzh) == 0;
			Module1._app_exit_callback();
			if (flag)
			{
				Module1.jcd();
			}
		}
	}

	/// <summary>
	/// Follows the same decrement, callback and jcd path as OnDomainUnload but without its
	/// once-only guard. An Exception from that path goes to jrh together with innerException, and a
	/// throw that is not an Exception passes null in its place.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal static unsafe void HandleUnloadException(LanguageSupport* languageSupport, Exception innerException)
	{
		try
		{
			bool flag = Interlocked.Decrement(ref Module1.dzh) == 0;
			Module1.RunAppExitCallback();
			if (flag)
			{
				Module1.jcd();
			}
		}
		catch (Exception ex)
		{
			Module1.jrh(innerException, ex);
		}
		catch
		{
			Module1.jrh(innerException, null);
		}
	}
}
