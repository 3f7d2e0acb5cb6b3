/*
 * Declares the embedded COM interop surface of the mail client that the add-in uses: enums, event
 * delegates, late-bound dispatch interfaces, event interfaces and the classes that wire events up.
 * Every member call goes out through IDispatch using the member's DispId, and every type is
 * matched to the client's own by GUID and type identifier. Event subscriptions follow a fixed
 * path: adding a handler to an event on a coclass interface such as MailItem reaches the provider
 * named in its ComEventInterface attribute. That provider passes the event's name to
 * ComEventProvider<TSource>, which finds the DispId of the source-interface method with that name
 * by reflection and registers the delegate with ComEventsHelper under the source interface's GUID.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;
namespace Microsoft.Office.Interop.Outlook {
	#region Enums
	#pragma warning disable 1591

	/// <summary>
	/// These enums carry type identifiers so that the embedded declarations are matched by GUID to
	/// the mail client's own types, not by assembly.
	/// </summary>
	[ComVisible(true)]
	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlEditorType")]
	[ComConversionLossAttribute()]
	[Guid("00062FF9-0000-0000-C000-000000000046")]
	public enum OlEditorType
	{
		/// <summary>
		/// The values start at 1 with no zero member, so default(OlEditorType) is not one of the
		/// named editors.
		/// </summary>
		olEditorText = 1,
		olEditorHTML = 2,
		olEditorRTF = 3,
		olEditorWord = 4,
	}
	[ComVisible(true)]
	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlInspectorClose")]
	[ComConversionLossAttribute()]
	[Guid("00062F93-0000-0000-C000-000000000046")]
	public enum OlInspectorClose
	{
		/// <summary>
		/// The value passed to _MailItem.Close decides whether pending edits are saved, discarded
		/// or prompted for.
		/// </summary>
		olSave = 0,
		/// <summary>
		/// These numbers are passed unchanged to _MailItem.Close at DispId 61475, so they must keep
		/// these exact values.
		/// </summary>
		olDiscard = 1,
		olPromptForSave = 2,
	}
	[ComVisible(true)]
	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlItemType")]
	[ComConversionLossAttribute()]
	[Guid("0006200A-0000-0000-C000-000000000046")]
	public enum OlItemType
	{
		/// <summary>
		/// The gap after 7 is deliberate; 11 and 12 must keep their exact values.
		/// </summary>
		olMailItem = 0,
		olAppointmentItem = 1,
		olContactItem = 2,
		olTaskItem = 3,
		olJournalItem = 4,
		olNoteItem = 5,
		olPostItem = 6,
		olDistributionListItem = 7,
		olMobileItemSMS = 11,
		olMobileItemMMS = 12,
	}

	[ComVisible(true)]
	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlDefaultFolders")]
	[ComConversionLossAttribute()]
	[Guid("00062FB8-0000-0000-C000-000000000046")]
	public enum OlDefaultFolders
	{
		/// <summary>
		/// Only the sent-mail folder is named here. Any other folder number can still be cast to
		/// this enum and reaches GetDefaultFolder unchanged.
		/// </summary>
		olFolderSentMail = 5,
	}

	#pragma warning restore 1591
	#endregion

	#region Delegates
	#pragma warning disable 1591

	/// <summary>
	/// Setting Cancel to true in the handler stops the item from being sent.
	/// </summary>
	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ApplicationEvents_11_ItemSendEventHandler")]
	public delegate void ApplicationEvents_11_ItemSendEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object Item, [In, Out] ref bool Cancel);

	/// <summary>
	/// Takes no arguments, matching InlineResponseClose in ExplorerEvents_10, which has none.
	/// ComEventsHelper invokes the delegate with exactly the arguments the event source sends.
	/// </summary>
	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_InlineResponseCloseEventHandler")]
	public delegate void ExplorerEvents_10_InlineResponseCloseEventHandler();

	/// <summary>
	/// The item arrives as a plain object marshalled from IDispatch. This signature must match
	/// InlineResponse at DispId 64697, or the delegate cannot be invoked with the incoming
	/// arguments.
	/// </summary>
	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_InlineResponseEventHandler")]
	public delegate void ExplorerEvents_10_InlineResponseEventHandler([MarshalAs(UnmanagedType.IDispatch)] object Item);

	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ExplorerEvents_10_SelectionChangeEventHandler")]
	public delegate void ExplorerEvents_10_SelectionChangeEventHandler();

	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.InspectorEvents_CloseEventHandler")]
	public delegate void InspectorEvents_CloseEventHandler();

	/// <summary>
	/// The new inspector arrives already typed as the Inspector interface, so its CurrentItem and
	/// Close event are reachable without a cast.
	/// </summary>
	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.InspectorsEvents_NewInspectorEventHandler")]
	public delegate void InspectorsEvents_NewInspectorEventHandler([In, MarshalAs(UnmanagedType.Interface)] Inspector Inspector);

	/// <summary>
	/// Setting Cancel to true here keeps the attachment from being added.
	/// </summary>
	[TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ItemEvents_10_BeforeAttachmentAddEventHandler")]
	public delegate void ItemEvents_10_BeforeAttachmentAddEventHandler([In, MarshalAs(UnmanagedType.Interface)] Attachment Attachment, [In, Out] ref bool Cancel);

	#pragma warning restore 1591
	#endregion

	#region Interfaces
	#pragma warning disable 1591

	/// <summary>
	/// Late-bound dispatch interface: each member is called through its DispId, so the ids, not the
	/// member order, must match.
	/// </summary>
	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, InterfaceType((short)2), Guid("00063007-0000-0000-c000-000000000046"), TypeLibType((short)4432)]
	public interface Attachment
	{
		/// <summary>
		/// Read-only: only a getter is declared, so a file name cannot be assigned through this
		/// interface.
		/// </summary>
		[DispId(14084)]
		string FileName
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(14084)] get;
		}
		/// <summary>
		/// DispIds need not follow declaration order: Delete is 105 and is declared before
		/// SaveAsFile, which is 104.
		/// </summary>
		[DispId(105)]
		void Delete();
		/// <summary>
		/// Writes the attachment to the given path, passed as a BSTR.
		/// </summary>
		[DispId(104)]
		void SaveAsFile([In, MarshalAs(UnmanagedType.BStr)] string Path);
	}

	/// <summary>
	/// DefaultMember makes Item the indexer target; enumeration comes through IEnumerable.
	/// </summary>
	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, TypeLibType((short)4160), InterfaceType((short)2), Guid("0006303c-0000-0000-c000-000000000046"), DefaultMember("Item")]
	public interface Attachments : IEnumerable
	{
		/// <summary>
		/// Only Source is required; the optional arguments are left unset when omitted.
		/// </summary>
		[DispId(101)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Attachment Add([In, MarshalAs(UnmanagedType.Struct)] object Source, [In, MarshalAs(UnmanagedType.Struct), Optional] object Type, [In, MarshalAs(UnmanagedType.Struct), Optional] object Position, [In, MarshalAs(UnmanagedType.Struct), Optional] object DisplayName);
	}


	/// <summary>
	/// Declares only EntryID; the other folder members are reached through no call here.
	/// </summary>
	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, InterfaceType((short)2), Guid("00063006-0000-0000-C000-000000000046"), TypeLibType((short)4432)]
	public interface MAPIFolder
	{
		/// <summary>
		/// MAPIFolder.EntryID and _MailItem.EntryID share DispId 61470. That is valid because
		/// DispIds are resolved per object, not across interfaces.
		/// </summary>
		[DispId(61470)]
		string EntryID
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(61470)] get;
		}
	}


	/// <summary>
	/// The getter and setter of one property share its DispId, and a wrong id calls a different
	/// member at run time.
	/// </summary>
	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, InterfaceType((short)2), Guid("00063034-0000-0000-c000-000000000046"), TypeLibType((short)4160)]
	public interface _MailItem
	{
		[DispId(3588)]
		string To
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(3588)] get;
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(3588)] set;
		}
		/// <summary>
		/// Returned as an untyped IDispatch object, since the parent can be of more than one kind.
		/// Callers must cast it to the interface they expect.
		/// </summary>
		[DispId(61441)]
		object Parent
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(61441)] get;
		}
		/// <summary>
		/// The Recipients interface declares no members of its own. Its entries can only be reached
		/// by enumerating it.
		/// </summary>
		[DispId(63508)]
		Recipients Recipients
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(63508)] get;
		}
		[DispId(63509)]
		Attachments Attachments
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(63509)] get;
		}
		[DispId(37120)]
		string Body
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(37120)] get;
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			[DispId(37120)] set;
		}
		[DispId(61470)]
		string EntryID
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(61470)] get;
		}
		/// <summary>
		/// GetInspector is a property in the type library, so it is declared as one even though its
		/// name reads like a method.
		/// </summary>
		[DispId(61502)]
		Inspector GetInspector
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(61502)] get;
		}
		[DispId(64253)]
		PropertyAccessor PropertyAccessor
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(64253)] get;
		}

		/// <summary>
		/// The OlInspectorClose value passes through as its integer, which the mail client reads as
		/// the save mode.
		/// </summary>
		[DispId(61475)]
		void Close([In] OlInspectorClose SaveMode);
		/// <summary>
		/// When Modal is omitted, the compiler passes a missing-argument marker for the Optional
		/// object parameter, so the client uses its own default.
		/// </summary>
		[DispId(61606)]
		void Display([In, MarshalAs(UnmanagedType.Struct), Optional] object Modal);
		[DispId(61512)]
		void Save();

		[DispId(61557)]
		void Send();
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), TypeLibType((short)4160), InterfaceType((short)2), ComConversionLoss, Guid("00063045-0000-0000-c000-000000000046")]
	public interface Recipient
	{
		[DispId(12291)]
		string Address
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(12291)] get;
		}
		[DispId(12289)]
		string Name
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(12289)] get;
		}
	}


	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, TypeLibType((short)4160), InterfaceType((short)2), Guid("00063087-0000-0000-c000-000000000046")]
	public interface Selection : IEnumerable
	{
		/// <summary>
		/// Gives the number of selected items, which bounds the Index values passed to the indexer
		/// below.
		/// </summary>
		[DispId(80)]
		int Count
		{
			[DispId(80)] get;
		}
		/// <summary>
		/// DispId 0 is the default member, so indexing calls Item; the index is passed as a
		/// VARIANT.
		/// </summary>
		[DispId(0)]
		object this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(0)] get;
		}
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, InterfaceType((short)2), Guid("00063001-0000-0000-C000-000000000046"), TypeLibType((short)4160)]
	public interface _Application
	{
		/// <summary>
		/// Gives the NameSpace through which the profile name and the default folders are read.
		/// </summary>
		[DispId(61451)]
		NameSpace Session
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(61451)] get;
		}
		[DispId(8449)]
		Inspectors Inspectors
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(8449)] get;
		}
		/// <summary>
		/// ActiveExplorer and ActiveInspector are methods at DispIds 273 and 274, not properties.
		/// Declaring them as properties would dispatch with the wrong invoke kind.
		/// </summary>
		[DispId(273)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Explorer ActiveExplorer();
		[DispId(274)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Inspector ActiveInspector();
		/// <summary>
		/// Returns an untyped IDispatch object whose kind depends on ItemType. For example,
		/// olMailItem (0) yields an object that callers can cast to MailItem.
		/// </summary>
		[DispId(266)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object CreateItem([In] OlItemType ItemType);
	}

	/// <summary>
	/// Source interfaces: the mail client calls the handlers of these through its connection
	/// points by GUID and DispId, so both must match its type library.
	/// </summary>
	[ComImport, TypeIdentifier]
	[ComVisible(true), InterfaceType((short)2), Guid("0006302C-0000-0000-C000-000000000046"), TypeLibType((short)4112)]
	public interface ApplicationEvents_11
	{
		/// <summary>
		/// The [In, Out] ref on Cancel is what carries a handler's assignment back to the mail
		/// client.
		/// </summary>
		[DispId(61442)]
		void ItemSend([In, MarshalAs(UnmanagedType.IDispatch)] object Item, [In, Out] ref bool Cancel);
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), InterfaceType((short)2), Guid("0006300F-0000-0000-C000-000000000046"), TypeLibType((short)4112)]
	public interface ExplorerEvents_10
	{
		[DispId(61447)]
		void SelectionChange();
		[DispId(64697)]
		void InlineResponse([In, MarshalAs(UnmanagedType.IDispatch)] object Item);
		[DispId(64714)]
		void InlineResponseClose();
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), InterfaceType((short)2), Guid("0006307D-0000-0000-C000-000000000046"), TypeLibType((short)4112)]
	public interface InspectorEvents
	{
		[DispId(61448)]
		void Close();
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), InterfaceType((short)2), Guid("00063079-0000-0000-C000-000000000046"), TypeLibType((short)4112)]
	public interface InspectorsEvents
	{
		[DispId(61441)]
		void NewInspector([In, MarshalAs(UnmanagedType.Interface)] Inspector Inspector);
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), InterfaceType((short)2), Guid("0006302B-0000-0000-C000-000000000046"), TypeLibType((short)4112)]
	public interface ItemEvents_10
	{
		[DispId(64431)]
		void BeforeAttachmentAdd([In, MarshalAs(UnmanagedType.Interface)] Attachment Attachment, [In, Out] ref bool Cancel);
	}

	/// <summary>
	/// Event interfaces: the mail client raises these; handlers are attached on the coclass
	/// interfaces below (Application, Explorer, Inspector, Inspectors, MailItem). A COM object cast
	/// to one gets its provider, created by the runtime with the object.
	/// </summary>
	[ComEventInterface(typeof(ApplicationEvents_11), typeof(ApplicationEvents_11_EventProvider))]
	[ComVisible(false), TypeLibType((short)16)]
	public interface ApplicationEvents_11_Event
	{
		/// <summary>
		/// Implemented by ApplicationEvents_11_EventProvider, whose add and remove accessors
		/// forward to ComEventsHelper.
		/// </summary>
		event ApplicationEvents_11_ItemSendEventHandler ItemSend;
	}

	/// <summary>
	/// Application, Explorer, Inspector and MailItem reuse the GUID of their underscore-prefixed
	/// base interface. One COM object can therefore be cast to the coclass interface and expose
	/// both the members and the events.
	/// </summary>
	[ComImport, TypeIdentifier]
	[ComVisible(true), Guid("00063001-0000-0000-C000-000000000046")]
	public interface Application : _Application, ApplicationEvents_11_Event
	{
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, InterfaceType((short)2), Guid("00063002-0000-0000-C000-000000000046"), TypeLibType((short)4160)]
	public interface NameSpace
	{
		/// <summary>
		/// Returns the name of the profile the current session runs under, as a BSTR.
		/// </summary>
		[DispId(64580)]
		string CurrentProfileName
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(64580)] get;
		}
		/// <summary>
		/// The folder kind is passed as its OlDefaultFolders number. For example, olFolderSentMail
		/// passes 5.
		/// </summary>
		[DispId(8459)]
		[return: MarshalAs(UnmanagedType.Interface)]
		MAPIFolder GetDefaultFolder([In] OlDefaultFolders FolderType);
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, InterfaceType((short)2), Guid("00063003-0000-0000-C000-000000000046"), TypeLibType((short)4160)]
	public interface _Explorer
	{
		/// <summary>
		/// Returns the current selection, which can be counted and indexed through Selection.
		/// </summary>
		[DispId(8452)]
		Selection Selection
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(8452)] get;
		}
		/// <summary>
		/// Returned as an untyped IDispatch object, like the inspector's WordEditor.
		/// </summary>
		[DispId(64699)]
		object ActiveInlineResponseWordEditor
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(64699)] get;
		}
	}

	[ComEventInterface(typeof(ExplorerEvents_10), typeof(ExplorerEvents_10_EventProvider))]
	[ComVisible(false), TypeLibType((short)16)]
	public interface ExplorerEvents_10_Event
	{
		event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
		event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
		event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), Guid("00063003-0000-0000-C000-000000000046")]
	public interface Explorer : _Explorer, ExplorerEvents_10_Event
	{
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, InterfaceType((short)2), Guid("00063005-0000-0000-C000-000000000046"), TypeLibType((short)4160)]
	public interface _Inspector
	{
		/// <summary>
		/// Returns the item open in the inspector as an untyped object. Callers cast it, for
		/// example to MailItem.
		/// </summary>
		[DispId(8450)]
		object CurrentItem
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(8450)] get;
		}
		/// <summary>
		/// Reports which of the four OlEditorType values the inspector is using.
		/// </summary>
		[DispId(8464)]
		OlEditorType EditorType
		{
			[DispId(8464)] get;
		}
		/// <summary>
		/// HTMLEditor and WordEditor both come back as untyped IDispatch objects at DispIds 8462
		/// and 8465.
		/// </summary>
		[DispId(8462)]
		object HTMLEditor
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(8462)] get;
		}
		[DispId(8465)]
		object WordEditor
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(8465)] get;
		}
	}

	[ComEventInterface(typeof(InspectorEvents), typeof(InspectorEvents_EventProvider))]
	[ComVisible(false), TypeLibType((short)16)]
	public interface InspectorEvents_Event
	{
		event InspectorEvents_CloseEventHandler Close;
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), Guid("00063005-0000-0000-C000-000000000046")]
	public interface Inspector : _Inspector, InspectorEvents_Event
	{
	}

	[ComEventInterface(typeof(InspectorsEvents), typeof(InspectorsEvents_EventProvider))]
	[ComVisible(false), TypeLibType((short)16)]
	public interface InspectorsEvents_Event
	{
		event InspectorsEvents_NewInspectorEventHandler NewInspector;
	}

	/// <summary>
	/// Inspectors has no underscore base interface here, so through this declaration it exposes
	/// only the NewInspector event.
	/// </summary>
	[ComImport, TypeIdentifier]
	[ComVisible(true), Guid("00063008-0000-0000-C000-000000000046")]
	public interface Inspectors : InspectorsEvents_Event
	{
	}

	[ComEventInterface(typeof(ItemEvents_10), typeof(ItemEvents_10_EventProvider))]
	[ComVisible(false), TypeLibType((short)16)]
	public interface ItemEvents_10_Event
	{
		event ItemEvents_10_BeforeAttachmentAddEventHandler BeforeAttachmentAdd;
	}

	[ComImport, TypeIdentifier]
	[ComVisible(true), Guid("00063034-0000-0000-C000-000000000046")]
	public interface MailItem : _MailItem, ItemEvents_10_Event
	{
	}

	/// <summary>
	/// Declares no members, so a reference of this type can be tested or cast to, but nothing can
	/// be called through it.
	/// </summary>
	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, InterfaceType((short)2), Guid("00063021-0000-0000-C000-000000000046"), TypeLibType((short)4160)]
	public interface ContactItem
	{
	}

	/// <summary>
	/// Only enumeration through IEnumerable is available. No count or indexer is declared.
	/// </summary>
	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, TypeLibType((short)4160), InterfaceType((short)2), Guid("0006303B-0000-0000-C000-000000000046")]
	public interface Recipients : IEnumerable
	{
	}

	/// <summary>
	/// Reads and writes named MAPI properties by their schema name.
	/// </summary>
	[ComImport, TypeIdentifier]
	[ComVisible(true), ComConversionLoss, InterfaceType((short)2), Guid("0006302D-0000-0000-C000-000000000046"), TypeLibType((short)4160)]
	public interface PropertyAccessor
	{
		/// <summary>
		/// The value comes back as a VARIANT converted to object, so its runtime type depends on
		/// the property read.
		/// </summary>
		[DispId(64069)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetProperty([In, MarshalAs(UnmanagedType.BStr)] string SchemaName);
		/// <summary>
		/// The value is marshalled as a VARIANT, so its CLR type decides the VARIANT type written.
		/// </summary>
		[DispId(64070)]
		void SetProperty([In, MarshalAs(UnmanagedType.BStr)] string SchemaName, [In, MarshalAs(UnmanagedType.Struct)] object Value);
	}

	#pragma warning restore 1591
	#endregion

	#region Event providers

	/// <summary>
	/// Hands each handler to the COM object's connection point for the source interface
	/// TSource, under the DispId of TSource's method of the event's name.
	/// </summary>
	internal abstract class ComEventProvider<TSource>
	{
		/// <summary>
		/// The object passed in when the provider is created. Every Combine and Remove call targets
		/// its connection points.
		/// </summary>
		private readonly object _comObject;

		protected ComEventProvider(object comObject)
		{
			_comObject = comObject;
		}

		/// <summary>
		/// Looks up the public method named eventName on TSource and reads its DispIdAttribute. For
		/// example, "SelectionChange" on ExplorerEvents_10 gives 61447. A name with no matching
		/// method makes GetMethod return null, and a method with no DispId makes the [0] index
		/// throw.
		/// </summary>
		private static int DispIdOf(string eventName)
		{
			return ((DispIdAttribute)typeof(TSource).GetMethod(eventName).GetCustomAttributes(typeof(DispIdAttribute), false)[0]).Value;
		}

		/// <summary>
		/// Registers the handler under the pair (TSource GUID, DispId). For ItemSend, that is
		/// 0006302C-0000-0000-C000-000000000046 with 61442.
		/// </summary>
		protected void Combine(string eventName, Delegate handler)
		{
			ComEventsHelper.Combine(_comObject, typeof(TSource).GUID, DispIdOf(eventName), handler);
		}

		/// <summary>
		/// Uses the same GUID and DispId as Combine. Only a handler equal to one previously
		/// combined under that pair is removed.
		/// </summary>
		protected void Remove(string eventName, Delegate handler)
		{
			ComEventsHelper.Remove(_comObject, typeof(TSource).GUID, DispIdOf(eventName), handler);
		}
	}

	internal sealed class ApplicationEvents_11_EventProvider : ComEventProvider<ApplicationEvents_11>, ApplicationEvents_11_Event
	{
		/// <summary>
		/// Holds the object and adds no state of its own. All subscription work happens in the base
		/// class.
		/// </summary>
		public ApplicationEvents_11_EventProvider(object comObject) : base(comObject)
		{
		}

		public event ApplicationEvents_11_ItemSendEventHandler ItemSend
		{
			// The string must equal the method name on ApplicationEvents_11, because DispIdOf
			// resolves the DispId from it.
			add { Combine("ItemSend", value); }
			remove { Remove("ItemSend", value); }
		}
	}

	internal sealed class ExplorerEvents_10_EventProvider : ComEventProvider<ExplorerEvents_10>, ExplorerEvents_10_Event
	{
		public ExplorerEvents_10_EventProvider(object comObject) : base(comObject)
		{
		}

		/// <summary>
		/// Each of the three events below passes its own method name. All three share the
		/// ExplorerEvents_10 GUID and differ only by DispId.
		/// </summary>
		public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange
		{
			add { Combine("SelectionChange", value); }
			remove { Remove("SelectionChange", value); }
		}

		public event ExplorerEvents_10_InlineResponseEventHandler InlineResponse
		{
			add { Combine("InlineResponse", value); }
			remove { Remove("InlineResponse", value); }
		}

		public event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose
		{
			add { Combine("InlineResponseClose", value); }
			remove { Remove("InlineResponseClose", value); }
		}
	}

	internal sealed class InspectorEvents_EventProvider : ComEventProvider<InspectorEvents>, InspectorEvents_Event
	{
		public InspectorEvents_EventProvider(object comObject) : base(comObject)
		{
		}

		public event InspectorEvents_CloseEventHandler Close
		{
			// "Close" resolves to DispId 61448 on InspectorEvents. This is separate from
			// _MailItem.Close, which is a method on a different interface.
			add { Combine("Close", value); }
			remove { Remove("Close", value); }
		}
	}

	internal sealed class InspectorsEvents_EventProvider : ComEventProvider<InspectorsEvents>, InspectorsEvents_Event
	{
		public InspectorsEvents_EventProvider(object comObject) : base(comObject)
		{
		}

		public event InspectorsEvents_NewInspectorEventHandler NewInspector
		{
			// "NewInspector" resolves to DispId 61441 on InspectorsEvents. The same number on
			// _MailItem.Parent does not clash, because each lookup is scoped to its interface.
			add { Combine("NewInspector", value); }
			remove { Remove("NewInspector", value); }
		}
	}

	internal sealed class ItemEvents_10_EventProvider : ComEventProvider<ItemEvents_10>, ItemEvents_10_Event
	{
		public ItemEvents_10_EventProvider(object comObject) : base(comObject)
		{
		}

		public event ItemEvents_10_BeforeAttachmentAddEventHandler BeforeAttachmentAdd
		{
			// "BeforeAttachmentAdd" resolves to DispId 64431 on ItemEvents_10, so handlers are
			// bound to the item object this provider was created for.
			add { Combine("BeforeAttachmentAdd", value); }
			remove { Remove("BeforeAttachmentAdd", value); }
		}
	}

	#endregion
}
