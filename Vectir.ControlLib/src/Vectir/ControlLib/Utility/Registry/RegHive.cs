/*
 * Holds two predefined registry root-key handles as UIntPtr values for native registry calls.
 */
namespace Vectir.ControlLib.Utility.Registry 
{
    using System;
	
	//https://msdn.microsoft.com/en-us/library/windows/desktop/ms724836(v=vs.85).aspx
    public static class RegHive
    {
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
    }
}
