/*
 * Helpers for native objects that are reached through raw pointers and fixed byte offsets.
 * Pointers are stored as 4-byte ints, so every layout here assumes 32-bit pointers. The factory
 * methods share one pattern: raw memory from @new, a construct call, and a finally block that
 * deletes the memory if construction did not finish. Tree containers get a 4-byte proxy from
 * InitAuxContainer, and every iterator built later copies that proxy address as its owner word.
 * The equality helpers compare those owner words, so a container must be set up first. The
 * XmlWriter methods emit XAML opacity storyboards and nest one writer call inside another.
 */
using Collections;
using NpLib;
using NpUtils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;

internal partial class Module1
{
    /// <summary>
    /// Passes 512 as the value and 3584 as the mask. 3584 is 512 + 1024 + 2048, so this sets the
    /// 512 bit and clears the 1024 and 2048 bits, leaving all other bits alone. Returns the same
    /// stream pointer so calls can be chained.
    /// </summary>
    internal static unsafe ios_base* SetRightAdjust(ios_base* _Iosbase)
    {
        SetFormatFlags(_Iosbase, 512, 3584);
        return _Iosbase;
    }

    /// <summary>
    /// Uses the same 3584 mask as SetRightAdjust but sets the 2048 bit, so the 512 and 1024 bits
    /// are cleared. Returns the stream pointer unchanged.
    /// </summary>
    internal static unsafe ios_base* SetScientificFormat(ios_base* _Iosbase)
    {
        SetFormatFlags(_Iosbase, 2048, 3584);
        return _Iosbase;
    }

    /// <summary>
    /// Copies a NUL-terminated wide string into the target string, escaping characters on the way.
    /// An empty input (first char 0) appends nothing. The loop reads the current char, moves the
    /// pointer past it, appends the char's translation, then reads the next char, so it stops at
    /// the terminator without appending it.
    /// </summary>
    internal static unsafe void AppendEscapedText(KeyValue* rwszTextEscaped, char* pwszText)
    {
        char w;
        w = *pwszText;
        if (w != 0)
        {
            do
            {
                pwszText++;
                // Chars above 255 are not copied. They are replaced by a plain substitute chosen
                // by their distance from code point 8211.
                if (w > 255)
                {
                    // Worked cases: 8211 gives '-', 8217 gives '\'', and 8220 or 8221 give ^" (a
                    // caret-escaped quote). Any other char above 255 becomes a single space.
                    switch (w - 8211)
                    {
                        case 0:
                        {
                            AppendChar(rwszTextEscaped, '-');
                            break;
                        }

                        case 6:
                        {
                            AppendChar(rwszTextEscaped, '\'');
                            break;
                        }

                        // The result matches the escaped form that a literal '"' gets below, so
                        // both kinds of quote come out the same.
                        case 9:
                        case 10:
                        {
                            AppendChar(rwszTextEscaped, '^');
                            AppendChar(rwszTextEscaped, '"');
                            break;
                        }

                        default:
                        {
                            AppendChar(rwszTextEscaped, ' ');
                            break;
                        }
                    }
                }
                else
                {
                    // Chars 0..255 are copied as they are, except for the two escaped chars and
                    // carriage return.
                    switch (w)
                    {
                        // '^' is the escape char itself, so both it and '"' get a '^' prefix. For
                        // example, a"b^ becomes a^"b^^.
                        case '"':
                        case '^':
                        {
                            AppendChar(rwszTextEscaped, '^');
                            AppendChar(rwszTextEscaped, w);
                            break;
                        }

                        // Carriage returns are dropped, so "\r\n" line ends come out as "\n".
                        case '\r':
                        {
                            break;
                        }

                        default:
                        {
                            AppendChar(rwszTextEscaped, w);
                            break;
                        }
                    }
                }

                // The pointer has already been advanced, so this reads the next char. A 0 here
                // ends the loop.
                w = *pwszText;
            }
            while (w != 0);
        }
    }

    /// <summary>
    /// Escapes the wide-char contents of the source string by passing its C-string pointer to the
    /// char* overload.
    /// </summary>
    internal static unsafe void AppendEscapedText(KeyValue* target, KeyValue* source)
    {
        AppendEscapedText(target, GetWideCString(source));
    }

    /// <summary>
    /// Returns 0 whatever the units object or bBegin are.
    /// </summary>
    internal static unsafe uint GetUnitsOffset(ah.CTextSelectTextUnits* units, [MarshalAs(UnmanagedType.U1)] bool bBegin)
    {
        return 0U;
    }

    /// <summary>
    /// Does nothing with its arguments.
    /// </summary>
    internal static unsafe void ClearUnitsState(ah.CTextSelectTextUnits* units, NarrowStringBuilder* builder, [MarshalAs(UnmanagedType.U1)] bool bBegin)
    {
    }

    /// <summary>
    /// Builds a flag word from two option bytes of the match object (offsets 32 and 33, both inside
    /// the 36 bytes that CreateMatchCriterion allocates). bBegin chooses which pair of flag bits is
    /// used.
    /// </summary>
    internal static unsafe uint GetMatchFlags(ah.CTextSelectTextMatch* match, [MarshalAs(UnmanagedType.U1)] bool bBegin)
    {
        uint flags;
        flags = 0U;
        // The first flag is set when this byte is zero, not when it is nonzero.
        bool firstOptionOff = *(byte*)((nint)match + 32) == 0;
        if (bBegin)
        {
            if (firstOptionOff)
            {
                flags = 4096U;
            }

            // Example: bBegin true, byte 32 = 0 and byte 33 = 1 give 4096 | 16384 = 20480. With
            // bBegin false and the same bytes the result is 8192 | 32768 = 40960.
            if (*(byte*)((nint)match + 33) != 0)
            {
                flags |= 16384U;
            }
        }
        else
        {
            if (firstOptionOff)
            {
                flags = 8192U;
            }

            if (*(byte*)((nint)match + 33) != 0)
            {
                flags |= 32768U;
            }
        }

        return flags;
    }

    internal static unsafe void ClearMatchState(ah.CTextSelectTextMatch* match, NarrowStringBuilder* builder, [MarshalAs(UnmanagedType.U1)] bool bBegin)
    {
    }

    /// <summary>
    /// Heap-allocates and constructs a 12-byte units criterion and returns it as the interface
    /// pointer. The caller owns the result, and it is null if allocation returned null.
    /// </summary>
    internal static unsafe ITextSelectCriterium* CreateUnitsCriterion(EnTextSelectCriterium enTextSelectCriterium, int uiNumUnits)
    {
        ah.CTextSelectTextUnits* result;
        // uiNumUnits is cast to uint below, so a negative count wraps; for example, -1 becomes
        // 4294967295.
        ah.CTextSelectTextUnits* memory = (ah.CTextSelectTextUnits*)@new(12U);
        bool constructed = false;
        try
        {
            // If @new returned null, the construct call is skipped and null is returned.
            if (memory != null)
            {
                result = ConstructTextSelectTextUnits(memory, enTextSelectCriterium, (uint)uiNumUnits);
            }
            else
            {
                result = null;
            }

            constructed = true;
        }
        finally
        {
            // constructed is still false only when the construct call threw. In that case the raw
            // memory is released here and the exception keeps going.
            if (!constructed)
            {
                delete((void*)memory);
            }
        }

        return (ITextSelectCriterium*)result;
    }

    /// <summary>
    /// Same allocate-construct-cleanup pattern as CreateUnitsCriterion, for a 36-byte match
    /// criterion. The search string and both options go to the constructor, and a null allocation
    /// returns null.
    /// </summary>
    internal static unsafe ITextSelectCriterium* CreateMatchCriterion(KeyValue* rsSearch, [MarshalAs(UnmanagedType.U1)] bool bCaseSensitive, [MarshalAs(UnmanagedType.U1)] bool bIncludeSearchString)
    {
        ah.CTextSelectTextMatch* result;
        ah.CTextSelectTextMatch* memory = (ah.CTextSelectTextMatch*)@new(36U);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                result = ConstructTextSelectTextMatch(memory, rsSearch, bCaseSensitive, bIncludeSearchString);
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
                delete((void*)memory);
            }
        }

        return (ITextSelectCriterium*)result;
    }

    /// <summary>
    /// Maps 0..5 to Sunday..Friday. Every other value, including 6 and anything larger such as 7,
    /// falls through to Saturday.
    /// </summary>
    internal static EnFlagsDayOfWeek DayOfWeekToFlag(uint dwNextCandidateDayOfWeek)
    {
        if (dwNextCandidateDayOfWeek == 0U)
        {
            return EnFlagsDayOfWeek.Sunday;
        }

        if (dwNextCandidateDayOfWeek == 1U)
        {
            return EnFlagsDayOfWeek.Monday;
        }

        if (dwNextCandidateDayOfWeek == 2U)
        {
            return EnFlagsDayOfWeek.Tuesday;
        }

        if (dwNextCandidateDayOfWeek == 3U)
        {
            return EnFlagsDayOfWeek.Wednesday;
        }

        if (dwNextCandidateDayOfWeek == 4U)
        {
            return EnFlagsDayOfWeek.Thursday;
        }

        if (dwNextCandidateDayOfWeek == 5U)
        {
            return EnFlagsDayOfWeek.Friday;
        }

        return EnFlagsDayOfWeek.Saturday;
    }

    /// <summary>
    /// Tests one day against the day mask at offset 32 of the schedule. Bits are not in day order:
    /// day 0 uses 1, then days 1..6 use 64, 32, 16, 8, 4, 2 in that order. Example: mask 65 (1 +
    /// 64) gives true for days 0 and 1 and false for day 2 (65 &amp; 32 = 0).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDayOfWeekSet(CScheduleExtLocalOnSystemWhereMessageWasEntered* schedule, ushort wDayOfWeek)
    {
        int days = *(int*)((nint)schedule + 32);
        // Values of wDayOfWeek above 6 match no case and end up returning true.
        switch (wDayOfWeek)
        {
            case 0:
                if ((days & 1) == 0)
                {
                    return false;
                }

                break;

            case 1:
                if ((days & 64) == 0)
                {
                    return false;
                }

                break;

            case 2:
                if ((days & 32) == 0)
                {
                    return false;
                }

                break;

            case 3:
                if ((days & 16) == 0)
                {
                    return false;
                }

                break;

            case 4:
                if ((days & 8) == 0)
                {
                    return false;
                }

                break;

            case 5:
                if ((days & 4) == 0)
                {
                    return false;
                }

                break;

            case 6:
                if ((days & 2) == 0)
                {
                    return false;
                }

                break;
        }

        return true;
    }

    /// <summary>
    /// Builds either a 12-byte UTC schedule or a 40-byte local schedule, depending on enTimeFormat.
    /// Both get the same period, daily start/stop seconds and day mask. Any format other than
    /// eTimeFormatUTC takes the local branch. The caller owns the returned object, which is null
    /// when allocation returned null.
    /// </summary>
    internal static unsafe ISchedule* CreateUtcSchedule(EnTimeFormat enTimeFormat, long i64StartPeriod, long i64StopPeriod, uint uiSecsDailyStartTime, uint uiSecsDailyStopTime, uint dwDaysOfWeek)
    {
        CScheduleExtLocalOnSystemWhereMessageWasEntered* result;
        if (enTimeFormat == EnTimeFormat.eTimeFormatUTC)
        {
            CScheduleExtUTC* utcMemory = (CScheduleExtUTC*)@new(12U);
            bool utcConstructed = false;
            try
            {
                if (utcMemory != null)
                {
                    // The UTC object is held in the local-typed variable only so that both
                    // branches share one result, which is then cast to ISchedule*.
                    result = (CScheduleExtLocalOnSystemWhereMessageWasEntered*)ConstructScheduleExtUtc(utcMemory, i64StartPeriod, i64StopPeriod, uiSecsDailyStartTime, uiSecsDailyStopTime, dwDaysOfWeek);
                }
                else
                {
                    result = null;
                }

                utcConstructed = true;
            }
            finally
            {
                if (!utcConstructed)
                {
                    delete((void*)utcMemory);
                }
            }
        }
        else
        {
            // Same cleanup rule as the UTC branch: memory is deleted only if the constructor
            // threw.
            CScheduleExtLocalOnSystemWhereMessageWasEntered* localMemory = (CScheduleExtLocalOnSystemWhereMessageWasEntered*)@new(40U);
            bool localConstructed = false;
            try
            {
                if (localMemory != null)
                {
                    result = ConstructScheduleExtLocal(localMemory, i64StartPeriod, i64StopPeriod, uiSecsDailyStartTime, uiSecsDailyStopTime, dwDaysOfWeek);
                }
                else
                {
                    result = null;
                }

                localConstructed = true;
            }
            finally
            {
                if (!localConstructed)
                {
                    delete((void*)localMemory);
                }
            }
        }

        return (ISchedule*)result;
    }

    /// <summary>
    /// Builds the same two kinds of schedule as CreateUtcSchedule, but returns the address 4 bytes
    /// into the object, where the ISchedule2 view starts.
    /// </summary>
    internal static unsafe ISchedule2* CreateScheduleView(EnTimeFormat enTimeFormat, long i64StartPeriod, long i64StopPeriod, uint uiSecsDailyStartTime, uint uiSecsDailyStopTime, uint dwDaysOfWeek)
    {
        if (enTimeFormat == EnTimeFormat.eTimeFormatUTC)
        {
            CScheduleExtUTC* utcMemory = (CScheduleExtUTC*)@new(12U);
            bool utcConstructed = false;
            CScheduleExtUTC* utcResult;
            try
            {
                if (utcMemory != null)
                {
                    utcResult = ConstructScheduleExtUtc(utcMemory, i64StartPeriod, i64StopPeriod, uiSecsDailyStartTime, uiSecsDailyStopTime, dwDaysOfWeek);
                }
                else
                {
                    utcResult = null;
                }

                utcConstructed = true;
            }
            finally
            {
                if (!utcConstructed)
                {
                    delete((void*)utcMemory);
                }
            }

            nint utcView;
            // The offset is added only for a non-null result. Adding 4 to null would give a
            // non-null bad pointer, so null must stay null.
            if (utcResult != null)
            {
                utcView = (nint)utcResult + 4;
            }
            else
            {
                utcView = (nint)0;
            }

            return (ISchedule2*)utcView;
        }

        CScheduleExtLocalOnSystemWhereMessageWasEntered* localMemory = (CScheduleExtLocalOnSystemWhereMessageWasEntered*)@new(40U);
        bool localConstructed = false;
        CScheduleExtLocalOnSystemWhereMessageWasEntered* localResult;
        try
        {
            if (localMemory != null)
            {
                localResult = ConstructScheduleExtLocal(localMemory, i64StartPeriod, i64StopPeriod, uiSecsDailyStartTime, uiSecsDailyStopTime, dwDaysOfWeek);
            }
            else
            {
                localResult = null;
            }

            localConstructed = true;
        }
        finally
        {
            if (!localConstructed)
            {
                delete((void*)localMemory);
            }
        }

        nint localView;
        // Same null guard as in the UTC branch before applying the 4-byte offset.
        if (localResult != null)
        {
            localView = (nint)localResult + 4;
        }
        else
        {
            localView = (nint)0;
        }

        return (ISchedule2*)localView;
    }

    /// <summary>
    /// Allocates 588 bytes, constructs the object with the destination directory and returns it as
    /// IReplicator*. Returns null if allocation returned null, and frees the memory if the
    /// constructor throws.
    /// </summary>
    internal static unsafe IReplicator* CreateReplicator(char* pszDestDirectory)
    {
        at.CPublicationEngineScriptServer2* memory = (at.CPublicationEngineScriptServer2*)@new(588U);
        bool constructed = false;
        at.CPublicationEngineScriptServer2* result;
        try
        {
            if (memory != null)
            {
                result = ConstructPublicationEngineScriptServer(memory, pszDestDirectory);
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
                delete((void*)memory);
            }
        }

        return (IReplicator*)result;
    }

    /// <summary>
    /// Builds an iterator from the tree. The node word (offset 4) gets the tree's head pointer at
    /// offset 24, and the owner word (offset 0) gets the tree's first word, which holds the proxy
    /// set up by InitAuxContainer.
    /// </summary>
    internal static unsafe agu.iterator* InitIterator(agu* tree, agu.iterator* iterator)
    {
        *(int*)((nint)iterator + 4) = *(int*)((nint)tree + 24);
        *(int*)iterator = *(int*)tree;
        return iterator;
    }

    /// <summary>
    /// Const-iterator twin of the overload above, with the same two word copies.
    /// </summary>
    internal static unsafe agu.const_iterator* InitIterator(agu* tree, agu.const_iterator* iterator)
    {
        *(int*)((nint)iterator + 4) = *(int*)((nint)tree + 24);
        *(int*)iterator = *(int*)tree;
        return iterator;
    }

    /// <summary>
    /// Returns the element count stored as an int at offset 28.
    /// </summary>
    internal static unsafe uint GetSize(agu* tree)
    {
        return (uint)*(int*)((nint)tree + 28);
    }

    /// <summary>
    /// Moves the iterator in place through hhv and returns the same pointer.
    /// </summary>
    internal static unsafe agu.iterator* ForwardIterator(agu.iterator* iterator)
    {
        hhv((agu.const_iterator*)iterator);
        return iterator;
    }

    /// <summary>
    /// Iterators are only comparable when they share a non-zero owner word. Otherwise the CRT
    /// invalid-parameter handler is called before the node words are compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualsIterator(agu.const_iterator* left, agu.const_iterator* _Right)
    {
        int container = *(int*)left;
        if (container == 0 || container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }

        // Equality depends only on the node word (offset 4), not on the owner word.
        return *(int*)((nint)left + 4) == *(int*)((nint)_Right + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualsIterator(agu.const_iterator* left, agu.const_iterator* _Right)
    {
        int container = *(int*)left;
        if (container == 0 || container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }

        return *(int*)((nint)left + 4) != *(int*)((nint)_Right + 4);
    }

    /// <summary>
    /// Deletes the block whose address is kept in the first word. The four ReleaseStorage overloads
    /// below do the same.
    /// </summary>
    internal static unsafe void ReleaseStorage(agy* storage)
    {
        delete((void*)*(int*)storage);
    }

    internal static unsafe void ReleaseStorage(agz* storage)
    {
        delete((void*)*(int*)storage);
    }

    internal static unsafe void ReleaseStorage(aha* storage)
    {
        delete((void*)*(int*)storage);
    }

    internal static unsafe void ReleaseStorage(ahb* storage)
    {
        delete((void*)*(int*)storage);
    }

    /// <summary>
    /// Node layout: left link at 0, right at 4, parent at 8, stored value from 12, then two flag
    /// bytes at 68 and 69. So the value takes bytes 12..67.
    /// </summary>
    internal static unsafe KeyValue* GetNodeValue(aha._Node* _Pnode)
    {
        return (KeyValue*)((nint)_Pnode + 12);
    }

    /// <summary>
    /// Looks up the node for _Keyval with hho and wraps it in an iterator. The owner word is first
    /// cleared, then filled from the tree's first word.
    /// </summary>
    internal static unsafe agu.iterator* FindIterator(agu* tree, agu.iterator* result, KeyValue* _Keyval)
    {
        aha._Node* node = hho(tree, _Keyval);
        *(int*)result = 0;
        *(aha._Node**)((nint)result + 4) = node;
        // The null test comes after hho has already received the tree pointer. If the handler
        // returns, the next line still reads through tree.
        if (tree == null)
        {
            _invalid_parameter_noinfo();
        }

        *(int*)result = *(int*)tree;
        return result;
    }

    /// <summary>
    /// Const-iterator version with the same steps and order.
    /// </summary>
    internal static unsafe agu.const_iterator* FindIterator(agu* tree, agu.const_iterator* result, KeyValue* _Keyval)
    {
        aha._Node* node = hho(tree, _Keyval);
        *(int*)result = 0;
        *(aha._Node**)((nint)result + 4) = node;
        if (tree == null)
        {
            _invalid_parameter_noinfo();
        }

        *(int*)result = *(int*)tree;
        return result;
    }

    /// <summary>
    /// Reads the head node pointer kept at offset 24 of the tree.
    /// </summary>
    internal static unsafe aha._Node** GetHeadPointer(agu* tree)
    {
        return (aha._Node**)*(int*)((nint)tree + 24);
    }

    internal static unsafe void ReleaseStorage(ahj* storage)
    {
        delete((void*)*(int*)storage);
    }

    internal static unsafe ahc* GetAllocator(ahc* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// The comparer argument is not used; the comparison is done entirely by jqz on the two keys.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CompareKeys(agv* comparer, KeyValue* _Left, KeyValue* _Right)
    {
        return jqz(_Left, _Right);
    }

    /// <summary>
    /// Builds an iterator for a given node: clears the owner word, stores the node, checks the list
    /// pointer, then copies the list's first word in as owner.
    /// </summary>
    internal static unsafe agu.iterator* MakeIterator(agu.iterator* iterator, aha._Node* _Pnode, agu* _Plist)
    {
        *(int*)iterator = 0;
        *(aha._Node**)((nint)iterator + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(int*)iterator = *(int*)_Plist;
        return iterator;
    }

    /// <summary>
    /// Const version of MakeIterator with the same steps.
    /// </summary>
    internal static unsafe agu.const_iterator* MakeConstIterator(agu.const_iterator* iterator, aha._Node* _Pnode, agu* _Plist)
    {
        *(int*)iterator = 0;
        *(aha._Node**)((nint)iterator + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(int*)iterator = *(int*)_Plist;
        return iterator;
    }

    /// <summary>
    /// Moves the const iterator in place through hhv and returns the same pointer.
    /// </summary>
    internal static unsafe agu.const_iterator* ForwardConstIterator(agu.const_iterator* iterator)
    {
        hhv(iterator);
        return iterator;
    }

    /// <summary>
    /// Returns the node word at offset 4 of the iterator.
    /// </summary>
    internal static unsafe aha._Node* GetNodeOfIterator(agu.const_iterator* iterator)
    {
        return *(aha._Node**)((nint)iterator + 4);
    }

    /// <summary>
    /// Zeroes the first int and returns the same pointer. The ahl overload below does the same.
    /// </summary>
    internal static unsafe ahk* ClearCount(ahk* counter)
    {
        *(int*)counter = 0;
        return counter;
    }

    internal static unsafe ahl* ClearCount(ahl* counter)
    {
        *(int*)counter = 0;
        return counter;
    }

    /// <summary>
    /// Points at byte 69 of the node, one past the byte at 68 that GetNodeIsBlackPtr returns.
    /// </summary>
    internal static unsafe sbyte* GetNodeIsNilPtr(aha._Node* _Pnode)
    {
        return (sbyte*)((nint)_Pnode + 69);
    }

    /// <summary>
    /// The left link is the node's first word, so the node address itself serves as its slot.
    /// </summary>
    internal static unsafe aha._Node** GetLeftPtr(aha._Node* _Pnode)
    {
        return (aha._Node**)_Pnode;
    }

    internal static unsafe aha._Node** GetRightPtr(aha._Node* _Pnode)
    {
        return (aha._Node**)((nint)_Pnode + 4);
    }

    internal static unsafe aha._Node** GetParentPtr(aha._Node* _Pnode)
    {
        return (aha._Node**)((nint)_Pnode + 8);
    }

    /// <summary>
    /// Same address as GetNodeValue (node + 12), typed as the storage type instead of a key.
    /// </summary>
    internal static unsafe agx* GetNodeValueStorage(aha._Node* _Pnode)
    {
        return (agx*)((nint)_Pnode + 12);
    }

    /// <summary>
    /// Points at the parent-link slot (offset 8) of the tree's head node.
    /// </summary>
    internal static unsafe aha._Node** GetHeadSlotPtr(agu* tree)
    {
        return (aha._Node**)(*(int*)((nint)tree + 24) + 8);
    }

    internal static unsafe KeyValue* AsKeyPointer(agx* _Val)
    {
        return (KeyValue*)_Val;
    }

    /// <summary>
    /// Returns the target unchanged and ignores the other allocator, so assignment copies no state.
    /// </summary>
    [SpecialName]
    internal static unsafe ahc* AssignAllocator(ahc* allocator, ahc* other)
    {
        return allocator;
    }

    /// <summary>
    /// Deletes the single node; count is not used.
    /// </summary>
    internal static unsafe void FreeNode(ahn* allocator, aha._Node* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// Does nothing; the slot is left as it is.
    /// </summary>
    internal static unsafe void ReleaseNodeSlot(aho* allocator, aha._Node** _Ptr)
    {
    }

    /// <summary>
    /// Zeroes both words. An owner word of 0 makes the equality helpers call the invalid-parameter
    /// handler if this iterator is compared.
    /// </summary>
    internal static unsafe agu.const_iterator* ResetConstIterator(agu.const_iterator* iterator)
    {
        *(int*)iterator = 0;
        *(int*)((nint)iterator + 4) = 0;
        return iterator;
    }

    /// <summary>
    /// Moves the const iterator in place through hih.
    /// </summary>
    internal static unsafe agu.const_iterator* BackwardConstIterator(agu.const_iterator* iterator)
    {
        hih(iterator);
        return iterator;
    }

    internal static unsafe sbyte* GetNodeIsBlackPtr(aha._Node* _Pnode)
    {
        return (sbyte*)((nint)_Pnode + 68);
    }

    /// <summary>
    /// Returns the fixed constant 76695844 no matter which tree is passed. The ahc overload returns
    /// the same value.
    /// </summary>
    internal static unsafe uint GetMagic(agu* tree)
    {
        return 76695844U;
    }

    /// <summary>
    /// Points at the right-link slot (offset 4) of the tree's head node.
    /// </summary>
    internal static unsafe aha._Node** GetNilSlotPtr(agu* tree)
    {
        return (aha._Node**)(*(int*)((nint)tree + 24) + 4);
    }

    internal static unsafe agu.iterator* BackwardIterator(agu.iterator* iterator)
    {
        hih((agu.const_iterator*)iterator);
        return iterator;
    }

    internal static unsafe aha* InitAuxContainer(aha* container, agv* _Parg, ahc* _Al)
    {
        void* memory = @new(4U);
        _Aux_cont* proxy = (_Aux_cont*)memory;
        _Aux_cont* result;
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                *(int*)memory = (int)container;
                result = (_Aux_cont*)memory;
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
                // The two-argument delete matches the placement form used for the proxy. It runs
                // only if the block did not finish.
                delete((void*)proxy, memory);
            }
        }

        *(int*)container = (int)result;
        return container;
    }

    internal static unsafe uint GetMagic(ahc* allocator)
    {
        return 76695844U;
    }

    /// <summary>
    /// Copies the node pointer from _Val into *_Ptr. A null target is skipped silently, and the
    /// allocator is not used.
    /// </summary>
    internal static unsafe void AssignNodePointer(aho* allocator, aha._Node** _Ptr, aha._Node** _Val)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)_Val;
        }
    }

    /// <summary>
    /// Same proxy setup as the aha overload. Here the comparer is taken by value and not used.
    /// </summary>
    internal static unsafe ahb* InitAuxContainer(ahb* container, agv _Parg, ahc* _Al)
    {
        void* memory = @new(4U);
        _Aux_cont* proxy = (_Aux_cont*)memory;
        _Aux_cont* result;
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                *(int*)memory = (int)container;
                result = (_Aux_cont*)memory;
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
                delete((void*)proxy, memory);
            }
        }

        *(int*)container = (int)result;
        return container;
    }

    /// <summary>
    /// Same proxy setup for an ahj container, which has no comparer argument.
    /// </summary>
    internal static unsafe ahj* InitAuxContainer(ahj* container, ahc* _Al)
    {
        void* memory = @new(4U);
        _Aux_cont* proxy = (_Aux_cont*)memory;
        _Aux_cont* result;
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                *(int*)memory = (int)container;
                result = (_Aux_cont*)memory;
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
                delete((void*)proxy, memory);
            }
        }

        *(int*)container = (int)result;
        return container;
    }

    /// <summary>
    /// Does nothing with the slot.
    /// </summary>
    internal static unsafe void ClearNodePointer(aha._Node** _Ptr)
    {
    }

    /// <summary>
    /// Returns self unchanged; the other allocator is ignored. The two overloads below behave the
    /// same way.
    /// </summary>
    internal static unsafe aho* GetSelfReference(aho* self, ahc* other)
    {
        return self;
    }

    internal static unsafe ahn* GetSelfReference(ahn* self, ahc* other)
    {
        return self;
    }

    /// <summary>
    /// Allocator-free form of AssignNodePointer, with the same null-target skip.
    /// </summary>
    internal static unsafe void AssignNodePointer(aha._Node** _Ptr, aha._Node** _Val)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)_Val;
        }
    }

    internal static unsafe PresentationPool* GetSelfReference(PresentationPool* self, ahc* other)
    {
        return self;
    }

    /// <summary>
    /// Passes straight through to Win32 CopyFileW. It returns nonzero on success, and a nonzero
    /// bFailIfExists makes it fail when the target already exists.
    /// </summary>
    internal static unsafe int CopyFile(char* lpExistingFileName, char* lpNewFileName, int bFailIfExists)
    {
        return CopyFileW(lpExistingFileName, lpNewFileName, bFailIfExists);
    }

    /// <summary>
    /// Draws the source DC from (0,0) into the destination rectangle at offsets 52..64. The source
    /// width and height come from offsets 32 and 36, and TransparentBlt stretches to fit. dwRop is
    /// not used, and colour 0 is passed as the transparent colour.
    /// </summary>
    internal static unsafe void BlitExpandEffect(ay.CEffectExpand* effect, HDC__* hDCdst, HDC__* hDCsrc, uint dwRop)
    {
        TransparentBlt(hDCdst, *(int*)((nint)effect + 52), *(int*)((nint)effect + 56), *(int*)((nint)effect + 60), *(int*)((nint)effect + 64), hDCsrc, 0, 0, *(int*)((nint)effect + 32), *(int*)((nint)effect + 36), 0U);
    }

    /// <summary>
    /// Keeps the rectangle origin and size. RECT order is left, top, right, bottom, so width =
    /// right - left and height = bottom - top. Example: (10,20,110,70) gives origin (10,20) and
    /// size 100x50. The destination starts at the same origin with zero size, so a blit made
    /// straight after this draws an empty area. hWnd is not used.
    /// </summary>
    internal static unsafe void InitExpandRect(ay.CEffectExpand* effect, HWND__* hWnd, tagRECT* pRect)
    {
        *(int*)((nint)effect + 24) = *(int*)pRect;
        *(int*)((nint)effect + 28) = *(int*)((nint)pRect + 4);
        *(int*)((nint)effect + 32) = *(int*)((nint)pRect + 8) - *(int*)pRect;
        *(int*)((nint)effect + 36) = *(int*)((nint)pRect + 12) - *(int*)((nint)pRect + 4);
        *(int*)((nint)effect + 52) = *(int*)((nint)effect + 24);
        *(int*)((nint)effect + 56) = *(int*)((nint)effect + 28);
        *(int*)((nint)effect + 60) = 0;
        *(int*)((nint)effect + 64) = 0;
        // Passes the 64-bit field at offset 40 to eni.
        eni((long*)((nint)effect + 40));
    }

    /// <summary>
    /// Allocates 72 bytes, which covers the fields up to offset 67 that the two methods above use,
    /// and constructs the effect with its direction and duration. Returns null if allocation
    /// returned null and frees the memory if the constructor throws.
    /// </summary>
    internal static unsafe IEffect0* CreateExpandEffect(EnExpandDirection e, long i64duration)
    {
        ay.CEffectExpand* memory = (ay.CEffectExpand*)@new(72U);
        bool constructed = false;
        ay.CEffectExpand* result;
        try
        {
            if (memory != null)
            {
                result = ConstructEffectExpand(memory, e, i64duration);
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
                delete((void*)memory);
            }
        }

        return (IEffect0*)result;
    }

    /// <summary>
    /// Writes one self-closing DiscreteDoubleKeyFrame element carrying Value and KeyTime
    /// attributes.
    /// </summary>
    internal static void WriteDiscreteKeyFrame(XmlWriter w, string value, string sKeyTime)
    {
        w.WriteStartElement("DiscreteDoubleKeyFrame");
        w.WriteAttributeString("Value", value);
        w.WriteAttributeString("KeyTime", sKeyTime);
        w.WriteEndElement();
    }

    /// <summary>
    /// Writes BeginStoryboard &gt; Storyboard &gt; DoubleAnimationUsingKeyFrames, which animates
    /// Opacity with discrete key frames. XmlWriter only accepts attributes before an element gets
    /// content, so each attribute is written right after its start tag.
    /// </summary>
    internal static void WriteOpacityStoryboard(XmlWriter w, string sAnimationTarget, TimeSpan tsStartTime, TimeSpan tsSlideDuration, TimeSpan tsChannelDuration, TimeSpan tsBeforeShowing, TimeSpan tsBeforeErasing, int iFlags)
    {
        w.WriteStartElement("BeginStoryboard");
        w.WriteStartElement("Storyboard");
        // Bit 0 of iFlags decides where the target goes. When clear, Opacity is set on the
        // Storyboard. When set, the animation element gets both the target name and the property.
        int targetByName = iFlags & 1;
        if (targetByName == 0)
        {
            w.WriteAttributeString("TargetProperty", "Opacity");
        }

        w.WriteStartElement("DoubleAnimationUsingKeyFrames");
        if (targetByName != 0)
        {
            w.WriteAttributeString("Storyboard.TargetName", sAnimationTarget);
            w.WriteAttributeString("Storyboard.TargetProperty", "Opacity");
        }

        TimeSpan zero = TimeSpan.FromTicks(0L);
        // A nonzero channel duration makes the whole animation loop forever with that period,
        // written in TimeSpan's default hh:mm:ss format.
        if (tsChannelDuration != zero)
        {
            w.WriteAttributeString("Duration", tsChannelDuration.ToString());
            w.WriteAttributeString("RepeatBehavior", "Forever");
        }

        // Opacity starts at 0 and switches to 1 at start + tsBeforeShowing. Example: start 5 s and
        // before-showing 2 s give a key time of 00:00:07.
        if (tsBeforeShowing != zero)
        {
            WriteDiscreteKeyFrame(w, "0", "0:0:0");
            TimeSpan showTime = tsStartTime + tsBeforeShowing;
            WriteDiscreteKeyFrame(w, "1", showTime.ToString());
        }

        if (tsBeforeErasing != zero)
        {
            // Opacity drops back to 0 at start + slide - tsBeforeErasing. Example: start 5 s,
            // slide 10 s and before-erasing 3 s give 00:00:12.
            TimeSpan eraseTime = tsStartTime + tsSlideDuration - tsBeforeErasing;
            WriteDiscreteKeyFrame(w, "0", eraseTime.ToString());
        }

        // Closes the three elements opened above in reverse order.
        w.WriteEndElement();
        w.WriteEndElement();
        w.WriteEndElement();
    }

    /// <summary>
    /// Wraps the storyboard in an EventTrigger fired on the element's Loaded event. Example: the
    /// name "Image" gives an Image.Triggers element with RoutedEvent "Image.Loaded".
    /// </summary>
    internal static void WriteTriggerStoryboard(XmlWriter w, string sUIElementNameName, string sAnimationTarget, TimeSpan tsStartTime, TimeSpan tsSlideDuration, TimeSpan tsChannelDuration, TimeSpan tsBeforeShowing, TimeSpan tsBeforeErasing, int iFlags)
    {
        TimeSpan zero = TimeSpan.FromTicks(0L);
        // With neither a show nor an erase delay there would be no key frames, so nothing at all
        // is written.
        if (tsBeforeShowing == zero && tsBeforeErasing == zero)
        {
            return;
        }

        w.WriteStartElement(string.Format("{0}.Triggers", sUIElementNameName));
        w.WriteStartElement("EventTrigger");
        w.WriteAttributeString("RoutedEvent", string.Format("{0}.Loaded", sUIElementNameName));
        WriteOpacityStoryboard(w, sAnimationTarget, tsStartTime, tsSlideDuration, tsChannelDuration, tsBeforeShowing, tsBeforeErasing, iFlags);
        // Closes EventTrigger and then the .Triggers element.
        w.WriteEndElement();
        w.WriteEndElement();
    }

    /// <summary>
    /// Shorter form: start time and channel duration are both zero, so no Duration or
    /// RepeatBehavior is written and key times are counted from zero.
    /// </summary>
    internal static void WriteTriggerStoryboard(XmlWriter w, string sUIElementNameName, string sAnimationTarget, TimeSpan tsSlideDuration, TimeSpan tsBeforeShowing, TimeSpan tsBeforeErasing, int iFlags)
    {
        TimeSpan channelDuration = TimeSpan.FromTicks(0L);
        TimeSpan startTime = TimeSpan.FromTicks(0L);
        WriteTriggerStoryboard(w, sUIElementNameName, sAnimationTarget, startTime, tsSlideDuration, channelDuration, tsBeforeShowing, tsBeforeErasing, iFlags);
    }

    /// <summary>
    /// The flag bytes lie before the contents pointer, at -16 (locked), -15 (ready) and -14
    /// (cached). The pointer therefore refers to a part inside a larger object.
    /// </summary>
    internal static unsafe void SetIsReady(CObjContentsFromFile* contents, [MarshalAs(UnmanagedType.U1)] bool bSet)
    {
        *(bool*)((nint)contents - 15) = bSet;
    }

    internal static unsafe void SetIsLocked(CObjContentsFromFile* contents, [MarshalAs(UnmanagedType.U1)] bool bSet)
    {
        *(bool*)((nint)contents - 16) = bSet;
    }

    internal static unsafe void SetIsCached(CObjContentsFromFile* contents, [MarshalAs(UnmanagedType.U1)] bool bSet)
    {
        *(bool*)((nint)contents - 14) = bSet;
    }

    /// <summary>
    /// Does nothing with its arguments.
    /// </summary>
    internal static unsafe void ResetContents(CObjContentsFromFile* contents, NarrowStringBuilder* builder)
    {
    }

    /// <summary>
    /// Copies the path into the caller's buffer when it fits. Otherwise it reports the needed size,
    /// which supports a call-twice pattern.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetFilePath(CObjContentsFromFile* contents, char* pwszFilePath, uint* pdwSize)
    {
        // The path string sits 44 bytes before the contents pointer.
        KeyValue* path = (KeyValue*)((nint)contents - 44);
        // The size counts chars including the terminator. Example: a 10-char path needs 11, so a
        // size of 8 fails, *pdwSize becomes 11, and a retry with 11 succeeds.
        if (*pdwSize >= (uint)GetStringLength(path) + 1U)
        {
            wcscpy_s(pwszFilePath, *pdwSize, GetWideCString(path));
            return true;
        }

        *pdwSize = (uint)GetStringLength(path) + 1U;
        return false;
    }

    /// <summary>
    /// Passes the path string at -44 and the output buffer to jqj; no buffer size is passed.
    /// </summary>
    internal static unsafe void GetFilePath(CObjContentsFromFile* contents, char* pwszFilePath)
    {
        jqj((KeyValue*)((nint)contents - 44), pwszFilePath);
    }

    /// <summary>
    /// Checks the string at offset -36, which is not the -44 string used by the two path getters
    /// above. It is true only for a non-null, non-empty string whose first char is not '['.
    /// Example: "[x]" gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFilePathSet(CObjContentsFromFile* contents)
    {
        char* path = GetWideCString((KeyValue*)((nint)contents - 36));
        if (path != null)
        {
            char first = *path;
            if (first != 0 && first != '[')
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tears the paragraph down with isr, then frees its memory only when bit 0 of flags is set.
    /// The same address is returned either way, so with bit 0 set the caller must not use it again.
    /// </summary>
    internal static unsafe void* DisposeTextParagraph(TextParagraph* paragraph, uint flags)
    {
        isr(paragraph);
        if ((flags & 1U) != 0U)
        {
            delete((void*)paragraph);
        }

        return paragraph;
    }

    /// <summary>
    /// Same pattern for a text line: iuv runs first, and bit 0 of flags decides whether the memory
    /// is deleted.
    /// </summary>
    internal static unsafe void* DisposeTextLine(TextLine* line, uint flags)
    {
        iuv(line);
        if ((flags & 1U) != 0U)
        {
            delete((void*)line);
        }

        return line;
    }

    /// <summary>
    /// Sets the byte at offset 4 of the document to zero.
    /// </summary>
    internal static unsafe void ClearDocumentFlag(TextDocument* document)
    {
        *(sbyte*)((nint)document + 4) = 0;
    }

    /// <summary>
    /// Builds an iterator as InitIterator does, but the node word comes from offset 20 of the
    /// container. The four overloads below use the same layout.
    /// </summary>
    internal static unsafe ahu.ahw* CopyIterator(ahu* container, ahu.ahw* iterator)
    {
        *(int*)((nint)iterator + 4) = *(int*)((nint)container + 20);
        *(int*)iterator = *(int*)container;
        return iterator;
    }

    internal static unsafe ahx.ahz* CopyIterator(ahx* container, ahx.ahz* iterator)
    {
        *(int*)((nint)iterator + 4) = *(int*)((nint)container + 20);
        *(int*)iterator = *(int*)container;
        return iterator;
    }

    internal static unsafe aia.aic* CopyIterator(aia* container, aia.aic* iterator)
    {
        *(int*)((nint)iterator + 4) = *(int*)((nint)container + 20);
        *(int*)iterator = *(int*)container;
        return iterator;
    }

    internal static unsafe aid.aif* CopyIterator(aid* container, aid.aif* iterator)
    {
        *(int*)((nint)iterator + 4) = *(int*)((nint)container + 20);
        *(int*)iterator = *(int*)container;
        return iterator;
    }

    internal static unsafe ahr.aht* CopyIterator(ahr* container, ahr.aht* iterator)
    {
        *(int*)((nint)iterator + 4) = *(int*)((nint)container + 20);
        *(int*)iterator = *(int*)container;
        return iterator;
    }

    /// <summary>
    /// Same owner check as the aha-tree NotEqualsIterator: both owner words must be equal and
    /// non-zero, and then the node words are compared. The two overloads below follow the same
    /// rule.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualsIterator(aid.aie* left, aid.aie* _Right)
    {
        int container = *(int*)left;
        if (container == 0 || container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }

        return *(int*)((nint)left + 4) != *(int*)((nint)_Right + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualsIterator(aia.aib* left, aia.aib* _Right)
    {
        int container = *(int*)left;
        if (container == 0 || container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }

        return *(int*)((nint)left + 4) != *(int*)((nint)_Right + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualsIterator(ahx.ahy* left, ahx.ahy* _Right)
    {
        int container = *(int*)left;
        if (container == 0 || container != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }

        return *(int*)((nint)left + 4) != *(int*)((nint)_Right + 4);
    }
}
