// Stand-in for Internet Explorer's document interfaces (the mshtml interop), which can't run here:
// only the members IeDriver calls, over a page parsed with HtmlAgilityPack.
using System;
using System.Collections;
using System.Collections.Generic;
using HtmlAgilityPack;

namespace mshtml
{
    public interface IHTMLDocument2
    {
        string title { get; }
        IHTMLElement body { get; }
        IHTMLElementCollection links { get; }
    }

    public interface IHTMLDocument3
    {
        IHTMLElement documentElement { get; }
        IHTMLElement getElementById(string v);
    }

    public interface IHTMLElementCollection : IEnumerable
    {
        int length { get; }
    }

    public interface IHTMLElement
    {
        string innerText { get; }
        string outerHTML { get; }
        void click();
    }

    public interface IHTMLInputElement
    {
        string value { get; set; }
    }

    public interface IHTMLSelectElement
    {
        int length { get; }
        int selectedIndex { get; set; }
        object item(object name, object index);
    }

    public interface IHTMLOptionElement
    {
        string text { get; }
    }

    public interface IHTMLAnchorElement
    {
        string href { get; }
    }

    // a loaded page; the browser that loaded it carries out clicks
    public class HTMLDocumentClass : IHTMLDocument2, IHTMLDocument3
    {
        internal readonly HtmlDocument Html = new HtmlDocument();
        internal readonly Uri Url;
        internal readonly SHDocVw.InternetExplorer Browser;

        static HTMLDocumentClass()
        {
            // forms and options hold their controls and text
            HtmlNode.ElementsFlags.Remove("form");
            HtmlNode.ElementsFlags.Remove("option");
        }

        internal HTMLDocumentClass(SHDocVw.InternetExplorer browser, Uri url, string html)
        {
            Browser = browser;
            Url = url;
            Html.LoadHtml(html);
        }

        public string title
        {
            get
            {
                HtmlNode node = Html.DocumentNode.SelectSingleNode("//title");
                // With no title element this gives the page's URL, unlike mshtml, whose title is
                // then an empty string.
                return node == null ? Url.ToString() : HtmlEntity.DeEntitize(node.InnerText).Trim();
            }
        }

        public IHTMLElement body
        {
            get { return Wrap(Html.DocumentNode.SelectSingleNode("//body") ?? Html.DocumentNode); }
        }

        public IHTMLElementCollection links
        {
            // Only a elements with an href are gathered, unlike mshtml, whose links collection
            // also holds area elements with an href.
            get { return new HTMLElementCollection(this, Html.DocumentNode.SelectNodes("//a[@href]")); }
        }

        public IHTMLElement documentElement
        {
            // This wraps the parsed document's root node, not the html element that mshtml
            // returns.
            get { return Wrap(Html.DocumentNode); }
        }

        public IHTMLElement getElementById(string v)
        {
            return Wrap(Html.GetElementbyId(v));
        }

        internal HTMLElementClass Wrap(HtmlNode node)
        {
            return node == null ? null : new HTMLElementClass(this, node);
        }
    }

    public class HTMLElementCollection : IHTMLElementCollection
    {
        private readonly List<IHTMLElement> elements = new List<IHTMLElement>();

        internal HTMLElementCollection(HTMLDocumentClass document, IEnumerable<HtmlNode> nodes)
        {
            foreach (HtmlNode node in nodes ?? new HtmlNode[0])
            {
                elements.Add(document.Wrap(node));
            }
        }

        public int length
        {
            get { return elements.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return elements.GetEnumerator();
        }
    }

    // every element kind in one class; the node's attributes hold its state (value, selected)
    public class HTMLElementClass : IHTMLElement, IHTMLInputElement, IHTMLSelectElement, IHTMLOptionElement, IHTMLAnchorElement
    {
        internal readonly HTMLDocumentClass Document;
        internal readonly HtmlNode Node;

        internal HTMLElementClass(HTMLDocumentClass document, HtmlNode node)
        {
            Document = document;
            Node = node;
        }

        public string innerText
        {
            get { return HtmlEntity.DeEntitize(Node.InnerText).Trim(); }
        }

        public string outerHTML
        {
            get { return Node.OuterHtml; }
        }

        public string text
        {
            get { return innerText; }
        }

        public string href
        {
            get { return new Uri(Document.Url, HtmlEntity.DeEntitize(Node.GetAttributeValue("href", ""))).ToString(); }
        }

        // a file box takes its value only from the choose-file dialog
        public string value
        {
            get { return HtmlEntity.DeEntitize(Node.GetAttributeValue("value", "")); }
            set
            {
                if (Node.GetAttributeValue("type", "") != "file")
                {
                    Node.SetAttributeValue("value", value);
                }
            }
        }

        public int length
        {
            get { return Options.Count; }
        }

        public int selectedIndex
        {
            // With no option carrying a selected attribute this gives -1, unlike mshtml, where a
            // single-choice select with options reports 0.
            get { return Options.FindIndex(o => o.Attributes["selected"] != null); }
            set
            {
                for (int i = 0; i < Options.Count; i++)
                {
                    Options[i].Attributes.Remove("selected");
                    if (i == value)
                    {
                        Options[i].SetAttributeValue("selected", "selected");
                    }
                }
            }
        }

        public object item(object name, object index)
        {
            // The index argument is ignored and name must be a boxed int, unlike mshtml, which
            // also takes an option's name or id.
            return Document.Wrap(Options[(int)name]);
        }

        private List<HtmlNode> Options
        {
            get { return new List<HtmlNode>(Node.Descendants("option")); }
        }

        public void click()
        {
            Document.Browser.Click(this);
        }
    }
}
