/*
 * Declares empty sequential structs whose size is fixed only by the Size value of their
 * StructLayout attribute; none has any fields or members.
 */
using System.Runtime.InteropServices;

// Native C++ types left by the C++/CLI build: only declared, never used for data.
namespace std
{
	/// <summary>
	/// With no fields, Size alone sets the unmanaged size, so Marshal.SizeOf gives 16 here.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct exception_ptr { }
	/// <summary>
	/// Size = 1 equals what an empty struct gets by default anyway.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Container_base0 { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Container_base12 { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Fake_allocator { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Fake_proxy_ptr_impl { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Iterator_base0 { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Iterator_base12 { }
}

namespace d
{
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct Progress { }
}

/// <summary>
/// These sit outside any namespace, so they belong to the global namespace.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _iobuf { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct __std_exception_data { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct __std_type_info_data { }
[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _s__ThrowInfo { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct __type_info_node { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _EXCEPTION_POINTERS { }
