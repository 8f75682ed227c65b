/*
 * Low-level helpers that work on native objects by fixed byte offsets. They cover
 * reference-counted string buffers, wide-character copies whose C runtime error codes become
 * HRESULTs, Win32 string-table lookup, thin GDI+ wrappers that remember their last failing status,
 * and drawable text contents and ellipse and polygon shapes. The string helpers find a header 16
 * bytes before the character pointer, read its length, capacity and reference count, and grow or
 * fork the buffer before anyone writes to it. The text-content helpers move from the pointer they
 * receive to other parts of the same object by subtracting fixed offsets.
 */
using System;
using System.Runtime.InteropServices;
using ATL;
using f;
using m;
using NpLib;
using Gdiplus;
using Collections;
using v;
using z;

internal partial class Module1
{
    internal unsafe static void CopyChars(char* pchDest, uint nDestLen, char* pchSrc, int nChars)
    {
        // Both counts are in characters and are doubled into byte counts for memcpy_s, so the
        // destination capacity must be given in characters and not in bytes.
        memcpy_s((void*)pchDest, nDestLen * 2, (void*)pchSrc, (uint)(nChars * 2));
    }

    internal static void ThrowOutOfMemory()
    {
        ThrowHResult(-2147024882);
    }

    internal unsafe static HINSTANCE__* LoadResourceHandle(uint nID)
    {
        // The 0 is forwarded unchanged as the second argument.
        return FindStringResourceInstance(nID, 0);
    }

    internal unsafe static char* PrepareBuffer(AtlStringBase* str, int nMinBufferLength)
    {
        // The string object holds only a pointer to its characters. The header sits 16 bytes
        // earlier: data length at +4, allocated length at +8 and reference count at +12.
        CStringData* ptr = (CStringData*)(*(byte**)str - 16);
        // A single sign test covers two cases. It is negative when the reference count is above 1
        // (1 - refs < 0) or when capacity is below the request (alloc - min < 0). For example,
        // refs=1, alloc=10 and min=20 give 0 | -10, which is negative, so the buffer grows. With
        // refs=2 it grows even when large enough, so that writes never reach a shared buffer.
        if (((1 - *(int*)((nuint)ptr + 12u)) | (*(int*)((nuint)ptr + 8u) - nMinBufferLength)) < 0)
        {
            GrowBuffer(str, nMinBufferLength);
        }
        // The pointer is read again after growing, because GrowBuffer may have replaced the
        // buffer.
        return *(char**)str;
    }

    internal unsafe static int MeasureWideString(char* psz)
    {
        // A null pointer counts as length 0 and is not dereferenced. CountWideChars has no such
        // guard.
        if (psz == null)
        {
            return 0;
        }
        char* ptr = psz;
        if (*(short*)psz != 0)
        {
            do
            {
                ptr++;
            }
            while (*(short*)ptr != 0);
        }
        // Pointer subtraction gives a count of characters, not bytes, and excludes the terminating
        // zero.
        return (int)(ptr - psz);
    }

    internal unsafe static char* GetBufferPointer(AtlStringBase* str)
    {
        // The first field of the string object is the character pointer itself, so this performs
        // no header or capacity check.
        return *(char**)str;
    }

    internal unsafe static void MoveChars(char* pchDest, uint nDestLen, char* pchSrc, int nChars)
    {
        // Unlike CopyChars, this goes through memmove_s, so source and destination may overlap.
        // Counts are in characters, doubled into bytes.
        memmove_s((void*)pchDest, nDestLen * 2, (void*)pchSrc, (uint)(nChars * 2));
    }

    internal unsafe static char* EnsureBufferCapacity(AtlStringBase* str, int nLength)
    {
        CStringData* ptr = (CStringData*)(*(byte**)str - 16);
        // This is the same shared-or-too-small test as in PrepareBuffer, with the same effect.
        if (((1 - *(int*)((nuint)ptr + 12u)) | (*(int*)((nuint)ptr + 8u) - nLength)) < 0)
        {
            GrowBuffer(str, nLength);
        }
        return *(char**)str;
    }

    internal unsafe static void GrowBuffer(AtlStringBase* str, int nLength)
    {
        CStringData* ptr = (CStringData*)(*(byte**)str - 16);
        // The requested length is raised to at least the current data length, so growing never
        // truncates existing text.
        int dataLength = *(int*)((nuint)ptr + 4u);
        if (dataLength > nLength)
        {
            nLength = dataLength;
        }
        // A shared buffer is copied into a private one of the needed size rather than reallocated
        // in place, which would affect the other holders.
        if (*(int*)((nuint)ptr + 12u) > 1)
        {
            ForkBuffer(str, nLength);
            return;
        }
        int allocLength = *(int*)((nuint)ptr + 8u);
        if (allocLength < nLength)
        {
            int newLength = allocLength;
            // Up to 1024 characters, capacity doubles; beyond that it grows by 1024 at a time. For
            // example, alloc 100 and need 150 give 200, and alloc 2000 and need 2100 give 3024.
            if (newLength > 1024)
            {
                newLength += 1024;
            }
            else
            {
                newLength <<= 1;
            }
            // If one growth step is not enough, the exact need is used. For example, alloc 100 and
            // need 500: doubling gives 200, which is less than 500, so 500 is allocated.
            if (newLength < nLength)
            {
                newLength = nLength;
            }
            ReallocateBuffer(str, newLength);
        }
    }

    internal unsafe static int CopyWideStringSafe(WideBuffer* _Dest, char* _Source, uint _Count)
    {
        // The destination size is fixed at 32 characters, so any caller's buffer must hold at
        // least that many.
        return wcsncpy_s((char*)_Dest, 32u, _Source, _Count);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsShared(CStringData* data)
    {
        // A count above 1 means several strings share this buffer. Negative counts (see IsLocked)
        // are not treated as shared.
        return *(int*)((nuint)data + 12u) > 1;
    }

    internal unsafe static ATLSTRINGRESOURCEIMAGE* LoadStringResourceImage(HINSTANCE__* hInstance, uint id, ushort wLanguage)
    {
        // Win32 string tables use resource type 6 and store 16 strings per block, with block
        // numbers starting at 1. So string 35 lives in block (35 >> 4) + 1 = 3.
        HRSRC__* hRsrc = FindResourceExW(hInstance, 6, (ushort)((id >> 4) + 1u), wLanguage);
        if (hRsrc == null)
        {
            return null;
        }
        // The block handle is passed on together with the original id so that the one string can
        // be picked out of the block.
        return GetStringResourceImage(hInstance, hRsrc, id);
    }

    internal unsafe static int CountWideChars(char* pszSrc)
    {
        char* ptr = pszSrc;
        // The caller must pass a non-null pointer; unlike MeasureWideString there is no null
        // check.
        if (*(short*)pszSrc != 0)
        {
            do
            {
                ptr++;
            }
            while (*(short*)ptr != 0);
        }
        return (int)(ptr - pszSrc);
    }

    /// <summary>
    /// Maps a C runtime errno-style result to HRESULT reports. 0 and 80 pass through unchanged, 12
    /// and 22/34 get their own HRESULT codes, and every other value gets the generic code.
    /// </summary>
    internal static int ValidateErrorCode(int nError)
    {
        switch (nError)
        {
            case 0:
            case 80:
                return nError;
            case 12:
                ThrowHResult(-2147024882);
                ThrowHResult(-2147024809);
                return nError;
            case 22:
            case 34:
                ThrowHResult(-2147024809);
                return nError;
        }
        ThrowHResult(-2147467259);
        return 0;
    }

    /// <summary>
    /// Same result mapping as ValidateErrorCode, applied directly to a memcpy_s of wide characters.
    /// Both counts are in characters and are doubled to bytes.
    /// </summary>
    internal unsafe static void CopyWideStringChecked(char* _S1, uint _N1, char* _S2, uint _N)
    {
        switch (memcpy_s((void*)_S1, _N1 * 2u, (void*)_S2, _N * 2u))
        {
            case 0:
            case 80:
                return;
            case 12:
                ThrowHResult(-2147024882);
                ThrowHResult(-2147024809);
                break;
            case 22:
            case 34:
                ThrowHResult(-2147024809);
                break;
        }
        ThrowHResult(-2147467259);
    }

    internal unsafe static void CopyWideStringWithLength(char* pszDest, int nDestLength, char* pszSrc, int nSrcLength)
    {
        // A source length of -1 means measure the string here. The count then includes the
        // terminating zero, so "abc" copies 4 characters, or 8 bytes.
        if (nSrcLength == -1)
        {
            char* ptr = pszSrc;
            if (*(short*)pszSrc != 0)
            {
                do
                {
                    ptr++;
                }
                while (*(short*)ptr != 0);
            }
            nSrcLength = (int)(ptr - pszSrc) + 1;
        }
        switch (memcpy_s((void*)pszDest, (uint)(nDestLength * 2), (void*)pszSrc, (uint)(nSrcLength * 2)))
        {
            case 0:
            case 80:
                return;
            case 12:
                ThrowHResult(-2147024882);
                ThrowHResult(-2147024809);
                break;
            case 22:
            case 34:
                ThrowHResult(-2147024809);
                break;
        }
        ThrowHResult(-2147467259);
    }

    internal unsafe static int ResolveLength(char* pszSrc, int nLength)
    {
        // The length is returned unchanged and the source pointer is ignored.
        return nLength;
    }

    internal unsafe static ATLSTRINGRESOURCEIMAGE* LoadStringResourceImageDefault(HINSTANCE__* hInstance, uint id)
    {
        // This gives the same block as LoadStringResourceImage, without a language. FindResourceW
        // takes the name before the type, so the arguments appear in the opposite order.
        HRSRC__* hRsrc = FindResourceW(hInstance, (ushort)((id >> 4) + 1u), 6);
        if (hRsrc == null)
        {
            return null;
        }
        return GetStringResourceImage(hInstance, hRsrc, id);
    }

    internal unsafe static void IncrementRefCount(CStringData* data)
    {
        // An interlocked increment keeps the count correct when strings sharing this buffer are
        // copied on different threads.
        InterlockedIncrement((int*)((nuint)data + 12u));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsLocked(CStringData* data)
    {
        // A negative reference count is read as the locked state, which is distinct from sharing.
        return *(int*)((nuint)data + 12u) < 0;
    }

    internal unsafe static void* GetDataPointer(CStringData* data)
    {
        // Characters start directly after the 16-byte header, matching the offset subtracted in
        // PrepareBuffer.
        return (void*)((nuint)data + 16u);
    }

    internal unsafe static ios_base* SetStreamFlags(ios_base* _Iosbase)
    {
        // Sets the bits 8192 inside the mask 12288 and returns the same stream so the call can be
        // chained.
        SetStreamFlagsMasked(_Iosbase, 8192, 12288);
        return _Iosbase;
    }

    internal unsafe static byte GetBlueComponent(Color* color)
    {
        // A GDI+ Color is one 32-bit ARGB value. Blue is the low byte, so 0xFF102030 gives 0x30.
        return (byte)(*(int*)color);
    }

    internal unsafe static byte GetGreenComponent(Color* color)
    {
        // Shifting by 8 and truncating gives green. For 0xFF102030 that is 0x20.
        return (byte)((uint)(*(int*)color) >> 8);
    }

    internal unsafe static byte GetRedComponent(Color* color)
    {
        // Reads the upper 16 bits (alpha and red) and keeps the low byte, which is red. For
        // 0xFF102030 that is 0x10.
        return (byte)(*(ushort*)((nuint)color + 2u));
    }

    internal unsafe static SizeF* ClearSize(SizeF* size)
    {
        *(float*)((nuint)size + 4u) = 0f;
        *(float*)size = 0f;
        return size;
    }

    internal unsafe static Status TakeLastStatus(Graphics* graphics)
    {
        // The wrapper keeps its native handle at offset 0 and its last failing status at +4.
        // Reading the status resets it to 0, so each error is reported once.
        int lastStatus = *(int*)((nuint)graphics + 4u);
        *(int*)((nuint)graphics + 4u) = 0;
        return (Status)lastStatus;
    }

    internal unsafe static SizeF* SetSize(SizeF* size, float width, float height)
    {
        *(float*)size = width;
        *(float*)((nuint)size + 4u) = height;
        return size;
    }

    internal unsafe static void DeleteFont(Font* font)
    {
        // Only the native font is deleted; the wrapper memory itself is not freed here.
        GdipDeleteFont(*(GpFont**)font);
    }

    internal unsafe static Status DrawStringChecked(Graphics* graphics, char* @string, int length, Font* font, RectF* layoutRect, StringFormat* stringFormat, Brush* brush)
    {
        GpBrush* brush2;
        if (brush != null)
        {
            // In the Brush wrapper the native handle is at +4, not at 0 as for Font and
            // StringFormat. A null wrapper becomes a null native handle.
            brush2 = *(GpBrush**)((nuint)brush + 4u);
        }
        else
        {
            brush2 = null;
        }
        GpStringFormat* format;
        if (stringFormat != null)
        {
            format = *(GpStringFormat**)stringFormat;
        }
        else
        {
            format = null;
        }
        GpFont* font2;
        if (font != null)
        {
            font2 = *(GpFont**)font;
        }
        else
        {
            font2 = null;
        }
        Status status = (Status)(GdipDrawString(*(GpGraphics**)graphics, @string, length, font2, layoutRect, format, brush2));
        Status result;
        // Only failures are written into the Graphics wrapper's status field. A success leaves any
        // earlier failure in place until TakeLastStatus clears it.
        if (status != Status.Ok)
        {
            *(int*)((nuint)graphics + 4u) = (int)status;
            result = status;
        }
        else
        {
            result = Status.Ok;
        }
        return result;
    }

    /// <summary>
    /// Works like DrawStringChecked but without a brush. The bounding box and the two counters are
    /// output pointers filled by GdipMeasureString.
    /// </summary>
    internal unsafe static Status MeasureStringChecked(Graphics* graphics, char* @string, int length, Font* font, RectF* layoutRect, StringFormat* stringFormat, RectF* boundingBox, int* codepointsFitted, int* linesFilled)
    {
        GpStringFormat* format;
        if (stringFormat != null)
        {
            format = *(GpStringFormat**)stringFormat;
        }
        else
        {
            format = null;
        }
        GpFont* font2;
        if (font != null)
        {
            font2 = *(GpFont**)font;
        }
        else
        {
            font2 = null;
        }
        Status status = (Status)(GdipMeasureString(*(GpGraphics**)graphics, @string, length, font2, layoutRect, format, boundingBox, codepointsFitted, linesFilled));
        Status result;
        if (status != Status.Ok)
        {
            *(int*)((nuint)graphics + 4u) = (int)status;
            result = status;
        }
        else
        {
            result = Status.Ok;
        }
        return result;
    }

    /// <summary>
    /// Zeroes all four floats: x, y, width, height.
    /// </summary>
    internal unsafe static RectF* ClearRect(RectF* rect)
    {
        *(float*)((nuint)rect + 12u) = 0f;
        *(float*)((nuint)rect + 8u) = 0f;
        *(float*)((nuint)rect + 4u) = 0f;
        *(float*)rect = 0f;
        return rect;
    }

    internal unsafe static Status SetLineAlignment(StringFormat* format, StringAlignment align)
    {
        // A failure is stored at +4 of the StringFormat wrapper, the same last-status field used
        // for Graphics.
        Status status = (Status)(GdipSetStringFormatLineAlign(*(GpStringFormat**)format, align));
        Status result;
        if (status == Status.Ok)
        {
            result = Status.Ok;
        }
        else
        {
            *(int*)((nuint)format + 4u) = (int)status;
            result = status;
        }
        return result;
    }

    /// <summary>
    /// Lets callers record a status obtained elsewhere with the same rule: Ok is not stored, any
    /// other value is.
    /// </summary>
    internal unsafe static Status RecordStatus(StringFormat* format, Status newStatus)
    {
        Status result;
        if (newStatus == Status.Ok)
        {
            result = Status.Ok;
        }
        else
        {
            *(int*)((nuint)format + 4u) = (int)newStatus;
            result = newStatus;
        }
        return result;
    }

    internal unsafe static Status SetAlignment(StringFormat* format, StringAlignment align)
    {
        Status status = (Status)(GdipSetStringFormatAlign(*(GpStringFormat**)format, align));
        Status result;
        if (status == Status.Ok)
        {
            result = Status.Ok;
        }
        else
        {
            *(int*)((nuint)format + 4u) = (int)status;
            result = status;
        }
        return result;
    }

    internal unsafe static void DeleteStringFormat(StringFormat* format)
    {
        GdipDeleteStringFormat(*(GpStringFormat**)format);
    }

    /// <summary>
    /// The handle is zeroed before creation so that it stays null if GdipCreateStringFormat fails.
    /// The create result becomes the wrapper's initial last status.
    /// </summary>
    internal unsafe static StringFormat* InitStringFormat(StringFormat* format, int formatFlags, ushort language)
    {
        *(int*)format = 0;
        *(int*)((nuint)format + 4u) = (int)(GdipCreateStringFormat(formatFlags, language, (GpStringFormat**)format));
        return format;
    }

    internal unsafe static RectF* SetRect(RectF* rect, float x, float y, float width, float height)
    {
        *(float*)rect = x;
        *(float*)((nuint)rect + 4u) = y;
        *(float*)((nuint)rect + 8u) = width;
        *(float*)((nuint)rect + 12u) = height;
        return rect;
    }

    /// <summary>
    /// The previous native handle is overwritten without being deleted.
    /// </summary>
    internal unsafe static void SetNativeFont(Font* font, GpFont* Font)
    {
        *(GpFont**)font = Font;
    }

    internal unsafe static void DeleteFontFamily(FontFamily* family)
    {
        GdipDeleteFontFamily(*(GpFontFamily**)family);
    }

    /// <summary>
    /// The family handle is cleared first, like in InitStringFormat. A FontCollection wrapper keeps
    /// its native handle at +4, and a null collection selects the installed fonts.
    /// </summary>
    internal unsafe static FontFamily* InitFontFamily(FontFamily* family, char* name, FontCollection* fontCollection)
    {
        *(int*)family = 0;
        GpFontCollection* collection;
        if (fontCollection != null)
        {
            collection = *(GpFontCollection**)((nuint)fontCollection + 4u);
        }
        else
        {
            collection = null;
        }
        *(int*)((nuint)family + 4u) = (int)(GdipCreateFontFamilyFromName(name, collection, (GpFontFamily**)family));
        return family;
    }

    internal unsafe static int GetTextMetrics(HDC__* hdc, tagTEXTMETRICW* lptm)
    {
        // Returns nonzero on success, as GetTextMetricsW does.
        return GetTextMetricsW(hdc, lptm);
    }

    /// <summary>
    /// Same result as GetRedComponent: the low byte of the upper 16 bits of the ARGB value.
    /// </summary>
    internal unsafe static byte ReadRedComponent(Color* color)
    {
        return (byte)(*(ushort*)((nuint)color + 2u));
    }

    internal unsafe static byte ReadGreenComponent(Color* color)
    {
        return (byte)((uint)(*(int*)color) >> 8);
    }

    internal unsafe static byte ReadBlueComponent(Color* color)
    {
        return (byte)(*(int*)color);
    }

    /// <summary>
    /// Reorders ARGB into a COLORREF-style 0x00BBGGRR value and drops alpha. For 0xFF102030
    /// (R=0x10, G=0x20, B=0x30) the result is 0x00302010.
    /// </summary>
    internal unsafe static uint SwapColorChannels(Color* color)
    {
        uint value = (uint)(*(int*)color);
        return ((uint)((byte)(value >> 8) | ((byte)value << 8)) << 8) | (byte)(value >> 16);
    }

    internal unsafe static Color* SetOpaqueBlack(Color* color)
    {
        *(int*)color = -16777216;
        return color;
    }

    internal unsafe static int wmemcpy_s(char* _S1, uint _N1, char* _S2, uint _N)
    {
        // Counts are in characters and become byte counts for memcpy_s. The raw errno-style result
        // is returned without any mapping.
        return memcpy_s((void*)_S1, _N1 * 2u, (void*)_S2, _N * 2u);
    }

    internal unsafe static void InitReplicator(CObjContentsFromFileText* contents, IReplicator* pIReplicator, [MarshalAs(UnmanagedType.U1)] bool bPublish, [MarshalAs(UnmanagedType.U1)] bool bReplaceDistributedPathNames)
    {
        // The pointer refers to an inner part of a larger object. Subtracting 236 reaches the
        // CObjContentsFromFile part that the callee expects.
        ReplicateContentsFromFile((CObjContentsFromFile*)((nuint)contents - 236), pIReplicator, bPublish, bReplaceDistributedPathNames);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool GetFileSizeFromPath(CObjContentsFromFileText* contents, char* pwszFilePath, uint* pdwSize)
    {
        return TryGetFilePath((CObjContentsFromFile*)((nuint)contents - 236), pwszFilePath, pdwSize);
    }

    internal unsafe static void SetFilePath(CObjContentsFromFileText* contents, char* pwszFilePath)
    {
        GetFilePath((CObjContentsFromFile*)((nuint)contents - 236), pwszFilePath);
    }

    internal unsafe static void SetPrimaryFlag(CObjContentsFromFileText* contents, [MarshalAs(UnmanagedType.U1)] bool bSet)
    {
        SetIsReady((CObjContentsFromFile*)((nuint)contents - 236), bSet);
    }

    internal unsafe static void SetSecondaryFlag(CObjContentsFromFileText* contents, [MarshalAs(UnmanagedType.U1)] bool bSet)
    {
        SetIsLocked((CObjContentsFromFile*)((nuint)contents - 236), bSet);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsFlagSet(CObjContentsFromFileText* contents)
    {
        // This adapter steps back 224 bytes, while the neighbouring adapters step back 236.
        return IsFilePathSet((CObjContentsFromFile*)((nuint)contents - 224));
    }

    internal unsafe static IObjContentsFromFileText* CloneContentsFromFileText(CObjContentsFromFileText* contents)
    {
        // Raw memory is allocated first and then constructed in place. The flag becomes true only
        // after the constructor returns, so if construction throws, the finally block frees the
        // memory. If allocation gives null, null is returned.
        CObjContentsFromFileText* ptr = (CObjContentsFromFileText*)(@new(304u));
        bool flag = false;
        CObjContentsFromFileText* ptr2;
        try
        {
            if (ptr != null)
            {
                // The new object is built from the existing contents, with 1 as the third
                // constructor argument.
                ptr2 = ConstructContentsFromFileText(ptr, contents, 1);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr);
            }
        }
        return (IObjContentsFromFileText*)ptr2;
    }

    internal unsafe static void GetTextLayoutMetrics(CObjContentsFromFileText* contents, tagRECT* pRectClient, uint* pulAvgNrOfCharsInMsgPart, uint* pulMaxNrOfLines, uint* pulAvgMaxNrOfCharsPerLine, char* pszSampleText, int nStrLen)
    {
        GetContentsTextLayoutMetrics((CObjContentsText*)((nuint)contents - 40), pRectClient, pulAvgNrOfCharsInMsgPart, pulMaxNrOfLines, pulAvgMaxNrOfCharsPerLine, pszSampleText, nStrLen);
    }

    internal unsafe static void DrawContentsWithZOrder(CObjContentsFromFileText* contents, HDC__* hdc, tagRECT* rect, int iZOrder, float fXScale, float fYScale, IFindIntersectingObjects* pIFindIntersectingObjects, RECTF* boundsRect)
    {
        // Contents are refreshed before drawing. The text drawn is the string at -40 when it is
        // non-empty, otherwise the string at -220.
        UpdateContents((CObjContentsFromFileText*)((nuint)contents - 284));
        if (GetStringLength((KeyValue*)((nuint)contents - 40)) != 0u)
        {
            DrawContentsText((CObjContentsText*)((nuint)contents - 236), hdc, rect, iZOrder, fXScale, fYScale, pIFindIntersectingObjects, (KeyValue*)((nuint)contents - 40), boundsRect);
        }
        else
        {
            DrawContentsText((CObjContentsText*)((nuint)contents - 236), hdc, rect, iZOrder, fXScale, fYScale, pIFindIntersectingObjects, (KeyValue*)((nuint)contents - 220), boundsRect);
        }
    }

    internal unsafe static void DrawContents(CObjContentsFromFileText* contents, Graphics* graphics, tagRECT* rect)
    {
        UpdateContents((CObjContentsFromFileText*)((nuint)contents - 284));
        // Same choice as in DrawContentsWithZOrder: the string at -40 if it is non-empty,
        // otherwise the one at -220, drawn through a GDI+ Graphics instead of an HDC.
        CObjContentsFromFileText* ptr = (CObjContentsFromFileText*)((nuint)contents - 40);
        if (GetStringLength((KeyValue*)ptr) != 0u)
        {
            DrawContentsTextWithGraphics((CObjContentsText*)((nuint)contents - 236), graphics, rect, (KeyValue*)ptr);
        }
        else
        {
            DrawContentsTextWithGraphics((CObjContentsText*)((nuint)contents - 236), graphics, rect, (KeyValue*)((nuint)contents - 220));
        }
    }

    internal unsafe static void SetStartCriterium(CObjContentsFromFileText* contents, ITextSelectCriterium* criterium)
    {
        *(ITextSelectCriterium**)((nuint)contents + 232u) = criterium;
    }

    internal unsafe static void SetEndCriterium(CObjContentsFromFileText* contents, ITextSelectCriterium* criterium)
    {
        *(ITextSelectCriterium**)((nuint)contents + 236u) = criterium;
    }

    internal unsafe static void SetSelectionFlag(CObjContentsFromFileText* contents, [MarshalAs(UnmanagedType.U1)] bool bSet)
    {
        *(bool*)((nuint)contents + 240u) = bSet;
    }

    internal unsafe static IObjContentsFromFileText* CreateContentsFromFileText(KeyValue* rsImagePath)
    {
        // Uses the same allocate, construct and free-on-throw pattern as
        // CloneContentsFromFileText, here building from an image path.
        CObjContentsFromFileText* ptr = (CObjContentsFromFileText*)(@new(304u));
        bool flag = false;
        CObjContentsFromFileText* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructContentsFromFileText(ptr, rsImagePath, 1);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr);
            }
        }
        return (IObjContentsFromFileText*)ptr2;
    }

    internal unsafe static void SetEllipseScale(CObjShapeEllipse* ellipse, float fXScale, float fYScale)
    {
        *(float*)((nuint)ellipse + 40u) = fXScale;
        *(float*)((nuint)ellipse + 44u) = fYScale;
    }

    internal unsafe static string GetEmptyEllipseText(CObjShapeEllipse* ellipse)
    {
        return "";
    }

    internal unsafe static void DrawEllipseWithBorder(CObjShapeEllipse* ellipse, HDC__* hdc, EnBorderStyle borderStyle, uint uiBorderThickness)
    {
        // Integer halving rounds down, so a thickness of 5 gives 2.
        int halfThickness = (int)(uiBorderThickness >> 1);
        // Scaled bounds are truncated to integers. For example, left 10.7 at scale 1 gives 10.
        int left = (int)(*(double*)((nuint)ellipse + 8u) * *(float*)((nuint)ellipse + 40u));
        int nTop = (int)(*(double*)((nuint)ellipse + 16u) * *(float*)((nuint)ellipse + 44u));
        int right = (int)(*(double*)((nuint)ellipse + 24u) * *(float*)((nuint)ellipse + 40u));
        int bottom = (int)(*(double*)((nuint)ellipse + 32u) * *(float*)((nuint)ellipse + 44u));
        // Moves the outline inward by half the border width so that a pen of that width centred on
        // it stays near the stored bounds. Bounds (0,0,100,50) with thickness 5 draw at
        // (2,2,98,48).
        int innerBottom = bottom - halfThickness;
        int innerRight = right - halfThickness;
        int nTop2 = halfThickness + nTop;
        int nLeft = halfThickness + left;
        // Drawn with whatever pen and brush are already selected into the device context.
        Ellipse(hdc, nLeft, nTop2, innerRight, innerBottom);
        if (borderStyle == EnBorderStyle.Dashed || borderStyle == EnBorderStyle.Dotted)
        {
            // The region is built from the uninset, scaled bounds.
            HRGN__* ptr = CreateBorderRegion(borderStyle, left, nTop, right, bottom, uiBorderThickness);
            if (ptr != null)
            {
                SelectClipRgn(hdc, ptr);
                // Solid pen (style 0) of the border width in 16777215, which is 0xFFFFFF in
                // COLORREF byte order. Redrawing through the clip region paints the gaps that make
                // the border dashed or dotted.
                HPEN__* ptr2 = (HPEN__*)(CreatePen(0, (int)uiBorderThickness, 16777215u));
                HPEN__* h = (HPEN__*)(SelectObject(hdc, (void*)ptr2));
                Ellipse(hdc, nLeft, nTop2, innerRight, innerBottom);
                // The old pen is restored before the new one is deleted, and clipping is removed
                // before the region is deleted. This leaves the device context as it was before
                // this method ran.
                SelectObject(hdc, (void*)h);
                DeleteObject((void*)ptr2);
                SelectClipRgn(hdc, null);
                DeleteObject((void*)ptr);
            }
        }
    }

    internal unsafe static HRGN__* CreateEllipseRegion(CObjShapeEllipse* ellipse)
    {
        // Uses the same scaled and truncated bounds as DrawEllipseWithBorder, but without the
        // half-thickness inset.
        return CreateEllipticRgn((int)(*(double*)((nuint)ellipse + 8u) * *(float*)((nuint)ellipse + 40u)), (int)(*(double*)((nuint)ellipse + 16u) * *(float*)((nuint)ellipse + 44u)), (int)(*(double*)((nuint)ellipse + 24u) * *(float*)((nuint)ellipse + 40u)), (int)(*(double*)((nuint)ellipse + 32u) * *(float*)((nuint)ellipse + 44u)));
    }

    internal unsafe static void OffsetVertical(CObjShapeEllipse* ellipse, double dbDeltaY)
    {
        *(double*)((nuint)ellipse + 16u) = dbDeltaY + *(double*)((nuint)ellipse + 16u);
        *(double*)((nuint)ellipse + 32u) = dbDeltaY + *(double*)((nuint)ellipse + 32u);
    }

    internal unsafe static void SetEllipseBounds(CObjShapeEllipse* ellipse, double x, double y, double w, double h)
    {
        *(double*)((nuint)ellipse + 8u) = x;
        *(double*)((nuint)ellipse + 16u) = y;
        *(double*)((nuint)ellipse + 24u) = x + w;
        *(double*)((nuint)ellipse + 32u) = y + h;
    }

    internal unsafe static void GetEllipseBoundsF(CObjShapeEllipse* ellipse, RECTF* rect)
    {
        // A null output rectangle is ignored. The copied bounds are unscaled.
        if (rect != null)
        {
            *(double*)rect = *(double*)((nuint)ellipse + 8u);
            *(double*)((nuint)rect + 8u) = *(double*)((nuint)ellipse + 16u);
            *(double*)((nuint)rect + 16u) = *(double*)((nuint)ellipse + 24u);
            *(double*)((nuint)rect + 24u) = *(double*)((nuint)ellipse + 32u);
        }
    }

    internal unsafe static void GetEllipseBoundsRect(CObjShapeEllipse* ellipse, tagRECT* rect)
    {
        // Bounds are unscaled and truncated toward zero into the integer rectangle.
        if (rect != null)
        {
            *(int*)rect = (int)(*(double*)((nuint)ellipse + 8u));
            *(int*)((nuint)rect + 4u) = (int)(*(double*)((nuint)ellipse + 16u));
            *(int*)((nuint)rect + 8u) = (int)(*(double*)((nuint)ellipse + 24u));
            *(int*)((nuint)rect + 12u) = (int)(*(double*)((nuint)ellipse + 32u));
        }
    }

    internal unsafe static void SetPolygonScale(CObjShapePolygon* polygon, float fXScale, float fYScale)
    {
        *(float*)((nuint)polygon + 28u) = fXScale;
        *(float*)((nuint)polygon + 32u) = fYScale;
    }

    internal unsafe static string GetEmptyPolygonText(CObjShapePolygon* polygon)
    {
        return "";
    }

    internal unsafe static CObjShapePolygon* CloneShapePolygon(CObjShapePolygon* polygon)
    {
        // Same allocate, construct and free-on-throw pattern as CloneContentsFromFileText. The
        // clone is constructed from the existing polygon.
        CObjShapePolygon* ptr = (CObjShapePolygon*)(@new(36u));
        bool flag = false;
        CObjShapePolygon* result;
        try
        {
            if (ptr != null)
            {
                result = ConstructShapePolygon(ptr, polygon);
                flag = true;
            }
            else
            {
                result = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr);
            }
        }
        return result;
    }

    internal unsafe static void SetPolygonBounds(CObjShapePolygon* polygon, double x, double y, double w, double h)
    {
    }

    internal unsafe static IObjShapePolygon* CreateShapePolygon(double x, double y)
    {
        // Constructs a new polygon from the starting point (x, y) and returns it through its
        // interface type.
        CObjShapePolygon* ptr = (CObjShapePolygon*)(@new(36u));
        bool flag = false;
        CObjShapePolygon* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructShapePolygon(ptr, x, y);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr);
            }
        }
        return (IObjShapePolygon*)ptr2;
    }

    internal unsafe static VectorView* AssignVectorView(VectorHeader* header, VectorView* view)
    {
        // The position stored at +12 is checked against the bound at +16 before the view is
        // filled. The view's first field is cleared first.
        PointF* ptr = *(PointF**)((nuint)header + 12u);
        *(int*)view = 0;
        if ((nuint)ptr > (uint)(*(int*)((nuint)header + 16u)))
        {
            // A position beyond the bound goes to the C runtime invalid-parameter handler; whether
            // execution continues depends on that handler.
            _invalid_parameter_noinfo();
        }
        *(int*)view = *(int*)header;
        *(int*)((nuint)view + 4u) = (int)ptr;
        return view;
    }
}
