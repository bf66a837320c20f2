/*
 * Registration input as plain values with no checks and no ObjectBase base class.
 */
using System;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class RegisterRequest
    {
        public RegisterRequest()
        {
        }

        public string RegistrationNumber { get; set; }

        public DateTime DateOfBirth { get; set; }

        public string MobilePhoneNumber { get; set; }

        public string Nickname { get; set; }

        public bool AllowBeingFollowed { get; set; }

        public bool OverrideRegistration { get; set; }
    }
}
