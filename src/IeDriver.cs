using System;
using System.Collections;
using System.Threading;
using System.Xml;
using mshtml;
using SHDocVw;

namespace WebEcs
{
    /// <summary>
    /// Drives Internet Explorer through its automation interface and the page's document
    /// interfaces. Every page it waits for is written to the capture log.
    /// </summary>
    public class IeDriver
    {
        protected IWebBrowser2 ie;
        private XmlTextWriter xmlCaptureWriter;

        // open Internet Explorer; it closes when the process ends
        public IeDriver()
        {
            ie = new InternetExplorer();
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => ie.Quit();
        }

        // for a driver that attaches to a browser it is given
        protected IeDriver(IWebBrowser2 browser)
        {
            ie = browser;
        }

        public void InitializeCaptureLog(XmlTextWriter writer)
        {
            xmlCaptureWriter = writer;
        }

        public void MakeVisible(bool bVisible)
        {
            ie.Visible = bVisible;
        }

        // the window handle of the browser, whose process owns its dialogs
        public IntPtr GetWindowHandle()
        {
            return new IntPtr(ie.HWND);
        }

        public void NavigateToUrl(string sUrl, bool bWait)
        {
            object oEmpty = null;
            ie.Navigate(sUrl, ref oEmpty, ref oEmpty, ref oEmpty, ref oEmpty);
            WaitIfAsked(bWait);
        }

        // the page title
        public string GetLocationName()
        {
            return ie.LocationName;
        }

        public void SetEditBoxValue(string sId, string sValue)
        {
            ((IHTMLInputElement)GetElement(sId)).value = sValue;
        }

        public void ClickButton(string sId, bool bWait)
        {
            GetElement(sId).click();
            WaitIfAsked(bWait);
        }

        // click the link with this text, or with this address as GetFileNamesAndLinks gives it
        public void ClickLink(string sLink, bool bWait)
        {
            foreach (IHTMLElement link in Document.links)
            {
                if (link.innerText == sLink || ((IHTMLAnchorElement)link).href == sLink)
                {
                    link.click();
                    WaitIfAsked(bWait);
                    return;
                }
            }
            throw new Exception("Link '" + sLink + "' not found on page " + GetLocationName());
        }

        public bool CheckPageForMessage(string sText)
        {
            return Document.body.innerText.Contains(sText);
        }

        public bool CheckPageForError(string sText)
        {
            return CheckPageForMessage(sText);
        }

        // select the option of the list that shows this text
        public void SetDropBoxValueAlternate(string sId, string sText, bool bWait)
        {
            IHTMLSelectElement select = (IHTMLSelectElement)GetElement(sId);
            for (int i = 0; i < select.length; i++)
            {
                if (((IHTMLOptionElement)select.item(i, i)).text == sText)
                {
                    select.selectedIndex = i;
                    WaitIfAsked(bWait);
                    return;
                }
            }
            throw new Exception("Option '" + sText + "' not found in '" + sId + "'");
        }

        // click the box, which for a file box opens the choose-file dialog, then set it
        public void ClickAndSetEditBox(string sId, string sValue)
        {
            IHTMLElement element = GetElement(sId);
            element.click();
            ((IHTMLInputElement)element).value = sValue;
        }

        public string GetElementTextById(string sId)
        {
            return GetElement(sId).innerText;
        }

        // file name and link of each listed file whose name ends in one of the file types
        public void GetFileNamesAndLinks(ArrayList alFileTypes, Hashtable htFileLinks)
        {
            foreach (IHTMLElement link in Document.links)
            {
                foreach (string sFileType in alFileTypes)
                {
                    if (link.innerText.EndsWith(sFileType, StringComparison.OrdinalIgnoreCase))
                    {
                        htFileLinks[link.innerText] = ((IHTMLAnchorElement)link).href;
                    }
                }
            }
        }

        // IE runs a javascript: url and navigates to any other
        public void ExecuteJavaScript(string sJavaScript, bool bWait)
        {
            NavigateToUrl(sJavaScript, bWait);
        }

        private IHTMLDocument2 Document
        {
            get { return (IHTMLDocument2)ie.Document; }
        }

        private IHTMLElement GetElement(string sId)
        {
            IHTMLElement element = ((IHTMLDocument3)ie.Document).getElementById(sId);
            if (element == null)
            {
                throw new Exception("Element '" + sId + "' not found on page " + GetLocationName());
            }
            return element;
        }

        // wait until IE is no longer busy and the page is complete, then capture the page
        private void WaitIfAsked(bool bWait)
        {
            if (bWait)
            {
                while (ie.Busy || ie.ReadyState != tagREADYSTATE.READYSTATE_COMPLETE)
                {
                    Pause();
                }
                lock (xmlCaptureWriter)
                {
                    if (xmlCaptureWriter.WriteState != WriteState.Closed)
                    {
                        xmlCaptureWriter.WriteStartElement("Page");
                        xmlCaptureWriter.WriteAttributeString("Title", GetLocationName());
                        xmlCaptureWriter.WriteString(((IHTMLDocument3)ie.Document).documentElement.outerHTML);
                        xmlCaptureWriter.WriteEndElement();
                        xmlCaptureWriter.Flush();
                    }
                }
            }
        }

        protected virtual void Pause()
        {
            Thread.Sleep(100);
        }
    }
}
