/*
 * Declares one call taking a recipient list, a copy list, a subject, and plain-text and HTML
 * bodies.
 */
using System.Collections.Generic;

namespace Applications.Mobile.MAUI.Mailto
{
    public interface IMailTo
    {
        void Create(List<string> emailAddresses, List<string> ccs, string subject, string body, string htmlBody);
    }
}
