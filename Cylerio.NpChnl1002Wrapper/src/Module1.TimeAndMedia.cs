internal partial class Module1
{
	private const uint FileAttributeDirectory = 16u;

	/// <summary>
	/// Runs module start-up with rollback. The slot's string target is set to a load-failure
	/// message, the initialized counter is bumped, and then InitializeModule runs. Any exception
	/// leads to CleanupModule, but only if the counter was bumped, and then to
	/// ThrowModuleLoadException with the stored message. The bare catch handles throws that are not
	/// System.Exception and passes null as the inner exception.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal unsafe static void LoadModuleSafely(CrtImplementationDetails.LanguageSupport* a)
	{
		bool b = false;
		System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// The message is stored before any real work so that both catch blocks can read it
			// back through GetHandleTarget whichever step fails. The slot must already hold a
			// handle from AllocHandle.
			SetHandleTarget((ModuleHandleSlot*)a, "The C++ module failed to load.\n");
			// The increment and the flag sit in the finally of an empty try inside a constrained
			// region, so a thread abort cannot land between bumping InitializedCount and setting
			// b. The catch blocks then rely on b to know whether cleanup is owed.
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				System.Threading.Interlocked.Increment(ref InitializedCount);
				b = true;
			}
			InitializeModule(a);
		}
		catch (System.Exception c)
		{
			// Cleanup runs only when the counter was incremented, so a failure inside
			// SetHandleTarget skips it.
			if (b)
				CleanupModule(a, c);
			ThrowModuleLoadException(GetHandleTarget((ModuleHandleSlot*)a), c);
		}
		catch
		{
			if (b)
				CleanupModule(a, null);
			ThrowModuleLoadException(GetHandleTarget((ModuleHandleSlot*)a), (System.Exception)null);
		}
	}
	/// <summary>
	/// Allocates the handle in place and returns the same pointer so the call can be chained; pair
	/// it with FreeHandle.
	/// </summary>
	internal unsafe static CrtImplementationDetails.LanguageSupport* InitHandle(CrtImplementationDetails.LanguageSupport* a)
	{
		AllocHandle((ModuleHandleSlot*)a);
		return a;
	}
	internal unsafe static void FreeHandle(CrtImplementationDetails.LanguageSupport* a)
	{
		ReleaseHandle((ModuleHandleSlot*)a);
	}
	/// <summary>
	/// Allocates a normal GCHandle with no target and writes it as a 32-bit value into the slot's
	/// first four bytes. SetHandleTarget, GetHandleTarget and ReleaseHandle all read it back from
	/// there, so a slot must pass through this method first.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static ModuleHandleSlot* AllocHandle(ModuleHandleSlot* a)
	{
		System.IntPtr b = (nint)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(int*)a = (int)b.ToPointer();
		return a;
	}
	/// <summary>
	/// Frees the GCHandle read from the slot and writes 0 back. Call it once per AllocHandle;
	/// afterwards the slot must be allocated again before SetHandleTarget or GetHandleTarget.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void ReleaseHandle(ModuleHandleSlot* a)
	{
		System.IntPtr b = new System.IntPtr((int*)(*(int*)a));
		System.Runtime.InteropServices.GCHandle c = (System.Runtime.InteropServices.GCHandle)b;
		c.Free();
		*(int*)a = 0;
	}
	/// <summary>
	/// Replaces only the object the handle refers to; the handle value in the slot stays the same.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static ModuleHandleSlot* SetHandleTarget(ModuleHandleSlot* a, string t)
	{
		System.IntPtr b = new System.IntPtr((int*)(*(int*)a));
		System.Runtime.InteropServices.GCHandle c = (System.Runtime.InteropServices.GCHandle)b;
		c.Target = t;
		return a;
	}
	/// <summary>
	/// Casts the target to string, so whatever SetHandleTarget stored must be a string or null.
	/// </summary>
	internal unsafe static string GetHandleTarget(ModuleHandleSlot* a)
	{
		System.IntPtr b = new System.IntPtr((int*)(*(int*)a));
		System.Runtime.InteropServices.GCHandle c = (System.Runtime.InteropServices.GCHandle)b;
		return (string)c.Target;
	}
	/// <summary>
	/// Registers pf with the module exit list; any nonzero result from the registration ends the
	/// process through abort instead of returning an error.
	/// </summary>
	internal static unsafe void _AtModuleExit_m(delegate*<void> pf)
	{
		if (_atexit_m_appdomain(pf) != 0)
			abort();
	}
	/// <summary>
	/// Lays out a facet list node as the next pointer in the first four bytes and the facet pointer
	/// at offset 4, the same 8-byte shape that AddFacet writes and _Fac_tidy_m walks.
	/// </summary>
	internal unsafe static Collections._Fac_node* InitFacetNode(Collections._Fac_node* a, Collections._Fac_node* _Nextarg, Collections.locale.facet* _Facptrarg)
	{
		*(int*)a = (int)_Nextarg;
		*(int*)((nint)a + 4) = (int)_Facptrarg;
		return a;
	}
	/// <summary>
	/// Empties the global facet list, holding lock 0 for the whole walk.
	/// </summary>
	internal unsafe static void _Fac_tidy_m()
	{
		Collections._Fac_node* a;
		int b;
		bool c = false;
		b = 0;
		System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// Taking the lock inside the finally of an empty try ties acquiring it to setting
				// c, and the outer finally releases it only when c is true.
				AcquireLock(b);
				c = true;
			}
			// Each pass reads the next pointer from offset 0 of the head before the old head is
			// destroyed, so the rest of the list stays reachable. An empty list skips the loop
			// entirely.
			while (FacetListHead != null)
			{
				a = FacetListHead;
				FacetListHead = (Collections._Fac_node*)*(int*)FacetListHead;
				// Flag 1 makes DeleteFacetNode free the node's memory as well as destroy it.
				DeleteFacetNode(a, 1);
			}
		}
		finally
		{
			if (c)
				ReleaseLock(b);
		}
	}
	/// <summary>
	/// The destructor always runs, but memory is released only when bit 0 of b is set: b = 1
	/// destroys and frees, while b = 0 only destroys. The same pointer is returned either way.
	/// </summary>
	internal unsafe static void* DeleteFacetNode(Collections._Fac_node* a, uint b)
	{
		DestroyFacetNode(a);
		if ((b & 1) != 0)
			delete((void*)a);
		return (void*)a;
	}
	/// <summary>
	/// Pushes a facet onto the front of the global singly linked list.
	/// </summary>
	internal unsafe static void AddFacet(Collections.locale.facet* a)
	{
		// The tidy routine is registered only while the list is empty. It is therefore registered
		// once for each run of additions that starts from an empty list, including after
		// _Fac_tidy_m has emptied it.
		if (FacetListHead == null)
			_AtModuleExit_m(&_Fac_tidy_m);
		// Eight bytes hold the next pointer and the facet pointer, matching InitFacetNode.
		Collections._Fac_node* b = (Collections._Fac_node*)@new(8);
		bool d = false;
		Collections._Fac_node* c;
		try
		{
			if (b != null)
			{
				*(int*)b = (int)FacetListHead;
				*(int*)((nint)b + 4) = (int)a;
				c = b;
			}
			else
				c = null;
			// d marks that the node was fully built; if anything throws before this point, the
			// finally frees the raw allocation.
			d = true;
		}
		finally
		{
			if (!d)
				delete((void*)b);
		}
		FacetListHead = c;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static Collections.ValueRef* CopyValueRef(Collections.ValueRef* a, Collections.ValueRef* b)
	{
		return a;
	}
	/// <summary>
	/// Returns null when no handle pointer is stored; otherwise it rebuilds a GCHandle from that
	/// pointer and returns it boxed.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static System.ValueType GetStoredObject()
	{
		if (StoredObjectHandle != null)
		{
			System.IntPtr a = new System.IntPtr((void*)StoredObjectHandle);
			return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(a);
		}
		return null;
	}
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void SetStoredObject(object value)
	{
		StoredObjectHandle = null;
		StoreObject(value);
	}
	/// <summary>
	/// Reports whether GetStoredLockObject currently returns an object; the sbyte step only turns
	/// the 0 or 1 into a bool.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool StoredObjectExists()
	{
		int a;
		if (GetStoredLockObject() is null)
			a = 0;
		else
			a = 1;
		return (sbyte)a != 0;
	}
	/// <summary>
	/// Reference-counts the shared lock object. When none exists, a fresh object is stored and the
	/// depth restarts at 0, so the first caller ends with depth 1 and later callers raise it to 2,
	/// 3 and so on.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void IncrementLockDepth()
	{
		if (!StoredObjectExists())
		{
			object a = new object();
			StoredObjectHandle = null;
			StoreObject(a);
			LockDepth = 0;
		}
		LockDepth = LockDepth + 1;
	}
	/// <summary>
	/// Undoes one IncrementLockDepth, and ReleaseLockDepth does exactly the same. When the depth
	/// reaches 0 the stored object is freed, so every increment needs one matching decrement.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal static void DecrementLockDepth()
	{
		LockDepth = LockDepth - 1;
		if (LockDepth == 0)
			FreeStoredObject();
	}
	/// <summary>
	/// Enters on the shared object without checking that it exists, so use it only while the depth
	/// is above 0; ExitMonitor has the same rule.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal static void EnterMonitor()
	{
		System.Threading.Monitor.Enter(GetStoredLockObject());
	}
	[System.Diagnostics.DebuggerStepThrough]
	internal static void ExitMonitor()
	{
		System.Threading.Monitor.Exit(GetStoredLockObject());
	}
	/// <summary>
	/// Enters only when the shared object exists and returns whether it did. Call TryExitMonitor
	/// only after a true result.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool TryEnterMonitor()
	{
		bool a = false;
		if (StoredObjectExists())
		{
			System.Threading.Monitor.Enter(GetStoredLockObject());
			a = true;
		}
		return a;
	}
	[System.Diagnostics.DebuggerStepThrough]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool TryExitMonitor()
	{
		bool a = false;
		if (StoredObjectExists())
		{
			System.Threading.Monitor.Exit(GetStoredLockObject());
			a = true;
		}
		return a;
	}
	/// <summary>
	/// Always takes one depth reference, creating the object if needed, and then reports whether it
	/// exists; the reference is held even when the result is false.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool EnsureStoredObject()
	{
		IncrementLockDepth();
		return StoredObjectExists();
	}
	[System.Diagnostics.DebuggerStepThrough]
	internal static void ReleaseLockDepth()
	{
		LockDepth = LockDepth - 1;
		if (LockDepth == 0)
			FreeStoredObject();
	}
	/// <summary>
	/// Builds the module exit table. 128 bytes from the global heap give 32 slots of 4-byte
	/// function pointers, hence the size of 32. Begin is stored encoded through _encode_pointer,
	/// and End starts equal to Begin to mark an empty list.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool c = true;
		int b = 0;
		if (EnsureStoredObject() == c)
		{
			System.IntPtr a = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
			AtExitListBegin = (delegate*<void>*)_encode_pointer((void*)a);
			AtExitListEnd = AtExitListBegin;
			AtExitListSize = 32;
			// 1 is returned only when the shared object exists; otherwise nothing is allocated and
			// the result stays 0.
			b = 1;
		}
		return b;
	}
	/// <summary>
	/// Does the same setup for the app-domain list, but returns 1 even when EnsureStoredObject
	/// fails and nothing was allocated.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool b = true;
		if (EnsureStoredObject() == b)
		{
			System.IntPtr a = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer((void*)a);
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32;
		}
		return 1;
	}
	[System.Diagnostics.DebuggerStepThrough]
	internal static System.ModuleHandle GetThisModuleHandle()
	{
		return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
	}
	/// <summary>
	/// The incoming pointer value is not a callable address. It is read as a metadata token,
	/// resolved against this module, and replaced by the compiled entry point from
	/// GetFunctionPointer.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		System.ModuleHandle a = GetThisModuleHandle();
		System.RuntimeMethodHandle methodHandle = a.ResolveMethodHandle((int)methodToken);
		System.IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
	/// <summary>
	/// Returns false for an empty path, for a failed GetFileAttributesA call (uint.MaxValue is
	/// INVALID_FILE_ATTRIBUTES), and for an existing entry without the directory bit.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool DirectoryExists(sbyte* pszPath)
	{
		if (IsEmptyString(pszPath, 0))
			return false;
		uint a = GetFileAttributesA(pszPath);
		if (a != uint.MaxValue && (a & FileAttributeDirectory) != 0)
			return true;
		return false;
	}
	/// <summary>
	/// Wide-character twin of the overload above, using GetFileAttributesW.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool DirectoryExists(char* pszPath)
	{
		if (IsEmptyString(pszPath, 0))
			return false;
		uint a = GetFileAttributesW(pszPath);
		if (a != uint.MaxValue && (a & FileAttributeDirectory) != 0)
			return true;
		return false;
	}
	internal unsafe static int CreateDirectory(sbyte* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes)
	{
		return CreateDirectoryA(lpPathName, lpSecurityAttributes);
	}
	/// <summary>
	/// Compares two NUL-terminated byte strings exactly and case-sensitively. It advances while the
	/// bytes match and succeeds only when both strings end together. For "ab" against "abc", index
	/// 2 compares 0 with 'c' and returns false.
	/// </summary>
	private unsafe static bool IsSameSymbol(sbyte* value, sbyte* symbol)
	{
		while (*value == *symbol)
		{
			if (*value == 0)
				return true;
			value++;
			symbol++;
		}
		return false;
	}
	/// <summary>
	/// Only the NODATE symbol is recognized; null and any other text give TIME_FORMAT_NONE.
	/// </summary>
	internal unsafe static NpUtils.EnTimeFormat ParseTimeFormat(sbyte* pszSymbolValue)
	{
		if (pszSymbolValue != null && IsSameSymbol(pszSymbolValue, GetTimeFormatSymbol(NpUtils.EnTimeFormat.TIME_FORMAT_NODATE)))
			return NpUtils.EnTimeFormat.TIME_FORMAT_NODATE;
		return NpUtils.EnTimeFormat.TIME_FORMAT_NONE;
	}
	/// <summary>
	/// Maps a symbol to day flags by exact match, trying the all-days symbol first and then each
	/// single day from A back to S. Null returns 0, and any other text, including a list of only
	/// some days, returns DAY_NONE.
	/// </summary>
	internal unsafe static uint ParseDayOfWeekFlags(sbyte* pszSymbolValue)
	{
		if (pszSymbolValue == null)
			return 0;
		NpUtils.EnFlagsDayOfWeek allDays = NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_S | NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_M | NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_T | NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_W | NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_R | NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_F | NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_A;
		if (IsSameSymbol(pszSymbolValue, GetDayOfWeekSymbol(allDays)))
			return (uint)allDays;
		if (IsSameSymbol(pszSymbolValue, GetDayOfWeekSymbol(NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_A)))
			return (uint)NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_A;
		if (IsSameSymbol(pszSymbolValue, GetDayOfWeekSymbol(NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_F)))
			return (uint)NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_F;
		if (IsSameSymbol(pszSymbolValue, GetDayOfWeekSymbol(NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_R)))
			return (uint)NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_R;
		if (IsSameSymbol(pszSymbolValue, GetDayOfWeekSymbol(NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_W)))
			return (uint)NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_W;
		if (IsSameSymbol(pszSymbolValue, GetDayOfWeekSymbol(NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_T)))
			return (uint)NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_T;
		if (IsSameSymbol(pszSymbolValue, GetDayOfWeekSymbol(NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_M)))
			return (uint)NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_M;
		if (IsSameSymbol(pszSymbolValue, GetDayOfWeekSymbol(NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_S)))
			return (uint)NpUtils.EnFlagsDayOfWeek.DAY_OF_WEEK_S;
		return (uint)NpUtils.EnFlagsDayOfWeek.DAY_NONE;
	}
	/// <summary>
	/// The temporary buffer is the wide length plus one byte for the terminator. The count
	/// uint.MaxValue is _TRUNCATE, so a conversion needing more bytes than that is cut short rather
	/// than failing. The buffer is freed right after the append.
	/// </summary>
	internal unsafe static Collections.NarrowStringBuilder* AppendWideString(Collections.NarrowStringBuilder* rOs, Collections.KeyValue* s)
	{
		int a = (int)GetWideLength(s) + 1;
		sbyte* b = (sbyte*)AllocateBuffer((uint)a);
		wcstombs_s(null, b, (uint)a, GetWideChars(s), uint.MaxValue);
		AppendNarrowString(rOs, b);
		FreeBuffer((void*)b);
		return rOs;
	}
	/// <summary>
	/// Walks the text up to its NUL and appends the FormatCharacter result for each byte in order;
	/// an empty text appends nothing.
	/// </summary>
	internal unsafe static void AppendTextSource(Collections.NarrowStringBuilder* rOs, Collections.TextSource* sText)
	{
		int a;
		sbyte* b = GetTextChars(sText);
		a = *b;
		if (a != 0)
		{
			do
			{
				b = b + 1;
				AppendNarrowString(rOs, FormatCharacter(a));
				a = *b;
			}
			while (a != 0);
		}
	}
	/// <summary>
	/// The wrapped bitmap keeps its native image at offset 4 and its last status at offset 8. A
	/// failing status is saved there and returned, while success returns Ok (0) and leaves the
	/// saved status untouched.
	/// </summary>
	internal unsafe static Gdiplus.Status LockBitmapBits(Gdiplus.Bitmap* a, Gdiplus.Rect* rect, uint flags, int format, Gdiplus.BitmapData* lockedBitmapData)
	{
		Gdiplus.Status b;
		Gdiplus.Status c = GdipBitmapLockBits(*(int*)((nint)a + 4), rect, flags, format, lockedBitmapData);
		if (c != 0)
		{
			*(int*)((nint)a + 8) = (int)c;
			b = c;
		}
		else
			b = 0;
		return b;
	}
	/// <summary>
	/// Counterpart of LockBitmapBits, with the same status handling; pass the BitmapData from a
	/// successful lock.
	/// </summary>
	internal unsafe static Gdiplus.Status UnlockBitmapBits(Gdiplus.Bitmap* a, Gdiplus.BitmapData* lockedBitmapData)
	{
		Gdiplus.Status b;
		Gdiplus.Status c = GdipBitmapUnlockBits(*(int*)((nint)a + 4), lockedBitmapData);
		if (c != 0)
		{
			*(int*)((nint)a + 8) = (int)c;
			b = c;
		}
		else
			b = 0;
		return b;
	}
	/// <summary>
	/// Direct pass-through to the GDI+ flat API; its count and byte size are the inputs
	/// GetImageEncoders expects.
	/// </summary>
	internal unsafe static Gdiplus.Status GetImageEncodersSize(uint* numEncoders, uint* size)
	{
		return GdipGetImageEncodersSize(numEncoders, size);
	}
	/// <summary>
	/// The encoders buffer must be at least the byte size reported by GetImageEncodersSize.
	/// </summary>
	internal unsafe static Gdiplus.Status GetImageEncoders(uint numEncoders, uint size, Gdiplus.ImageCodecInfo* encoders)
	{
		return GdipGetImageEncoders(numEncoders, size, encoders);
	}
	/// <summary>
	/// Fits the image into the available box while keeping its aspect ratio, and centres it on the
	/// axis with room to spare; the smaller of the two scale ratios wins. Example: a 400x200 image
	/// in 300x300 gives e = 0.75 and c = 1.5, so the else branch yields width 300, height 150, x 0
	/// and y (300-150)&gt;&gt;&gt;1 = 75.
	/// </summary>
	internal unsafe static void ComputeFitImageSize(int* pxPos, int* pyPos, uint* pulNewWidth, uint* pulNewHeight, uint ulImageWidth, uint ulImageHeight, uint ulAvailableWidth, uint ulAvailableHeight)
	{
		uint a, b;
		double c, d, e;
		double g = ulImageWidth;
		e = ulAvailableWidth / g;
		d = ulImageHeight;
		c = ulAvailableHeight / d;
		// Here height is the limit: the width is scaled by c and centred horizontally, so a
		// 200x400 image in 300x300 gives width 150, x 75 and height 300.
		if (e > c)
		{
			b = (uint)(c * g);
			*pxPos = (int)(ulAvailableWidth - b) >>> 1;
			*pyPos = 0;
			*(int*)pulNewWidth = (int)b;
			*(int*)pulNewHeight = (int)ulAvailableHeight;
		}
		else
		{
			a = (uint)(d * e);
			*pxPos = 0;
			*pyPos = (int)(ulAvailableHeight - a) >>> 1;
			*(int*)pulNewWidth = (int)ulAvailableWidth;
			*(int*)pulNewHeight = (int)a;
		}
	}
	/// <summary>
	/// The fallback runs only when the primary grabber returns nonzero. The result is false only
	/// when both fail, and either one may have written the outputs.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool TryGetVideoFrame(char* pszVideoFile, char* pszImageFile, double dbSecOffset, uint ulImageWidth, uint ulImageHeight, uint* pulVideoWidth, uint* pulVideoHeight, double* pdbSecDuration)
	{
		if (GrabVideoFramePrimary(pszVideoFile, pszImageFile, dbSecOffset, ulImageWidth, ulImageHeight, pulVideoWidth, pulVideoHeight, pdbSecDuration) != 0 && GrabVideoFrameFallback(pszVideoFile, pszImageFile, dbSecOffset, ulImageWidth, ulImageHeight, pulVideoWidth, pulVideoHeight, pdbSecDuration) != 0)
			return false;
		return true;
	}
	/// <summary>
	/// Stores the raw 64-bit file time at offset 0 and the matching SYSTEMTIME at offset 8, keeping
	/// both views in step.
	/// </summary>
	internal unsafe static NpTimeUtils.CMyTimeUnit* SetFileTimeValue(NpTimeUtils.CMyTimeUnit* a, long b)
	{
		*(long*)a = b;
		FileTimeToSystemTime((_FILETIME*)a, (_SYSTEMTIME*)((nint)a + 8));
		return a;
	}
	/// <summary>
	/// Does the same as SetFileTimeValue.
	/// </summary>
	internal unsafe static NpTimeUtils.CMyTimeUnit* SetFileTimeValueCopy(NpTimeUtils.CMyTimeUnit* a, long b)
	{
		*(long*)a = b;
		FileTimeToSystemTime((_FILETIME*)a, (_SYSTEMTIME*)((nint)a + 8));
		return a;
	}
	internal unsafe static long GetFileTimeValue(NpTimeUtils.CMyTimeUnit* a)
	{
		return *(long*)a;
	}
	/// <summary>
	/// Adds whole days in 100-nanosecond file-time units: 864000000000 is 24*60*60*10^7, so 2 days
	/// add 1728000000000 and negative counts move backwards. The long literal keeps the product in
	/// 64 bits. Only b is written and normalized; a is only read.
	/// </summary>
	internal unsafe static NpTimeUtils.CMyTimeUnit* AddDaysToTimeUnit(NpTimeUtils.CMyTimeUnit* a, NpTimeUtils.CMyTimeUnit* b, int iNumDays)
	{
		SetFileTimeValue(b, iNumDays * 864000000000 + *(long*)a);
		NormalizeTimeUnit(b, 0);
		return b;
	}
	internal unsafe static TimeZoneLookup.CHelperClassForGettingMapOfRegTzis* InitTziMapHelper(TimeZoneLookup.CHelperClassForGettingMapOfRegTzis* a, Collections.TziList* rlistTzi)
	{
		*(int*)a = (int)rlistTzi;
		return a;
	}
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool MapHasTimeZone(TimeZoneLookup.CHelperClassForGettingMapOfRegTzis* pThis, sbyte* pszTimeZoneName)
	{
		return CheckMapTimeZone(pThis, pszTimeZoneName);
	}
	/// <summary>
	/// Stores the four lookup arguments at offsets 0, 4, 8 and 12 as 32-bit values.
	/// </summary>
	internal unsafe static TimeZoneLookup.CHelperClassLookingUpDisplayName* InitDisplayNameLookup(TimeZoneLookup.CHelperClassLookingUpDisplayName* a, char* pszDisplayName, uint n, _TIME_ZONE_INFORMATION* pTziIn, bool* pbRet)
	{
		*(int*)a = (int)pszDisplayName;
		*(int*)((nint)a + 4) = (int)n;
		*(int*)((nint)a + 8) = (int)pTziIn;
		*(int*)((nint)a + 12) = (int)pbRet;
		return a;
	}
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool LookupDisplayName(TimeZoneLookup.CHelperClassLookingUpDisplayName* pThis, sbyte* pszTimeZoneName)
	{
		return CheckDisplayName(pThis, pszTimeZoneName);
	}
	/// <summary>
	/// Picks the standard or daylight period for the date, then converts the matching bias to
	/// seconds.
	/// </summary>
	internal unsafe static int GetUtcOffsetSeconds(_SYSTEMTIME* pst, NpTimeUtils.RegTimeZoneInfo* pTzi)
	{
		uint a = GetTimeZoneIdForDate(pst, pTzi);
		return GetOffsetSecondsForZoneId(pTzi, a);
	}
	internal unsafe static int GetUtcOffsetSeconds(_SYSTEMTIME* pst, _TIME_ZONE_INFORMATION* pTzi)
	{
		uint a = GetTimeZoneIdForDate(pst, pTzi);
		return GetOffsetSecondsForZoneId(pTzi, a, null, 0);
	}
	/// <summary>
	/// Follows the TIME_ZONE_INFORMATION layout: Bias at 0, StandardName at 4, StandardBias at 84,
	/// DaylightName at 88 and DaylightBias at 168, with biases in minutes. Id 2 adds DaylightBias,
	/// while ids 0, 1 and uint.MaxValue add StandardBias. Any other id gives 0 and copies no name.
	/// Example: Bias 300 and DaylightBias -60 with id 2 give (300-60)*60 = 14400.
	/// </summary>
	internal unsafe static int GetOffsetSecondsForZoneId(_TIME_ZONE_INFORMATION* pTzi, uint dwTimeZoneId, char* pszTzName, uint n)
	{
		int a = 0;
		if (dwTimeZoneId == 2)
		{
			a = (*(int*)((nint)pTzi + 168) + *(int*)pTzi) * 60;
			// The name is copied only when a buffer is given, and n is that buffer's capacity in
			// characters.
			if (pszTzName != null)
				wcscpy_s(pszTzName, n, (char*)((nint)pTzi + 88));
		}
		else if (dwTimeZoneId <= 1 || dwTimeZoneId == uint.MaxValue)
		{
			a = (*(int*)((nint)pTzi + 84) + *(int*)pTzi) * 60;
			if (pszTzName != null)
				wcscpy_s(pszTzName, n, (char*)((nint)pTzi + 4));
		}
		return a;
	}
	/// <summary>
	/// Makes the same choice for the registry layout, where Bias, StandardBias and DaylightBias sit
	/// at offsets 0, 4 and 8 and no name is returned.
	/// </summary>
	internal unsafe static int GetOffsetSecondsForZoneId(NpTimeUtils.RegTimeZoneInfo* pTzi, uint dwTimeZoneId)
	{
		int a = 0;
		if (dwTimeZoneId == 2)
			a = (*(int*)((nint)pTzi + 8) + *(int*)pTzi) * 60;
		else if (dwTimeZoneId <= 1 || dwTimeZoneId == uint.MaxValue)
			a = (*(int*)((nint)pTzi + 4) + *(int*)pTzi) * 60;
		return a;
	}
	internal unsafe static void ClearKeyValue(Collections.ValueSlot* a)
	{
		DestroyKeyValue((Collections.KeyValue*)a);
	}
	/// <summary>
	/// Nodes hold their value at offset 12, after three pointers at 0, 4 and 8; GetNodeValuePtr2
	/// returns the same address typed as a value slot.
	/// </summary>
	internal unsafe static Collections.KeyValue* GetNodeValue2(Collections.TreeNodeBase._Node* _Pnode)
	{
		return (Collections.KeyValue*)((nint)_Pnode + 12);
	}
	/// <summary>
	/// Sets the iterator's node to the map's head pointer from offset 24 and copies the map's first
	/// word into the iterator's owner word.
	/// </summary>
	internal unsafe static Collections.TreeMap.iterator* CopyIteratorBegin(Collections.TreeMap* a, Collections.TreeMap.iterator* b)
	{
		*(int*)((nint)b + 4) = *(int*)((nint)a + 24);
		*(int*)b = *(int*)a;
		return b;
	}
	/// <summary>
	/// Finds the key's node, then fills the iterator the way InitIteratorAt does; a null map
	/// invokes the invalid-parameter handler.
	/// </summary>
	internal unsafe static Collections.TreeMap.iterator* InitIteratorAtKey(Collections.TreeMap* a, Collections.TreeMap.iterator* b, Collections.KeyValue* _Keyval)
	{
		Collections.TreeNodeBase._Node* c = FindNode(a, _Keyval);
		*(int*)b = 0;
		*(int*)((nint)b + 4) = (int)c;
		if (a == null)
			_invalid_parameter_noinfo();
		*(int*)b = *(int*)a;
		return b;
	}
	/// <summary>
	/// Invokes the invalid-parameter handler when the left iterator has no owner or the two owners
	/// differ, then compares only the node pointers at offset 4.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool IsConstIteratorEqual(Collections.TreeMap.const_iterator* a, Collections.TreeMap.const_iterator* _Right)
	{
		uint b = (uint)(*(int*)a);
		int c;
		if (b == 0)
			c = 0;
		else
			c = 1;
		if ((sbyte)c == 0 || (sbyte)((int)b == *(int*)_Right ? 1 : 0) == 0)
			_invalid_parameter_noinfo();
		return (sbyte)(*(int*)((nint)a + 4) == *(int*)((nint)_Right + 4) ? 1 : 0) != 0;
	}
	internal unsafe static Collections.TreeNodeBase._Node* GetConstIteratorNode2(Collections.TreeMap.const_iterator* a)
	{
		return (Collections.TreeNodeBase._Node*)(*(int*)((nint)a + 4));
	}
	/// <summary>
	/// Byte 85 of a node is its nil flag, right after byte 84, which GetNodeNameBuffer returns.
	/// </summary>
	internal unsafe static sbyte* GetNodeIsNilFlag(Collections.TreeNodeBase._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 85);
	}
	internal unsafe static Collections.TreeNodeBase._Node** GetNodeChildSlot(Collections.TreeNodeBase._Node* _Pnode)
	{
		return (Collections.TreeNodeBase._Node**)((nint)_Pnode + 8);
	}
	internal unsafe static Collections.ValueSlot* GetNodeValuePtr2(Collections.TreeNodeBase._Node* _Pnode)
	{
		return (Collections.ValueSlot*)((nint)_Pnode + 12);
	}
	/// <summary>
	/// The element count sits at offset 28, next to the head pointer at offset 24.
	/// </summary>
	internal unsafe static uint GetTreeSize(Collections.TreeMap* a)
	{
		return (uint)(*(int*)((nint)a + 28));
	}
	/// <summary>
	/// Returns the address at offset 8 of the head node, while GetTreeHeadSentinelSlot returns
	/// offset 4 and GetTreeHeadPtr the head itself.
	/// </summary>
	internal unsafe static Collections.TreeNodeBase._Node** GetTreeHeadSlot(Collections.TreeMap* a)
	{
		return (Collections.TreeNodeBase._Node**)(*(int*)((nint)a + 24) + 8);
	}
	internal unsafe static Collections.KeyValue* CastToKeyValue(Collections.ValueSlot* _Val)
	{
		return (Collections.KeyValue*)_Val;
	}
	/// <summary>
	/// Clears the owner word and stores the node, then copies the owner word from the list; a null
	/// list invokes the invalid-parameter handler.
	/// </summary>
	internal unsafe static Collections.TreeMap.iterator* InitIteratorAt(Collections.TreeMap.iterator* a, Collections.TreeNodeBase._Node* _Pnode, Collections.TreeMap* _Plist)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = (int)_Pnode;
		if (_Plist == null)
			_invalid_parameter_noinfo();
		*(int*)a = *(int*)_Plist;
		return a;
	}
	internal unsafe static Collections.TreeMap.const_iterator* InitConstIterator(Collections.TreeMap.const_iterator* a)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = 0;
		return a;
	}
	internal unsafe static Collections.TreeMap.const_iterator* AdvanceConstIterator(Collections.TreeMap.const_iterator* a)
	{
		DecrementPosition(a);
		return a;
	}
	internal unsafe static Collections.TreeMap.const_iterator* RetreatConstIterator(Collections.TreeMap.const_iterator* a)
	{
		IncrementPosition(a);
		return a;
	}
	internal unsafe static Collections.MapHelperA* ClearMapHelperA(Collections.MapHelperA* a)
	{
		*(int*)a = 0;
		return a;
	}
	internal unsafe static Collections.MapHelperB* ClearMapHelperB(Collections.MapHelperB* a)
	{
		*(int*)a = 0;
		return a;
	}
	internal unsafe static sbyte* GetNodeNameBuffer(Collections.TreeNodeBase._Node* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 84);
	}
	internal unsafe static Collections.TreeNodeBase._Node** GetNodeAsSlot(Collections.TreeNodeBase._Node* _Pnode)
	{
		return (Collections.TreeNodeBase._Node**)_Pnode;
	}
	internal unsafe static Collections.TreeNodeBase._Node** GetNodeRightSlot(Collections.TreeNodeBase._Node* _Pnode)
	{
		return (Collections.TreeNodeBase._Node**)((nint)_Pnode + 4);
	}
	/// <summary>
	/// Returns the same fixed value for every map, and GetSetHashSeed returns the same number.
	/// </summary>
	internal unsafe static uint GetTreeHashSeed(Collections.TreeMap* a)
	{
		return 59652323;
	}
	internal unsafe static Collections.TreeNodeBase._Node** GetTreeHeadPtr(Collections.TreeMap* a)
	{
		return (Collections.TreeNodeBase._Node**)(*(int*)((nint)a + 24));
	}
	internal unsafe static Collections.TreeNodeBase._Node** GetTreeHeadSentinelSlot(Collections.TreeMap* a)
	{
		return (Collections.TreeNodeBase._Node**)(*(int*)((nint)a + 24) + 4);
	}
	internal unsafe static Collections.TreeMap.iterator* AdvanceIterator(Collections.TreeMap.iterator* a)
	{
		IncrementPosition((Collections.TreeMap.const_iterator*)a);
		return a;
	}
	internal unsafe static Collections.TreeMap.const_iterator* InitConstIterator(Collections.TreeMap.const_iterator* a, Collections.TreeNodeBase._Node* _Pnode, Collections.TreeMap* _Plist)
	{
		*(int*)a = 0;
		*(int*)((nint)a + 4) = (int)_Pnode;
		if (_Plist == null)
			_invalid_parameter_noinfo();
		*(int*)a = *(int*)_Plist;
		return a;
	}
	internal unsafe static uint GetSetHashSeed(Collections.SetHelper* a)
	{
		return 59652323;
	}
	/// <summary>
	/// Frees the node with delete; the count argument is ignored.
	/// </summary>
	internal unsafe static void FreeNodeMemory(Collections.NodeAllocator* a, Collections.TreeNodeBase._Node* _Ptr, uint __unnamed001)
	{
		delete((void*)_Ptr);
	}
	/// <summary>
	/// Non-negative HRESULTs count as success and return true at once; only failures reach
	/// CheckHResult.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool CheckHResult2(int hr, IUnknown* pIUnknown, _GUID* riid, sbyte* pszMsg)
	{
		if (hr >= 0)
			return true;
		return CheckHResult(hr, pIUnknown, riid, pszMsg);
	}
	/// <summary>
	/// These Init helpers zero the holder's single pointer word so that it starts empty.
	/// </summary>
	internal unsafe static ATL.ArdSlot* InitArdState(ATL.ArdSlot* a)
	{
		*(int*)a = 0;
		return a;
	}
	/// <summary>
	/// Each holder keeps its COM interface pointer in its first four bytes. The Get methods read
	/// that pointer, while the Slot methods return the holder's own address for use as an
	/// out-parameter.
	/// </summary>
	internal unsafe static IGraphBuilder* GetGraphBuilder(ATL.GraphBuilderHolder* a)
	{
		return (IGraphBuilder*)(*(int*)a);
	}
	internal unsafe static IGraphBuilder** GetGraphBuilderSlot(ATL.GraphBuilderHolder* a)
	{
		return (IGraphBuilder**)a;
	}
	internal unsafe static ATL.GraphBuilderPointer* GetArnFromArm(ATL.GraphBuilderHolder* a)
	{
		return (ATL.GraphBuilderPointer*)(*(int*)a);
	}
	internal unsafe static ATL.AreSlot* InitAre(ATL.AreSlot* a)
	{
		*(int*)a = 0;
		return a;
	}
	internal unsafe static IBaseFilter* GetBaseFilter(ATL.BaseFilterHolder* a)
	{
		return (IBaseFilter*)(*(int*)a);
	}
	internal unsafe static IBaseFilter** GetBaseFilterSlot(ATL.BaseFilterHolder* a)
	{
		return (IBaseFilter**)a;
	}
	internal unsafe static ATL.BaseFilterPointer* GetArpFromAro(ATL.BaseFilterHolder* a)
	{
		return (ATL.BaseFilterPointer*)(*(int*)a);
	}
	internal unsafe static ATL.ArfSlot* InitArf(ATL.ArfSlot* a)
	{
		*(int*)a = 0;
		return a;
	}
	internal unsafe static ISampleGrabber* GetSampleGrabber(ATL.SampleGrabberHolder* a)
	{
		return (ISampleGrabber*)(*(int*)a);
	}
	internal unsafe static ISampleGrabber** GetSampleGrabberSlot(ATL.SampleGrabberHolder* a)
	{
		return (ISampleGrabber**)a;
	}
	internal unsafe static ATL.SampleGrabberPointer* GetArrFromArq(ATL.SampleGrabberHolder* a)
	{
		return (ATL.SampleGrabberPointer*)(*(int*)a);
	}
	/// <summary>
	/// True when the sample grabber holder stores no pointer.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool IsArqNull(ATL.SampleGrabberHolder* a)
	{
		return (sbyte)(*(int*)a == 0 ? 1 : 0) != 0;
	}
	internal unsafe static ATL.ArgSlot* InitArg(ATL.ArgSlot* a)
	{
		*(int*)a = 0;
		return a;
	}
	internal unsafe static IMediaControl* GetMediaControl(ATL.MediaControlHolder* a)
	{
		return (IMediaControl*)(*(int*)a);
	}
	internal unsafe static IMediaControl** GetMediaControlSlot(ATL.MediaControlHolder* a)
	{
		return (IMediaControl**)a;
	}
	internal unsafe static ATL.MediaControlPointer* GetArtFromArs(ATL.MediaControlHolder* a)
	{
		return (ATL.MediaControlPointer*)(*(int*)a);
	}
	/// <summary>
	/// Compares the stored pointer with pT by address only.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool IsMediaControlEqual(ATL.MediaControlHolder* a, IMediaControl* pT)
	{
		return (sbyte)(*(int*)a == (nint)pT ? 1 : 0) != 0;
	}
	internal unsafe static ATL.ArhSlot* InitArh(ATL.ArhSlot* a)
	{
		*(int*)a = 0;
		return a;
	}
	internal unsafe static IMediaEvent** GetMediaEventSlot(ATL.MediaEventHolder* a)
	{
		return (IMediaEvent**)a;
	}
}
