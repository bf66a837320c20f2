using System;

namespace Fentavio.WelviTo.Norvevex.Shared.Core
{
    /// <summary>
    /// Carries an already-localized message for display; the base Message stays the default one.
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
