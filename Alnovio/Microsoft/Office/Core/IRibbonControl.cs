/*
 * COM interop declarations for Office custom task pane docking and the ribbon callbacks.
 * TypeIdentifier marks these as type-equivalent to Office's own types, so the add-in can use them
 * without the full interop assembly. GUIDs, DispIds and enum values must match Office's type
 * library, because COM matches on them rather than on names.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    [ComVisible(true)]
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoCTPDockPosition")]
    [ComConversionLoss]
    [Guid("804D8DB0-446B-101C-9E13-00AA002FC687")]
    public enum MsoCTPDockPosition
    {
        /// <summary>
        /// These values cross COM as plain integers, so renumbering them would change the dock
        /// position Office applies.
        /// </summary>
        msoCTPDockPositionLeft = 0,
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3,
        msoCTPDockPositionFloating = 4,
    }


    [ComVisible(true)]
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoCTPDockPositionRestrict")]
    [ComConversionLoss]
    [Guid("80510CAF-6F88-101C-9E13-00AA002FC687")]
    public enum MsoCTPDockPositionRestrict
    {
        /// <summary>
        /// These values are also passed to Office as integers, so they must keep these numbers.
        /// </summary>
        msoCTPDockPositionRestrictNone = 0,
        msoCTPDockPositionRestrictNoChange = 1,
        msoCTPDockPositionRestrictNoHorizontal = 2,
        msoCTPDockPositionRestrictNoVertical = 3,
    }

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [ComImport, TypeIdentifier]
    [ComVisible(true), ComConversionLoss, TypeLibType(4192), InterfaceType(2), Guid("000C0395-0000-0000-C000-000000000046")]
    public interface IRibbonControl
    {
        /// <summary>
        /// Context is returned as an IDispatch object, so callers use it through late binding.
        /// </summary>
        [DispId(2)]
        object Context
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(2)]
            get;
        }
    }

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [ComImport, TypeIdentifier]
    [ComVisible(true), TypeLibType(4192), Guid("000C0396-0000-0000-C000-000000000046"), ComConversionLoss]
    public interface IRibbonExtensibility
    {
        /// <summary>
        /// Office passes a ribbon ID and expects the ribbon markup back as a BSTR string.
        /// </summary>
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCustomUI([In, MarshalAs(UnmanagedType.BStr)] string RibbonID);
    }

    /// <summary>
    /// Handed to the add-in's onLoad callback; the add-in keeps it without calling it.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [ComImport, TypeIdentifier]
    [ComVisible(true), TypeLibType(4160), InterfaceType(2), Guid("000C03A7-0000-0000-C000-000000000046"), ComConversionLoss]
    public interface IRibbonUI
    {
    }
}
