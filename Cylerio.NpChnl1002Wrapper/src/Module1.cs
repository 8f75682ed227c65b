/*
 * Helpers for a native Win32/COM layer: INI, registry, window and message wrappers, fixed-size C
 * string routines for paths, quoting and trimming, time conversion between Unix seconds and
 * FILETIME, and lifetime helpers for ATL and COM wrapper objects (BSTR, VARIANT, handles, registry
 * keys). Wrapper objects are reached as raw memory, with each field read or written as a 4-byte
 * int at a fixed offset, so every layout here assumes 32-bit pointers. The _bstr_t helpers share
 * one Data_t block: offset 0 holds the wide BSTR, offset 4 a narrow buffer released with
 * FreeArray, and offset 8 a reference count. Callers hold copies of that block through
 * CopyBstrWrapper, and the last ReleaseBstrWrapper frees it.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Fills a logger in place: the log pointer goes at offset 0 and the text at offset 16, and eni
    /// runs on the field at offset 8. The same pointer is returned so the call can be chained.
    /// </summary>
    internal static unsafe NpUtils.CDurationLogger* InitDurationLogger(NpUtils.CDurationLogger* logger, NpUtils.ILog* log, sbyte* pszText)
    {
        *(int*)logger = (int)log;
        *(int*)((nint)logger + 16) = (int)pszText;
        eni((long*)((nint)logger + 8));
        return logger;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryGetUserObjectName(sbyte* pszBuf, uint* pdwMaxSize, void* h)
    {
        int succeeded;
        // Index 2 is UOI_NAME. pdwMaxSize carries the buffer size in, and the API writes the
        // needed length back through the same pointer.
        if (GetUserObjectInformationA(h, 2, (void*)pszBuf, *pdwMaxSize, pdwMaxSize) == 0)
        {
            succeeded = 0;
        }
        else
        {
            succeeded = 1;
        }
        return succeeded != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReadIniBoolW(char* pszSection, char* pszEntry, [MarshalAs(UnmanagedType.U1)] bool bDefault, char* pszFileName)
    {
        // The key is read as an integer, with the bool default passed as 0 or 1, and any nonzero
        // value means true. So "0" gives false and "5" gives true.
        return GetPrivateProfileIntW(pszSection, pszEntry, bDefault ? 1 : 0, pszFileName) != 0u;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReadIniBool(sbyte* pszSection, sbyte* pszEntry, [MarshalAs(UnmanagedType.U1)] bool bDefault, sbyte* pszFileName)
    {
        // ANSI twin of ReadIniBoolW, with the same nonzero-means-true rule.
        return GetPrivateProfileIntA(pszSection, pszEntry, bDefault ? 1 : 0, pszFileName) != 0u;
    }

    internal static unsafe void ScreenRectToClient(HWND__* hWnd, tagRECT* pRect)
    {
        // A RECT is left, top, right, bottom. Its first 8 bytes form the top-left POINT and the
        // next 8 bytes the bottom-right POINT, so two calls convert both corners in place.
        ScreenToClient(hWnd, (tagPOINT*)pRect);
        ScreenToClient(hWnd, (tagPOINT*)((nint)pRect + 8));
    }

    internal static unsafe void TrimTrailingChar(char* pszStr, [MarshalAs(UnmanagedType.U2)] char c)
    {
        char* last;
        // Finds the terminator first. For an empty string, last starts one before pszStr and the
        // loop below never runs.
        char* end = pszStr;
        if (*pszStr != '\0')
        {
            do
            {
                end++;
            }
            while (*end != '\0');
        }
        last = end - 1;
        // Removes every trailing copy of c, not just one. With c = '\\', "dir\\\\" becomes "dir".
        while (last >= pszStr && *last == c)
        {
            *last = '\0';
            last--;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsEnvironmentReady()
    {
        // The result comes entirely from ehw.
        return ehw();
    }

    internal static void PlaySoundCue(NpUtils.enSound en)
    {
    }

    /// <summary>
    /// Copies until a null, the cEOT character, or n-1 characters, whichever comes first, and
    /// always terminates pDst. It returns the number of characters written including the
    /// terminator. With "abc;def", ';' and n = 10 it writes "abc" and returns 4. With n = 3 and the
    /// same source it writes "ab" and returns 3.
    /// </summary>
    internal static unsafe uint CopyStringUntil(sbyte* pDst, sbyte* pSrc, uint n, int cEOT)
    {
        // A null source or destination returns 0 and writes nothing.
        if (pSrc == null)
        {
            return 0u;
        }
        if (pDst == null)
        {
            return 0u;
        }
        uint count = 0u;
        uint maxCount = n - 1u;
        if (0u < maxCount)
        {
            sbyte* src = pSrc;
            do
            {
                sbyte ch = *src;
                if (ch == 0 || ch == cEOT)
                {
                    break;
                }
                pDst[count] = ch;
                count = count + 1u;
                src++;
            }
            while (count < maxCount);
        }
        // The index is at most n-1 here, so the terminator stays inside the n-character buffer.
        pDst[count] = 0;
        return count + 1u;
    }

    /// <summary>
    /// Rounds half away from zero, because the cast truncates toward zero. 2.5 becomes 3.0 and then
    /// 3, -2.5 becomes -3, and -2.4 becomes -2.9 and then -2.
    /// </summary>
    internal static int RoundToInt(double d)
    {
        if (d < 0d)
        {
            return (int)(d - 0.5);
        }
        return (int)(d + 0.5);
    }

    internal static double AbsDouble(double d)
    {
        if (d < 0d)
        {
            return -d;
        }
        return d;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTaskbarWindow(HWND__* hWnd)
    {
        // A window counts only if it is visible and has no owner (GW_OWNER = 4).
        if (IsWindowVisible(hWnd) == 0)
        {
            return false;
        }
        if (GetWindow(hWnd, 4u) != null)
        {
            return false;
        }
        // Reads the extended style (GWL_EXSTYLE).
        int exStyle = GetWindowLongA(hWnd, -20);
        // WS_EX_APPWINDOW (0x40000) always counts. Without it, a WS_EX_TOOLWINDOW (0x80) window is
        // excluded.
        if ((exStyle & 262144) != 0)
        {
            return true;
        }
        return (exStyle & 128) == 0;
    }

    /// <summary>
    /// Default layout: URL pointer at offset 0 (null), scroll mode at 4 (2), script value at 8 (0),
    /// a no-cache byte at 12 and a second flag byte at 13, both cleared.
    /// </summary>
    internal static unsafe NpUtils.CUrlParameters* InitUrlParameters(NpUtils.CUrlParameters* parameters)
    {
        *(int*)parameters = 0;
        *(int*)((nint)parameters + 4) = 2;
        *(int*)((nint)parameters + 8) = 0;
        *(sbyte*)((nint)parameters + 12) = 0;
        *(sbyte*)((nint)parameters + 13) = 0;
        return parameters;
    }

    /// <summary>
    /// Stores the options and a private heap copy of the URL. FreeUrlParameters is the counterpart
    /// that releases that copy.
    /// </summary>
    internal static unsafe NpUtils.CUrlParameters* SetUrlParameters(NpUtils.CUrlParameters* parameters, char* pwszUrl, NpUtils.CUrlParameters.EnScroll scroll, uint ulScript, [MarshalAs(UnmanagedType.U1)] bool bNoCache)
    {
        *(int*)((nint)parameters + 4) = (int)scroll;
        *(int*)((nint)parameters + 8) = (int)ulScript;
        *(bool*)((nint)parameters + 12) = bNoCache;
        *(sbyte*)((nint)parameters + 13) = 0;
        if (pwszUrl != null)
        {
            char* end = pwszUrl;
            if (*pwszUrl != '\0')
            {
                do
                {
                    end++;
                }
                while (*end != '\0');
            }
            // Length counts the terminator, and the byte size is twice that for UTF-16. The size
            // saturates at uint.MaxValue rather than wrapping. For "ab", length is 3 and byteSize
            // is 6.
            uint length = (uint)(end - pwszUrl) + 1u;
            uint byteSize;
            if (length <= 2147483647u)
            {
                byteSize = length << 1;
            }
            else
            {
                byteSize = uint.MaxValue;
            }
            void* buffer = AllocateArray(byteSize);
            *(int*)parameters = (int)buffer;
            // length includes the terminator, which is exactly the buffer size in characters that
            // wcscpy_s expects.
            wcscpy_s((char*)buffer, length, pwszUrl);
        }
        else
        {
            *(int*)parameters = 0;
        }
        return parameters;
    }

    internal static unsafe void FreeUrlParameters(NpUtils.CUrlParameters* parameters)
    {
        // Releases the URL buffer set by SetUrlParameters. The pointer field itself is left as is.
        FreeArray((void*)(*(int*)parameters));
    }

    internal static unsafe void ReleaseUrlParameters(NpUtils.CUrlParameters* parameters)
    {
    }

    /// <summary>
    /// This and the next few methods forward unchanged to the CRT or to the ANSI forms of Win32
    /// calls.
    /// </summary>
    internal static unsafe sbyte* strstr(sbyte* _Str, sbyte* _SubStr)
    {
        return CrtStrStr(_Str, _SubStr);
    }

    internal static unsafe int GetObject(void* h, int c, void* pv)
    {
        return GetObjectA(h, c, pv);
    }

    internal static unsafe int DispatchMessage(tagMSG* lpMsg)
    {
        return DispatchMessageA(lpMsg);
    }

    internal static unsafe uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, sbyte* lpBuffer, uint nSize, sbyte** Arguments)
    {
        return FormatMessageA(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
    }

    internal static unsafe ATL.CAtlException* SetHResult(ATL.CAtlException* exception, int hr)
    {
        *(int*)exception = hr;
        return exception;
    }

    internal static unsafe int ReleaseCriticalSection(ATL.CComCriticalSection* section)
    {
        // Always reports 0, whatever state the section was in.
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)section);
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CComBSTR* CopyBstr(ATL.CComBSTR* target, ATL.CComBSTR* src)
    {
        // SysAllocStringByteLen with SysStringByteLen copies the exact byte length, so embedded
        // nulls and odd byte counts survive the copy.
        char* source = (char*)(*(int*)src);
        char* copy;
        if (source == null)
        {
            copy = null;
        }
        else
        {
            copy = SysAllocStringByteLen((sbyte*)source, SysStringByteLen(source));
        }
        *(int*)target = (int)copy;
        if (source != null && copy == null)
        {
            ThrowHResult(-2147024882);
        }
        return target;
    }

    internal static unsafe char* BstrToWideString(ATL.CComBSTR* bstr)
    {
        char* source = (char*)(*(int*)bstr);
        if (source == null)
        {
            return null;
        }
        // Returns a new BSTR that the caller owns. The one inside bstr is not transferred.
        return SysAllocStringByteLen((sbyte*)source, SysStringByteLen(source));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsBstrEmpty(ATL.CComBSTR* bstr)
    {
        // Only a null pointer counts as empty. An allocated zero-length BSTR does not.
        return *(int*)bstr == 0;
    }

    internal static unsafe void FreeBstr(ATL.CComBSTR* bstr)
    {
        // Frees the BSTR but leaves the pointer field set, so the wrapper must not be freed again
        // or used afterwards.
        SysFreeString((char*)(*(int*)bstr));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CComVariant* CopyVariant(ATL.CComVariant* target, ATL.CComVariant* varSrc)
    {
        *(short*)target = 0;
        // vt is set to VT_EMPTY first because VariantCopy clears the destination before copying.
        // Uninitialised memory would otherwise be treated as a live variant.
        int hr = VariantCopy((tagVARIANT*)target, (tagVARIANT*)varSrc);
        // On failure the target becomes VT_ERROR (10) carrying the HRESULT at offset 8, so it is
        // left in a valid state before the throw.
        if (hr < 0)
        {
            *(short*)target = 10;
            *(int*)((nint)target + 8) = hr;
            ThrowHResult(hr);
        }
        return target;
    }

    internal static unsafe int CopyVariantFrom(ATL.CComVariant* target, tagVARIANT* pSrc)
    {
        // The HRESULT is returned instead of thrown. The target must already hold a valid variant,
        // because VariantCopy clears it first.
        return VariantCopy((tagVARIANT*)target, pSrc);
    }

    internal static unsafe void AssignVariant(ATL.CComVariant* target, tagVARIANT* pSrc)
    {
        // Unlike CopyVariant, vt is not reset here. The target must already be a valid variant,
        // and its old contents are cleared by VariantCopy.
        int hr = VariantCopy((tagVARIANT*)target, pSrc);
        if (hr < 0)
        {
            *(short*)target = 10;
            *(int*)((nint)target + 8) = hr;
            ThrowHResult(hr);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CHandle* MoveHandle(ATL.CHandle* target, ATL.CHandle* h)
    {
        // Move semantics: the source is zeroed so only target owns the handle and it is not closed
        // twice.
        void* handle = (void*)(*(int*)h);
        *(int*)h = 0;
        *(int*)target = (int)handle;
        return target;
    }

    internal static unsafe void SetHandle(ATL.CHandle* target, void* h)
    {
        *(int*)target = (int)h;
    }

    internal static unsafe void* DetachHandle(ATL.CHandle* target)
    {
        // Hands ownership back to the caller and zeroes the field, so the wrapper no longer closes
        // the handle.
        void* handle = (void*)(*(int*)target);
        *(int*)target = 0;
        return handle;
    }

    internal static unsafe ATL.CAtlReleaseManagedClassFactories* ReleaseFactoriesGuard(ATL.CAtlReleaseManagedClassFactories* guard)
    {
        return guard;
    }

    internal static unsafe void RegisterExitCleanup()
    {
        // ekr runs at process exit through the managed atexit list.
        _atexit_m((delegate*<void>)(&ekr));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CRegKey* MoveRegKey(ATL.CRegKey* target, ATL.CRegKey* key)
    {
        // Moves the key handle and zeroes both fields of the source. The second field at offset 4
        // is cleared on both sides.
        HKEY__* hKey = (HKEY__*)(*(int*)key);
        *(int*)key = 0;
        *(int*)((nint)key + 4) = 0;
        *(int*)target = (int)hKey;
        *(int*)((nint)target + 4) = 0;
        return target;
    }

    internal static unsafe HKEY__* DetachRegKey(ATL.CRegKey* key)
    {
        // Gives the key handle to the caller without closing it and clears both fields.
        void* hKey = (void*)(*(int*)key);
        *(int*)key = 0;
        *(int*)((nint)key + 4) = 0;
        return (HKEY__*)hKey;
    }

    internal static unsafe void AttachRegKey(ATL.CRegKey* key, HKEY__* hKey)
    {
        *(int*)key = (int)hKey;
        *(int*)((nint)key + 4) = 0;
    }

    /// <summary>
    /// Frees the name BSTR held in the entry's first field.
    /// </summary>
    internal static unsafe void FreeStringDispId(ATL.CComTypeInfoHolder.stringdispid* entry)
    {
        SysFreeString((char*)(*(int*)entry));
    }

    internal static void ThrowIfFailed(int hr)
    {
        // Only negative HRESULTs throw, so S_FALSE (1) passes.
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe _bstr_t* CopyBstrWrapper(_bstr_t* target, _bstr_t* s)
    {
        void* data = (void*)(*(int*)s);
        *(int*)target = (int)data;
        if (data != null)
        {
            // The copies share one Data_t, and the count at offset 8 tracks how many wrappers
            // point at it.
            InterlockedIncrement((int*)((nint)data + 8));
        }
        return target;
    }

    internal static unsafe void ReleaseBstrWrapper(_bstr_t* wrapper)
    {
        uint data = (uint)(*(int*)wrapper);
        // The block is freed only when this release drops the count to zero. The strings are freed
        // first, then the block.
        if (data != 0u && InterlockedDecrement((int*)(data + 8u)) == 0)
        {
            ReleaseBstrData((_bstr_t.Data_t*)data);
            delete((void*)data);
        }
    }

    internal static unsafe uint AddRefBstrData(_bstr_t.Data_t* data)
    {
        int* refCount = (int*)((nint)data + 8);
        InterlockedIncrement(refCount);
        // The count is read again after the increment, so another thread may have changed it by
        // then.
        return (uint)(*refCount);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe _variant_t* CopyVariantWrapper(_variant_t* target, _variant_t* varSrc)
    {
        // VariantInit makes the destination empty so VariantCopy does not try to clear garbage.
        VariantInit((tagVARIANT*)target);
        int hr = VariantCopy((tagVARIANT*)target, (tagVARIANT*)varSrc);
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
        return target;
    }

    internal static unsafe NpUtils.CFunctionsAddedAfterW95* GetFunctionsSingleton()
    {
        // Created lazily on first call and cached in bfb. If eln throws, the finally block frees
        // the raw 4-byte allocation. bfa is incremented on every call, including the first.
        if (bfb == null)
        {
            NpUtils.CFunctionsAddedAfterW95* memory = (NpUtils.CFunctionsAddedAfterW95*)@new(4u);
            bool constructed = false;
            NpUtils.CFunctionsAddedAfterW95* instance;
            try
            {
                if (memory != null)
                {
                    instance = eln(memory);
                }
                else
                {
                    instance = null;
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
            bfb = instance;
        }
        bfa = bfa + 1;
        return bfb;
    }

    internal static unsafe NpUtils.IFunctionsAddedAfterW95* GetFunctionsInterface()
    {
        // The concrete singleton pointer is reinterpreted as the interface pointer, so the
        // interface must sit at offset 0 of the object.
        return (NpUtils.IFunctionsAddedAfterW95*)GetFunctionsSingleton();
    }

    internal static long UnixTimeToFileTime(long t)
    {
        // 11644473600 is the number of seconds from 1601-01-01 to 1970-01-01, and FILETIME counts
        // 100 ns ticks. t = 0 gives 116444736000000000.
        return (t + 11644473600L) * 10000000L;
    }

    internal static unsafe long FileTimeToUnixTime(long i64Time, int* pusecs)
    {
        if (pusecs != null)
        {
            *pusecs = (int)(i64Time % 10000000L / 10L);
        }
        // Integer division drops the fraction, which goes out through pusecs instead.
        return (i64Time - 116444736000000000L) / 10000000L;
    }

    internal static unsafe void WriteFileTime(long t, _FILETIME* pft)
    {
        // Same formula as UnixTimeToFileTime, but t is cast to int first.
        long fileTime = ((int)t + 11644473600L) * 10000000L;
        *(int*)pft = (int)fileTime;
        *(int*)((nint)pft + 4) = (int)(fileTime >> 32);
    }

    internal static unsafe sbyte* FormatFileTime(sbyte* pszBuf, uint nLen, _FILETIME* pft)
    {
        return enw(pszBuf, nLen, pft);
    }

    internal static unsafe sbyte* FormatUnixTime(sbyte* pszBuf, uint nLen, long i64Time)
    {
        return enx(pszBuf, nLen, i64Time);
    }

    internal static uint NormalizeDaySeconds(int iSecsSinceDayStartedDailyStart)
    {
        // Folds seconds into 0..86399 for inputs from -86400 upward. -3600 gives 82800 and 90000
        // gives 3600.
        return (uint)(iSecsSinceDayStartedDailyStart + 86400) % 86400u;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDailyBoundary(int iSecsSinceDayStartedDailyStart, int iSecsSinceDayStartedDailyStop)
    {
        // Equal start and stop is never a boundary.
        if (iSecsSinceDayStartedDailyStart == iSecsSinceDayStartedDailyStop)
        {
            return false;
        }
        // Returns false when start immediately follows stop on the 24-hour clock. Start 0 with
        // stop 86399 normalises 86400 to 0 and gives false, while start 0 with stop 3600 gives
        // true.
        return iSecsSinceDayStartedDailyStart != (int)NormalizeDaySeconds(iSecsSinceDayStartedDailyStop + 1);
    }

    internal static unsafe void TraceUnixMessage(sbyte* pszMsg, uint ulSecsSince1Jan970)
    {
    }

    internal static unsafe void ReplacePathSeparators(sbyte* pszPath, sbyte cPathSeparator)
    {
        uint index;
        sbyte* end;
        // 47 is '/' and 92 is '\\'. Passing '/' converts backslashes, and any other separator
        // replaces forward slashes.
        sbyte other = 47;
        if (47 == cPathSeparator)
        {
            other = 92;
        }
        index = 0u;
        while (true)
        {
            // The string length is measured again on every pass.
            end = pszPath;
            if (*pszPath != 0)
            {
                do
                {
                    end++;
                }
                while (*end != 0);
            }
            uint length = (uint)(end - pszPath);
            if (index >= length)
            {
                break;
            }
            if (pszPath[index] == other)
            {
                pszPath[index] = cPathSeparator;
            }
            index = index + 1u;
        }
    }

    internal static unsafe void ReplacePathSeparators(char* pszPath, [MarshalAs(UnmanagedType.U2)] char cPathSeparator)
    {
        uint index;
        char* end;
        // Wide twin of the ANSI overload, with the same choice of which slash to replace.
        char other = '/';
        if ('/' == cPathSeparator)
        {
            other = '\\';
        }
        index = 0u;
        while (true)
        {
            end = pszPath;
            if (*pszPath != '\0')
            {
                do
                {
                    end++;
                }
                while (*end != '\0');
            }
            uint length = (uint)(end - pszPath);
            if (index >= length)
            {
                break;
            }
            if (pszPath[index] == other)
            {
                pszPath[index] = cPathSeparator;
            }
            index = index + 1u;
        }
    }

    internal static unsafe void TrimTrailingSlash(char* pszBuf, uint n)
    {
        char* end = pszBuf;
        if (*pszBuf != '\0')
        {
            do
            {
                end++;
            }
            while (*end != '\0');
        }
        uint length = (uint)(end - pszBuf);
        // Only one trailing '/' or '\\' is removed, and only when the string fits within n.
        // "a\\\\" becomes "a\\".
        if (length > 0u && length < n)
        {
            char last = pszBuf[length - 1u];
            if (last == '/' || last == '\\')
            {
                pszBuf[length - 1u] = '\0';
            }
        }
    }

    internal static unsafe void TrimTrailingSlash(sbyte* pszBuf, uint n)
    {
        sbyte* end = pszBuf;
        if (*pszBuf != 0)
        {
            do
            {
                end++;
            }
            while (*end != 0);
        }
        uint length = (uint)(end - pszBuf);
        // ANSI twin: 47 is '/' and 92 is '\\'.
        if (length > 0u && length < n)
        {
            sbyte last = pszBuf[length - 1u];
            if (last == 47 || last == 92)
            {
                pszBuf[length - 1u] = 0;
            }
        }
    }

    /// <summary>
    /// Removes a leading and a trailing double quote (34) in place, each only if present. "\"abc\""
    /// and "abc\"" both become "abc", and a lone "\"" becomes empty.
    /// </summary>
    internal static unsafe void UnquoteString(sbyte* pszString)
    {
        int length;
        sbyte* end = pszString;
        sbyte first = *pszString;
        if (first != 0)
        {
            do
            {
                end++;
            }
            while (*end != 0);
        }
        length = (int)(end - pszString);
        if (length != 0)
        {
            if (first == 34)
            {
                sbyte* dst = pszString;
                int remaining = length;
                // Shifts the whole string, terminator included, one place left over the opening
                // quote. The former last character now sits at length-2.
                do
                {
                    sbyte* next = dst + 1;
                    *dst = *next;
                    dst = next;
                    remaining = remaining - 1;
                }
                while (remaining > 0);
                if (length > 1 && pszString[length - 2] == 34)
                {
                    pszString[length - 2] = 0;
                }
            }
            else if (pszString[length - 1] == 34)
            {
                pszString[length - 1] = 0;
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool QuoteString(sbyte* pszQuoted, uint i64MaxSizeQuoted, sbyte* pszLine)
    {
        sbyte* target;
        sbyte* end = pszLine;
        if (*pszLine != 0)
        {
            do
            {
                end++;
            }
            while (*end != 0);
        }
        uint lineLength = (uint)(end - pszLine);
        if (pszQuoted == null)
        {
            return false;
        }
        if (i64MaxSizeQuoted == 0u)
        {
            return false;
        }
        if (i64MaxSizeQuoted < lineLength + 3u)
        {
            return false;
        }
        *pszQuoted = 34;
        target = pszQuoted + 1;
        // The copy starts after the opening quote, so one less slot is available.
        strncpy_s(target, i64MaxSizeQuoted - 1u, pszLine, i64MaxSizeQuoted - 3u);
        // The closing quote overwrites the terminator strncpy_s wrote, and a new terminator
        // follows it.
        target = target + lineLength;
        *target = 34;
        target[1] = 0;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool QuoteString(char* pszQuoted, uint i64MaxSizeQuoted, char* pszLine)
    {
        char* target;
        char* end = pszLine;
        if (*pszLine != '\0')
        {
            do
            {
                end++;
            }
            while (*end != '\0');
        }
        uint lineLength = (uint)(end - pszLine);
        if (pszQuoted == null)
        {
            return false;
        }
        if (i64MaxSizeQuoted == 0u)
        {
            return false;
        }
        if (i64MaxSizeQuoted < lineLength + 3u)
        {
            return false;
        }
        *pszQuoted = '"';
        target = pszQuoted + 1;
        wcsncpy_s(target, i64MaxSizeQuoted - 1u, pszLine, i64MaxSizeQuoted - 3u);
        target = target + lineLength;
        *target = '"';
        target[1] = '\0';
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ToDirectoryPath(sbyte* pszDir, uint n, sbyte* pszPath)
    {
        uint pathLength;
        sbyte* end = pszPath;
        if (*pszPath != 0)
        {
            do
            {
                end++;
            }
            while (*end != 0);
        }
        pathLength = (uint)(end - pszPath);
        // An empty path returns false before anything is allocated.
        if (pathLength == 0u)
        {
            return false;
        }
        uint dirByteSize;
        // Byte sizes for wide buffers saturate at uint.MaxValue instead of wrapping when doubled.
        if (n <= 2147483647u)
        {
            dirByteSize = n << 1;
        }
        else
        {
            dirByteSize = uint.MaxValue;
        }
        char* widePath;
        char* wideDir = (char*)AllocateArray(dirByteSize);
        uint widePathLength = pathLength + 1u;
        uint pathByteSize;
        if (widePathLength <= 2147483647u)
        {
            pathByteSize = widePathLength << 1;
        }
        else
        {
            pathByteSize = uint.MaxValue;
        }
        widePath = (char*)AllocateArray(pathByteSize);
        mbstowcs_s(null, widePath, (nuint)widePathLength, pszPath, uint.MaxValue);
        bool result = eoh(wideDir, n, widePath);
        FreeArray((void*)widePath);
        wcstombs_s(null, pszDir, (nuint)n, wideDir, uint.MaxValue);
        FreeArray((void*)wideDir);
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FindLastSeparatorIndex(char* pszPath, uint* pi64Pos)
    {
        if (pszPath == null)
        {
            return false;
        }
        if (pi64Pos == null)
        {
            return false;
        }
        uint lastPos = uint.MaxValue;
        uint index = 0u;
        char ch = *pszPath;
        while (ch != '\0')
        {
            if (ch == '\\' || ch == '/')
            {
                lastPos = index;
            }
            index = index + 1u;
            ch = pszPath[index];
        }
        if (lastPos == uint.MaxValue)
        {
            return false;
        }
        *pi64Pos = lastPos;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FindLastSeparatorIndex(sbyte* pszPath, uint* pi64Pos)
    {
        if (pszPath == null)
        {
            return false;
        }
        if (pi64Pos == null)
        {
            return false;
        }
        uint lastPos = uint.MaxValue;
        uint index = 0u;
        sbyte ch = *pszPath;
        while (ch != 0)
        {
            if (ch == 92 || ch == 47)
            {
                lastPos = index;
            }
            index = index + 1u;
            ch = pszPath[index];
        }
        if (lastPos == uint.MaxValue)
        {
            return false;
        }
        *pi64Pos = lastPos;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FindCharIndex(char* pszPath, uint* pi64Pos, [MarshalAs(UnmanagedType.U2)] char c)
    {
        if (pszPath == null)
        {
            return false;
        }
        if (pi64Pos == null)
        {
            return false;
        }
        uint lastPos = uint.MaxValue;
        uint index = 0u;
        char ch = *pszPath;
        while (ch != '\0')
        {
            if (ch == c)
            {
                lastPos = index;
            }
            index = index + 1u;
            ch = pszPath[index];
        }
        if (lastPos == uint.MaxValue)
        {
            return false;
        }
        *pi64Pos = lastPos;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FindCharIndex(sbyte* pszPath, uint* pi64Pos, sbyte c)
    {
        if (pszPath == null)
        {
            return false;
        }
        if (pi64Pos == null)
        {
            return false;
        }
        uint lastPos = uint.MaxValue;
        uint index = 0u;
        sbyte ch = *pszPath;
        while (ch != 0)
        {
            if (ch == c)
            {
                lastPos = index;
            }
            index = index + 1u;
            ch = pszPath[index];
        }
        if (lastPos == uint.MaxValue)
        {
            return false;
        }
        *pi64Pos = lastPos;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EnsureTrailingSeparator(sbyte* pszPath, uint i64MaxPathSize)
    {
        if (pszPath == null)
        {
            return false;
        }
        if (i64MaxPathSize == 0u)
        {
            return false;
        }
        if (*pszPath == 0)
        {
            return false;
        }
        uint length;
        sbyte* end = pszPath;
        do
        {
            end++;
        }
        while (*end != 0);
        length = (uint)(end - pszPath);
        sbyte last = pszPath[length - 1u];
        switch (last)
        {
            case 92:
            case 47:
                return true;
        }
        sbyte separator;
        // The separator is '/' when eqg reports true and '\\' otherwise.
        if (!eqg(pszPath, 0))
        {
            separator = 92;
        }
        else
        {
            separator = 47;
        }
        // Needs room for the separator and terminator. "C:\\dir" has length 6, so the buffer must
        // hold 8.
        if (i64MaxPathSize < length + 2u)
        {
            return false;
        }
        pszPath[length] = separator;
        pszPath[length + 1u] = 0;
        return true;
    }

    internal static unsafe char* GetPathExtension(char* pszExt, uint n, char* pszFile)
    {
        // Only the extension component is requested. The splitpath functions include the leading
        // dot, so "a\\b.txt" gives ".txt".
        _wsplitpath_s(pszFile, null, 0u, null, 0u, null, 0u, pszExt, n);
        return pszExt;
    }

    internal static unsafe sbyte* GetPathExtension(sbyte* pszExt, uint n, sbyte* pszFile)
    {
        _splitpath_s(pszFile, null, 0u, null, 0u, null, 0u, pszExt, n);
        return pszExt;
    }

    internal static unsafe sbyte* CopyPathBeforeQuery(sbyte* pszPath, uint n, sbyte* pszFile)
    {
        // 63 is '?'. Without one, the whole string is copied, still bounded by n.
        sbyte* query = CrtStrChr(pszFile, 63);
        if (query == null)
        {
            strncpy_s(pszPath, (nuint)n, pszFile, uint.MaxValue);
            return pszPath;
        }
        // Copies only the characters before the first '?', so "page.htm?x=1" gives "page.htm".
        strncpy_s(pszPath, (nuint)n, pszFile, (nuint)(query - pszFile));
        return pszPath;
    }

    internal static unsafe sbyte* strchr(sbyte* _Str, int _Ch)
    {
        return CrtStrChr(_Str, _Ch);
    }

    internal static unsafe char* wcsstr(char* _Str, char* _SubStr)
    {
        return CrtWcsStr(_Str, _SubStr);
    }

    internal static unsafe char* wcschr(char* _Str, [MarshalAs(UnmanagedType.U2)] char _Ch)
    {
        return CrtWcsChr(_Str, _Ch);
    }

    internal static unsafe int SetRegValue(HKEY__* hKey, sbyte* lpValueName, uint Reserved, uint dwType, byte* lpData, uint cbData)
    {
        return RegSetValueExA(hKey, lpValueName, Reserved, dwType, lpData, cbData);
    }

    internal static unsafe int QueryRegValue(HKEY__* hKey, sbyte* lpValueName, uint* lpReserved, uint* lpType, byte* lpData, uint* lpcbData)
    {
        return RegQueryValueExA(hKey, lpValueName, lpReserved, lpType, lpData, lpcbData);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CheckHResult(int hr, sbyte* pszMsg)
    {
        return CheckHResultCore(hr, null, null, pszMsg);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CheckHResult(int hr, IUnknown* pIUnknown, _GUID* rIid, sbyte* pszMsg)
    {
        return CheckHResultCore(hr, pIUnknown, rIid, pszMsg);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CheckHResultCore(int hr, IUnknown* pIUnknown, _GUID* pIid, sbyte* pszMsg)
    {
        // Only exactly 0 counts as success. Positive codes such as 1 return false.
        if (hr == 0)
        {
            return true;
        }
        // epl runs only when both the interface and the IID are given.
        if (pIUnknown != null && pIid != null)
        {
            epl(pIUnknown, pIid);
        }
        return false;
    }

    internal static unsafe char** GetBstrPointer(_bstr_t.Data_t* data)
    {
        // The wide BSTR is the first field of Data_t, so the block's address is also the address
        // of that pointer.
        return (char**)data;
    }

    internal static unsafe void* AllocateMemory(uint sz)
    {
        return @new(sz);
    }

    internal static unsafe _bstr_t.Data_t* InitDataFromBstr(_bstr_t.Data_t* data, char* bstr, [MarshalAs(UnmanagedType.U1)] bool fCopy)
    {
        *(int*)((nint)data + 4) = 0;
        *(int*)((nint)data + 8) = 1;
        // With fCopy the block owns a private copy. Otherwise it takes bstr as is and frees it on
        // final release.
        if (fCopy && bstr != null)
        {
            char* copy = SysAllocStringByteLen((sbyte*)bstr, SysStringByteLen(bstr));
            *(int*)data = (int)copy;
            if (copy == null)
            {
                _com_issue_error(-2147024882);
                *(int*)data = (int)bstr;
            }
        }
        else
        {
            *(int*)data = (int)bstr;
        }
        return data;
    }

    internal static unsafe _bstr_t* CreateBstrWrapper(_bstr_t* wrapper, char* bstr, [MarshalAs(UnmanagedType.U1)] bool fCopy)
    {
        // 12 bytes holds the three 4-byte Data_t fields. The field setup repeats InitDataFromBstr
        // inline, and the finally block frees the raw memory if that setup throws.
        _bstr_t.Data_t* memory = (_bstr_t.Data_t*)@new(12u);
        bool constructed = false;
        _bstr_t.Data_t* data;
        try
        {
            if (memory != null)
            {
                *(int*)((nint)memory + 4) = 0;
                *(int*)((nint)memory + 8) = 1;
                if (fCopy && bstr != null)
                {
                    char* copy = SysAllocStringByteLen((sbyte*)bstr, SysStringByteLen(bstr));
                    *(int*)memory = (int)copy;
                    if (copy == null)
                    {
                        _com_issue_error(-2147024882);
                        *(int*)memory = (int)bstr;
                    }
                }
                else
                {
                    *(int*)memory = (int)bstr;
                }
                data = memory;
            }
            else
            {
                data = null;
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
        *(int*)wrapper = (int)data;
        // Failure to allocate the block raises E_OUTOFMEMORY after the wrapper field is set to
        // null.
        if (data == null)
        {
            _com_issue_error(-2147024882);
        }
        return wrapper;
    }

    /// <summary>
    /// Frees the wide BSTR and the narrow buffer if present. The block itself is deleted by
    /// ReleaseBstrWrapper.
    /// </summary>
    internal static unsafe void ReleaseBstrData(_bstr_t.Data_t* data)
    {
        uint str;
        uint wstr = (uint)(*(int*)data);
        if (wstr != 0u)
        {
            SysFreeString((char*)wstr);
        }
        str = (uint)(*(int*)((nint)data + 4));
        if (str != 0u)
        {
            FreeArray((void*)str);
        }
    }

    /// <summary>
    /// Same frees as ReleaseBstrData. The fields keep their old values, so they must be reset or
    /// the block discarded before any further use.
    /// </summary>
    internal static unsafe void ClearBstrData(_bstr_t.Data_t* data)
    {
        uint str;
        uint wstr = (uint)(*(int*)data);
        if (wstr != 0u)
        {
            SysFreeString((char*)wstr);
        }
        str = (uint)(*(int*)((nint)data + 4));
        if (str != 0u)
        {
            FreeArray((void*)str);
        }
    }
}
