// Stand-in for Microsoft.Office.Interop.Outlook: Outlook is a host program that is not on these machines
// and no COM runs here. It holds only the members that AddressListForm calls; Resolve checks the text itself.
using System;
using System.Net.Mail;

namespace Microsoft.Office.Interop.Outlook
{
    public class Application
    {
        public NameSpace Session { get; } = new NameSpace();
    }

    public class NameSpace
    {
        public Recipient CreateRecipient(string recipientName)
        {
            return new Recipient(recipientName);
        }
    }

    public class Recipient
    {
        private readonly string _name;

        internal Recipient(string name)
        {
            _name = name;
        }

        public bool Resolved { get; private set; }

        // 宛先が正しい形式のメールアドレスであれば解決済みとする
        public bool Resolve()
        {
            try
            {
                Resolved = new MailAddress(_name).Address == _name;
            }
            catch (FormatException)
            {
                Resolved = false;
            }
            return Resolved;
        }
    }
}
