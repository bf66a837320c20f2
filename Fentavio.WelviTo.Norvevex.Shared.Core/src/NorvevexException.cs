using System;

namespace Fentavio.WelviTo.Norvevex.Shared.Core
{
    /// <summary>
    /// Carries the text key of the error to show, which callers look up in their text source; the
    /// base Message stays the default one.
    /// </summary>
    public class NorvevexException : Exception
    {
        public NorvevexException(string localizedErrorString)
            : base()
        {
            this.LocalizedErrorString = localizedErrorString;
        }

        public string LocalizedErrorString { get; set; } 

    }
}
