/*
 * Declares a COM interface, marked as an embeddable type and identified by its GUID, through which
 * managed code gets and sets a shortcut object's string properties and window style and then calls
 * Save on it.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    [ComImport, Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), TypeIdentifier, DefaultMember("FullName")]
    public interface IWshShortcut
    {
        /// <summary>
        /// Each getter and setter pair shares one DispId, so both accessors reach the same COM
        /// property, and strings are marshalled as BSTR in both directions.
        /// </summary>
        string Arguments
        {
            [DispId(0x3e8)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0x3e8)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string Description
        {
            [DispId(0x3e9)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0x3e9)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string IconLocation
        {
            [DispId(0x3eb)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0x3eb)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string TargetPath
        {
            [DispId(0x3ed)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0x3ed)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Passed as a plain int with no marshalling attribute, unlike the string properties.
        /// </summary>
        int WindowStyle
        {
            [DispId(0x3ee)]
            get;
            [DispId(0x3ee)]
            [param: In]
            set;
        }

        string WorkingDirectory
        {
            [DispId(0x3ef)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0x3ef)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Save is declared as a method, not a property, and has its own DispId.
        /// </summary>
        [DispId(0x7d1)]
        void Save();
    }
}
