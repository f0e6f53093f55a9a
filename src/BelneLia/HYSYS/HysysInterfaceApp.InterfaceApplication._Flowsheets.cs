/*
 * Declares COM interfaces for a flowsheet object model. They have no code of their own: every
 * member is marked InternalCall, so the runtime forwards each call to the COM object. The name
 * property passes down the chain _IViewable, _Flowsheet and Flowsheet. Flowsheet.Flowsheets
 * returns a collection that callers can walk with foreach. Each interface carries ComImport, a
 * Guid and TypeIdentifier, so the runtime treats it as equal to any other declaration with the
 * same Guid.
 */
namespace Belnelia.HYSYS {
    // 
    // TypeLib:CPOLEBASEMODEL.dll (20)
    // Dependencies:
    //   _ICollection
    //   _IRoot
    // 
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DefaultMember plus DispId 0 make name the default property, so late-bound access to the
    /// object itself reads or writes its name.
    /// </summary>
    [CompilerGenerated()]
    [Guid("450AA621-AE98-11CF-8EB2-0020AF119B90")]
    [DefaultMember("name")]
    [ComImport()]
    [TypeIdentifier()]
    public interface _Flowsheet : _IViewable {
        [DispId(0)]
        string name {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The new name goes into the COM call as a BSTR and, being marked In, is not marshaled
            // back.
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    [CompilerGenerated()]
    [DefaultMember("name")]
    [Guid("DFC1C572-AE9F-11CF-8EB2-0020AF119B90")]
    [ComImport()]
    [TypeIdentifier()]
    public interface _IViewable : _IRoot {
        [DispId(0)]
        string name {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    [CompilerGenerated()]
    [Guid("58D61301-BA19-11D2-A69B-00A0C9B46891")]
    [DefaultMember("name")]
    [ComImport()]
    [TypeIdentifier()]
    public interface Flowsheet : _Flowsheet {
    #region Public Properties

        /// <summary>
        /// Returns the Flowsheets collection as a COM interface pointer, which callers then
        /// enumerate.
        /// </summary>
        [DispId(1610874882)]
        Flowsheets Flowsheets {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1610874882)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(0)]
        string name {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610809348)]
        string TaggedName {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1610809348)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

    #endregion
    }

    [CompilerGenerated()]
    [Guid("C3E72FA0-AE14-11CF-B002-B4669D109881")]
    [DefaultMember("Item")]
    [ComImport]
    [TypeIdentifier()]
    public interface Flowsheets : _ICollection {
#region Public Methods

        /// <summary>
        /// DispId -4 is the standard COM new-enum slot; the custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, which makes foreach over Flowsheets work.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();

#endregion
    }
}
