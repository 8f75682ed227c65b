/*
 * Provides native-layout helpers for a presentation channel module. They cover reference-counted
 * string blocks, time-zone bias and leap-year checks, factory entry points that forward to
 * creation routines, the token pushback and command handlers of a legacy channel-file parser, and
 * red-black-tree map and iterator plumbing. Much of the state is reached through fixed byte
 * offsets into caller-owned structures, so each helper depends on the exact layout of the parser,
 * map, node or string block it is given. Reference counts at offset 8 of a string block and offset
 * 4 of the factory decide when memory is freed. Parser handlers pull tokens with NextToken and
 * write their results into parser fields.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NpLib;
using NpLib.Protected;
using Collections;
using LegacyParsing;
using Presentations;
using Gdiplus;

internal unsafe partial class Module1
{
	/// <summary>
	/// The string block holds a wide string pointer at offset 0, a narrow copy at offset 4 and a
	/// reference count at offset 8. Both strings are freed whenever they are non-zero; bit 0 of
	/// flags alone decides whether the block itself is deleted, and the pointer is returned either
	/// way.
	/// </summary>
	internal static void* DestroyBstrData(_bstr_t.Data_t* data, uint flags)
	{
		uint wideString = (uint)(*(int*)data);
		if (wideString != 0U)
		{
			SysFreeString(wideString);
		}
		uint narrowString = (uint)(*(int*)((IntPtr)data + 4));
		if (narrowString != 0U)
		{
			FreeMemory((void*)((sbyte*)narrowString));
		}
		if ((flags & 1U) != 0U)
		{
			delete((void*)data);
		}
		return (void*)data;
	}

	/// <summary>
	/// Atomically decrements the count at offset 8 and returns the new value. Only the caller that
	/// drops it to zero frees both strings and the block, so a block shared by several owners
	/// survives until its last release.
	/// </summary>
	internal static uint ReleaseBstrData(_bstr_t.Data_t* data)
	{
		uint refCount = (uint)InterlockedDecrement((int*)((IntPtr)data + 8));
		if (refCount == 0U && data != null)
		{
			uint wideString = (uint)(*(int*)data);
			if (wideString != 0U)
			{
				SysFreeString(wideString);
			}
			uint narrowString = (uint)(*(int*)((IntPtr)data + 4));
			if (narrowString != 0U)
			{
				FreeMemory((void*)((sbyte*)narrowString));
			}
			delete((void*)data);
		}
		return refCount;
	}

	/// <summary>
	/// Releases the shared block and zeroes the owner's pointer, so a second call finds 0 and does
	/// nothing; DestroyBstr below follows the same steps.
	/// </summary>
	internal static void FreeBstr(_bstr_t* bstr)
	{
		uint data = (uint)(*(int*)bstr);
		if (data != 0U)
		{
			ReleaseBstrData((_bstr_t.Data_t*)data);
			*(int*)bstr = 0;
		}
	}

	internal static void DestroyBstr(_bstr_t* bstr)
	{
		uint data = (uint)(*(int*)bstr);
		if (data != 0U)
		{
			ReleaseBstrData((_bstr_t.Data_t*)data);
			*(int*)bstr = 0;
		}
	}

	/// <summary>
	/// Returns the 32-bit value stored right after the object's first word, which is the error code
	/// these helpers read.
	/// </summary>
	internal static int GetComErrorCode(_com_error* error)
	{
		return *(int*)((IntPtr)error + 4);
	}

	internal static int IsLeapYear(int year)
	{
		int result;
		// year - year / 100 * 100 is year % 100. For 100: divisible by 4, remainder 0 by 100,
		// non-zero by 400, so 0. For 400: the % 400 test succeeds, so 1.
		if (year % 4 == 0 && (year - year / 100 * 100 != 0 || year - year / 400 * 400 == 0))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Starts from the base bias in the first field and adds a second bias chosen by the zone
	/// state. The result is written to pBias only on success, and 1 is returned; on failure 0 is
	/// returned and pBias is left untouched.
	/// </summary>
	internal static int GetTimeZoneBias(_TIME_ZONE_INFORMATION* pTZinfo, _FILETIME* lpFileTime, int islocal, int* pBias)
	{
		int bias = *(int*)pTZinfo;
		uint state = (uint)GetTimeZoneState(pTZinfo, lpFileTime, islocal);
		int result;
		// The all-ones state (-1 as a signed value) is treated as failure.
		if (state == 4294967295U)
		{
			result = 0;
		}
		else
		{
			if (state == 2U)
			{
				// State 2 adds the field at offset 168 and state 1 the field at offset 84, which
				// in the Win32 TIME_ZONE_INFORMATION layout are the daylight and standard biases.
				// Any other state keeps the base bias.
				bias = *(int*)((IntPtr)pTZinfo + 168) + bias;
			}
			else if (state == 1U)
			{
				bias = *(int*)((IntPtr)pTZinfo + 84) + bias;
			}
			*pBias = bias;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Only the parser is handed the factory; the other factory entry points ignore their factory
	/// argument and forward straight to the matching creation routine.
	/// </summary>
	internal static IParse* FactoryCreateParser(CNpFactory* factory)
	{
		return CreateLegacyParser((INpFactory*)factory);
	}

	internal static IPresentation* FactoryCreatePresentation(CNpFactory* factory)
	{
		return CreatePresentation();
	}

	internal static IChannel* FactoryCreateChannel(CNpFactory* factory)
	{
		return CreateChannel();
	}

	internal static ISubChannel* FactoryCreateSubChannel(CNpFactory* factory, char* pwszName, char* pwszLocation, ISchedule* pISchedule, uint uiChannelMapFlags)
	{
		return CreateSubChannel(pwszName, pwszLocation, pISchedule, uiChannelMapFlags);
	}

	internal static IBackground* FactoryCreateGradientBackground(CNpFactory* factory, enGradientType eGradientType, uint uiSteps, uint* aCR, uint n)
	{
		return CreateGradientBackground(eGradientType, uiSteps, aCR, n);
	}

	internal static IBackground* FactoryCreateSolidBackground(CNpFactory* factory, uint cr)
	{
		return CreateSolidBackground(cr);
	}

	internal static IBackground* FactoryCreateDefaultBackground(CNpFactory* factory)
	{
		return CreateDefaultBackground();
	}

	internal static IBackground* FactoryCreateBlankBackground(CNpFactory* factory)
	{
		return CreateBlankBackground();
	}

	internal static IBackground* FactoryCreateShadedBackground(CNpFactory* factory, uint cr)
	{
		return CreateShadedBackground(cr);
	}

	internal static IBranchObjUrl* FactoryCreateBranchObjUrl(CNpFactory* factory, char* pwszBranchTo)
	{
		return CreateBranchObjUrlFromPath(pwszBranchTo);
	}

	internal static IBranchObj* FactoryCreateBranchObj(CNpFactory* factory, EnBranchType enBranchType)
	{
		return CreateBranchObj(enBranchType);
	}

	internal static IBranchObj* FactoryCreateSlideBranch(CNpFactory* factory, int nId)
	{
		return CreateSlideBranch(nId);
	}

	internal static IBranchObj* FactoryCreateChannelBranch(CNpFactory* factory, int nId)
	{
		return CreateChannelBranch(nId);
	}

	internal static IEffect* FactoryCreateEffect(CNpFactory* factory, EnEffect eEffect)
	{
		return CreateEffect(eEffect);
	}

	internal static IObjContentsImage* FactoryCreateImageContents(CNpFactory* factory, KeyValue* rsImagePath, EPosition ePos)
	{
		return CreateImageContents(rsImagePath, ePos);
	}

	internal static IObjContentsImage* FactoryCreateImageContents(CNpFactory* factory, KeyValue* rsImagePath)
	{
		// This overload passes position value 3 to the two-argument form.
		return CreateImageContents(rsImagePath, (EPosition)3);
	}

	internal static IObjContentsText* FactoryCreateTextContents(CNpFactory* factory, char* pwszText)
	{
		return CreateTextContents(pwszText);
	}

	internal static IObjContentsFromFileText* FactoryCreateContentsFromFileText(CNpFactory* factory, IObjContentsText* rObjContentsText, KeyValue* rsPath)
	{
		return CreateContentsFromFileText(rObjContentsText, rsPath);
	}

	internal static IObjContentsFromFileText* FactoryCreateContentsFromFileText(CNpFactory* factory, KeyValue* rsPath)
	{
		return CreateContentsFromFileText(rsPath);
	}

	internal static IObjShape* FactoryCreateShapeRectangle(CNpFactory* factory, double x0, double y0, double x1, double y1)
	{
		return CreateShapeRectangle(x0, y0, x1, y1);
	}

	internal static IObjShapePolygon* FactoryCreateShapePolygon(CNpFactory* factory, double x0, double y0)
	{
		return CreateShapePolygon(x0, y0);
	}

	internal static IObjShape* FactoryCreateShapeEllipse(CNpFactory* factory, double x0, double y0, double x1, double y1)
	{
		return CreateShapeEllipse(x0, y0, x1, y1);
	}

	internal static IObjShape* FactoryCreateShapeTriangle(CNpFactory* factory, double x0, double y0, double x1, double y1, double x2, double y2)
	{
		return CreateShapeTriangle(x0, y0, x1, y1, x2, y2);
	}

	internal static IObjMultiMedia* FactoryCreateMultimedia(CNpFactory* factory, KeyValue* rsImagePath, EnMultimediaEventValue enMultimediaEventValue)
	{
		return CreateMultimediaFromPath(rsImagePath, enMultimediaEventValue);
	}

	internal static IObjWeb* FactoryCreateWebContents(CNpFactory* factory, char* pwszUrl)
	{
		return CreateWebContents(pwszUrl);
	}

	internal static ISlide* FactoryCreateSlide(CNpFactory* factory, uint uiSlideWidth, uint uiSlideHeight)
	{
		return CreateSlide(uiSlideWidth, uiSlideHeight);
	}

	internal static ISlideObject* FactoryCreateNamedSlideObject(CNpFactory* factory, char* pszName)
	{
		return CreateNamedSlideObject(pszName);
	}

	/// <summary>
	/// The reference count sits at offset 4 of the factory and is changed with interlocked
	/// operations, so AddRef and Release may be called from different threads.
	/// </summary>
	internal static uint FactoryAddRef(CNpFactory* factory)
	{
		return (uint)InterlockedIncrement((int*)((IntPtr)factory + 4));
	}

	/// <summary>
	/// When the decrement reaches zero the factory deletes itself and 0 is returned; the caller
	/// must not touch the pointer afterwards.
	/// </summary>
	internal static uint FactoryRelease(CNpFactory* factory)
	{
		int* refCount = (int*)((IntPtr)factory + 4);
		int count = InterlockedDecrement(refCount);
		uint result;
		if (count == 0)
		{
			delete((void*)factory);
			result = 0U;
		}
		else
		{
			result = (uint)count;
		}
		return result;
	}

	/// <summary>
	/// Compares all 16 bytes in order and stops at the first difference, returning 1 only when
	/// every byte matches.
	/// </summary>
	internal static int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
	{
		byte* left = (byte*)rguid1;
		byte* right = (byte*)rguid2;
		for (uint index = 0U; index < 16U; index++)
		{
			if (left[index] != right[index])
			{
				return 0;
			}
		}
		return 1;
	}

	internal static int GuidEquals(_GUID* guidOne, _GUID* guidOther)
	{
		return IsEqualGUID(guidOne, guidOther);
	}

	internal static IUnknown* AsUnknown(IUnknown* unknown)
	{
		return unknown;
	}

	/// <summary>
	/// The buffer is written only when the path is absolute. In that case the narrow directory form
	/// of the path is built in a temporary buffer of n bytes and converted into pwszBuf with
	/// truncation, since the count argument is uint.MaxValue. For a relative path pwszBuf keeps
	/// whatever it held before.
	/// </summary>
	internal static void ResolveChannelPath(char* pwszBuf, uint n, sbyte* pszPathChannel)
	{
		if (PathIsRelativeA(pszPathChannel) == 0)
		{
			sbyte* directory = (sbyte*)AllocateMemory(n);
			ToDirectoryPath(directory, n, pszPathChannel);
			mbstowcs_s(null, pwszBuf, n, directory, uint.MaxValue);
			FreeMemory((void*)directory);
		}
	}

	/// <summary>
	/// Saves the current token into a one-slot pushback area and sets the flag at offset 104. The
	/// token kind goes to offset 108. Identifier text is copied 48 to 128, the numeric int and
	/// double 36/40 to 112/120, and channel-name text 76 to 156. The current fields must still hold
	/// the token being pushed, because they are the copy source.
	/// </summary>
	internal static void PushBackToken(CLegacyChannelParser* parser, Token_value token)
	{
		*(int*)((IntPtr)parser + 108) = (int)token;
		switch (token)
		{
		case Token_value.T_IDENTIFIER:
			AssignString((TextSource*)((IntPtr)parser + 128), (TextSource*)((IntPtr)parser + 48));
			break;
		case Token_value.T_NUMERIC:
			*(int*)((IntPtr)parser + 112) = *(int*)((IntPtr)parser + 36);
			*(double*)((IntPtr)parser + 120) = *(double*)((IntPtr)parser + 40);
			break;
		case Token_value.T_CHANNEL_NAME:
			AssignString((TextSource*)((IntPtr)parser + 156), (TextSource*)((IntPtr)parser + 76));
			break;
		}
		*(sbyte*)((IntPtr)parser + 104) = 1;
	}

	/// <summary>
	/// Reverses PushBackToken: copies the saved payload back into the current-token fields for the
	/// saved kind, clears the flag at offset 104 and returns the saved kind.
	/// </summary>
	internal static Token_value TakeSavedToken(CLegacyChannelParser* parser)
	{
		switch ((Token_value)(*(int*)((IntPtr)parser + 108)))
		{
		case Token_value.T_IDENTIFIER:
			AssignString((TextSource*)((IntPtr)parser + 48), (TextSource*)((IntPtr)parser + 128));
			break;
		case Token_value.T_NUMERIC:
			*(int*)((IntPtr)parser + 36) = *(int*)((IntPtr)parser + 112);
			*(double*)((IntPtr)parser + 40) = *(double*)((IntPtr)parser + 120);
			break;
		case Token_value.T_CHANNEL_NAME:
			AssignString((TextSource*)((IntPtr)parser + 76), (TextSource*)((IntPtr)parser + 156));
			break;
		}
		*(sbyte*)((IntPtr)parser + 104) = 0;
		return (Token_value)(*(int*)((IntPtr)parser + 108));
	}

	/// <summary>
	/// Consumes one token whether it is numeric or not; a non-numeric token yields 0.0 rather than
	/// an error, so callers cannot tell a literal 0 from a missing number. ReadInteger below
	/// behaves the same way with the int field at offset 36.
	/// </summary>
	internal static double ReadDouble(CLegacyChannelParser* parser)
	{
		double result;
		if (NextToken(parser) == Token_value.T_NUMERIC)
		{
			result = *(double*)((IntPtr)parser + 40);
		}
		else
		{
			result = 0.0;
		}
		return result;
	}

	internal static int ReadInteger(CLegacyChannelParser* parser)
	{
		int result;
		if (NextToken(parser) == Token_value.T_NUMERIC)
		{
			result = *(int*)((IntPtr)parser + 36);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal static void IgnoreCommand1(CLegacyChannelParser* parser)
	{
	}

	internal static void HandleCommandBlock(CLegacyChannelParser* parser)
	{
		ParseCommandBlock(parser);
	}

	/// <summary>
	/// Reads and discards one integer argument so the command's operand is consumed.
	/// </summary>
	internal static void SkipInteger(CLegacyChannelParser* parser)
	{
		ReadInteger(parser);
	}

	internal static void IgnoreCommand2(CLegacyChannelParser* parser)
	{
	}

	internal static void IgnoreCommand3(CLegacyChannelParser* parser)
	{
	}

	/// <summary>
	/// Stores the command's integer argument at offset 4900, or 0 if the next token was not
	/// numeric.
	/// </summary>
	internal static void StoreIntegerArgument(CLegacyChannelParser* parser)
	{
		*(int*)((IntPtr)parser + 4900) = ReadInteger(parser);
	}

	internal static void IgnoreCommand4(CLegacyChannelParser* parser)
	{
	}

	internal static void SetMessageFlag(CLegacyChannelParser* parser)
	{
		*(sbyte*)((IntPtr)parser + 4888) = 1;
	}

	internal static void IgnoreCommand5(CLegacyChannelParser* parser)
	{
	}

	internal static void IgnoreCommand6(CLegacyChannelParser* parser)
	{
	}

	/// <summary>
	/// On a channel-name token its text is converted into the wide buffer at offset 720, limited to
	/// 2084 characters, and the byte at offset 4889 is set to mark that a name was read. Any other
	/// token is consumed and nothing is recorded.
	/// </summary>
	internal static void ParseSubChannelName(CLegacyChannelParser* parser)
	{
		if (NextToken(parser) == Token_value.T_CHANNEL_NAME)
		{
			sbyte* channelName = GetCString((TextSource*)((IntPtr)parser + 76));
			mbstowcs_s(null, (char*)((IntPtr)parser + 720), 2084U, channelName, uint.MaxValue);
			*(sbyte*)((IntPtr)parser + 4889) = 1;
		}
	}

	/// <summary>
	/// Reads up to two selector/value pairs. The first pair fills the criterion at offset 4908 and
	/// the second the one at offset 4912. Selector 0 builds criterion 0 with value 0, ignoring the
	/// number read; selector 1 builds criterion 0, selector 2 criterion 1 and selector 3 criterion
	/// 2, each with the number read. For example, tokens 2 5 store CreateUnitsCriterion(1, 5) at
	/// 4908.
	/// </summary>
	internal static void ParseTextSelection(CLegacyChannelParser* parser)
	{
		if (NextToken(parser) == Token_value.T_NUMERIC)
		{
			switch (*(int*)((IntPtr)parser + 36))
			{
			case 0:
				if (NextToken(parser) == Token_value.T_NUMERIC)
				{
					*(void**)((IntPtr)parser + 4908) = CreateUnitsCriterion((EnTextSelectCriterium)0, 0);
				}
				break;
			case 1:
				if (NextToken(parser) == Token_value.T_NUMERIC)
				{
					int nId = *(int*)((IntPtr)parser + 36);
					*(void**)((IntPtr)parser + 4908) = CreateUnitsCriterion((EnTextSelectCriterium)0, nId);
				}
				break;
			case 2:
				if (NextToken(parser) == Token_value.T_NUMERIC)
				{
					int nOrder = *(int*)((IntPtr)parser + 36);
					*(void**)((IntPtr)parser + 4908) = CreateUnitsCriterion((EnTextSelectCriterium)1, nOrder);
				}
				break;
			case 3:
				if (NextToken(parser) == Token_value.T_NUMERIC)
				{
					*(void**)((IntPtr)parser + 4908) = CreateUnitsCriterion((EnTextSelectCriterium)2, *(int*)((IntPtr)parser + 36));
				}
				break;
			}
			// A numeric token here starts the second pair; reaching the end of that pair returns
			// directly.
			if (NextToken(parser) == Token_value.T_NUMERIC)
			{
				switch (*(int*)((IntPtr)parser + 36))
				{
				case 0:
					if (NextToken(parser) == Token_value.T_NUMERIC)
					{
						*(void**)((IntPtr)parser + 4912) = CreateUnitsCriterion((EnTextSelectCriterium)0, 0);
					}
					break;
				case 1:
					if (NextToken(parser) == Token_value.T_NUMERIC)
					{
						int nId = *(int*)((IntPtr)parser + 36);
						*(void**)((IntPtr)parser + 4912) = CreateUnitsCriterion((EnTextSelectCriterium)0, nId);
					}
					break;
				case 2:
					if (NextToken(parser) == Token_value.T_NUMERIC)
					{
						int nOrder = *(int*)((IntPtr)parser + 36);
						*(void**)((IntPtr)parser + 4912) = CreateUnitsCriterion((EnTextSelectCriterium)1, nOrder);
					}
					break;
				case 3:
					if (NextToken(parser) == Token_value.T_NUMERIC)
					{
						*(void**)((IntPtr)parser + 4912) = CreateUnitsCriterion((EnTextSelectCriterium)2, *(int*)((IntPtr)parser + 36));
					}
					break;
				}
				return;
			}
		}
		// Reached when the first or second selector token is not numeric. The pushback always
		// records the numeric kind, with whatever numeric fields are current.
		PushBackToken(parser, Token_value.T_NUMERIC);
	}

	internal static void HandleCommandList(CLegacyChannelParser* parser)
	{
		ParseCommandList(parser);
	}

	/// <summary>
	/// Allocates the 9088-byte parser block and constructs it in place with the factory. If
	/// construction throws, the finally block deletes the raw memory before the exception
	/// propagates. If allocation returns null, null is returned without constructing.
	/// </summary>
	internal static IParse* CreateLegacyParser(INpFactory* pINPFactory)
	{
		CLegacyChannelParser* memory = (CLegacyChannelParser*)@new(9088U);
		bool constructed = false;
		CLegacyChannelParser* parser;
		try
		{
			if (memory != null)
			{
				parser = ConstructLegacyParser(memory, pINPFactory);
				constructed = true;
			}
			else
			{
				parser = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)memory);
			}
		}
		return (IParse*)parser;
	}

	/// <summary>
	/// Builds an end iterator: the container word is copied from the map's first word and the node
	/// is the head node stored at offset 24.
	/// </summary>
	internal static StringMap.iterator* MapEnd(StringMap* map, StringMap.iterator* iterator)
	{
		*(int*)((IntPtr)iterator + 4) = *(int*)((IntPtr)map + 24);
		*(int*)iterator = *(int*)map;
		return iterator;
	}

	/// <summary>
	/// Checked comparison: an iterator with no container, or one whose container differs from the
	/// other's, is reported through _invalid_parameter_noinfo. The node pointers at offset 4 are
	/// then compared. IteratorEquals below does the same with the opposite result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IteratorNotEquals(StringMap.const_iterator* iterator, StringMap.const_iterator* _Right)
	{
		uint container = (uint)(*(int*)iterator);
		int hasContainer;
		if (container == 0U)
		{
			hasContainer = 0;
		}
		else
		{
			hasContainer = 1;
		}
		if ((byte)hasContainer == 0 || (int)container != *(int*)_Right)
		{
			_invalid_parameter_noinfo();
		}
		return *(int*)((IntPtr)iterator + 4) != *(int*)((IntPtr)_Right + 4);
	}

	internal static void DestroyPair(StringMapPair* pair)
	{
		DestroyTextSource((TextSource*)pair);
	}

	internal static void ReleaseAuxOwner(TreeNodeHolder* holder)
	{
		delete(*(void**)holder);
	}

	internal static void ReleaseAuxOwner(TreePointerHolder* holder)
	{
		delete(*(void**)holder);
	}

	internal static void ReleaseAuxOwner(TreeValue* holder)
	{
		delete(*(void**)holder);
	}

	internal static void ReleaseAuxOwner(TreeValueBase* holder)
	{
		delete(*(void**)holder);
	}

	internal static TextSource* NodeKey(TreeValue._Node* _Pnode)
	{
		return (TextSource*)((IntPtr)_Pnode + 12);
	}

	/// <summary>
	/// Looks up the node for the key and wraps it in an iterator. When the key is absent the node
	/// returned by FindNode is stored as is. The map's container word is copied after the null
	/// check.
	/// </summary>
	internal static StringMap.iterator* MapFind(StringMap* map, StringMap.iterator* iterator, TextSource* _Keyval)
	{
		TreeValue._Node* node = FindNode(map, _Keyval);
		*(int*)iterator = 0;
		*(TreeValue._Node**)((IntPtr)iterator + 4) = node;
		if (map == null)
		{
			_invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)map;
		return iterator;
	}

	internal static void ReleaseAuxOwner(AuxOwner* holder)
	{
		delete(*(void**)holder);
	}

	internal static StringMapAllocator* InitAllocator(StringMapAllocator* allocator)
	{
		return allocator;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool KeyLess(StringMapTraits* traits, TextSource* _Left, TextSource* _Right)
	{
		return StringLess(_Left, _Right);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IteratorEquals(StringMap.const_iterator* iterator, StringMap.const_iterator* _Right)
	{
		uint container = (uint)(*(int*)iterator);
		int hasContainer;
		if (container == 0U)
		{
			hasContainer = 0;
		}
		else
		{
			hasContainer = 1;
		}
		if ((byte)hasContainer == 0 || (int)container != *(int*)_Right)
		{
			_invalid_parameter_noinfo();
		}
		return *(int*)((IntPtr)iterator + 4) == *(int*)((IntPtr)_Right + 4);
	}

	internal static TreeValue._Node* NodeOf(StringMap.const_iterator* iterator)
	{
		return *(TreeValue._Node**)((IntPtr)iterator + 4);
	}

	/// <summary>
	/// Sets the node before the container word. A null map is reported before its first word is
	/// read.
	/// </summary>
	internal static StringMap.iterator* InitIterator(StringMap.iterator* iterator, TreeValue._Node* _Pnode, StringMap* _Plist)
	{
		*(int*)iterator = 0;
		*(TreeValue._Node**)((IntPtr)iterator + 4) = _Pnode;
		if (_Plist == null)
		{
			_invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)_Plist;
		return iterator;
	}

	/// <summary>
	/// Node layout used throughout: left child at 0, parent at 4, right child at 8, key/value pair
	/// at 12, colour byte at 44 and nil marker byte at 45. A non-zero marker identifies the
	/// head/sentinel node.
	/// </summary>
	internal static sbyte* NodeIsNil(TreeValue._Node* _Pnode)
	{
		return (sbyte*)((IntPtr)_Pnode + 45);
	}

	internal static TreeValue._Node** NodeLeft(TreeValue._Node* _Pnode)
	{
		return (TreeValue._Node**)((void*)_Pnode);
	}

	internal static TreeValue._Node** NodeParent(TreeValue._Node* _Pnode)
	{
		return (TreeValue._Node**)((IntPtr)_Pnode + 4);
	}

	internal static TreeValue._Node** NodeRight(TreeValue._Node* _Pnode)
	{
		return (TreeValue._Node**)((IntPtr)_Pnode + 8);
	}

	internal static StringMapPair* NodeValue(TreeValue._Node* _Pnode)
	{
		return (StringMapPair*)((IntPtr)_Pnode + 12);
	}

	/// <summary>
	/// The element count is kept at offset 28 of the map, beside the head pointer at offset 24.
	/// </summary>
	internal static uint MapSize(StringMap* map)
	{
		return (uint)(*(int*)((IntPtr)map + 28));
	}

	/// <summary>
	/// The head node's right link points at the rightmost node, its parent link at the root, and
	/// its left link at the leftmost node.
	/// </summary>
	internal static TreeValue._Node** HeadRightmost(StringMap* map)
	{
		return (TreeValue._Node**)(*(byte**)((IntPtr)map + 24) + 8);
	}

	internal static TextSource* PairKey(StringMapPair* _Val)
	{
		return (TextSource*)_Val;
	}

	[SpecialName]
	internal static StringMapAllocator* InitAllocator(StringMapAllocator* allocator, StringMapAllocator* other)
	{
		return allocator;
	}

	internal static void Deallocate(PresentationPool* pool, _Aux_cont* _Ptr, uint count)
	{
		delete((void*)_Ptr);
	}

	internal static void Deallocate(NodeAllocator* allocator, TreeValue._Node* _Ptr, uint count)
	{
		delete((void*)_Ptr);
	}

	internal static void Destroy(NodePointerAllocator* allocator, TreeValue._Node** _Ptr)
	{
	}

	internal static StringMap.const_iterator* InitConstIterator(StringMap.const_iterator* iterator)
	{
		*(int*)iterator = 0;
		*(int*)((IntPtr)iterator + 4) = 0;
		return iterator;
	}

	internal static StringMap.const_iterator* InitConstIterator(StringMap.const_iterator* iterator, TreeValue._Node* _Pnode, StringMap* _Plist)
	{
		*(int*)iterator = 0;
		*(TreeValue._Node**)((IntPtr)iterator + 4) = _Pnode;
		if (_Plist == null)
		{
			_invalid_parameter_noinfo();
		}
		*(int*)iterator = *(int*)_Plist;
		return iterator;
	}

	internal static StringMap.const_iterator* PreDecrement(StringMap.const_iterator* iterator)
	{
		StepBackward(iterator);
		return iterator;
	}

	internal static StringMap.const_iterator* PreIncrement(StringMap.const_iterator* iterator)
	{
		StepForward(iterator);
		return iterator;
	}

	internal static NodeHolder* InitHolder(NodeHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static ValueHolder* InitHolder(ValueHolder* holder)
	{
		*(int*)holder = 0;
		return holder;
	}

	internal static sbyte* NodeColor(TreeValue._Node* _Pnode)
	{
		return (sbyte*)((IntPtr)_Pnode + 44);
	}

	internal static uint MapMaxSize(StringMap* map)
	{
		return 134217727U;
	}

	internal static TreeValue._Node** HeadLeftmost(StringMap* map)
	{
		return (TreeValue._Node**)(*(byte**)((IntPtr)map + 24));
	}

	internal static TreeValue._Node** HeadRoot(StringMap* map)
	{
		return (TreeValue._Node**)(*(byte**)((IntPtr)map + 24) + 4);
	}

	internal static StringMap.iterator* PreIncrement(StringMap.iterator* iterator)
	{
		StepForward((StringMap.const_iterator*)iterator);
		return iterator;
	}

	/// <summary>
	/// Frees a subtree without recursing on both sides. Each pass recursively erases the right
	/// child, steps to the left child, destroys the current node's pair and deletes the node. The
	/// loop walks down the left spine until it meets a node whose nil byte at 45 is set, so a nil
	/// root frees nothing.
	/// </summary>
	internal static void EraseSubtree(StringMap* map, TreeValue._Node* _Rootnode)
	{
		TreeValue._Node* node = _Rootnode;
		if (*(sbyte*)((IntPtr)_Rootnode + 45) == 0)
		{
			do
			{
				EraseSubtree(map, *(TreeValue._Node**)((IntPtr)node + 8));
				node = *(TreeValue._Node**)node;
				StringMapPair* value = (StringMapPair*)((IntPtr)_Rootnode + 12);
				DestroyTextSource((TextSource*)value);
				delete((void*)_Rootnode);
				_Rootnode = node;
			}
			while (*(sbyte*)((IntPtr)node + 45) == 0);
		}
	}

	/// <summary>
	/// Allocates a 4-byte proxy that points back at the tree and stores the proxy in the tree's
	/// first word. Iterators copy this word to tie themselves to the container. If allocation
	/// returns null, the tree's first word becomes null. The two overloads below follow the same
	/// steps.
	/// </summary>
	internal static TreeValue* InitTreeValue(TreeValue* tree, StringMapTraits* _Parg, StringMapAllocator* _Al)
	{
		void* memory = @new(4U);
		_Aux_cont* allocated = (_Aux_cont*)memory;
		bool constructed = false;
		_Aux_cont* owner;
		try
		{
			if (memory != null)
			{
				*(void**)memory = tree;
				owner = (_Aux_cont*)memory;
				constructed = true;
			}
			else
			{
				owner = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)allocated, memory);
			}
		}
		*(_Aux_cont**)tree = owner;
		return tree;
	}

	internal static uint AllocatorMaxSize(StringMapAllocator* allocator)
	{
		return 134217727U;
	}

	/// <summary>
	/// Destroys only the key/value pair at offset 12; the node memory stays allocated for the
	/// caller to free.
	/// </summary>
	internal static void Destroy(NodeAllocator* allocator, TreeValue._Node* _Ptr)
	{
		StringMapPair* value = (StringMapPair*)((IntPtr)_Ptr + 12);
		DestroyTextSource((TextSource*)value);
	}

	internal static void ConstructNodePointer(NodePointerAllocator* allocator, TreeValue._Node** _Ptr, TreeValue._Node** _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal static TreeValueBase* InitTreeValue(TreeValueBase* tree, StringMapTraits _Parg, StringMapAllocator* _Al)
	{
		void* memory = @new(4U);
		_Aux_cont* owner;
		_Aux_cont* allocated = (_Aux_cont*)memory;
		bool constructed = false;
		try
		{
			if (memory != null)
			{
				*(void**)memory = tree;
				owner = (_Aux_cont*)memory;
				constructed = true;
			}
			else
			{
				owner = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)allocated, memory);
			}
		}
		*(_Aux_cont**)tree = owner;
		return tree;
	}

	internal static AuxOwner* InitAuxOwner(AuxOwner* holder, StringMapAllocator* _Al)
	{
		void* memory = @new(4U);
		_Aux_cont* owner;
		_Aux_cont* allocated = (_Aux_cont*)memory;
		bool constructed = false;
		try
		{
			if (memory != null)
			{
				*(void**)memory = holder;
				owner = (_Aux_cont*)memory;
				constructed = true;
			}
			else
			{
				owner = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)allocated, memory);
			}
		}
		*(_Aux_cont**)holder = owner;
		return holder;
	}

	internal static _Aux_cont* AllocateAuxContainers(PresentationPool* pool, uint _Count)
	{
		_Aux_cont* result = AllocateAux(_Count, null);
		return result;
	}

	internal static void Destroy(TreeValue._Node** _Ptr)
	{
	}

	/// <summary>
	/// Swapping a byte with itself is skipped; otherwise the two bytes are exchanged through a
	/// temporary.
	/// </summary>
	internal static void SwapBytes(sbyte* _Left, sbyte* _Right)
	{
		if ((IntPtr)((void*)_Left) != (IntPtr)((void*)_Right))
		{
			sbyte saved = *_Left;
			*_Left = *_Right;
			*_Right = saved;
		}
	}

	internal static NodePointerAllocator* InitAllocator(NodePointerAllocator* allocator, StringMapAllocator* other)
	{
		return allocator;
	}

	internal static NodeAllocator* InitAllocator(NodeAllocator* allocator, StringMapAllocator* other)
	{
		return allocator;
	}

	internal static void Destroy(TreeValue._Node* _Ptr)
	{
		StringMapPair* value = (StringMapPair*)((IntPtr)_Ptr + 12);
		DestroyTextSource((TextSource*)value);
	}

	internal static void ConstructNodePointer(TreeValue._Node** _Ptr, TreeValue._Node** _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal static PresentationPool* InitAllocator(PresentationPool* allocator, StringMapAllocator* other)
	{
		return allocator;
	}

	/// <summary>
	/// Bit 0 of flags chooses whether the node memory is freed after its pair is destroyed, and the
	/// node pointer is returned in both cases.
	/// </summary>
	internal static void* DeleteNode(TreeValue._Node* node, uint flags)
	{
		StringMapPair* value = (StringMapPair*)((IntPtr)node + 12);
		DestroyTextSource((TextSource*)value);
		if ((flags & 1U) != 0U)
		{
			delete((void*)node);
		}
		return (void*)node;
	}

	internal static void DestructNode(TreeValue._Node* node)
	{
		StringMapPair* value = (StringMapPair*)((IntPtr)node + 12);
		DestroyTextSource((TextSource*)value);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool SentryIsOk(NarrowStringBuilder.sentry* sentry)
	{
		// Reports success from the byte at offset 4 of the sentry: any non-zero value counts as
		// ok.
		return *(byte*)((IntPtr)sentry + 4) != 0;
	}

	internal static _Aux_cont* InitAuxContainer(_Aux_cont* aux, _Container_base_aux* _Pcont)
	{
		*(_Container_base_aux**)aux = _Pcont;
		return aux;
	}

	internal static _Container_base_aux* InitContainerBase(_Container_base_aux* container)
	{
		return container;
	}

	internal static void delete(void* memory, void* place)
	{
	}

	/// <summary>
	/// Placement form: returns the given address without allocating. The matching two-argument
	/// delete does nothing, so objects built this way are not freed through it.
	/// </summary>
	internal static void* @new(uint size, void* _Where)
	{
		void* result = _Where;
		return result;
	}

	internal static _Iterator_base_aux* InitIteratorBase(_Iterator_base_aux* iterator)
	{
		*(int*)iterator = 0;
		return iterator;
	}

	/// <summary>
	/// Copies the container's first word into the iterator; IteratorSameContainer later compares
	/// these words.
	/// </summary>
	internal static void SetIteratorContainer(_Iterator_base_aux* iterator, _Container_base_aux* _Pcont)
	{
		*(int*)iterator = *(int*)_Pcont;
	}

	/// <summary>
	/// Returns the C string of the message text stored at offset 12 of the error object;
	/// RuntimeErrorMessage reads the same offset.
	/// </summary>
	internal static sbyte* LogicErrorMessage(logic_error* error)
	{
		sbyte* result = GetCString((TextSource*)((IntPtr)error + 12));
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IteratorSameContainer(_Iterator_base_aux* iterator, _Iterator_base_aux* _Other)
	{
		int same;
		if (*(int*)iterator == *(int*)_Other)
		{
			same = 1;
		}
		else
		{
			same = 0;
		}
		return same != 0;
	}

	internal static _Container_base_aux* AuxContainerOwner(_Aux_cont* aux)
	{
		return *(_Container_base_aux**)aux;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IteratorHasContainer(_Iterator_base_aux* iterator)
	{
		int hasContainer;
		if (*(int*)iterator != 0)
		{
			hasContainer = 1;
		}
		else
		{
			hasContainer = 0;
		}
		return hasContainer != 0;
	}

	internal static void DestroyContainerBase(_Container_base_aux* container)
	{
	}

	internal static sbyte* RuntimeErrorMessage(runtime_error* error)
	{
		sbyte* result = GetCString((TextSource*)((IntPtr)error + 12));
		return result;
	}

	internal static Color* SetColorArgb(Color* color, uint argb)
	{
		*(int*)color = (int)argb;
		return color;
	}

	/// <summary>
	/// Packs the four bytes with alpha highest and blue lowest. For example, a=0xFF, r=0x10,
	/// g=0x20, b=0x30 gives 0xFF102030.
	/// </summary>
	internal static uint MakeArgb(byte a, byte r, byte g, byte b)
	{
		return (((uint)a << 8 | r) << 8 | g) << 8 | b;
	}

	internal static Color* SetColorArgb(Color* color, byte a, byte r, byte g, byte b)
	{
		(*(uint*)color) = (((uint)a << 8 | r) << 8 | g) << 8 | b;
		return color;
	}

	[SpecialName]
	internal static _Container_base_aux* InitContainerBase(_Container_base_aux* container, _Container_base_aux* other)
	{
		return container;
	}

	[SpecialName]
	internal static SizeF* CopySizeF(SizeF* target, SizeF* size)
	{
		*(float*)target = *(float*)size;
		*(float*)((IntPtr)target + 4) = *(float*)((IntPtr)size + 4);
		return target;
	}

	[SpecialName]
	internal static Size* CopySize(Size* target, Size* size)
	{
		*(int*)target = *(int*)size;
		*(int*)((IntPtr)target + 4) = *(int*)((IntPtr)size + 4);
		return target;
	}

	[SpecialName]
	internal static PointF* CopyPointF(PointF* target, PointF* point)
	{
		*(float*)target = *(float*)point;
		*(float*)((IntPtr)target + 4) = *(float*)((IntPtr)point + 4);
		return target;
	}

	[SpecialName]
	internal static Point* CopyPoint(Point* target, Point* point)
	{
		*(int*)target = *(int*)point;
		*(int*)((IntPtr)target + 4) = *(int*)((IntPtr)point + 4);
		return target;
	}

	/// <summary>
	/// Clears the target's native handle before cloning, then stores the status returned by
	/// GdipCloneStringFormat in the target's second word.
	/// </summary>
	[SpecialName]
	internal static StringFormat* CopyStringFormat(StringFormat* target, StringFormat* source)
	{
		*(int*)target = 0;
		*(int*)((IntPtr)target + 4) = (int)GdipCloneStringFormat(*(GpStringFormat**)source, (GpStringFormat**)target);
		return target;
	}

	internal static void RegisterStaticCleanup()
	{
		// Registers StaticCleanup through _atexit_m so it runs at exit.
		_atexit_m((delegate*<void>)(&StaticCleanup));
	}

	internal static void SetNativePath(GraphicsPath* path, GpPath* nativePath)
	{
		*(GpPath**)path = nativePath;
	}

	/// <summary>
	/// Only a failing status is written into the path's status slot at offset 4. Ok leaves an
	/// earlier error in place, and the given status is returned unchanged either way.
	/// </summary>
	internal static Status SetPathStatus(GraphicsPath* path, Status status)
	{
		Status result;
		if (status != Status.Ok)
		{
			*(int*)((IntPtr)path + 4) = (int)status;
			result = status;
		}
		else
		{
			result = status;
		}
		return result;
	}

	internal static void DumpPresentation(CPresentation* presentation, NarrowStringBuilder* output)
	{
	}

	/// <summary>
	/// Builds an end iterator from the list's container word at offset 0 and its head node at
	/// offset 20; the overload below fills a base iterator the same way.
	/// </summary>
	internal static ListHeader.ListReverseIterator* GetListEnd(ListHeader* list, ListHeader.ListReverseIterator* iterator)
	{
		*(int*)((IntPtr)iterator + 4) = *(int*)((IntPtr)list + 20);
		*(int*)iterator = *(int*)list;
		return iterator;
	}

	internal static ListHeader.ListIteratorBase* GetListEnd(ListHeader* list, ListHeader.ListIteratorBase* iterator)
	{
		*(int*)((IntPtr)iterator + 4) = *(int*)((IntPtr)list + 20);
		*(int*)iterator = *(int*)list;
		return iterator;
	}
}
