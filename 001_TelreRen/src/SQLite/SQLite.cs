/*
 * Declares bit-flag enums that callers combine with bitwise OR: one sets how an SQLite connection
 * is opened, the other sets table-creation options.
 */
using System;

namespace SQLite
{
	[Flags]
	public enum SQLiteOpenFlags {
		ReadOnly = 1, ReadWrite = 2, Create = 4,
		NoMutex = 0x8000, FullMutex = 0x10000,
		SharedCache = 0x20000, PrivateCache = 0x40000,
        ProtectionComplete = 0x00100000,
        ProtectionCompleteUnlessOpen = 0x00200000,
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
        ProtectionNone = 0x00400000
	}

	[Flags]
	public enum CreateFlags {
		None                     = 0,
		ImplicitPK               = 1,
		ImplicitIndex            = 2,
		/// <summary>
		/// AllImplicit is ImplicitPK (1) OR ImplicitIndex (2), which gives 3.
		/// </summary>
		AllImplicit              = 3,

		AutoIncPK                = 4
	}
}
