/*
 * Builds run-time fakes of Outlook interfaces and plain classes that mimic a Word document.
 * Fake.Of looks the interface up in the add-in's assembly and stores the given property values. It
 * then wraps itself in a Castle DynamicProxy with no target, so every call on the proxy lands in
 * Intercept. Intercept serves getters and setters from Values, keeps event handlers in Events and
 * runs functions registered with On. FakeWordDocument and FakeRange keep text and hyperlinks in
 * plain fields that tests read after the add-in has written them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.DynamicProxy;

namespace Alnovio.Tests
{
    /// <summary>
    /// Fakes of Outlook's objects. The add-in declares Outlook's types as embedded interop types,
    /// which the compiler keeps out of other assemblies, so the fakes implement them by name at
    /// run time: properties read and write a dictionary, events keep their handlers, and methods
    /// run the function set for their name.
    /// </summary>
    public class Fake : IInterceptor
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();

        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public readonly Dictionary<string, Func<object[], object>> Methods = new Dictionary<string, Func<object[], object>>();
        public readonly Dictionary<string, Delegate> Events = new Dictionary<string, Delegate>();
        public object Object { get; private set; }

        public static Type OutlookType(string name)
        {
            // The true argument makes a type the assembly does not hold throw instead of returning
            // null.
            return typeof(ThisAddIn).Assembly.GetType("Microsoft.Office.Interop.Outlook." + name, true);
        }

        public static Fake Of(string outlookType, params object[] nameValuePairs)
        {
            var fake = new Fake();
            // Arguments alternate name and value, and an odd count throws at the missing value. A
            // Fake value is stored as its proxy, so getters hand out the interface object.
            for (var i = 0; i < nameValuePairs.Length; i += 2)
            {
                var value = nameValuePairs[i + 1];
                fake.Values[(string)nameValuePairs[i]] = value is Fake ? ((Fake)value).Object : value;
            }
            // The proxy is created only after Values is filled, and Object is the instance passed
            // to add-in code.
            fake.Object = Generator.CreateInterfaceProxyWithoutTarget(OutlookType(outlookType), fake);
            return fake;
        }

        public Fake On(string method, Func<object[], object> body)
        {
            Methods[method] = body;
            return this;
        }

        public void Intercept(IInvocation invocation)
        {
            var name = invocation.Method.Name;
            // Takes the text after the first underscore as the member name, so get_Parent gives
            // Parent; a name without an underscore stays whole because IndexOf returns -1.
            var member = name.Substring(name.IndexOf('_') + 1);
            object value;
            // A getter with no stored value falls through to the checks below, so indexers such as
            // get_Item can be served through On with their full accessor name. Setters take the
            // last argument because an indexed setter passes its value last. Removing the last
            // handler leaves null in Events, and removing before any add throws
            // KeyNotFoundException. Methods match by exact name, so overloads share one function.
            // Unhandled calls return the default for value types and null otherwise.
            if (name.StartsWith("get_") && Values.TryGetValue(member, out value))
                invocation.ReturnValue = value;
            else if (name.StartsWith("set_"))
                Values[member] = invocation.Arguments.Last();
            else if (name.StartsWith("add_"))
                Events[member] = Delegate.Combine(Events.ContainsKey(member) ? Events[member] : null, (Delegate)invocation.Arguments[0]);
            else if (name.StartsWith("remove_"))
                Events[member] = Delegate.Remove(Events[member], (Delegate)invocation.Arguments[0]);
            else if (Methods.ContainsKey(name))
                invocation.ReturnValue = Methods[name](invocation.Arguments);
            else if (invocation.Method.ReturnType.IsValueType && invocation.Method.ReturnType != typeof(void))
                invocation.ReturnValue = Activator.CreateInstance(invocation.Method.ReturnType);
        }
    }

    /// <summary>
    /// A Word document as text: ranges are spans of it, and hyperlinks are kept as (text, address).
    /// </summary>
    public class FakeWordDocument
    {
        public string Text = "";
        public List<Tuple<string, string>> Links = new List<Tuple<string, string>>();
        /// <summary>
        /// Application, ActiveDocument, Characters and Hyperlinks all return the document itself,
        /// so chained calls such as Hyperlinks.Add reach this one object.
        /// </summary>
        public FakeWordDocument Application { get { return this; } }
        public FakeWordDocument ActiveDocument { get { return this; } }
        public string FullName { get; set; }
        public FakeRange Selection { get; set; }
        public FakeWordDocument Characters { get { return this; } }
        /// <summary>
        /// Returns an empty range at the end of the current text.
        /// </summary>
        public FakeRange Last { get { return new FakeRange(this, Text.Length); } }
        public FakeWordDocument Hyperlinks { get { return this; } }

        public object Add(FakeRange range, string address)
        {
            // Records the text the range covers; with Text Hello\rreport.pdf and a range from 6 to
            // 16, it stores report.pdf.
            Links.Add(Tuple.Create(Text.Substring(range.Start, range.End - range.Start), address));
            return null;
        }
    }

    public class FakeRange
    {
        private readonly FakeWordDocument _document;
        public int Start, End;

        public FakeRange(FakeWordDocument document, int position)
        {
            _document = document;
            Start = End = position;
        }

        /// <summary>
        /// Returns a new empty range at this range's start, not a copy of its extent.
        /// </summary>
        public FakeRange Range { get { return new FakeRange(_document, Start); } }
        public void Select() { _document.Selection = this; }
        /// <summary>
        /// Inserts a paragraph mark at End without moving End, so text inserted later through this
        /// same range lands before the mark.
        /// </summary>
        public void InsertParagraphAfter() { _document.Text = _document.Text.Insert(End, "\r"); }

        public void InsertAfter(string text)
        {
            // Inserts at End and grows End by the text's length, so the range then covers the
            // inserted text: with Hello\r and Start = End = 6, inserting report.pdf gives End 16.
            _document.Text = _document.Text.Insert(End, text);
            End += text.Length;
        }
    }
}
