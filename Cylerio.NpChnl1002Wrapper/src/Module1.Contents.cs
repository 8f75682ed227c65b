/*
 * Reads and writes fields of native objects at fixed byte offsets, and connects them to GDI+, GDI,
 * ATL-style strings and XAML output. The helper groups share layouts. Rectangle, brush and
 * graphics helpers agree on offsets 0 to 12 and on the handle slot at +4. Effect helpers share a
 * type field at +4 and timings at +8, +16 and +24. Text setters store values at negative offsets
 * that WriteTextXaml later reads back to write a Label or TextBlock. Factories allocate with @new
 * and run a constructor, freeing the block only if the constructor throws, and string helpers
 * treat a string pointer as sitting 16 bytes past its CStringData header.
 */
using ATL;

using Collections;

using Gdiplus;

using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class Module1
{
    /// <summary>
    /// Calls the flat GDI+ fill with the native graphics handle stored at offset 0 of the Graphics
    /// and the native brush handle at offset 4 of the Brush (the slot SetNativeBrush writes). Any
    /// non-Ok status is also stored at offset 4 of the Graphics, so later reads of that field see
    /// the most recent failure; a success leaves the stored status unchanged.
    /// </summary>
    internal unsafe static Status FillRectangle(Graphics *graphics, Brush *brush, int x, int y, int width, int height) {
        Status result;
        Status status = GdipFillRectangleI(*(int *)graphics, *(int *)((IntPtr)brush + 4), x, y, width, height);
        if (status != Status.Ok) {
            *(int *)((IntPtr)graphics + 4) = (int)status;
            result = status;
        } else {
            result = Status.Ok;
        }
        return result;
    }

    /// <summary>
    /// Does the same as the integer overload, but takes the rectangle from a Rect laid out as x, y,
    /// width, height at offsets 0, 4, 8 and 12, the order SetRect writes.
    /// </summary>
    internal unsafe static Status FillRectangle(Graphics *graphics, Brush *brush, Rect *rect) {
        Status result;
        int left;
        int top;
        int width;
        int height = *(int *)((IntPtr)rect + 12);
        width = *(int *)((IntPtr)rect + 8);
        top = *(int *)((IntPtr)rect + 4);
        left = *(int *)rect;
        Status status = GdipFillRectangleI(*(int *)graphics, *(int *)((IntPtr)brush + 4), left, top, width, height);
        if (status != Status.Ok) {
            *(int *)((IntPtr)graphics + 4) = (int)status;
            result = status;
        } else {
            result = Status.Ok;
        }
        return result;
    }

    internal unsafe static Color *SetColorRgb(Color *color, byte r, byte g, byte b) {
        *(int *)color = ((r | -256) << 8 | g) << 8 | b;
        return color;
    }

    /// <summary>
    /// Records a failure in the brush's status field at offset 8 and passes the status through; Ok
    /// is returned without touching the field.
    /// </summary>
    internal unsafe static Status SetBrushStatus(Brush *brush, Status status) {
        if (status != Status.Ok) {
            *(int *)((IntPtr)brush + 8) = (int)status;
            return status;
        }
        return Status.Ok;
    }

    internal unsafe static uint GetColorArgb(Color *color) {
        return (uint)(*(int *)color);
    }

    /// <summary>
    /// Stores the native brush handle in the slot that both FillRectangle overloads read.
    /// </summary>
    internal unsafe static void SetNativeBrush(Brush *brush, GpBrush *nativeBrush) {
        *(int *)((IntPtr)brush + 4) = (int)nativeBrush;
    }

    /// <summary>
    /// Uses the layout the Rect overload of FillRectangle reads, and returns the same pointer so a
    /// call can be nested.
    /// </summary>
    internal unsafe static Rect *SetRect(Rect *rect, int x, int y, int width, int height) {
        *(int *)rect = x;
        *(int *)((IntPtr)rect + 4) = y;
        *(int *)((IntPtr)rect + 8) = width;
        *(int *)((IntPtr)rect + 12) = height;
        return rect;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsSolidBackground(CBackgroundColorSolid *background) {
        return true;
    }

    /// <summary>
    /// Reads the background's color at offset 4 as a GDI color value and fills the rectangle
    /// through a temporary GDI brush. The brush is deleted right after FillRect, so every call
    /// frees the GDI object it created.
    /// </summary>
    internal unsafe static void FillBackground(CBackgroundColorSolid *background, HDC__ *dc, tagRECT *rect) {
        HBRUSH__ *solidBrush = CreateSolidBrush((uint)(*(int *)((IntPtr)background + 4)));
        FillRect(dc, rect, solidBrush);
        DeleteObject((void *)solidBrush);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsOpaque(CBackgroundTransparent *background) {
        return false;
    }

    internal unsafe static void PaintTransparentBackground(CBackgroundTransparent *background, Graphics *graphics, tagRECT *rect) {
    }

    internal unsafe static void PaintTransparentBackground(CBackgroundTransparent *background, HDC__ *dc, tagRECT *rect) {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsTestPatternOpaque(CBackgroundTestPattern *background) {
        return false;
    }

    internal unsafe static void PaintTestPatternBackground(CBackgroundTestPattern *background, Graphics *graphics, tagRECT *rect) {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsShaded(NpLib.Protected.CBackgroundShaded *background) {
        return true;
    }

    internal unsafe static void PaintShadedBackground(NpLib.Protected.CBackgroundShaded *background, HDC__ *dc, tagRECT *rect) {
    }

    internal unsafe static void PaintShadedBackground(NpLib.Protected.CBackgroundShaded *background, Graphics *graphics, tagRECT *rect) {
    }

    internal unsafe static NpLib.IBackground *CreateShadedBackground(uint cr) {
        NpLib.Protected.CBackgroundShaded *memory = (NpLib.Protected.CBackgroundShaded *)@new(8u);
        bool constructed = false;
        NpLib.Protected.CBackgroundShaded *background;
        try {
            if (memory != null) {
                background = ConstructBackgroundShaded(memory, cr);
            } else {
                background = null;
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void *)memory);
            }
        }
        return (NpLib.IBackground *)background;
    }

    /// <summary>
    /// Uses the same allocate-then-construct pattern with the 36-byte url object, constructing it
    /// as a copy of source.
    /// </summary>
    internal unsafe static CBranchObjUrl *CloneBranchObjUrl(CBranchObjUrl *source) {
        CBranchObjUrl *memory = (CBranchObjUrl *)@new(36u);
        bool constructed = false;
        CBranchObjUrl *copy;
        try {
            if (memory != null) {
                copy = ConstructBranchObjUrl(memory, source);
            } else {
                copy = null;
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void *)memory);
            }
        }
        return copy;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CopyFilePath(CBranchObjUrl *url, char *pwszFilePath, uint *pdwSize) {
        KeyValue *path = (KeyValue *)((IntPtr)url + 4);
        if ((uint)(*(int *)pdwSize) >= GetStringLength(path) + 1u) {
            wcscpy_s(pwszFilePath, (uint)(*(int *)pdwSize), GetStringBuffer(path));
            return true;
        }
        *(int *)pdwSize = (int)GetStringLength(path) + 1;
        return false;
    }

    /// <summary>
    /// Replaces the path string at offset 4, the same field CopyFilePath reads.
    /// </summary>
    internal unsafe static void SetFilePath(CBranchObjUrl *url, char *pwszFilePath) {
        AssignString((KeyValue *)((IntPtr)url + 4), pwszFilePath);
    }

    internal unsafe static void ReleaseFilePath(CBranchObjUrl *url) {
        FreePath(null, GetStringBuffer((KeyValue *)((IntPtr)url + 4)));
    }

    /// <summary>
    /// Turns the four option bytes at offsets 32 to 35 into bit flags: 32→256, 33→512, 34→16 and
    /// 35→1024. Any nonzero byte counts as set. For example, bytes 32 and 35 set gives 256|1024 =
    /// 1280. Each SetOption method below writes one of these bytes.
    /// </summary>
    internal unsafe static uint GetFlags(CBranchObjUrl *url) {
        uint flags = 0u;
        if (*(byte *)((IntPtr)url + 32) != 0) {
            flags = 256u;
        }
        if (*(byte *)((IntPtr)url + 33) != 0) {
            flags |= 512u;
        }
        if (*(byte *)((IntPtr)url + 34) != 0) {
            flags |= 16u;
        }
        if (*(byte *)((IntPtr)url + 35) != 0) {
            flags |= 1024u;
        }
        return flags;
    }

    internal unsafe static void SetOption512(CBranchObjUrl *url, [MarshalAs(UnmanagedType.U1)] bool bSet) {
        *(bool *)((IntPtr)url + 33) = bSet;
    }

    internal unsafe static void SetOption256(CBranchObjUrl *url, [MarshalAs(UnmanagedType.U1)] bool bSet) {
        *(bool *)((IntPtr)url + 32) = bSet;
    }

    internal unsafe static void SetOption16(CBranchObjUrl *url, [MarshalAs(UnmanagedType.U1)] bool bSet) {
        *(bool *)((IntPtr)url + 34) = bSet;
    }

    internal unsafe static void SetOption1024(CBranchObjUrl *url, [MarshalAs(UnmanagedType.U1)] bool bSet) {
        *(bool *)((IntPtr)url + 35) = bSet;
    }

    /// <summary>
    /// Uses the same guarded allocate-then-construct pattern as CloneBranchObjUrl, but builds the
    /// 36-byte url object from a path string.
    /// </summary>
    internal unsafe static NpLib.IBranchObjUrl *CreateBranchObjUrlFromPath(char *pwszBranchTo) {
        CBranchObjUrl *memory = (CBranchObjUrl *)@new(36u);
        bool constructed = false;
        CBranchObjUrl *url;
        try {
            if (memory != null) {
                url = ConstructBranchObjUrl(memory, pwszBranchTo);
            } else {
                url = null;
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void *)memory);
            }
        }
        return (NpLib.IBranchObjUrl *)url;
    }

    internal unsafe static void ReleaseBranchObjSlide(CBranchObjSlide *branch) {
    }

    internal unsafe static void ReleaseBranchObjSlideId(CBranchObjSlideId *branch) {
    }

    internal unsafe static void ReleaseBranchObjChannelId(CBranchObjChannelId *branch) {
    }

    /// <summary>
    /// Maps effect values counted from VERTICALBLINDSBOTTOM onto expand directions and builds the
    /// effect with the direction overload. Offsets 0 to 7 map to LEFTTORIGHT through TOUCHBOTTOM in
    /// order. Offsets 8 to 10, values below the base (which give a negative offset) and any higher
    /// value all return null.
    /// </summary>
    internal unsafe static NpLib.IEffect0 *CreateExpandEffect(NpLib.EnEffect enEffect, long i64duration) {
        switch (enEffect - NpLib.EnEffect.VERTICALBLINDSBOTTOM) {
        case 0:
            return CreateExpandEffect(NpLib.EnExpandDirection.LEFTTORIGHT, i64duration);
        case 1:
            return CreateExpandEffect(NpLib.EnExpandDirection.RIGHTTOLEFT, i64duration);
        case 2:
            return CreateExpandEffect(NpLib.EnExpandDirection.TOPTOBOTTOM, i64duration);
        case 3:
            return CreateExpandEffect(NpLib.EnExpandDirection.BOTTOMTOTOP, i64duration);
        case 4:
            return CreateExpandEffect(NpLib.EnExpandDirection.TOUCHLEFT, i64duration);
        case 5:
            return CreateExpandEffect(NpLib.EnExpandDirection.TOUCHRIGHT, i64duration);
        case 6:
            return CreateExpandEffect(NpLib.EnExpandDirection.TOUCHTOP, i64duration);
        case 7:
            return CreateExpandEffect(NpLib.EnExpandDirection.TOUCHBOTTOM, i64duration);
        case 8:
            return null;
        case 9:
            return null;
        case 10:
            return null;
        }
        return null;
    }

    /// <summary>
    /// Every output pointer is optional, and a null one is skipped. The effect type at offset 4
    /// selects the name, the minimum and maximum transition times are doubles in seconds at offsets
    /// 8 and 16, and the block size is at offset 24.
    /// </summary>
    internal unsafe static void GetEffectInfo(CObjEffect *effect, sbyte *pszName, uint n, double *pdbSecondsMinimalTransitionTime, double *pdbSecondsMaximalTransitionTime, uint *puiBlockSize) {
        if (pszName != null) {
            // Passing uint.MaxValue as the count is the CRT truncate value, so a name longer than
            // n-1 characters is cut to fit the buffer rather than rejected.
            strncpy_s(pszName, n, GetEffectName((NpLib.EnEffect)(*(int *)((IntPtr)effect + 4))), uint.MaxValue);
        }
        if (pdbSecondsMinimalTransitionTime != null) {
            *pdbSecondsMinimalTransitionTime = *(double *)((IntPtr)effect + 8);
        }
        if (pdbSecondsMaximalTransitionTime != null) {
            *pdbSecondsMaximalTransitionTime = *(double *)((IntPtr)effect + 16);
        }
        if (puiBlockSize != null) {
            *(int *)puiBlockSize = *(int *)((IntPtr)effect + 24);
        }
    }

    /// <summary>
    /// Writes the same three timing fields that GetEffectInfo reads back.
    /// </summary>
    internal unsafe static void SetEffectTimings(CObjEffect *effect, double dbSecondsMinimalTransitionTime, double dbSecondsMaximalTransitionTime, uint uiBlockSize) {
        *(double *)((IntPtr)effect + 8) = dbSecondsMinimalTransitionTime;
        *(double *)((IntPtr)effect + 16) = dbSecondsMaximalTransitionTime;
        *(int *)((IntPtr)effect + 24) = (int)uiBlockSize;
    }

    internal unsafe static void GetEffectPosition(CObjEffect *effect, int *pxPos, int *pyPos) {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsEffectNone(CObjEffect *effect) {
        // Type value 0 in the effect's type field counts as no effect.
        return *(int *)((IntPtr)effect + 4) == 0;
    }

    internal unsafe static void SetEffectMaxSize(CObjEffect *effect, int MaxWidth, int MaxHeight) {
    }

    /// <summary>
    /// Writes XAML for the four swipe effects counted from FKSWIPE_RIGHT: a TranslateTransform that
    /// slides the element from an offset back to 0, started when the element loads. Any other
    /// effect writes only the trigger storyboard and returns. The bounds are four doubles (left,
    /// top, right, bottom), the same order WriteTextXaml uses.
    /// </summary>
    internal unsafe static void WriteSlideEffectXaml(CObjEffect *effect, XmlWriter writer, CultureInfo culture, string sUIElementName, string sAnimationTarget, NpLib.RECTF *bounds, TimeSpan tsSlideDuration, TimeSpan tsBeforeShowing, TimeSpan tsBeforeErasing, int iFlags) {
        string targetProperty;
        string fromValue;
        string transformName;
        int storyboardFlag;
        double offset;
        // The animation length is the maximum transition time in seconds at offset 16, converted
        // to milliseconds. For example, 1.5 gives 1500 ms, which is written as 00:00:01.5000000.
        TimeSpan duration = TimeSpan.FromMilliseconds(*(double *)((IntPtr)effect + 16) * 1000.0);
        transformName = "Effect_0000";
        switch (*(int *)((IntPtr)effect + 4) - (int)NpLib.EnEffect.FKSWIPE_RIGHT) {
        case 0:
            targetProperty = "X";
            // Starts the animation one width to the left: left 10 and right 110 give From = -100.
            // The next case uses +100, and the Y cases use top minus bottom or bottom minus top in
            // the same way.
            offset = *(double *)bounds - *(double *)((IntPtr)bounds + 16);
            fromValue = offset.ToString(culture);
            break;
        case 1:
            targetProperty = "X";
            offset = *(double *)((IntPtr)bounds + 16) - *(double *)bounds;
            fromValue = offset.ToString(culture);
            break;
        case 2:
            targetProperty = "Y";
            offset = *(double *)((IntPtr)bounds + 8) - *(double *)((IntPtr)bounds + 24);
            fromValue = offset.ToString(culture);
            break;
        case 3:
            targetProperty = "Y";
            offset = *(double *)((IntPtr)bounds + 24) - *(double *)((IntPtr)bounds + 8);
            fromValue = offset.ToString(culture);
            break;
        default:
            WriteTriggerStoryboard(writer, sUIElementName, sAnimationTarget, tsSlideDuration, tsBeforeShowing, tsBeforeErasing, iFlags);
            return;
        }
        writer.WriteStartElement(string.Format("{0}.RenderTransform", sUIElementName));
        writer.WriteStartElement("TranslateTransform");
        // Passing a null namespace makes XmlWriter resolve the x prefix from a declaration on an
        // enclosing element.
        writer.WriteAttributeString("x", "Name", null, transformName);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(string.Format("{0}.Triggers", sUIElementName));
        writer.WriteStartElement("EventTrigger");
        writer.WriteAttributeString("RoutedEvent", string.Format("{0}.Loaded", sUIElementName));
        TimeSpan channelDuration = TimeSpan.FromTicks(0L);
        TimeSpan startTime = TimeSpan.FromTicks(0L);
        // The opacity storyboard is written inside the EventTrigger before BeginStoryboard, with a
        // zero start time and zero channel duration.
        WriteOpacityStoryboard(writer, sAnimationTarget, startTime, tsSlideDuration, channelDuration, tsBeforeShowing, tsBeforeErasing, iFlags);
        writer.WriteStartElement("BeginStoryboard");
        writer.WriteStartElement("Storyboard");
        // Bit 0 of iFlags decides where the target is attached. When the bit is clear, TargetName
        // and TargetProperty go on the Storyboard element. When it is set, they go as Storyboard.*
        // attributes on the DoubleAnimation.
        storyboardFlag = iFlags & 1;
        if (storyboardFlag == 0) {
            writer.WriteAttributeString("TargetName", transformName);
            writer.WriteAttributeString("TargetProperty", targetProperty);
        }
        writer.WriteStartElement("DoubleAnimation");
        if (storyboardFlag != 0) {
            writer.WriteAttributeString("Storyboard.TargetName", transformName);
            writer.WriteAttributeString("Storyboard.TargetProperty", targetProperty);
        }
        writer.WriteAttributeString("From", fromValue);
        writer.WriteAttributeString("To", "0");
        writer.WriteAttributeString("BeginTime", tsBeforeShowing.ToString());
        writer.WriteAttributeString("Duration", duration.ToString());
        // These five closes end, in order, DoubleAnimation, Storyboard, BeginStoryboard,
        // EventTrigger and the .Triggers element, matching the five opens above.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Uses the same guarded allocate-then-construct pattern with a 56-byte effect object, and
    /// returns it through the interface pointer.
    /// </summary>
    internal unsafe static NpLib.IEffect *CreateEffect(NpLib.EnEffect enEffect) {
        CObjEffect *memory = (CObjEffect *)@new(56u);
        bool constructed = false;
        CObjEffect *effect;
        try {
            if (memory != null) {
                effect = ConstructEffect(memory, enEffect);
            } else {
                effect = null;
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void *)memory);
            }
        }
        return (NpLib.IEffect *)effect;
    }

    internal unsafe static void ReleaseFileContents(NpLib.IObjContentsFromFile *contents) {
    }

    /// <summary>
    /// The file contents' string sits 36 bytes before the passed pointer, so this helper is only
    /// valid for pointers with that layout.
    /// </summary>
    internal unsafe static void DestroyFileContents(NpLib.CObjContentsFromFile *contents) {
        DestroyString((KeyValue *)((IntPtr)contents - 36));
    }

    internal unsafe static void ReleaseImageContents(CObjContentsFromFileImage *contents) {
    }

    /// <summary>
    /// The image position is an int stored 32 bytes before the passed pointer; SetImagePosition
    /// writes the same slot.
    /// </summary>
    internal unsafe static NpLib.EPosition GetImagePosition(CObjContentsFromFileImage *contents) {
        return (NpLib.EPosition)(*(int *)((IntPtr)contents - 32));
    }

    internal unsafe static void SetImagePosition(CObjContentsFromFileImage *contents, NpLib.EPosition position) {
        *(int *)((IntPtr)contents - 32) = (int)position;
    }

    /// <summary>
    /// Takes the native image handle from offset 4 of the Image, or passes null when image is null,
    /// so GDI+ decides the status in that case. Failures are recorded at offset 4 of the Graphics,
    /// as in FillRectangle.
    /// </summary>
    internal unsafe static Status DrawImageRect(Graphics *graphics, Image *image, int x, int y, int width, int height) {
        GpImage *nativeImage;
        if (image != null) {
            nativeImage = (GpImage *)(*(int *)((IntPtr)image + 4));
        } else {
            nativeImage = null;
        }
        Status result;
        Status status = GdipDrawImageRectI(*(int *)graphics, nativeImage, x, y, width, height);
        if (status != Status.Ok) {
            *(int *)((IntPtr)graphics + 4) = (int)status;
            result = status;
        } else {
            result = Status.Ok;
        }
        return result;
    }

    internal unsafe static void ReleaseTextContents(NpLib.IObjContentsText *contents) {
    }

    /// <summary>
    /// Sets the byte 24 before the text pointer to 1. No other helper here reads that byte.
    /// </summary>
    internal unsafe static void MarkTextFlagSet(NpLib.CObjContentsText *text) {
        *(sbyte *)((IntPtr)text - 24) = 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsTextEditable(NpLib.CObjContentsText *text) {
        return true;
    }

    /// <summary>
    /// Always destroys the document. Bit 0 of flags decides whether its storage is also freed. The
    /// returned pointer must not be dereferenced when that bit was set.
    /// </summary>
    internal unsafe static void *ReleaseTextDocument(TextDocument *document, uint flags) {
        DestroyTextDocument(document);
        if ((flags & 1u) != 0u) {
            delete((void *)document);
        }
        return (void *)document;
    }

    /// <summary>
    /// Deletes the native font whose handle is at offset 0, and frees the wrapper object through
    /// GdipFree only when bit 0 of flags is set. The pointer is returned in either case.
    /// </summary>
    internal unsafe static void *ReleaseFont(Font *font, uint flags) {
        GdipDeleteFont(*(int *)font);
        if ((flags & 1u) != 0u) {
            GdipFree((void *)font);
        }
        return (void *)font;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CopyTextContents(NpLib.CObjContentsText *text, char *pwszText, uint *pdwSize) {
        KeyValue *content = (KeyValue *)((IntPtr)text - 180);
        if ((uint)(*(int *)pdwSize) >= GetStringLength(content) + 1u) {
            wcscpy_s(pwszText, (uint)(*(int *)pdwSize), GetStringBuffer(content));
            return true;
        }
        *(int *)pdwSize = (int)GetStringLength(content) + 1;
        return false;
    }

    internal unsafe static double GetTextFontHeight(NpLib.CObjContentsText *text) {
        return *(double *)((IntPtr)text - 124);
    }

    internal unsafe static void SetTextFontHeight(NpLib.CObjContentsText *text, double dbFontHeight) {
        *(double *)((IntPtr)text - 124) = dbFontHeight;
    }

    /// <summary>
    /// Sets the typeface string (at -152) and the font height (at -124) together. WriteTextXaml
    /// reads both of these fields.
    /// </summary>
    internal unsafe static void SetTextFont(NpLib.CObjContentsText *text, char *pszTypefacename, double dbFontHeight) {
        AssignString((KeyValue *)((IntPtr)text - 152), pszTypefacename);
        *(double *)((IntPtr)text - 124) = dbFontHeight;
    }

    /// <summary>
    /// Any value other than TOP or BOTTOM, including an out-of-range one, maps to "Center". The two
    /// horizontal mappers below fall back to "Center" in the same way.
    /// </summary>
    internal static string VerticalAlignmentName(NpLib.enJustificationVertical en) {
        switch (en) {
        case NpLib.enJustificationVertical.TOP:
            return "Top";
        case NpLib.enJustificationVertical.BOTTOM:
            return "Bottom";
        default:
            return "Center";
        }
    }

    internal static string HorizontalAlignmentName(NpLib.enJustificationHorizontal en) {
        switch (en) {
        case NpLib.enJustificationHorizontal.LEFT:
            return "Left";
        case NpLib.enJustificationHorizontal.RIGHT:
            return "Right";
        default:
            return "Center";
        }
    }

    internal static string TextAlignmentName(NpLib.enJustificationHorizontal en) {
        switch (en) {
        case NpLib.enJustificationHorizontal.LEFT:
            return "Left";
        case NpLib.enJustificationHorizontal.RIGHT:
            return "Right";
        default:
            return "Center";
        }
    }

    internal unsafe static void SetHorizontalAlignment(NpLib.CObjContentsText *text, NpLib.enJustificationHorizontal alignment) {
        *(int *)((IntPtr)text - 100) = (int)alignment;
    }

    internal unsafe static NpLib.enJustificationVertical GetVerticalAlignment(NpLib.CObjContentsText *text) {
        return (NpLib.enJustificationVertical)(*(int *)((IntPtr)text - 104));
    }

    internal unsafe static void SetVerticalAlignment(NpLib.CObjContentsText *text, NpLib.enJustificationVertical alignment) {
        *(int *)((IntPtr)text - 104) = (int)alignment;
    }

    internal unsafe static void SetFontStyle(NpLib.CObjContentsText *text, [MarshalAs(UnmanagedType.U1)] bool bBold, [MarshalAs(UnmanagedType.U1)] bool bItalic, [MarshalAs(UnmanagedType.U1)] bool bUnderline) {
        *(bool *)((IntPtr)text - 112) = bBold;
        *(bool *)((IntPtr)text - 111) = bItalic;
        *(bool *)((IntPtr)text - 110) = bUnderline;
    }

    internal unsafe static void SetRandomRecords(NpLib.CObjContentsText *text, [MarshalAs(UnmanagedType.U1)] bool bRandomRecords) {
        *(bool *)((IntPtr)text - 108) = bRandomRecords;
    }

    /// <summary>
    /// Stores the text and clears the marked byte at -22. SetTextContentMarked stores the same
    /// field but sets that byte to 1, and IsTextMarked reads it.
    /// </summary>
    internal unsafe static void SetTextContentPlain(NpLib.CObjContentsText *text, char *pwszText) {
        AssignString((KeyValue *)((IntPtr)text - 180), pwszText);
        *(sbyte *)((IntPtr)text - 22) = 0;
    }

    internal unsafe static void SetTextContentMarked(NpLib.CObjContentsText *text, char *pwszText) {
        AssignString((KeyValue *)((IntPtr)text - 180), pwszText);
        *(sbyte *)((IntPtr)text - 22) = 1;
    }

    internal unsafe static void SetScaleToFit(NpLib.CObjContentsText *text, [MarshalAs(UnmanagedType.U1)] bool scaleToFit) {
        *(bool *)((IntPtr)text - 23) = scaleToFit;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool GetScaleToFit(NpLib.CObjContentsText *text) {
        return *(byte *)((IntPtr)text - 23) != 0;
    }

    /// <summary>
    /// Converts the stored 0xAARRGGBB value to 0x00BBGGRR and drops the alpha byte. For example,
    /// 0xFF123456 becomes 0x00563412.
    /// </summary>
    internal unsafe static void GetTextColorRgb(NpLib.CObjContentsText *text, uint *rgb) {
        uint argb = (uint)(*(int *)((IntPtr)text - 116));
        *(int *)rgb = ((byte)(argb >> 8) | (byte)argb << 8) << 8 | (byte)(argb >> 16);
    }

    internal unsafe static void SetOutlineWidth(NpLib.CObjContentsText *text, uint uiOutline) {
        *(int *)((IntPtr)text - 92) = (int)uiOutline;
    }

    internal unsafe static void SetShadowOffset(NpLib.CObjContentsText *text, int iXOffset, int iYOffset) {
        *(int *)((IntPtr)text - 72) = iXOffset;
        *(int *)((IntPtr)text - 68) = iYOffset;
    }

    internal unsafe static void SetHighlightOffset(NpLib.CObjContentsText *text, int iXOffset, int iYOffset) {
        *(int *)((IntPtr)text - 84) = iXOffset;
        *(int *)((IntPtr)text - 80) = iYOffset;
    }

    internal unsafe static void SetSeparator(NpLib.CObjContentsText *text, char *pwszSeparator) {
        AssignString((KeyValue *)((IntPtr)text - 56), pwszSeparator);
    }

    internal unsafe static void SetExtraCharacterSpacing(NpLib.CObjContentsText *text, int iExtraCharacterSpace) {
        *(int *)((IntPtr)text - 64) = iExtraCharacterSpace;
    }

    internal unsafe static void SetExtraLineSpacing(NpLib.CObjContentsText *text, int iExtraLineSpace) {
        *(int *)((IntPtr)text - 60) = iExtraLineSpace;
    }

    internal unsafe static NpLib.EnTextWrap GetTextWrap(NpLib.CObjContentsText *text) {
        return (NpLib.EnTextWrap)(*(int *)((IntPtr)text - 28));
    }

    internal unsafe static void SetTextWrap(NpLib.CObjContentsText *text, NpLib.EnTextWrap wrap) {
        *(int *)((IntPtr)text - 28) = (int)wrap;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsTextMarked(NpLib.CObjContentsText *text) {
        return *(byte *)((IntPtr)text - 22) != 0;
    }

    /// <summary>
    /// Bit 0 of iFlags selects the layout. When it is clear, a positioned Label holds an optional
    /// Hyperlink, which holds the TextBlock. When it is set, the TextBlock itself is named,
    /// positioned and animated. Bounds are left, top, right and bottom doubles, and the width is
    /// right minus left.
    /// </summary>
    internal unsafe static void WriteTextXaml(NpLib.CObjContentsText *text, XmlWriter writer, CultureInfo culture, uint uiIndex, NpLib.RECTF *bounds, TimeSpan tsStartTime, TimeSpan tsSlideDuration, TimeSpan tsChannelDuration, TimeSpan tsBeforeShowing, TimeSpan tsBeforeErasing, char *pszUrl, int iFlags) {
        string escaped;
        int canvasMode;
        string content;
        // The font size is the font height field times 0.8, and ten times that in Label mode. For
        // example, a height of 12 gives 9.6 in canvas mode and 96 in Label mode.
        double fontSize = *(double *)((IntPtr)text - 124) * 0.8;
        canvasMode = iFlags & 1;
        if (canvasMode == 0) {
            fontSize *= 10.0;
        }
        bool hasLink;
        string name;
        double height = *(double *)((IntPtr)bounds + 24) - *(double *)((IntPtr)bounds + 8);
        TimeSpan zero;
        double left;
        double top;
        double width;
        if (canvasMode == 0) {
            writer.WriteStartElement("Label");
            left = *(double *)bounds;
            writer.WriteAttributeString("Canvas.Left", left.ToString(culture));
            top = *(double *)((IntPtr)bounds + 8);
            writer.WriteAttributeString("Canvas.Top", top.ToString(culture));
            width = *(double *)((IntPtr)bounds + 16) - *(double *)bounds;
            writer.WriteAttributeString("Width", width.ToString(culture));
            writer.WriteAttributeString("Height", height.ToString(culture));
            writer.WriteAttributeString("HorizontalContentAlignment", HorizontalAlignmentName((NpLib.enJustificationHorizontal)(*(int *)((IntPtr)text - 100))));
            writer.WriteAttributeString("VerticalContentAlignment", VerticalAlignmentName((NpLib.enJustificationVertical)(*(int *)((IntPtr)text - 104))));
            zero = TimeSpan.FromTicks(0L);
            // A zero channel duration selects the storyboard overload without start time and
            // channel duration; any other value passes both to the longer overload.
            if (tsChannelDuration == zero) {
                WriteTriggerStoryboard(writer, "Label", "", tsSlideDuration, tsBeforeShowing, tsBeforeErasing, iFlags);
            } else {
                WriteTriggerStoryboard(writer, "Label", "", tsStartTime, tsSlideDuration, tsChannelDuration, tsBeforeShowing, tsBeforeErasing, iFlags);
            }
        }
        writer.WriteStartElement("TextBlock");
        // The index is zero-padded to four digits, so index 7 gives TextBlock_0007. Only canvas
        // mode writes this name, and it is the name the storyboard targets there.
        name = string.Format("TextBlock_{0:d4}", uiIndex);
        if (canvasMode != 0) {
            writer.WriteAttributeString("x", "Name", null, name);
            left = *(double *)bounds;
            writer.WriteAttributeString("Canvas.Left", left.ToString(culture));
            top = *(double *)((IntPtr)bounds + 8);
            writer.WriteAttributeString("Canvas.Top", top.ToString(culture));
            width = *(double *)((IntPtr)bounds + 16) - *(double *)bounds;
            writer.WriteAttributeString("Width", width.ToString(culture));
            writer.WriteAttributeString("Height", height.ToString(culture));
        }
        writer.WriteAttributeString("FontFamily", new string(GetStringBuffer((KeyValue *)((IntPtr)text - 152))));
        writer.WriteAttributeString("FontSize", fontSize.ToString(culture));
        writer.WriteAttributeString("TextWrapping", "Wrap");
        if (canvasMode == 0) {
            writer.WriteAttributeString("TextAlignment", TextAlignmentName((NpLib.enJustificationHorizontal)(*(int *)((IntPtr)text - 100))));
        }
        writer.WriteAttributeString("Foreground", "Black");
        if (*(byte *)((IntPtr)text - 112) != 0) {
            writer.WriteAttributeString("FontWeight", "Bold");
        }
        if (*(byte *)((IntPtr)text - 111) != 0) {
            writer.WriteAttributeString("FontStyle", "Italic");
        }
        if (canvasMode != 0) {
            WriteTriggerStoryboard(writer, "TextBlock", name, tsSlideDuration, tsBeforeShowing, tsBeforeErasing, iFlags);
        }
        hasLink = false;
        // A link is written only for a non-null, non-empty URL, and only in Label mode. In canvas
        // mode the URL is ignored.
        if (pszUrl != null && *(ushort *)pszUrl != 0) {
            hasLink = true;
            if (canvasMode == 0) {
                writer.WriteStartElement("Hyperlink");
                writer.WriteAttributeString("NavigateUri", new string(pszUrl));
            }
        }
        content = new string(GetStringBuffer((KeyValue *)((IntPtr)text - 180)));
        // Text containing newlines is escaped by hand and written raw so each newline can become a
        // LineBreak element. The ampersand is replaced first so that the entities added afterwards
        // are not escaped again. Text without newlines goes through WriteString, which escapes it
        // itself.
        if (content.Contains("\n")) {
            escaped = Regex.Replace(content, "&", "&amp;");
            escaped = Regex.Replace(escaped, "<", "&lt;");
            escaped = Regex.Replace(escaped, ">", "&gt;");
            escaped = Regex.Replace(escaped, "\"", "&quot;");
            escaped = Regex.Replace(escaped, "'", "&apos;");
            escaped = Regex.Replace(escaped, "\n", "<LineBreak/>");
            writer.WriteRaw(escaped);
        } else {
            writer.WriteString(content);
        }
        // Closes the Hyperlink, then the TextBlock, then the Label, each only when it was opened
        // above.
        if (hasLink && canvasMode == 0) {
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        if (canvasMode == 0) {
            writer.WriteEndElement();
        }
    }

    [SpecialName]
    internal unsafe static AtlString *AssignAtlString(AtlString *str, AtlString *strSrc) {
        CStringData *data = CloneStringData((CStringData *)(*(int *)strSrc - 16));
        *(int *)str = (int)((IntPtr)data + 16);
        return str;
    }

    /// <summary>
    /// Counts UTF-16 units up to the terminator, so "abc" gives length 3. A null source gives
    /// length 0.
    /// </summary>
    internal unsafe static AtlString *AssignWideString(AtlString *str, char *pszSrc) {
        char *end;
        int length;
        if (pszSrc == null) {
            length = 0;
        } else {
            end = pszSrc;
            if (*(short *)pszSrc != 0) {
                do {
                    end = (char *)((IntPtr)end + 2);
                } while (*(short *)end != 0);
            }
            length = (int)(end - pszSrc);
        }
        AssignStringFromPointer((AtlStringBase *)str, pszSrc, length);
        return str;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool LoadAtlStringResource(AtlString *str, void *pv) {
        HINSTANCE__ *instance;
        uint id;
        bool isResourceId = false;
        if (pv != null && ((int)pv & -65536) == 0) {
            id = (ushort)((int)pv);
            instance = FindStringResourceInstance(id, 0);
            if (instance != null) {
                LoadStringResource(str, instance, id);
            }
            isResourceId = true;
        }
        return isResourceId;
    }

    [SpecialName]
    internal unsafe static AtlStringBase *AssignAtlStringBase(AtlStringBase *str, AtlStringBase *strSrc) {
        CStringData *data = (CStringData *)(*(int *)strSrc - 16);
        *(int *)str = (int)((IntPtr)CloneStringData(data) + 16);
        return str;
    }

    /// <summary>
    /// Returns 0 when no module holds the string ID; otherwise it returns the result of the
    /// overload that takes a module instance.
    /// </summary>
    internal unsafe static int LoadStringResource(AtlString *str, uint nID) {
        HINSTANCE__ *instance = FindStringResourceInstance(nID, 0);
        if (instance == null) {
            return 0;
        }
        return LoadStringResource(str, instance, nID);
    }

    internal unsafe static AtlStringBase *AssignStringBase(AtlStringBase *str, char *pszSrc) {
        char *end;
        int length;
        if (pszSrc == null) {
            length = 0;
        } else {
            end = pszSrc;
            if (*(short *)pszSrc != 0) {
                do {
                    end = (char *)((IntPtr)end + 2);
                } while (*(short *)end != 0);
            }
            length = (int)(end - pszSrc);
        }
        AssignStringFromPointer(str, pszSrc, length);
        return str;
    }

    /// <summary>
    /// Stores the header pointer plus 16, the inverse of GetStringData below.
    /// </summary>
    internal unsafe static void AttachStringData(AtlStringBase *str, CStringData *pData) {
        *(int *)str = (int)pData + 16;
    }

    internal unsafe static CStringData *GetStringData(AtlStringBase *str) {
        return (CStringData *)(*(int *)str - 16);
    }

    [SpecialName]
    internal unsafe static StdStringRef *AssignStdString(StdStringRef *target, StdStringRef *source) {
        return target;
    }

    /// <summary>
    /// Measures the null-terminated source the same way as AssignWideString, then assigns it with
    /// the explicit-length overload. A null source assigns with length 0.
    /// </summary>
    internal unsafe static void AssignStringFromPointer(AtlStringBase *str, char *pszSrc) {
        char *end;
        int length;
        if (pszSrc == null) {
            length = 0;
        } else {
            end = pszSrc;
            if (*(short *)pszSrc != 0) {
                do {
                    end = (char *)((IntPtr)end + 2);
                } while (*(short *)end != 0);
            }
            length = (int)(end - pszSrc);
        }
        AssignStringFromPointer(str, pszSrc, length);
    }
}
