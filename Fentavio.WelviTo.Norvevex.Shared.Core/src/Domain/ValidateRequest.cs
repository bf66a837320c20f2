/*
 * Carries only the registration number to validate.
 */
namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class ValidateRequest
    {
        public ValidateRequest()
        {
        }

        public string RegistrationNumber { get; set; }
    }
}
